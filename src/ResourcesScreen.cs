/*
 * After the base appearance, fills the shared object grid with every RESOURCE object and has the
 * display's button manager set buttons for that type into list_buttons; closing only defers to the
 * base.
 */
using UnityEngine;

public class ResourcesScreen : Menu.BasicInventoryScreen {
    void Start()
    {

    }

    // Update is called once per frame       
    void Update()
    {

    }

    public override void AppearInInventory()
    {
        base.AppearInInventory();
        
        if (object_grid != null)
        {
            object_grid.SetGrid(Singleton.Instance.InventoryManager.GetAllObjectsOfType(TYPE_OBJECT_INVENTORY.RESOURCE));
        }

        if (object_display != null)
        {
            object_display.ButtonsManager.SetButtons(ref list_buttons, TYPE_OBJECT_INVENTORY.RESOURCE);
        }
    }

    public override void CloseInInventory()
    {
        base.CloseInInventory();
    }
}
