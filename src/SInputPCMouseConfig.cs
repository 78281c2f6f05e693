using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keyboard and mouse defaults. Many keys serve several commands, and some commands take more than
/// one key.
/// </summary>
public class SInputPCMouseConfig : SInputBaseConfiguration {

	public SInputPCMouseConfig() : base() {}

	
	// Colocamos los defintions de la configuracion
    // cada linea es un input que es asignado a un command (una accion concreta que quiere realizar el jugador)	
    public override void InitializeAllInputs(List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis) {

        base.InitializeAllInputs(list_all_keycodes, list_all_axis);

        // fijamos estos valores para que el input manager sepa quien es
        my_type_input = TYPE_INPUT.PC_MOUSE;


        // cuando el input que asignemos es un axis, debemos de decir que es direccional (positivo o negativo), y si soporta inversion
        //  mirar qué soporta cada axis en el input manager en la lista de axis

// ------------------ direcciones --------------------
        AddInputToDefault("Left", KeyCode.A);
        AddInputToDefault("Right", KeyCode.D);
        AddInputToDefault("Down", KeyCode.S);
        AddInputToDefault("Up", KeyCode.W);



// ------------------ volver --------------------
        AddInputToDefault("Exit", KeyCode.Escape);

// ------------------ colgarte de un cauce o objeto --------------------
        AddInputToDefault("Use", KeyCode.E);

// ------------------ botones --------------------
		AddInputToDefault("FullScreen", KeyCode.F);

		AddInputToDefault("KeyboardTweet", KeyCode.T);

		// R is also bound to RotateAsButtonX.
		AddInputToDefault("KeyboardSelfie", KeyCode.R);

// ------------------ click izquierdo o derecho --------------------
		AddInputToDefault("Click", KeyCode.Mouse0);
		// Click takes both Mouse0 and E. E is also bound to Use and InventoryRightTab.
		AddInputToDefault("Click", KeyCode.E);

		AddInputToDefault("MiddleButton", KeyCode.Mouse2);

		AddInputToDefault("SecondaryClick", KeyCode.Mouse1);

// ------------------ pausa, y lo mismo (¿salir?) pero en keyboard --------------------
		AddInputToDefault("Pause", KeyCode.Escape);

		// Q is also bound to InventoryLeftTab.
		AddInputToDefault("CancelKeyboard", KeyCode.Q);

// ------------------ intro --------------------
		AddInputToDefault("Intro", KeyCode.Return);


// ------------------ correr --------------------
		AddInputToDefault("Sprint", KeyCode.LeftShift);

// ------------------ andar lento --------------------
		AddInputToDefault("SlowWalk", KeyCode.LeftControl);


// ------------------ swim boost, o parachute --------------------
		AddInputToDefault("SwimBoost", KeyCode.Space);
		// Space is shared by SwimBoost, Parachute and SkipIntro.
		AddInputToDefault("Parachute", KeyCode.Space);


// ------------------ inventario --------------------
		AddInputToDefault("Inventory", KeyCode.Tab);
		// Inventory opens on either Tab or I.
		AddInputToDefault("Inventory", KeyCode.I);

// ------------------ guitarra y polaroid --------------------
		AddInputToDefault("Guitar", KeyCode.Alpha2);
		AddInputToDefault("Polaroid", KeyCode.Alpha1);

//------------------- wave mirror-------------------
        AddInputToDefault("WaveMirror", KeyCode.F);

// ------------------ fullscreen guitarra --------------------
		AddInputToDefault("DocumentsFullScreen", KeyCode.F);

// ------------------ skip intro --------------------
		AddInputToDefault("SkipIntro", KeyCode.Space);
		AddInputToDefault("SkipIntro", KeyCode.Escape);

// ------------------ cambiar tabs de inventario --------------------
		AddInputToDefault("InventoryLeftTab", KeyCode.Q);
		AddInputToDefault("InventoryRightTab", KeyCode.E);

// ------------------ numeros --------------------
		AddInputToDefault("Num1", KeyCode.Alpha1);
		AddInputToDefault("Num2", KeyCode.Alpha2);
		AddInputToDefault("Num3", KeyCode.Alpha3);

// ------------------ simular combinacion de teclas para la rotacion de la camara con botones, esto abarca para mando de consola y teclado (se necesita redefinir pulsacion incluso para mando de consola) --------------------
		AddInputToDefault("RotateAsButtonX", KeyCode.R);

		AddInputToDefault("RotateAsButtonY", KeyCode.F);

// ------------------ la siguiente linea es el movimiento analogico de izquierda y derecha ------------------
        AddInputToDefault("HorizontalLeft", "KeyboardHorizontalMove");

// ------------------ la siguiente linea es el movimiento analogico de arriba y abajo ------------------
        AddInputToDefault("VerticalLeft", "KeyboardVerticalMove");

// ------------------ la siguiente linea es el movimiento analogico de derecha izquierda ------------------
        AddInputToDefault("HorizontalRight", "KeyboardHorizontalRotate");

// ------------------ la siguiente linea es el movimiento analogico de arriba y abajo ------------------
        AddInputToDefault("VerticalRight", "KeyboardVerticalRotate");

    }
}
