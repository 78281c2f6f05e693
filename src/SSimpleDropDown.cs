/*
 * Wraps a Unity Dropdown as an option item and tracks whether its list is open. Click toggles the
 * list open or shut, and Cancel shuts an open list before falling back to the base cancel. While
 * the list is open, up and down input steps the dropdown value instead of moving through the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SSimpleDropDown : SOptionMenuItem
{
    private Dropdown linked_dropdown;

    [SerializeField]
    private TYPE_DROPDOWN type_dropdown;

    /// <summary>
    /// Set only by Click and Cancel, so it follows the list only when the list is opened and closed
    /// through them.
    /// </summary>
    bool is_being_shown;

    public override void Awake()
    {
        base.Awake();
        linked_dropdown = GetComponent<Dropdown>();
    }

    public override void Start()
    {
        base.Start();
        linked_dropdown.onValueChanged.AddListener(OnDropdownValueChange);
    }

    public void OnDropdownValueChange(int _value)
    {
        
    }

    public override void Click()
    {
        base.Click();
        if(is_being_shown)
        {
            is_being_shown = false;
            linked_dropdown.Hide();
           
        }
        else
        {
            is_being_shown = true;
            linked_dropdown.Show();
        }
    }

    public override void Cancel()
    {
        if (is_being_shown)
        {
            is_being_shown = false;
            linked_dropdown.Hide();
            
        }
        else
        {
            base.Cancel();
        }
    }
    public override void MoveInput(DIRECTIONS _direction)
    {
        if (is_being_shown)
        {
            if(_direction == DIRECTIONS.UP)
            {
                // Left and right are ignored while the list is open.
                linked_dropdown.value -= 1;
            }
            else if(_direction == DIRECTIONS.DOWN)
            {
                linked_dropdown.value += 1;
            }
        }
        else
        {
            base.MoveInput(_direction);
        }
    }


    public override void SetUIAsOptions()
    {
        base.SetUIAsOptions();
        if(linked_dropdown == null || Singleton.Instance.OptionsManager == null)
        {
            return;
        }
        switch (type_dropdown)
        {
            case TYPE_DROPDOWN.NONE:
                break;
           
        }
    }


}
