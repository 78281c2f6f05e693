/*
 * Keeps a scrollable grid of polaroid buttons in step with the side-mission photo manager's
 * polaroid list. SetPhotos reuses, adds or destroys buttons to match the data, wires explicit
 * navigation, marks special polaroids, then starts a coroutine that decodes each image into a
 * sprite, one per frame. Move steps the event-system selection through those links, syncs the
 * current index, and eases the scrollbar so the selection stays in view. SetScreen must be called
 * before SetPhotos or Move, since both use the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;

public class SPolaroidsContainer : MonoBehaviour {

    #region private serialized
    string data_path;
    /// <summary>
    /// Index into list_polaroid_buttons of the current polaroid; Move clamps it and then replaces
    /// it with the selected button's index.
    /// </summary>
    int index_actual_photo;
    [SerializeField]
    GridLayoutGroup grid_polaroids;
    [SerializeField]
    GameObject prefab_polaroid_button;
    [SerializeField]
    Scrollbar scroll_bar;
    /// <summary>
    /// Decoded sprites in the same order as list_polaroid_data; a count different from the data
    /// count triggers a full reload.
    /// </summary>
    List<Sprite> list_sprites_photos = new List<Sprite>();
   
    /// <summary>
    /// Live buttons under the grid, kept by SetPhotos at the same count and order as
    /// list_polaroid_data.
    /// </summary>
    List<SPolaroidButton> list_polaroid_buttons = new List<SPolaroidButton>();
    List<PolaroidData> list_polaroid_data = new List<PolaroidData>();
    /// <summary>
    /// Last polaroid reached through Move or ShowPolaroidScreen(button); used to restore lost
    /// selection and to measure scrolling.
    /// </summary>
    SPolaroidButton actual_polaroid_button;


    #endregion 

    /// <summary>
    /// Visible height taken from the grid's parent, the band AdjustScrollbarValue keeps the
    /// selection inside.
    /// </summary>
    float height_mask;
    /// <summary>
    /// Value the lerp coroutine moves toward; SetPhotos resets it to 1.
    /// </summary>
    float target_scrollbar;
    SPolaroidScreen screen;
    SSideMissionPhotoManager photo_mission_manager;
    /// <summary>
    /// Coroutine handles are kept so that a new run can stop the previous one first.
    /// </summary>
    IEnumerator rutine_target_scrollbar;
    IEnumerator rutine_load_polaroids;

	// Use this for initialization
    public void Start()
    {
        photo_mission_manager = Singleton.Instance.SideMissionPhotoManager;
    }

    public void Initialize()
    {
        data_path = Application.persistentDataPath + "/PolaroidData/";
    }

    public void SetScreen(SPolaroidScreen _screen_polaroids)
    {
        screen = _screen_polaroids;
    }

    void Update()
    {
      
    }

    public void SetPhotos()
    {
        height_mask = grid_polaroids.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        // SetPhotos can run before Start, so the manager is fetched here too.
        if (photo_mission_manager == null)
        {
            photo_mission_manager = Singleton.Instance.SideMissionPhotoManager;
        }
        // The index is only reset when sprites were loaded before; on the first call it keeps its
        // default of 0.
        if (list_sprites_photos.Count > 0)
        {                 
            index_actual_photo = 0;
           
        }
        // The data is copied, so changes in the manager only appear after the next SetPhotos.
        list_polaroid_data.Clear();
        list_polaroid_data.AddRange(Singleton.Instance.SideMissionPhotoManager.PolaroidDataList);

        //now creates the buttons
        int buttons_to_create = Mathf.Max(0, list_polaroid_data.Count - list_polaroid_buttons.Count);
        // Buttons are reused. With 5 buttons and 3 entries, the last 2 are destroyed; with 3
        // buttons and 5 entries, 2 are created.
        while (list_polaroid_buttons.Count > list_polaroid_data.Count)
        {
            Destroy(list_polaroid_buttons[list_polaroid_buttons.Count - 1].gameObject);
            list_polaroid_buttons.RemoveAt(list_polaroid_buttons.Count - 1);
        }
        for (int i = 0; i < buttons_to_create; i++)
        {
            //instantiates the object
            GameObject new_button_object = GameObject.Instantiate(prefab_polaroid_button);
            //puts the boton as its parent the grid layout group
            new_button_object.transform.SetParent(grid_polaroids.transform);
            // SetParent keeps world scale by default, so the local scale is reset to match the
            // grid.
            new_button_object.GetComponent<RectTransform>().localScale = Vector3.one;
            list_polaroid_buttons.Add(new_button_object.GetComponent<SPolaroidButton>());
            // The prefab is deactivated below, so later clones start inactive and are switched on
            // here.
            new_button_object.SetActive(true);
        }
        
        // Covers reused buttons too, so indices, navigation and mission icons follow the current
        // data order.
        for (int i = 0; i < list_polaroid_buttons.Count; i++)
        {
            list_polaroid_buttons[i].IndexInList = i;
            // The index is appended on every call, so the name of a reused button gains another
            // suffix each time.
            list_polaroid_buttons[i].name += i.ToString();
            //set the navigation between the buttons
            SetButtonNavigation(list_polaroid_buttons[i]);
            //if is a special polaroid lets show an icon
            if(photo_mission_manager.CheckIfPolaroidIsSpecial( list_polaroid_data[i].polaroid_mission_container))
            {
                list_polaroid_buttons[i].SetIconMission(true);
            }
            else
            {
                list_polaroid_buttons[i].SetIconMission(false);
            }
        }

        //lets disable the polaroid prefab
        prefab_polaroid_button.SetActive(false);

        // With at least one polaroid, the first button is selected, the scrollbar jumps to 1,
        // images load in the background and full screen is made visible. With none, full screen is
        // turned off.
        if (list_polaroid_buttons.Count > 0)
        {
            EventSystem.current.SetSelectedGameObject(list_polaroid_buttons[0].gameObject);
            scroll_bar.value = 1.0f;
            target_scrollbar = 1.0f;
            //let load the polaroids
            if (rutine_load_polaroids != null)
            {
                // Stops an older load so two coroutines don't fill the same sprite list.
                StopCoroutine(rutine_load_polaroids);
            }
            rutine_load_polaroids = LoadPolaroidsRutine();
            StartCoroutine(rutine_load_polaroids);                          
            screen.MakeVisibleFullScreen(true);
        }
        else
        {
            screen.MakeVisibleFullScreen(false); 
        }
    }

    /// <summary>
    /// ADJUSTS THE SCROLBAR DEPENDING ON THE SELECTED BOTTON XD
    /// </summary>
    void AdjustScrollbarValue()
    {
        // Adds the button's and the grid's anchored y. A value above 0 counts as past the top of
        // the visible band, and one below -height_mask as past the bottom. With height_mask 400, a
        // button at -450 and the grid at 0, the result is -450, so the target drops by 0.75.
        float button_y_relative = actual_polaroid_button.GetComponent<RectTransform>().anchoredPosition.y;
        float grid_y_relative = grid_polaroids.transform.GetComponent<RectTransform>().anchoredPosition.y;
        float global_y = button_y_relative + grid_y_relative;
        if (global_y > 0)
        {
            // SetPhotos uses 1 when the first button is selected, so raising the value scrolls
            // toward the start of the list.
            target_scrollbar += 0.75f;
            LaunchScrollbarRutine();
        }
        else
        {
            if(global_y < -height_mask)
            {
                target_scrollbar -= 0.75f;
                LaunchScrollbarRutine();
            }
        }
    }

    /// <summary>
    /// Each restart lerps from the scrollbar's current value, so quick repeated moves carry on from
    /// wherever the bar is.
    /// </summary>
    void LaunchScrollbarRutine()
    {
        if (rutine_target_scrollbar != null)
        {
            StopCoroutine(rutine_target_scrollbar);
        }
        rutine_target_scrollbar = LerpToTargetScrollbarRutine();
        StartCoroutine(rutine_target_scrollbar);
    }

    /// <summary>
    /// ADDS THE NAVIGATION TO A BUTTON UP,DOWN,LEFT,RIGHT
    /// </summary>
    /// <param name="_polaroid_button"></param>
    void SetButtonNavigation(SPolaroidButton _polaroid_button)
    {
        // Explicit mode with every link cleared first, so only the links set below exist and the
        // list never wraps around.
        Navigation buttonNavigation = new Navigation();
        buttonNavigation.mode = Navigation.Mode.Explicit;
        buttonNavigation.selectOnDown = null;
        buttonNavigation.selectOnUp = null;
        buttonNavigation.selectOnRight = null;
        buttonNavigation.selectOnLeft = null;

        // Left and right step by one index and so cross row ends; up and down step by the column
        // count. With 4 columns and 10 buttons, index 5 goes up to 1 and down to 9.
        if(grid_polaroids.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {  
            //start with left and rigth
            if(IndexInRange(_polaroid_button.IndexInList - 1))
            {
                buttonNavigation.selectOnLeft = list_polaroid_buttons[_polaroid_button.IndexInList - 1].ButtonLinked;
            }

            if(IndexInRange(_polaroid_button.IndexInList + 1))
            {
                buttonNavigation.selectOnRight = list_polaroid_buttons[_polaroid_button.IndexInList + 1].ButtonLinked;
            }

            if(IndexInRange(_polaroid_button.IndexInList - grid_polaroids.constraintCount) )
            {
                buttonNavigation.selectOnUp = list_polaroid_buttons[_polaroid_button.IndexInList - (grid_polaroids.constraintCount)].ButtonLinked;
            }

            if (IndexInRange(_polaroid_button.IndexInList + grid_polaroids.constraintCount))
            {
                buttonNavigation.selectOnDown = list_polaroid_buttons[_polaroid_button.IndexInList + grid_polaroids.constraintCount].ButtonLinked;
            }
            else
            {
                // Used when no slot lies directly below. If the button is above the last full-row
                // boundary, down jumps to the last button. With 4 columns and 10 buttons,
                // row_number is 2 and the boundary is 8, so index 6 or 7 goes down to 9, while 8
                // and 9 get no down link.
                int row_number = Mathf.FloorToInt((float)list_polaroid_buttons.Count / (float)grid_polaroids.constraintCount);
                if (_polaroid_button.IndexInList < (row_number * grid_polaroids.constraintCount))
                {
                    buttonNavigation.selectOnDown = list_polaroid_buttons[list_polaroid_buttons.Count - 1].ButtonLinked;
                }
            }
        }
        else
        {
            //start with left and rigth
            if (IndexInRange(_polaroid_button.IndexInList - 1))
            {
                // Without a fixed column count, only left and right are linked.
                buttonNavigation.selectOnLeft = list_polaroid_buttons[_polaroid_button.IndexInList - 1].ButtonLinked;
            }

            if (IndexInRange(_polaroid_button.IndexInList + 1))
            {
                buttonNavigation.selectOnRight = list_polaroid_buttons[_polaroid_button.IndexInList + 1].ButtonLinked;
            }
        }

        // Navigation is a struct, so the filled copy must be assigned back to take effect.
        _polaroid_button.ButtonLinked.navigation = buttonNavigation;
    }

    /// <summary>
    /// True only for 0 to Count-1.
    /// </summary>
    bool IndexInRange(int _index)
    {
        if (_index < 0)
        {
            return false;
        }

        if (_index >= list_polaroid_buttons.Count)
        {
            return false;
        }
        return true;
    }

    public void Move(DIRECTIONS _direction)
    {
        // UP and DOWN fall into the decrement branch, but the index is replaced further down once
        // a polaroid is selected.
        Selectable actual=null;
        if (_direction == DIRECTIONS.RIGHT)
        {
            index_actual_photo++;            
        }
        else
        {
            index_actual_photo--;
        }
        // With 5 buttons, RIGHT from index 4 gives 5, which is clamped back to 4.
        index_actual_photo = Mathf.Clamp(index_actual_photo, 0, list_polaroid_buttons.Count-1);

        // If focus is gone or sits on a non-polaroid, the last known polaroid is reselected when
        // there is one.
        if(EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.GetComponent<SPolaroidButton>()==null )
        {
            //in case we miss a button reference 
            if (actual_polaroid_button != null) EventSystem.current.SetSelectedGameObject(actual_polaroid_button.ButtonLinked.gameObject);
        }

        if (EventSystem.current.currentSelectedGameObject != null)
        {
            
            Selectable current_button_component = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            if (current_button_component == null)
            {
                Debug.LogError("actual button selectable == null "+ EventSystem.current.currentSelectedGameObject.name);
                return;
            }
            // With Explicit navigation, each Find call returns the link set in
            // SetButtonNavigation, or null, which leaves the selection where it is.
            switch (_direction)
            {
                case DIRECTIONS.LEFT:
                    actual = current_button_component.FindSelectableOnLeft();
                    break;
                case DIRECTIONS.RIGHT:
                    actual = current_button_component.FindSelectableOnRight();
                    break;
                case DIRECTIONS.UP:
                    actual = current_button_component.FindSelectableOnUp();
                    break;
                case DIRECTIONS.DOWN:
                    actual = current_button_component.FindSelectableOnDown();
                    break;
                case DIRECTIONS.NONE:
                    break;
            }
        }
        else
        {
            Debug.LogError("current selected == null");
            return;
        }

        //move button         
        if (actual != null)
        {
            EventSystem.current.SetSelectedGameObject(actual.gameObject);
        }
        //whatever the case is.... we change now the actual button
        SPolaroidButton selected_polaroid = EventSystem.current.currentSelectedGameObject.GetComponent<SPolaroidButton>();
        // A non-polaroid selection leaves the current button and index unchanged and skips
        // scrolling.
        if (selected_polaroid == null)
        {
            return;
        }
        actual_polaroid_button = selected_polaroid;
        // The selected button's index replaces the clamped step above, so the index matches what
        // is highlighted.
        index_actual_photo = actual_polaroid_button.IndexInList;
        //lets adjust the safe zone ;)
        AdjustScrollbarValue();
        //only if is showing full sccren
        if(screen.IsShowingFullScreen) ShowPolaroidScreen();
    }

    /// <summary>
    /// delta is 1/0.5 = 2, so actual_time grows at twice real time and percentage = actual_time/0.5
    /// reaches 1 after about 0.25 seconds.
    /// </summary>
    IEnumerator LerpToTargetScrollbarRutine()
    {
        float actual_time = 0f;
        float seconds_to_lerp = 0.5f;
        float delta = 1.0f / seconds_to_lerp;
        float percentage=0.0f;
        float initial_value = scroll_bar.value;

        while(true)
        {
            actual_time += delta * Time.deltaTime;
            percentage = actual_time / seconds_to_lerp;
            scroll_bar.value = Mathf.Lerp(initial_value, target_scrollbar, percentage);
            // The loop ends once the lerp has reached the target, or when the start value is
            // already within 0.025 of the target.
            if (percentage >= 1.0f || Mathf.Abs(target_scrollbar - initial_value) < 0.025f) 
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits one frame, then decodes only when the sprite count differs from the data count; equal
    /// counts keep the cached sprites.
    /// </summary>
    IEnumerator LoadPolaroidsRutine()
    {
        yield return null;
            if (list_sprites_photos.Count != list_polaroid_data.Count)
            {
                //we need to reload all
                list_sprites_photos.Clear();
                for (int i = 0; i < list_polaroid_data.Count; i++)
                {
                    // A 2x2 placeholder that LoadImage resizes and fills from the stored image
                    // bytes.
                    Texture2D texture_loaded = new Texture2D(2,2);
                    texture_loaded.LoadImage(list_polaroid_data[i].img_byte_array);

                    Sprite new_sprite = new Sprite();
                    // The sprite covers the whole texture, with its pivot at the bottom-left and
                    // 100 pixels per unit.
                    new_sprite = Sprite.Create(texture_loaded, new Rect(0, 0, texture_loaded.width, texture_loaded.height), new Vector2(0,0),100.0f);
                    list_sprites_photos.Add(new_sprite);
                    // Needs a button for every data entry, which SetPhotos sets up before starting
                    // this coroutine.
                    list_polaroid_buttons[i].SetPolaroidImage(list_sprites_photos[i]);
                    //if is a special polaroid lets show an icon
                    if (photo_mission_manager.CheckIfPolaroidIsSpecial(list_polaroid_data[i].polaroid_mission_container))
                    {
                        list_polaroid_buttons[i].SetIconMission(true);
                    }
                    else
                    {
                        list_polaroid_buttons[i].SetIconMission(false);
                    }
                    // One image per frame spreads the decoding over several frames.
                    yield return null;
                }
            }        
    }

    /// <summary>
    /// TELLS THE CURRENT UI  TO SHOW THE POLAROID IN FULL SCREEN
    /// </summary>
    public void ShowPolaroidScreen()
    {
        // The first flag is true only at index 0 and the second only at the last index, so with a
        // single button only the first is set.
        if(index_actual_photo==0)
        {
            Singleton.Instance.UIPolaroids.ShowPolaroid(list_polaroid_buttons[index_actual_photo].SpritePolaroid,true,false);
        }
        else if ( index_actual_photo >= list_polaroid_buttons.Count-1)
        {
            Singleton.Instance.UIPolaroids.ShowPolaroid(list_polaroid_buttons[index_actual_photo].SpritePolaroid, false, true);
        }
        else
        {
            Singleton.Instance.UIPolaroids.ShowPolaroid(list_polaroid_buttons[index_actual_photo].SpritePolaroid, false, false);
        }
    }
    /// <summary>
    /// Passes both flags as false whatever the index, and makes the button current so that Move and
    /// GetActualPolaroid follow it.
    /// </summary>
    public void ShowPolaroidScreen(SPolaroidButton _polaroid_button)
    {
        if( _polaroid_button != null )
        {
            Singleton.Instance.UIPolaroids.ShowPolaroid(_polaroid_button.SpritePolaroid, false, false);
            index_actual_photo = _polaroid_button.IndexInList;
            actual_polaroid_button = _polaroid_button;
        }
    }

    public Sprite GetActualPolaroid()
    {
        // Needs a valid index, so at least one button must exist.
        return list_polaroid_buttons [index_actual_photo].SpritePolaroid;
    }
        
}
