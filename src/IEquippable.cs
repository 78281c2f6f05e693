using UnityEngine;

/// <summary>
/// An object the character can equip through SEquipObjectManager.
/// </summary>
public interface IEquippable
{
    TYPE_BONE_OBJECT TypeBoneObject { get; }

    bool CanBeRotated { get; }

    float ActualCooldown { get; set; }

    float TimeCooldown { get; set; }

    void OnEquipp(SEquipObjectManager _equip_from);

    void OnUnEquipp(SEquipObjectManager _equip_from);

    bool CanUse();

    void Use();

    void OnFinishCooldown();

    void CustomPlacement(GameObject _obj);
}
