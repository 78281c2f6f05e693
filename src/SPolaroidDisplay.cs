using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component with no behaviour of its own.
/// </summary>
public class SPolaroidDisplay : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
