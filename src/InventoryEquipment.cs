/*
 * Tracks the one object the character has equipped and four directional quick slots, each of which
 * can hold an inventory object. Equipping goes through the ObjectEquipped setter. It checks
 * IsEquippable, raises OnEquipped, then stores the linked object's IEquippable component and calls
 * its OnEquipp hook. SetQuickObject toggles the quick slots, and QuickEquipp uses them only while
 * ShowQuickUI has marked the quick UI as shown. Awake must run before any slot is read or written,
 * because it creates the dictionary keys.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class DirectionEvent : UnityEvent<DIRECTIONS>
{

}
public class InventoryEquipment : MonoBehaviour
{
    public UnityEvent OnEquipped;
    public UnityEvent OnUnEquipped;
    public UnityEvent OnQuickAssigned=new UnityEvent();
    /// <summary>
    /// Has one key per direction added in Awake; the indexer throws KeyNotFoundException for any
    /// direction without a key, such as NONE.
    /// </summary>
    private Dictionary<DIRECTIONS, Inventory.ObjectInventory> dic_quicks = new Dictionary<DIRECTIONS, Inventory.ObjectInventory>();

    private IEquippable component_equipped;
    /// <summary>
    /// Set by QuickEquipp to the slot it equipped from, and reset to NONE when that object is
    /// unequipped.
    /// </summary>
    private DIRECTIONS dir_equipped;
    private bool ui_showed;
    private Inventory.ObjectInventory object_equipped;
    public IEquippable ComponentEquipped
    {
        get
        {
            return component_equipped;
        }
        set
        {
            SetComponentAsEquipped(value);
        }
    }
    public Inventory.ObjectInventory ObjectEquipped
    {
        get
        {
            return object_equipped;
        }
        set
        {
            if (IsEquippable(value))
            {
                object_equipped = value;
                if (object_equipped.linked_obj != null)
                {
                    // OnEquipped is raised before the component is stored and its OnEquipp hook
                    // runs, so its listeners still see the previous ComponentEquipped.
                    if (OnEquipped != null)
                    {
                        OnEquipped.Invoke();
                    }
                    IEquippable component = object_equipped.linked_obj.GetComponent<IEquippable>();
                    if (component != null)
                    {
                        ComponentEquipped = component;
                        component.OnEquipp(Singleton.Instance.CharacterManager.EquipManager);                      
                    }
                }
                else
                {
                    Debug.Log("Object selected is not equippable");
                }

            }
            else
            {
                // Only object_equipped is cleared here; component_equipped keeps whatever value it
                // had.
                object_equipped = null;
            }
        }
    }

    public void EquippObject(Inventory.ObjectInventory _obj)
    {
        ObjectEquipped = _obj;
        Singleton.Instance.CharacterManager.EquipObject();
    }

    public void UnEquippObject()
    {
        if (component_equipped != null)
        {
            component_equipped.OnUnEquipp(Singleton.Instance.CharacterManager.EquipManager);
        }
        ObjectEquipped = null;
        Singleton.Instance.CharacterManager.UnequipObject();

        dir_equipped = DIRECTIONS.NONE;
        Singleton.Instance.UI_Quick.Unequipp(false);

    }
    #region Quick inventory

    public void QuickEquipp(DIRECTIONS _dir)
    {
        // Does nothing unless the last call to ShowQuickUI passed true.
        if(!ui_showed)
        {
            return;
        }
        //if the selected slot is empty
        Inventory.ObjectInventory obj_in_quick = GetQuickObject(_dir);
        if (obj_in_quick == null)
        {
            return;
        }

        //Unequip object
        if (dir_equipped==_dir)
        {
            // Pressing the direction that is already equipped unequips it. For example, with
            // dir_equipped set to LEFT, pressing LEFT clears the object and passes true to the
            // quick UI, while pressing RIGHT skips this branch and equips the right slot. Unlike
            // UnEquippObject, this path does not call OnUnEquipp.
            dir_equipped = DIRECTIONS.NONE;
            ObjectEquipped = null;
            Singleton.Instance.CharacterManager.UnequipObject();
            Singleton.Instance.UI_Quick.Unequipp(true);
            return;
        }
        //Equip new object
        EquippObject(GetQuickObject(_dir));
        Singleton.Instance.UI_Quick.ShowObjectEquipped(_dir);
        dir_equipped = _dir;
    }
         
    #endregion

    public void Awake()
    {
        dic_quicks.Add(DIRECTIONS.LEFT, null);
        dic_quicks.Add(DIRECTIONS.DOWN, null);
        dic_quicks.Add(DIRECTIONS.RIGHT, null);
        dic_quicks.Add(DIRECTIONS.UP, null);
    }

    public void ShowQuickUI(bool _value)
    {
        Singleton.Instance.UI_Quick.ShowUIFixed(_value);
        ui_showed = _value;

    }

    public List<DIRECTIONS> GetObjectQuickDirections(Inventory.ObjectInventory _obj)
    {
        List<DIRECTIONS> list_returned_directions = new List<DIRECTIONS>();
        // One object can fill several slots, because SetQuickObject never clears the other
        // directions, so the list can hold more than one entry; passing null lists the empty
        // slots.
        foreach(var pair in dic_quicks)
        {
            if(pair.Value==_obj)
            {
                list_returned_directions.Add(pair.Key);
            }
        }
        return list_returned_directions;

    }

    /// <summary>
    /// Returns true only when the object, its linked_obj and an IEquippable component on that
    /// linked object all exist; only a missing linked_obj is logged.
    /// </summary>
    public static bool IsEquippable(Inventory.ObjectInventory _obj)
    {
        if (_obj != null)
        {
            if (_obj.linked_obj != null)
            {
                IEquippable component = _obj.linked_obj.GetComponent<IEquippable>();
                if (component != null)
                {
                    return true;
                }
                else
                    return false;

            }
            else
            {
                Debug.Log("Object selected is not equippable");
                return false;
            }

        }
        else
        {
            return false;
        }
    }

    public void SetQuickObject(DIRECTIONS _dir, Inventory.ObjectInventory _obj)
    {
        // Assigning an object to a slot that already holds it empties the slot. With sword on
        // LEFT, SetQuickObject(LEFT, sword) sets LEFT to null, while SetQuickObject(LEFT, shield)
        // replaces the sword. OnQuickAssigned fires in both cases.
        if(dic_quicks[_dir]==_obj)
        {
            dic_quicks[_dir] = null;
        }
        else
        {
            dic_quicks[_dir] = _obj;
        }
        if (OnQuickAssigned != null)
        {
            OnQuickAssigned.Invoke();
        }
    }

    public Inventory.ObjectInventory GetQuickObject(DIRECTIONS _dir)
    {
        return dic_quicks[_dir];
    }

    private void SetComponentAsEquipped(IEquippable _obj)
    {
        component_equipped = _obj;
    }

   
}
