using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Defaults for TYPE_INPUT.MAC_360. Sticks and triggers are axes, and the d-pad and face buttons
/// are Joystick1Button keycodes.
/// </summary>
public class SInputMAC360Config : SInputBaseConfiguration {

	public SInputMAC360Config() : base() {}


    // Colocamos los defintions de la configuracion
    // cada linea es un input que es asignado a un command (una accion concreta que quiere realizar el jugador)	
    public override void InitializeAllInputs(List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis) {

        base.InitializeAllInputs(list_all_keycodes, list_all_axis);

        // fijamos estos valores para que el input manager sepa quien es
        my_type_input = TYPE_INPUT.MAC_360;


        // cuando el input que asignemos es un axis, debemos de decir que es direccional (positivo o negativo), y si soporta inversion
        //  mirar qué soporta cada axis en el input manager en la lista de axis

// ------------------ direcciones --------------------
        AddInputToDefault("Left", "Axis1InvertTrue", true, false);
        // Each command takes one half of an axis, InvertTrue or InvertFalse, and uses the
        // four-argument form described in the comment above.
        AddInputToDefault("Right", "Axis1InvertFalse", true, false);
        AddInputToDefault("Down", "Axis2InvertFalse", true, false);
        AddInputToDefault("Up", "Axis2InvertTrue", true, false);

// ------------------ joystick --------------------
        AddInputToDefault("RightJoystickLeft", "Axis3InvertTrue", true, false);
        // The right stick is on axes 3 and 4 here, while the PC configs use axes 4 and 5.
        AddInputToDefault("RightJoystickRight", "Axis3InvertFalse", true, false);
        AddInputToDefault("RightJoystickDown", "Axis4InvertFalse", true, false);
        AddInputToDefault("RightJoystickUp", "Axis4InvertTrue", true, false);

// ------------------ triggers --------------------
        AddInputToDefault("TriggerRight", "Axis6InvertFalse", true, false);
        // The left trigger is axis 5 and the right trigger is axis 6. Both are added again further
        // down with the two-argument form.
        AddInputToDefault("TriggerLeft", "Axis5InvertFalse", true, false);

// ------------------ d-pad --------------------
       	AddInputToDefault("LeftPad", KeyCode.Joystick1Button7);
		AddInputToDefault("RightPad", KeyCode.Joystick1Button8);
		AddInputToDefault("DownPad", KeyCode.Joystick1Button6);
		AddInputToDefault("UpPad", KeyCode.Joystick1Button5);

		
// ------------------ botones --------------------

        AddInputToDefault("ButtonA", KeyCode.Joystick1Button16);

        AddInputToDefault("ButtonB", KeyCode.Joystick1Button17);
        // Cancel is bound to the same button as ButtonB.
        AddInputToDefault("Cancel", KeyCode.Joystick1Button17);

        AddInputToDefault("ButtonX", KeyCode.Joystick1Button18);

        AddInputToDefault("ButtonY", KeyCode.Joystick1Button19);

        AddInputToDefault("RightButton", KeyCode.Joystick1Button14);
        AddInputToDefault("LeftButton", KeyCode.Joystick1Button13);

        AddInputToDefault("Start", KeyCode.Joystick1Button9);
        AddInputToDefault("Select", KeyCode.Joystick1Button10);

// ------------------ la siguiente linea es el movimiento analogico de izquierda y derecha ------------------
        AddInputToDefault("HorizontalLeft", "Axis1InvertFalse");

// ------------------ la siguiente linea es el movimiento analogico de arriba y abajo ------------------
        AddInputToDefault("VerticalLeft", "Axis2InvertTrue");

// ------------------ la siguiente linea es el movimiento analogico de derecha izquierda ------------------
        AddInputToDefault("HorizontalRight", "Axis3InvertFalse");

// ------------------ la siguiente linea es el movimiento analogico de arriba y abajo ------------------
        AddInputToDefault("VerticalRight", "Axis4InvertTrue");

// ------------------ la siguiente linea es el trigger derecho ------------------
        AddInputToDefault("TriggerRight", "Axis6InvertFalse");

// ------------------ la siguiente linea es el trigger izquierdo ------------------
        AddInputToDefault("TriggerLeft", "Axis5InvertFalse");
    }
}
