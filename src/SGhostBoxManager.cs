/*
 * Creates one hidden instance of each ghost box prefab at start, parented under a new "Ghost Box
 * Group" child, and hands them out by GHOSTBOXTYPE. The list is filled in the same order as the
 * enum, so each enum value's integer is its list index. When is_mirror is set, every renderer in
 * the instances is disabled, so the ghosts exist but draw nothing. GetGhostBox indexes the list
 * that Start fills, so it depends on Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class SGhostBoxManager : MonoBehaviour 
{
    [SerializeField]
    GameObject default_ghost_box;
    [SerializeField]
    GameObject wind_ghost_box;
    [SerializeField]
    GameObject water_ghost_box_45;
    [SerializeField]
    GameObject water_ghost_box_90;
    [SerializeField]
    GameObject magnet_ghost_box;
    [SerializeField]
    GameObject bridge_ghost_box;
    [SerializeField]
    GameObject fire_ghost_box;
    [SerializeField]
    GameObject lighthouse_end;
    [SerializeField]
    GameObject lighthouse_line;
    [SerializeField]
    GameObject lighthouse_l;

    [SerializeField]
    private bool is_mirror;

    private GameObject ghost_box_group;
     

    /// <summary>
    /// Member order must match the Add calls in Start because GetGhostBox uses the enum's integer
    /// as the list index; for example MAGNET is 4, the fifth instance.
    /// </summary>
    public enum GHOSTBOXTYPE
    {
        DEFAULT,
        WIND,
        WATER45,
        WATER90,
        MAGNET,
        BRIDGE,
        FIRE,
        EMPTY,
        LIGHTHOUSE_END,
        LIGHTHOUSE_LINE,
        LIGHTHOUSE_L
    }

    List<GameObject> instantiated_ghosts = new List<GameObject>();

	// Use this for initialization
	void Start () 
	{
        ghost_box_group = new GameObject();
        ghost_box_group.name = "Ghost Box Group";
        ghost_box_group.transform.SetParent(transform);

        instantiated_ghosts.Add(Instantiate(default_ghost_box));
        instantiated_ghosts.Add(Instantiate(wind_ghost_box));
        instantiated_ghosts.Add(Instantiate(water_ghost_box_45));
        instantiated_ghosts.Add(Instantiate(water_ghost_box_90));
        instantiated_ghosts.Add(Instantiate(magnet_ghost_box));
        instantiated_ghosts.Add(Instantiate(bridge_ghost_box));
        instantiated_ghosts.Add(Instantiate(fire_ghost_box));
        // A bare object fills the EMPTY slot so that EMPTY keeps index 7; it has no renderers.
        instantiated_ghosts.Add(new GameObject());
        instantiated_ghosts.Add(Instantiate(lighthouse_end));
        instantiated_ghosts.Add(Instantiate(lighthouse_line));
        instantiated_ghosts.Add(Instantiate(lighthouse_l));


        for (int i = 0; i < instantiated_ghosts.Count; i++)
        {
            instantiated_ghosts[i].transform.SetParent(ghost_box_group.transform);
            instantiated_ghosts[i].SetActive(false);

            if(is_mirror)
            {
                // Passing true includes inactive children, which matters because the instance was
                // just deactivated.
                Renderer[] renderers = instantiated_ghosts[i].GetComponentsInChildren<Renderer>(true);
                foreach (Renderer renderer in renderers)
                {
                    renderer.enabled = false;
                }
            }
        }
    }

    public GameObject GetGhostBox(GHOSTBOXTYPE _boxtype)
    {
        GameObject result;
        switch (_boxtype)
        {
            case GHOSTBOXTYPE.DEFAULT:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.DEFAULT];
                break;
            case GHOSTBOXTYPE.WIND:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.WIND];
                break;
            case GHOSTBOXTYPE.WATER45:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.WATER45];
                break;
            case GHOSTBOXTYPE.WATER90:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.WATER90];
                break;
            case GHOSTBOXTYPE.MAGNET:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.MAGNET];
                break;
            case GHOSTBOXTYPE.BRIDGE:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.BRIDGE];
                break;
            case GHOSTBOXTYPE.FIRE:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.FIRE];
                break;
            case GHOSTBOXTYPE.EMPTY:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.EMPTY];
                break;
            case GHOSTBOXTYPE.LIGHTHOUSE_END:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.LIGHTHOUSE_END];
                break;
            case GHOSTBOXTYPE.LIGHTHOUSE_LINE:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.LIGHTHOUSE_LINE];
                break;
            case GHOSTBOXTYPE.LIGHTHOUSE_L:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.LIGHTHOUSE_L];
                break;
            // Reached only by a value outside the enum, such as a cast integer; it falls back to
            // the DEFAULT instance.
            default:
                result = instantiated_ghosts[(int)GHOSTBOXTYPE.DEFAULT];
                break;
        }

        // A destroyed instance compares equal to null under Unity's overloaded ==, and in that
        // case the prefab asset itself is returned instead of an instance.
        if(result == null)
        {
            result = default_ghost_box;
        }

        return result;
    }
}
