/*
 * Cycles an integer index through a list of items and wraps at both ends, driven by its left and
 * right buttons or by left and right input. Each step raises the public OnValueChange event and
 * then OnValueChangeFunction, which uses type_selector to push the index into the character
 * selection as a gender. SetUIAsOptions works the other way: it loads the index from the character
 * selection and calls SetUIAsValue, a hook that subclasses override to display the item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class SOptionsSelector : SOptionMenuItem
{
	[SerializeField]
    private SOptionSelectorButton left_button;
	[SerializeField]
	private SOptionSelectorButton right_button;
    [SerializeField]
    private TYPE_SELECTOR type_selector;
    [SerializeField]
    protected int value;
	/// <summary>
	/// Filled lazily by the subclasses' ListItems overrides; nothing in this class assigns it.
	/// </summary>
	protected List<object> list_objects;

    public UnityEvent OnValueChange = new UnityEvent();

	#region Properties

	protected virtual List<object> ListItems
	{
		get { return list_objects; }
	}

	#endregion
	public override void Start()
    {
        base.Start();
		// Listeners are added only while playing, but OverOff still runs so the label starts in
		// its normal color.
		if (Application.isPlaying)
		{
			left_button.ButtonLinked.onClick.AddListener(MoveLeft);
			right_button.ButtonLinked.onClick.AddListener(MoveRight);
		}
        OverOff();
    }

	void MoveLeft()
	{
        MoveIndex(-1);
	}

	void MoveRight()
	{
        MoveIndex(1);

	}
    void MoveIndex(int _dir)
    {
        // With 3 items, value 2 plus 1 reaches 3 and resets to 0, and value 0 minus 1 gives -1 and
        // jumps to 2.
        if (value + _dir >= ListItems.Count)
        {
            value = 0;
        }
        else if (value + _dir < 0)
        {
            value = ListItems.Count - 1;
        }
        else
        {
            value += _dir;
        }
         
        //Change UI
        if (OnValueChange != null)
        {
            // Listeners hear the change first, then the subclass refreshes its display and the
            // selection is applied.
            OnValueChange.Invoke();
            OnValueChangeFunction();
        }

    }


    public override void MoveInput(DIRECTIONS _direction)
    {
        if (_direction == DIRECTIONS.LEFT)
        {
            MoveLeft();
        }
        else if (_direction == DIRECTIONS.RIGHT)
        {
            MoveRight();
        }
        else
        {
            base.MoveInput(_direction);
        }
    }
    public override void Over()
    {
        base.Over();
        text_option_name.color = color_block_linked.highlightedColor;
    }

    public override void OverOff()
    {
        base.OverOff();
		if(text_option_name != null)
        text_option_name.color = color_block_linked.normalColor;
    }
    protected virtual void SetUIAsValue()
    {
  
    }

    protected virtual void OnValueChangeFunction()
    {
        switch (type_selector)
        {
            case TYPE_SELECTOR.NONE:
                break;
            case TYPE_SELECTOR.GENDER:
                // The index is cast straight to the gender enum, so the item order must follow the
                // enum's numeric order.
                Singleton.Instance.CharacterSelection.SetSailorGender((SCharacterSelection.GENDER)value);
                break;
            case TYPE_SELECTOR.GENDER_APPEARANCE:
                Singleton.Instance.CharacterSelection.SetAppearence((SCharacterSelection.GENDER)value);
				Singleton.Instance.CharacterSelection.SetMeshes();
				Singleton.Instance.AnalyticsManager.SendCustomEvent("ChangeGenderFromMenu");
				
                break;
            case TYPE_SELECTOR.LOVE_APPEARANCE:
                Singleton.Instance.CharacterSelection.SetLoveGender((SCharacterSelection.GENDER)value, false);
                break;
        }
    }

    public override void SetUIAsOptions()
    {
        base.SetUIAsOptions();
        // Without an OptionsManager, value and the display stay as they were.
        if(Singleton.Instance.OptionsManager == null)
        {
            return;
        }

        switch(type_selector)
        {
            case TYPE_SELECTOR.NONE:
                break;
            case TYPE_SELECTOR.GENDER:
                value = (int)Singleton.Instance.CharacterSelection.PlayerGender;
                break;
            case TYPE_SELECTOR.GENDER_APPEARANCE:
                value = (int)Singleton.Instance.CharacterSelection.PlayerAppearence;
                break;
            case TYPE_SELECTOR.LOVE_APPEARANCE:
                value = (int)Singleton.Instance.CharacterSelection.LoverGender;
                break;


        }
        // Refreshes the display without raising OnValueChange, so loading the stored setting does
        // not write it back.
        SetUIAsValue();
    }
}
