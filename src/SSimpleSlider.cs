/*
 * Ties a Unity Slider to one float option chosen by type_slider, such as brightness, a sound
 * volume or a sensitivity. Each slider change shows the raw number in text_value and is written
 * into the options data, except while the options manager is refreshing the screen. SetUIAsOptions
 * sets the slider from the stored option. Left and right input are swallowed, and the horizontal
 * axis moves the slider instead, while up and down still move between menu items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SSimpleSlider : SOptionMenuItem
{
    private Slider linked_slider;

    [SerializeField]
    private TYPE_SLIDER type_slider;

    [SerializeField]
    private Text text_value;

    public override void Awake()
    {
        base.Awake();
    }
	
	/// <summary>
	/// Looks up the slider and adds the change listener, returning early once is_initialized is set
	/// so the listener is not added twice.
	/// </summary>
	public override void Initialize()
    {
        if(is_initialized)
        {
            return;
        }

        linked_slider = GetComponent<Slider>();
        linked_slider.onValueChanged.AddListener(OnSliderValueChange);
        base.Initialize();
    }

	public override void Start()
	{
		base.Start();
        // linked_slider is assigned only in Initialize, so this line relies on that having run
        // first.
        text_value.text = linked_slider.value.ToString();
    }
	
    void OnSliderValueChange(float _value)
    {
        // The label updates even during a refresh, so it always shows the slider's value.
        text_value.text = _value.ToString();

        if (Singleton.Instance.OptionsManager.IsRefreshingScreen)
        {
            return; 
        }

        switch(type_slider)
        {
            case TYPE_SLIDER.BRIGHTNESS:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Brightness = _value;
                break;
            case TYPE_SLIDER.SOUND_VOLUME:
                Singleton.Instance.OptionsManager.OptionsData.SoundOptions.SoundVolume = _value;
                break;
            case TYPE_SLIDER.MUSIC_VOLUME:
                Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MusicVolume = _value;
                break;
            case TYPE_SLIDER.MASTER_VOLUME:
                Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MasterVolume = _value;
                break;
            case TYPE_SLIDER.MOUSE_SENSITIVITY:
                Singleton.Instance.OptionsManager.OptionsData.GameOptions.GeneralSensitivity = _value;
                break;
            case TYPE_SLIDER.AIM_SENSITIVITY:
                Singleton.Instance.OptionsManager.OptionsData.GameOptions.AimSensitivity = _value;
                break;
            case TYPE_SLIDER.POLAROID_SENSITIVITY:
                Singleton.Instance.OptionsManager.OptionsData.GameOptions.PolaroidSensitivity = _value;
                break;
        }
    }



    public override void MoveInput(DIRECTIONS _direction)
    {
        switch (_direction)
        {
            // Left and right do nothing here; ReceiveHorizontalLeft moves the slider instead.
            case DIRECTIONS.LEFT:
                break;
            case DIRECTIONS.RIGHT:
                break;
            case DIRECTIONS.UP:
                base.MoveInput(_direction);
                break;
            case DIRECTIONS.DOWN:
                base.MoveInput(_direction);
                break;
            case DIRECTIONS.NONE:
                break;
        }
    }

    public override void ReceiveHorizontalLeft(float _value_axis)
    {
        base.ReceiveHorizontalLeft(_value_axis);
        // Only deflections past 0.75 move the slider, at 1.25 times maxValue per second scaled by
        // the axis, on unscaled time so time scale has no effect. At maxValue 1, holding full
        // right for 0.5 s adds 0.625.
        if(Mathf.Abs(_value_axis) > 0.75f)
        {
            linked_slider.value += _value_axis * Time.unscaledDeltaTime * (linked_slider.maxValue * 1.25f);
        }
        
    }

    public override void SetUIAsOptions()
    {
        base.SetUIAsOptions();
		// Initializes first if the slider has not been looked up yet.
		if(linked_slider==null)
		{
			Initialize();
		}
        if (Singleton.Instance.OptionsManager == null)
        {
            return;
        }
        switch (type_slider)
        {
            case TYPE_SLIDER.NONE:
                break;
            case TYPE_SLIDER.BRIGHTNESS:
                // Setting value raises onValueChanged when it differs, so OnSliderValueChange runs
                // and updates the label.
                linked_slider.value = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Brightness;
                break;
            case TYPE_SLIDER.SOUND_VOLUME:
                linked_slider.value =  Singleton.Instance.OptionsManager.OptionsData.SoundOptions.SoundVolume ;
                break;
            case TYPE_SLIDER.MUSIC_VOLUME:
                linked_slider.value =  Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MusicVolume ;
                break;
            case TYPE_SLIDER.MASTER_VOLUME:
                linked_slider.value =  Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MasterVolume;
                break;
            case TYPE_SLIDER.MOUSE_SENSITIVITY:
                linked_slider.value = Singleton.Instance.OptionsManager.OptionsData.GameOptions.GeneralSensitivity;
                break;
            case TYPE_SLIDER.AIM_SENSITIVITY:
                linked_slider.value = Singleton.Instance.OptionsManager.OptionsData.GameOptions.AimSensitivity;
                break;
            case TYPE_SLIDER.POLAROID_SENSITIVITY:
                linked_slider.value = Singleton.Instance.OptionsManager.OptionsData.GameOptions.PolaroidSensitivity;
                break;
        }
    }


}
