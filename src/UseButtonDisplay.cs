/*
 * Inventory button labeled "Use" whose click makes the object selected in the object display the
 * equipped object, then runs the base click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UseButtonDisplay : ButtonDisplay
{
    protected override void Start()
    {
        SetButtonText("Use");
    }

    // Update is called once per frame
    void Update()
    {

    }


    public override void RefreshOnSelected()
    {
        base.RefreshOnSelected();
    }

    public override void OnClick()
    {
        Singleton.Instance.InventoryManager.Inventory_Equipment.ObjectEquipped = Singleton.Instance.InventoryMenu.ObjectDisplay.SelectedObject;
        base.OnClick();
    }
}
