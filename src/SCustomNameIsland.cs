/*
 * Exposes a name set in the inspector as a read-only property.
 */
using UnityEngine;

public class SCustomNameIsland : MonoBehaviour {

    [SerializeField]
    private string custom_name_island;

    public string CustomNameIsland {
        get { return custom_name_island; }
    }
}
