/*
 * At Start, gives this object's Renderer material_PC, and does nothing when no Renderer is
 * attached.
 */
using UnityEngine;

public class SChangeMaterialByPlatform : MonoBehaviour
{
    [SerializeField]
    Material material_PC;
    [SerializeField]
    Material material_MAC;
    void Start()
    {
        Renderer render = GetComponent<Renderer>();
        if (render != null)
        {
            render.material = material_PC;
        }
    }
}
