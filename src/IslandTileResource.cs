/*
 * Persistent tile that records whether its resource was picked. The flag is serialized, and
 * ResourcePicked sets the same flag that IsPicked exposes.
 */
using UnityEngine;

[System.Serializable]
public class IslandTileResource : IslandTilePersistent
{
    [SerializeField]
    private bool is_picked = false;
    // Use this for initialization
    public IslandTileResource()
    {
    }

    public bool IsPicked
    {
        get
        {
            return is_picked;
        }
        set
        {
            is_picked = value;
        }
    }

    public void ResourcePicked()
    {
        is_picked = true;
    }
}
