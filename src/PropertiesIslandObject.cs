/*
 * Picks materials for this object's renderer at random when SetAsProperties is called. It acts
 * only when a Renderer is present and is_multi_material is set. With two or more material slots,
 * the renderer gets two materials: materials_00[0] and a random materials_01 entry. With one slot,
 * it gets a random materials_00 entry.
 */
using UnityEngine;

public class PropertiesIslandObject : MonoBehaviour
{
    public bool is_multi_material;
    public Material[] materials_00;
    public Material[] materials_01;

    [Tooltip("Initial scale objects resize when destroyed")]
    public Vector3 initial_scale = new Vector3(1f, 1f, 1f);
    [Tooltip("Values to decrease size")]
    public Vector3 min_scale = Vector3.zero;
    [Tooltip("Values to increase size")]
    public Vector3 max_scale = Vector3.zero;

    [Tooltip("Values angles object can rotate")]
    public Vector3 rotate = Vector3.zero;

    [Tooltip("If multimaterial, chance of paint the main material \nOthers are distributed equally")]
    [Range(0f, 1f)]
    public float main_material_chance = .75f;
    
    public void ResetScale()
    {
        
    }

    public void SetAsProperties()
    {
        
        if (GetComponent<Renderer>() != null && is_multi_material)
        {
            // The int overload of Random.Range excludes the maximum, so each index falls in
            // 0..Length-1. materials_00 needs at least one entry on either path.
            int rand_0 = UnityEngine.Random.Range(0, materials_00.Length);
            int rand_1 = UnityEngine.Random.Range(0, materials_01.Length);

            Renderer rend = GetComponent<Renderer>();

            if (rend.sharedMaterials.Length>1)
            {
                // Assigning a new two-element array replaces the whole sharedMaterials list, so a
                // renderer with more than two slots ends up with exactly two.
                rend.sharedMaterials = new Material[] { materials_00[0], materials_01[rand_1] };

            }
            else
            {
                rend.sharedMaterial = materials_00[rand_0];
            }
            
        }
    }
}
