/*
 * Button that tints four direction icons to show which quick-equip directions hold the selected
 * inventory object. Awake maps the first four children of the first child to UP, DOWN, LEFT and
 * RIGHT, in that order. Each selection event wired by the base class re-tints them.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickEquippButtonDisplay : ButtonDisplay
{
    public Color default_color;
    public Color selected_color;

    List<GameObject> list_icons = new List<GameObject>();
    Dictionary<DIRECTIONS, GameObject> dic_icons = new Dictionary<DIRECTIONS, GameObject>();
    List<DIRECTIONS> list_assigned_directions = new List<DIRECTIONS>();

    protected override void Awake()
    {
        base.Awake();
        if(Application.isPlaying)
        {
            // The first child needs at least four children, or the index lookups below throw.
            for (int i = 0; i < transform.GetChild(0).childCount; i++)
            {
                list_icons.Add(transform.GetChild(0).GetChild(i).gameObject);
            }

            dic_icons.Add(DIRECTIONS.UP, list_icons[0]);
            dic_icons.Add(DIRECTIONS.DOWN, list_icons[1]);
            dic_icons.Add(DIRECTIONS.LEFT, list_icons[2]);
            dic_icons.Add(DIRECTIONS.RIGHT, list_icons[3]);

            RefreshIconQuick();
        }
    }

    void SetIconsToDefault()
    {
        for (int i = 0; i < list_icons.Count; i++)
        {
            list_icons[i].GetComponent<UnityEngine.UI.Image>().color = default_color;
        }
    }

    public override void RefreshOnSelected()
    {
        RefreshIconQuick();
        base.RefreshOnSelected();
    }

    void RefreshIconQuick()
    {
        // Resetting every icon first makes a direction that is no longer assigned lose its
        // selected color.
        SetIconsToDefault();
        list_assigned_directions.Clear();

        list_assigned_directions = Singleton.Instance.InventoryManager.Inventory_Equipment.GetObjectQuickDirections(Singleton.Instance.InventoryMenu.ObjectDisplay.SelectedObject);
        for (int i = 0; i < list_assigned_directions.Count; i++)
        {
            // Each returned direction must be one of the four keys mapped in Awake, or the lookup
            // throws.
            dic_icons[list_assigned_directions[i]].GetComponent<UnityEngine.UI.Image>().color = selected_color;
        }

    }
}
