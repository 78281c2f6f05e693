/*
 * Builds a fixed column of document rows under panel_parent_buttons and fills them with the
 * inventory's DOCUMENTS objects. It tracks the selected row by index for up and down moves.
 * SetScreen must come before Initialize, because CreateAllDisplay hands screen to each row.
 * SetDisplay runs after that to fill the rows, select the first one and toggle the screen's
 * full-screen image. Clicks reach this class back through SelectButtonAtIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Inventory;
using UnityEngine.EventSystems;


public class SDocumentsObjectsDisplay : MonoBehaviour
{

    public GameObject prefab_ko_button;
    public GameObject panel_parent_buttons;

    [SerializeField]
    float spacing = 2;

    /// <summary>
    /// This is the highest row index, not a count. The loops run while i &lt;= MAX_ITEMS, so 3
    /// gives four rows.
    /// </summary>
    public int MAX_ITEMS = 3;
    int index_selected;

    DocumentsObjectsScreen screen;

    SDocumentsObjectButton button_selected;

    List<SDocumentsObjectButton> list_buttons = new List<SDocumentsObjectButton>();

    /// <summary>
    /// Counts the rows filled by the last SetDisplay, and MoveIndex uses it as the upper bound.
    /// </summary>
    int actives_buttons;

    public void Initialize()
    {
        CreateAllDisplay();
    }

    public void SetScreen(DocumentsObjectsScreen _screen)
    {
        screen = _screen;
    }

    /// <summary>
    /// button_selected stays null until SelectButtonAtIndex has run at least once.
    /// </summary>
    public InventorySlot GetSelectedObject()
    {
        return button_selected.ObjSlot;
    }

    public void CreateAllDisplay()
    {
        if (prefab_ko_button == null)
        {
            Debug.LogError("Need To Assign Prefab");
            return;
        }

        if (panel_parent_buttons == null)
        {
            Debug.LogError("Need To Assign Parent Panel");
            return;
        }

        for (int i = 0; i <= MAX_ITEMS; i++)
        {
            var go = Instantiate(prefab_ko_button);
            go.transform.SetParent(panel_parent_buttons.transform);

            if (go.GetComponent<SDocumentsObjectButton>() != null)
            {
                list_buttons.Add(go.GetComponent<SDocumentsObjectButton>());

                Vector2 pos = prefab_ko_button.GetComponent<RectTransform>().localPosition;
                pos.x = 0;
                // Rows stack downward from the prefab. Example: a prefab at y 0 with height 40 and
                // spacing 2 places rows at 0, -42, -84 and -126.
                pos.y = prefab_ko_button.GetComponent<RectTransform>().localPosition.y - (i * (prefab_ko_button.GetComponent<RectTransform>().sizeDelta.y + spacing));

                go.GetComponent<RectTransform>().localPosition = pos;

                go.GetComponent<RectTransform>().localScale = Vector3.one;
                list_buttons[i].SetScreen(screen);
                list_buttons[i].IndexInList = i;

            }
        }

        // The template is hidden only after all the clones were made from it while it was still
        // active.
        prefab_ko_button.SetActive(false);
    }

    /// <summary>
    /// Only for edit ui on Engine
    /// </summary>
    [ContextMenu("Simulate")]
    public void SimulateCreation()
    {
        // Editor-only preview of the same layout. Each run appends more rows to list_buttons.
        for (int i = 0; i <= MAX_ITEMS; i++)
        {
            var go = Instantiate(prefab_ko_button);
            go.transform.SetParent(panel_parent_buttons.transform);

            if (go.GetComponent<SDocumentsObjectButton>() != null)
            {
                list_buttons.Add(go.GetComponent<SDocumentsObjectButton>());

                Vector2 pos = prefab_ko_button.GetComponent<RectTransform>().localPosition;
                pos.x = 0;
                pos.y = prefab_ko_button.GetComponent<RectTransform>().localPosition.y - (i * (prefab_ko_button.GetComponent<RectTransform>().sizeDelta.y + spacing));

                go.GetComponent<RectTransform>().localPosition = pos;

                go.GetComponent<RectTransform>().localScale = Vector3.one;
                list_buttons[i].SetScreen(screen);

                list_buttons[i].IndexInList = i;
            }

        }
    }

    public void ShowSelectedAtFullScreen()
    {
        if(button_selected != null)
        {
            button_selected.ShowFull();
        }
    }

    void Reset()
    {
        actives_buttons = 0;
    }

    public void SetDisplay()
    {
        Reset();

        //Buscamos cuales son los tipos de documentos que tenemos
        List<InventorySlot> list_objects_type = Singleton.Instance.InventoryManager.GetAllObjectsOfType(TYPE_OBJECT_INVENTORY.DOCUMENTS);



        // Example with two documents: rows 0 and 1 are filled and numbered 1 and 2, rows 2 and 3
        // are deactivated, and actives_buttons ends at 2. Documents past index MAX_ITEMS are not
        // shown.
        for (int i = 0; i <= MAX_ITEMS; i++)
        {
            list_buttons[i].IsLast = false;

            if (i < list_objects_type.Count)
            {
                list_buttons[i].Activate();
                list_buttons[i].SetAsObject(list_objects_type[i], i + 1);

                // Every filled row starts unselected, which hides its arrow and calls screen.Hide.
                // SelectButtonAtIndex(0) then shows the first row.
                list_buttons[i].Unselect();

                actives_buttons++;
            }
            else
            {
                list_buttons[i].Deactivate();
            }
        }

       
        if (list_objects_type.Count > 0)
        {
            SelectButtonAtIndex(0);

            list_buttons[0].IsFirst = true;
            // IsLast was cleared on every row in the loop, so only the last filled row keeps it.
            list_buttons[actives_buttons - 1].IsLast = true;

            screen.MakeVisibleImgFullScreen(true);
        }
        else
        {
            screen.Hide();
            screen.MakeVisibleImgFullScreen(false);
        }
    }

    public void SelectButtonAtIndex(int _index)
    {
        // The previous row is unselected first, which hides its arrow and the screen before the
        // new row shows its object.
        if (button_selected != null)
        {
            button_selected.Unselect();
        }

        index_selected = _index;
        button_selected = list_buttons[index_selected];
        button_selected.Select();
    }

    /// <summary>
    /// Only UP and DOWN change the selection. UP lowers the index and DOWN raises it.
    /// </summary>
    public void Move(DIRECTIONS _dir)
    {
        switch (_dir)
        {
            case DIRECTIONS.LEFT:
                break;
            case DIRECTIONS.RIGHT:
                break;
            case DIRECTIONS.UP:
                MoveIndex(-1);
                break;
            case DIRECTIONS.DOWN:
                MoveIndex(+1);
                break;
            case DIRECTIONS.NONE:
                break;
        }
    }

    /// <summary>
    /// Refuses moves past the active rows, past index MAX_ITEMS, and above the first row.
    /// </summary>
    void MoveIndex(int _dir)
    {
        // Example with three filled rows: at index 2, DOWN tries 3, which is at least 3 and is
        // refused. At index 0, UP tries -1 and is refused by the next check.
        if (index_selected + _dir >= actives_buttons || index_selected + _dir > MAX_ITEMS)
        {
            return;
        }

        if (index_selected + _dir < 0)
        {
            return;
        }

        SelectButtonAtIndex(index_selected + _dir);
    }
}
