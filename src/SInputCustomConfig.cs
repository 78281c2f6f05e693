using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player-made mapping. It is marked Serializable because SaveConfiguration writes it with
/// BinaryFormatter.
/// </summary>
[System.Serializable]
public class SInputCustomConfig: SInputBaseConfiguration {	
 
	// constructor de la clase
	public SInputCustomConfig() : base() {}
	
    // aqui inicializamos el input de todass las plataformas de input
    public override void InitializeAllInputs(List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis) {

        base.InitializeAllInputs(list_all_keycodes, list_all_axis);
        
        // Commands are wired to the input manager right after base setup and before the type is
        // set.
        SetInputManagerInAllComands();

        // fijamos estos valores para que el input manager sepa quien es
        my_type_input = TYPE_INPUT.CUSTOM;
    }
}
