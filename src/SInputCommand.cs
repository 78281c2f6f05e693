/*
 * Pairs a command name with an IInput, and writes that name into the input's Command property
 * whenever an input is set.
 */
using UnityEngine;

[System.Serializable]
public class SInputCommand  {

	public string command_name;
	public IInput input_linked;

	public SInputCommand( string _command_name,IInput _input ){
		command_name = _command_name;
		input_linked = _input;

		input_linked.Command = command_name;
	}

	public void SetInput( IInput _input ){
		input_linked = _input;

		input_linked.Command = command_name;
	}

}
