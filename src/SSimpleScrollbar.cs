/*
 * Turns a Unity Scrollbar into a stepped chooser with one step per entry of list_string_items,
 * converting the bar's 0-to-1 position into an index by multiplying it by steps minus one. Moving
 * the bar writes that index into the option chosen by type_scrollbar and shows the matching label,
 * which is looked up in the "ui" text table when localize_value is set. SetUIAsOptions works the
 * other way: it reads the stored option into value_selected and moves the bar to match.
 * modifying_value keeps the two directions from feeding back into each other.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class SSimpleScrollBar : SOptionMenuItem
{
	private Scrollbar linked_scrollbar;

    [SerializeField]
    private TYPE_SCROLLBAR type_scrollbar;

    [SerializeField]
    private Text text_value;

    private int value_selected;
    bool modifying_value;

    [SerializeField]
    bool localize_value;

    [SerializeField]
    protected List<string> list_string_items = new List<string>();

    public override void Start()
    {
        base.Start();
        Initialize();
    }

	public override void Initialize()
    {
        if(is_initialized)
        {
            return;
        }

        linked_scrollbar = GetComponent<Scrollbar>();

        linked_scrollbar.onValueChanged.AddListener(OnScrollbarValueChange);

        linked_scrollbar.numberOfSteps = list_string_items.Count;
        if (text_value != null && list_string_items.Count > 0)
        {
			// With 5 items the bar has 5 steps, so a value of 0.5 gives (int)(0.5 * 4) = 2, the
			// third label.
			value_selected =(int)(linked_scrollbar.value * (linked_scrollbar.numberOfSteps - 1));

			text_value.text = list_string_items[value_selected];
		}
		base.Initialize();
    }

	void OnScrollbarValueChange(float _value)
	{
		// value_selected is updated before the guards, so it follows the bar even when the option
		// write is skipped.
		int value = (int)(_value * (linked_scrollbar.numberOfSteps - 1));
		value_selected = value;

		if(modifying_value)
		{
			return;
		}

		// While the options manager is refreshing the screen, a bar move only updates
		// value_selected.
		if(Singleton.Instance.OptionsManager.IsRefreshingScreen || modifying_value)
		{
			return;
		}
		modifying_value = true;

		switch (type_scrollbar)
		{
			case TYPE_SCROLLBAR.GRAPHICS_QUALITY:
				// The options manager's is_changing_quality flag is held true only for the length
				// of this call.
				Singleton.Instance.OptionsManager.is_changing_quality = true;
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.SetQualitySettingsNoApply((QUALITY_SETTINGS)value_selected);
				Singleton.Instance.OptionsManager.is_changing_quality = false;
				break;
			case TYPE_SCROLLBAR.CLOUDS_QUALITY:
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.CloudsQuality = value_selected;
				break;
			case TYPE_SCROLLBAR.ANTIALIASING_QUALITY:
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.AntialiasingQuality = value_selected;
				break;
			case TYPE_SCROLLBAR.TEXTURE_QUALITY:
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.TextureQuality = value_selected;
				break;
			case TYPE_SCROLLBAR.SHADOWS:
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.ShadowsQuality = value_selected;
				break;
			case TYPE_SCROLLBAR.RESOLUTION:
				Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.IndexResolution = value_selected;
				break;
			case TYPE_SCROLLBAR.LANGUAGE:
				Singleton.Instance.OptionsManager.OptionsData.GameOptions.Language = (LANGUAGES)value_selected;
				break;
        }
		if(!localize_value)
		{
			text_value.text = list_string_items[value_selected];
		}
		else
		{
			text_value.text = Singleton.Instance.TextManager.GetText("ui",list_string_items[value_selected]);
		}
		modifying_value = false;

	}

	/// <summary>
	/// Ignores its argument and places the bar from value_selected, so index 2 of 5 steps gives 2 /
	/// 4 = 0.5. The change raises onValueChanged, which runs OnScrollbarValueChange.
	/// </summary>
	void SetValueSelectedToRawValue(float _value_to_set)
	{
		if (!modifying_value)
		{
			linked_scrollbar.value =(float)value_selected /(float)(linked_scrollbar.numberOfSteps-1);
        }
	}

    public override void MoveInput(DIRECTIONS _direction)
    {
        if (_direction == DIRECTIONS.LEFT)
        {
			// One step is 1 / (steps minus one) of the bar, which is 0.25 with 5 items; the
			// resulting change handler writes the option.
			linked_scrollbar.value -= 1f/(linked_scrollbar.numberOfSteps-1);

		}
        else if (_direction == DIRECTIONS.RIGHT)
        {
			linked_scrollbar.value += 1f/(linked_scrollbar.numberOfSteps-1);

		}
        else
        {
            base.MoveInput(_direction);
        }
    }

	public override void SetUIAsOptions()
	{
		base.SetUIAsOptions();
		if(linked_scrollbar == null)
		{
			Initialize();
		}
		if(Singleton.Instance.OptionsManager == null)
		{
			return;
		}
		switch(type_scrollbar)
		{
			case TYPE_SCROLLBAR.NONE:
				break;
			case TYPE_SCROLLBAR.GRAPHICS_QUALITY:
				value_selected = (int)Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.GetQualitySettings();
				break;
			case TYPE_SCROLLBAR.CLOUDS_QUALITY:
				value_selected = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.CloudsQuality;
				break;
			case TYPE_SCROLLBAR.ANTIALIASING_QUALITY:
				value_selected =   Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.AntialiasingQuality;
				break;
			case TYPE_SCROLLBAR.TEXTURE_QUALITY:
				value_selected =   Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.TextureQuality;
				break;
			case TYPE_SCROLLBAR.SHADOWS:
				value_selected =   Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.ShadowsQuality;
				break;
			case TYPE_SCROLLBAR.RESOLUTION:
				value_selected = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.IndexResolution;
				break;
			case TYPE_SCROLLBAR.LANGUAGE:
				value_selected =(int) Singleton.Instance.OptionsManager.OptionsData.GameOptions.Language;
				break;

		}

		// The label is set only when the bar's current position maps to an index inside the list.
		int raw_index = (int)(linked_scrollbar.value * (linked_scrollbar.numberOfSteps - 1));
		if (raw_index < list_string_items.Count && raw_index >= 0)
		{
			if(!localize_value)
			{
				text_value.text = list_string_items[value_selected];
			}
			else
			{
				text_value.text = Singleton.Instance.TextManager.GetText("ui",list_string_items[value_selected]);
			}
		}

		SetValueSelectedToRawValue(value_selected);
    }
}
