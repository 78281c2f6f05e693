/*
 * Ties a Unity Toggle to one boolean option chosen by type_toggle, covering graphics effects, full
 * screen, mute, inverted Y axis and camera assistance. Each toggle change is written into the
 * options data, except while the options manager is refreshing the screen. Click flips the toggle,
 * and SetUIAsOptions sets it from the stored option.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SSimpleToggle : SOptionMenuItem
{
    private Toggle linked_toggle;

    [SerializeField]
    private TYPE_TOGGLE type_toggle;

    public override void Awake()
    {
        base.Awake();
        // The toggle is found in Awake, but the listener is added only in Start, so changes made
        // before Start are not written to the options.
        linked_toggle = GetComponent<Toggle>();
    }

    public override void Start()
    {
        base.Start();
        linked_toggle.onValueChanged.AddListener(OnToggleValueChange);
    }

    void OnToggleValueChange(bool _value)
    {
        // SetUIAsOptions setting isOn raises this handler as well, whenever the value changes.
        if (Singleton.Instance.OptionsManager.IsRefreshingScreen)
        {
            return;
        }

        // NONE has no case, so a toggle of that type writes nothing.
        switch (type_toggle)
        {
            case TYPE_TOGGLE.BLOOM:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Bloom = _value;
                break;
            case TYPE_TOGGLE.INVERT_AXIS_Y:
                Singleton.Instance.OptionsManager.OptionsData.GameOptions.InvertAxisY = _value;
                break;
            case TYPE_TOGGLE.VIGNETTING:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Vignetting = _value;
                break;
            case TYPE_TOGGLE.MOTION_BLUR:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.MotionBlur = _value;
                break;
            case TYPE_TOGGLE.MUTE:
                Singleton.Instance.OptionsManager.OptionsData.SoundOptions.Mute = _value;
                break;
            case TYPE_TOGGLE.FULL_SCREEN:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.FullScreen = _value;
                break;
            case TYPE_TOGGLE.CAMERA_ASISTANCE:
                Singleton.Instance.OptionsManager.OptionsData.GameOptions.CameraAsistance = _value;
                break;
            case TYPE_TOGGLE.DEPTH_OF_FIELD:
                Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.DepthOfField = _value;
                break;
        }
    }


    public override void Click()
    {
        base.Click();
        // Flipping isOn raises onValueChanged, so the click reaches OnToggleValueChange and the
        // option is stored.
        linked_toggle.isOn = !linked_toggle.isOn;
    }

    public override void SetUIAsOptions()
    {
        base.SetUIAsOptions();
        // Returns if Awake has not yet found the toggle or if there is no options manager.
        if(linked_toggle == null || Singleton.Instance.OptionsManager == null)
        {
            return;
        }
        switch (type_toggle)
        {
            case TYPE_TOGGLE.NONE:
                break;
            case TYPE_TOGGLE.BLOOM:
                // The stored option becomes the toggle state; if it differs from the current
                // state, OnToggleValueChange runs too.
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Bloom;
                break;
            case TYPE_TOGGLE.INVERT_AXIS_Y:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GameOptions.InvertAxisY;
                break;
            case TYPE_TOGGLE.MUTE:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.SoundOptions.Mute;
                break;
            case TYPE_TOGGLE.VIGNETTING:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.Vignetting;
                break;
            case TYPE_TOGGLE.MOTION_BLUR:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.MotionBlur;
                break;
            case TYPE_TOGGLE.FULL_SCREEN:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.FullScreen;
                break;
            case TYPE_TOGGLE.CAMERA_ASISTANCE:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GameOptions.CameraAsistance;
                break;
            case TYPE_TOGGLE.DEPTH_OF_FIELD:
                linked_toggle.isOn = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.DepthOfField;
                break;
        }

    }


}
