/*
 * Registers the default input bindings for a PS4 controller used on PC. The base setup runs first
 * with the given key and axis lists, then the input type is set. Named actions are bound to axis
 * descriptors or joystick buttons through AddInputToDefault. The axis entries come in two groups,
 * passed true and false as the third argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class SInputPCPS4Config : SInputBaseConfiguration
{
    #region Public methods
    public override void InitializeAllInputs(List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis)
    {
        // Runs the base setup with the same lists before any default is registered here.
        base.InitializeAllInputs(list_all_keycodes, list_all_axis);

        my_type_input = TYPE_INPUT.PC_PS4;

        // Default axis configuration
        AddInputToDefault("Left"                , "Axis1InvertTrue"     , true);
        AddInputToDefault("Right"               , "Axis1InvertFalse"    , true);
        AddInputToDefault("Down"                , "Axis2InvertFalse"    , true);
        AddInputToDefault("Up"                  , "Axis2InvertTrue"     , true);
        AddInputToDefault("RightJoystickLeft"   , "Axis3InvertTrue"     , true);
        AddInputToDefault("RightJoystickRight"  , "Axis3InvertFalse"    , true);
        AddInputToDefault("RightJoystickDown"   , "Axis6InvertFalse"    , true);
        AddInputToDefault("RightJoystickUp"     , "Axis6InvertTrue"     , true);
        // Only the two trigger axes pass the extra true argument.
        AddInputToDefault("TriggerRight"        , "Axis5InvertFalse"    , true, true);
        AddInputToDefault("TriggerLeft"         , "Axis4InvertFalse"    , true, true);
        AddInputToDefault("LeftPad"             , "Axis7InvertTrue"     , true);
        AddInputToDefault("RightPad"            , "Axis7InvertFalse"    , true);
        AddInputToDefault("DownPad"             , "Axis8InvertTrue"     , true);
        AddInputToDefault("UpPad"               , "Axis8InvertFalse"    , true);

        // Default key configuration
        AddInputToDefault("ButtonA", KeyCode.JoystickButton1);
        // ButtonB and Cancel share JoystickButton2, so one press maps to both actions.
        AddInputToDefault("ButtonB", KeyCode.JoystickButton2);
        AddInputToDefault("Cancel", KeyCode.JoystickButton2);
        AddInputToDefault("ButtonX", KeyCode.JoystickButton0);
        AddInputToDefault("ButtonY", KeyCode.JoystickButton3);
        AddInputToDefault("RightButton", KeyCode.JoystickButton5);
        AddInputToDefault("LeftButton", KeyCode.JoystickButton4);
        AddInputToDefault("Start", KeyCode.JoystickButton9);
        AddInputToDefault("Select", KeyCode.JoystickButton8);

        // Mobile configuration
        AddInputToDefault("HorizontalLeft", "Axis1InvertFalse", false);
        AddInputToDefault("VerticalLeft", "Axis2InvertTrue", false);
        AddInputToDefault("HorizontalRight", "Axis3InvertFalse", false);
        AddInputToDefault("VerticalRight", "Axis6InvertTrue", false);
        AddInputToDefault("TriggerRight", "Axis5InvertFalse", false);
        AddInputToDefault("TriggerLeft", "Axis4InvertFalse", false);
    }
    #endregion
}
