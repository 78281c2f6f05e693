/*
 * Shows four quick-slot icons, one per direction, and highlights the one just used. Awake builds
 * the fixed UP, DOWN, LEFT, RIGHT order used for refreshes. Start registers it with the Singleton,
 * takes the empty sprite from UIManager, maps directions to icon objects and subscribes
 * RefreshIcons to the inventory's quick-assign event, so the sprites follow slot changes.
 * ShowUIFixed and ShowObjectEquipped make the canvas visible, and a hide request fades it out over
 * duration_fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIQuickEquipp : MonoBehaviour
{
    public GameObject canvas_go;
    public CanvasGroup canvas_group;


    public GameObject icon_up;
    public GameObject icon_down;
    public GameObject icon_left;
    public GameObject icon_right;

    Dictionary<DIRECTIONS, GameObject> dic_icons = new Dictionary<DIRECTIONS, GameObject>();
    List<DIRECTIONS> list_dirs = new List<DIRECTIONS>();


    public Color color_selected = Color.black;
    public Color color_normal = Color.white;

    public float duration_fade = 1f;
    InventoryEquipment inventory_equippment;

    Vector2 pos_player;
    bool is_active = false;

    public Vector2 offset_pos = new Vector2(0f, 0f);
    Sprite empty;

    void Awake()
    {
        list_dirs.Add(DIRECTIONS.UP);
        list_dirs.Add(DIRECTIONS.DOWN);
        list_dirs.Add(DIRECTIONS.LEFT);
        list_dirs.Add(DIRECTIONS.RIGHT);

        // Ends inactive. ShowUIFixed or ShowObjectEquipped activates the canvas later.
        canvas_go.SetActive(true);
        canvas_go.SetActive(false);
    }

	void Start ()
    {
        // Relies on UIManager having registered itself in its Awake.
        empty = Singleton.Instance.UI_Manager.empty;
        Singleton.Instance.UI_Quick = this;
        inventory_equippment = Singleton.Instance.InventoryManager.Inventory_Equipment;
        // Icons only refresh when a quick slot is assigned, not at startup.
        inventory_equippment.OnQuickAssigned.AddListener(RefreshIcons);

        dic_icons.Add(DIRECTIONS.UP, icon_up);
        dic_icons.Add(DIRECTIONS.DOWN, icon_down);
        dic_icons.Add(DIRECTIONS.LEFT, icon_left);
        dic_icons.Add(DIRECTIONS.RIGHT, icon_right);
    }
    

    void LateUpdate()
    {
        if(is_active == false)
        {
            return;
        }
    }

	void Update ()
    {
		
	}

    public void UnOverAll()
    {
        // Resets every icon to the normal colour, clearing any highlight.
        foreach(KeyValuePair<DIRECTIONS, GameObject> pair in dic_icons)
        {
            pair.Value.GetComponent<Image>().color = color_normal;
        }
    }

    public void Unequipp(bool show = true)
    {
        // Clears highlights. With show true it makes the group opaque without activating
        // canvas_go.
        UnOverAll();
        if(show)
        {
            canvas_group.alpha = 1f;
        }
    }

    void RefreshIcons()
    {
        // Walks the directions in list order. A slot with no object gets the empty sprite taken
        // from UIManager.
        for(int i = 0; i < list_dirs.Count; i++)
        {
            Inventory.ObjectInventory ob = inventory_equippment.GetQuickObject(list_dirs[i]);

            if(ob != null)
            {
                dic_icons[list_dirs[i]].GetComponent<Image>().sprite = ob.object_icon;
            }
            else
            {
                dic_icons[list_dirs[i]].GetComponent<Image>().sprite = empty;
            }
        }
    }

    public void UpdatePosition()
    {
        // Character screen position plus offset_pos.
        pos_player = Singleton.Instance.CharacterManager.GetPositionOnScreen();
        pos_player += offset_pos;

        //This panel positions the ui on the bottomleft corner
        transform.GetChild(0).GetChild(0).GetChild(0).transform.parent.GetComponent<RectTransform>().anchoredPosition = pos_player;     
    }

    public void ShowUIFixed(bool _value)
    {
        canvas_go.SetActive(true);
        // Stops any running fade on the group first, so an earlier fade-out cannot lower the alpha
        // after it is set here.
        canvas_group.GetComponent<AlphaTweens>().StopAllCoroutines();

        is_active = _value;
    
        // True shows instantly at full alpha. False fades to 0 over duration_fade, while canvas_go
        // stays active.
        if(_value == true)
        {
            canvas_group.alpha = 1f;
        }
        else
        {
            canvas_group.GetComponent<AlphaTweens>().AlphaToTarget(0f, duration_fade);
        }
    }

    public void ShowObjectEquipped(DIRECTIONS _dir)
    {
        canvas_go.SetActive(true);

        UnOverAll();
        ShowUIFixed(true);

        // With nothing equipped, the icons stay visible but none is highlighted.
        if(inventory_equippment.ObjectEquipped == null)
        {
            return;
        }

        // The indexer throws for a direction outside the four mapped in Start.
        dic_icons[_dir].GetComponent<Image>().color = color_selected;

        is_active = true;
        canvas_group.alpha = 1f;
    }


}
