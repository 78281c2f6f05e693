/*
 * Binds one KeyCode to a command. UpdateInput sends command+"Down" on the frame the key goes down
 * and command+"Up" on release. GetValue and GetValueRaw both return 1 while the key is held and 0
 * otherwise.
 */
using UnityEngine;

[System.Serializable]
public class ButtonInput : IInput
{
	string command;
	KeyCode keycode_command;
	/// <summary>
	/// Not serialized, so it is null after deserialization until SetInput or SetInputManager runs
	/// again.
	/// </summary>
	[System.NonSerialized]
	InputManager input_manager;

	public KeyCode KeycodeCommand { get { return keycode_command; } }

	public void SetInput (KeyCode _keycode, string _command_name = "")
	{
		input_manager = Singleton.Instance.InputManager;
		command = _command_name;
		keycode_command = _keycode;
	}

	public string Command { get { return command; } set { command = value; } }

	public void UpdateInput ()
	{
		if (Input.GetKeyDown (keycode_command))
			input_manager.SendInput (command + "Down");
		else if (Input.GetKeyUp (keycode_command))
			input_manager.SendInput (command + "Up");
	}

	public float GetValue ()
	{
		if (Input.GetKey (keycode_command))
			return 1;

		return 0;
	}
	public float GetValueRaw ()
	{
		if (Input.GetKey (keycode_command))
			return 1;

		return 0;
	}

	public void SetInputManager (InputManager _input)
	{
		input_manager = _input;
	}
}
