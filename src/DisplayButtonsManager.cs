/*
 * Maps each inventory category to a screen object and lets callers show one screen and collect the
 * ButtonDisplay children on it. Awake fills the map and records the child buttons. It then hides
 * every direct child, so screens stay hidden until SetButtons or ShowScreen activates them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayButtonsManager : MonoBehaviour
{
    public GameObject ToolsScreen;
    public GameObject ResourcesScreen;
    public GameObject DocumentsObjectsScreen;
    public GameObject ProcessedScreen;
    public GameObject PolaroidScreen;

    List<GameObject> list_buttons = new List<GameObject>();
    Dictionary<TYPE_OBJECT_INVENTORY, GameObject> dic_screens = new Dictionary<TYPE_OBJECT_INVENTORY, GameObject>();

    void Awake()
    {
        dic_screens.Add(TYPE_OBJECT_INVENTORY.DOCUMENTS, DocumentsObjectsScreen);
        dic_screens.Add(TYPE_OBJECT_INVENTORY.RESOURCE, ResourcesScreen);
        dic_screens.Add(TYPE_OBJECT_INVENTORY.TOOL, ToolsScreen);
        dic_screens.Add(TYPE_OBJECT_INVENTORY.PROCESSED, ProcessedScreen);
        dic_screens.Add(TYPE_OBJECT_INVENTORY.POLAROID, PolaroidScreen);
        ResetListButtons();
        HideAll();
    }

    void Start()
    {
    }

    public void ShowScreen(TYPE_OBJECT_INVENTORY _type, bool _value)
    {
        // The indexer throws KeyNotFoundException for a type missing from the map; the null check
        // only covers an inspector slot left empty.
        GameObject obj_screen = dic_screens[_type];

        if (obj_screen != null)
        {
            obj_screen.SetActive(_value);
        }
    }

    /// <summary>
    /// Deactivates direct children only; deeper descendants keep their own active state.
    /// </summary>
    void HideAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void AddButton(GameObject _button_go)
    {
        // The copy is parented here but not added to list_buttons, which ResetListButtons fills
        // only from Awake.
        GameObject copy = Instantiate(_button_go);
        copy.transform.SetParent(this.transform);
    }

    void ResetListButtons()
    {
        list_buttons.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            ButtonDisplay script = transform.GetChild(i).GetComponent<ButtonDisplay>();
            if (script != null)
            {
                list_buttons.Add(script.gameObject);
            }
        }
    }

    /// <summary>
    /// Appends rather than replaces: the caller's list gets one entry per child of the screen, null
    /// for a child without ButtonDisplay, and then the screen is activated.
    /// </summary>
    public void SetButtons(ref List<ButtonDisplay> _list_screen_buttons, TYPE_OBJECT_INVENTORY _type_screen)
    {
        GameObject parent_screen = dic_screens[_type_screen];
        if(parent_screen != null)
        {
            for (int i = 0; i < parent_screen.transform.childCount; i++)
            {
                _list_screen_buttons.Add(parent_screen.transform.GetChild(i).GetComponent<ButtonDisplay>());

            }
            ShowScreen(_type_screen, true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }


}
