using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Defaults for TYPE_INPUT.PC_360. The right stick is on axes 4 and 5, the triggers on 9 and 10,
/// and the d-pad on axes 6 and 7.
/// </summary>
public class SInputPC360Config : SInputBaseConfiguration {

	public SInputPC360Config() : base() {}


    // Colocamos los defintions de la configuracion
    // cada linea es un input que es asignado a un command (una accion concreta que quiere realizar el jugador)	
    public override void InitializeAllInputs(List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis) {

        base.InitializeAllInputs(list_all_keycodes, list_all_axis);

        // fijamos estos valores para que el input manager sepa quien es
        my_type_input = TYPE_INPUT.PC_360;

        // cuando el input que asignemos es un axis, debemos de decir que es direccional (positivo o negativo), y si soporta inversion
        //  mirar qué soporta cada axis en el input manager en la lista de axis
 
// ------------------ direcciones --------------------
        AddInputToDefault("Left", "Axis1InvertTrue", true, false);
        AddInputToDefault("Right", "Axis1InvertFalse", true, false);
        AddInputToDefault("Down", "Axis2InvertFalse", true, false);
        AddInputToDefault("Up", "Axis2InvertTrue", true, false);

// ------------------ joystick --------------------
        AddInputToDefault("RightJoystickLeft", "Axis4InvertTrue", true, false);
        AddInputToDefault("RightJoystickRight", "Axis4InvertFalse", true, false);
        AddInputToDefault("RightJoystickDown", "Axis5InvertFalse", true, false);
        AddInputToDefault("RightJoystickUp", "Axis5InvertTrue", true, false);

// ------------------ triggers --------------------
        AddInputToDefault("TriggerRight", "Axis10InvertFalse", true, false);
        AddInputToDefault("TriggerLeft", "Axis9InvertFalse", true, false);
        
// ------------------ d-pad --------------------
        AddInputToDefault("LeftPad", "Axis6InvertTrue", true, false);
        AddInputToDefault("RightPad", "Axis6InvertFalse", true, false);
        AddInputToDefault("DownPad", "Axis7InvertTrue", true, false);
        AddInputToDefault("UpPad", "Axis7InvertFalse", true, false);
		
// ------------------ botones --------------------
        AddInputToDefault("ButtonA", KeyCode.Joystick1Button0);

        AddInputToDefault("ButtonB", KeyCode.Joystick1Button1);
        // Cancel is bound to the same button as ButtonB.
        AddInputToDefault("Cancel", KeyCode.Joystick1Button1);

        AddInputToDefault("ButtonX", KeyCode.Joystick1Button2);

        AddInputToDefault("ButtonY", KeyCode.Joystick1Button3);

        AddInputToDefault("RightButton", KeyCode.Joystick1Button5);
        AddInputToDefault("LeftButton", KeyCode.Joystick1Button4);

        AddInputToDefault("Start", KeyCode.Joystick1Button7);
        AddInputToDefault("Select", KeyCode.Joystick1Button6);

// ------------------ l3 y r3 --------------------
        AddInputToDefault("ButtonL3", KeyCode.Joystick1Button8);
        AddInputToDefault("ButtonR3", KeyCode.Joystick1Button9);
    }
}
