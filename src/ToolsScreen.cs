/*
 * Runs an inventory tab with two grids: the shared object grid filled with TOOL objects and its
 * own grid_key_objects filled with KEY_OBJECT items. The key grid starts as actual_grid with its
 * first entry selected, so direction input moves it. ChangeToGrid switches actual_grid between the
 * two grids for TOOL and KEY_OBJECT and ignores every other type. Closing deactivates the shared
 * grid and display before the base closes.
 */
using UnityEngine;
using Inventory;

public class ToolsScreen : Menu.BasicInventoryScreen
{

    public ObjectGrid grid_key_objects;
    // Use this for initialization       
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

        // The key grid is filled only when the shared grid exists; grid_key_objects must be
        // assigned in the inspector.
        if (object_grid != null)
        {
            object_grid.gameObject.SetActive(true);
            object_grid.SetGrid(Singleton.Instance.InventoryManager.GetAllObjectsOfType(TYPE_OBJECT_INVENTORY.TOOL));
            grid_key_objects.SetGrid(Singleton.Instance.InventoryManager.GetAllObjectsOfType(TYPE_OBJECT_INVENTORY.KEY_OBJECT));
            actual_grid = grid_key_objects;
            actual_grid.SelectFirst();
        }

        if (object_display != null)
        {
            object_display.gameObject.SetActive(true);
            // Clears list_buttons without setting buttons for any type.
            list_buttons.Clear();       
        }
    }

    public override void CloseInInventory()
    {
        if (object_grid != null)
        {
            object_grid.gameObject.SetActive(false);                        
        }

        if (object_display != null)
        {
            object_display.gameObject.SetActive(false);            
        }

        base.CloseInInventory();
    }    

    public override void OnInputButtonADown()
    {
    }

    public override void OnInputButtonAUp()
    {
    }

    public override void OnInputDownDown()
    {
        base.OnInputDownDown();
    }

    public override void OnInputExitUp()
    {
        // Blocks further input this frame, then runs the base B behaviour, which returns the game
        // to NORMAL.
        Singleton.Instance.InputManager.BlockFrameInput();
        base.OnInputButtonBUp();
    }

    public void EquippObject()
    {
        if (object_display != null)
        {
            // Has the shared display equip its selected object, if the display is cached.
            object_display.EquippSelected();
        }
    }

    public void InputY()
    {
    }


    public override void ChangeToGrid(TYPE_OBJECT_INVENTORY _type)
    {
        switch (_type)
        {
            case TYPE_OBJECT_INVENTORY.PROCESSED:
                break;
            case TYPE_OBJECT_INVENTORY.RESOURCE:
                break;
            case TYPE_OBJECT_INVENTORY.TOOL:
                actual_grid = object_grid;
                break;
            case TYPE_OBJECT_INVENTORY.KEY_OBJECT:
                actual_grid = grid_key_objects;
                break;
            case TYPE_OBJECT_INVENTORY.DOCUMENTS:
                break;
        }
    }

    public override void ReachFinal(DIRECTIONS _dir, out bool _can_continue)
    {
        // Always lets navigation continue, like the base.
        _can_continue = true;
    }
}
