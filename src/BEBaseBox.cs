/*
 * Placeable object that leaves equip and unequip to its base class; on placement it destroys the
 * placed object's Animator, then runs the base placement.
 */
using UnityEngine;

public class BEBaseBox : BasicPlaceableObject 
{
    public override void OnEquipp(SEquipObjectManager _equip_from)
    {
        base.OnEquipp(_equip_from);
    }

    public override void OnUnEquipp(SEquipObjectManager _equip_from)
    {
        base.OnUnEquipp(_equip_from);
    }

    public override void CustomPlacement(GameObject _obj)
    {
        Destroy(_obj.GetComponent<Animator>());

        base.CustomPlacement(_obj);
    }
}
