/*
 * Turns one Unity input axis into Down/Up commands for InputManager and reports its value.
 * UpdateInput works with two thresholds. A reading above high_value sends command+"Down". A
 * reading below low_value sends command+"Up", but only after a Down. Readings in between change
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class AxisInput : IInput
{
	public string name_axis;
	bool pressed;
	[System.NonSerialized]
	InputManager input_manager;
	float high_value;
	float low_value;
	string command;
	/// <summary>
	/// When false, pressed is cleared on every frame above the threshold, so Down is sent each
	/// frame instead of once.
	/// </summary>
	public bool single_pressed = true;
	bool is_input_sender = true;
	bool negative_values = false;

	public string Command { get { return command; } set { command = value; } }

	public void SetInput (string _name, string _command = "", float _high_value = 0.75f, float _low_value = 0.25f, bool _is_input_sender = true, bool _negative_values = false)
	{
		name_axis = _name;
		high_value = _high_value;
		low_value = _low_value;
		input_manager = Singleton.Instance.InputManager;
		command = _command;
		is_input_sender = _is_input_sender;
		negative_values = _negative_values;
	}

	/// <summary>
	/// Leaves command untouched and resets the thresholds to 0.75 and 0.25.
	/// </summary>
	public void SetInput (string _name, bool _is_input_sender = true, bool _negative_values = false)
	{
		name_axis = _name;
		high_value = 0.75f;
		low_value = 0.25f;
		input_manager = Singleton.Instance.InputManager;
		is_input_sender = _is_input_sender;
		negative_values = _negative_values;
	}

	public void ModifyAxisValues (float _high_value, float _low_value)
	{
		high_value = _high_value;
		low_value = _low_value;
	}

	public void UpdateInput ()
	{
		if (!is_input_sender)
			return;

		// With the defaults 0.75/0.25, a reading of 0.8 sends "Down", 0.5 sends nothing and keeps
		// pressed, and 0.1 sends "Up".
		if (Input.GetAxis (name_axis) > high_value) {
			if (!single_pressed)
				pressed = false;

			if (!pressed)
				input_manager.SendInput (command + "Down");

			pressed = true;
		} else if (Input.GetAxis (name_axis) < low_value) {
			if (pressed)
				input_manager.SendInput (command + "Up");
			pressed = false;
		}
	}

	public float GetValue ()
	{
		// With negative_values set, the reading goes through TGScriptUtils.Remap with source range
		// -1..1 and target range 0..1. GetValueRaw does the same with the raw reading.
		if (negative_values) {
			float value = Input.GetAxis (name_axis);
			value = TGScriptUtils.Remap (value, -1, 1, 0, 1);
			return value;
		}
		return Input.GetAxis (name_axis);
	}

	public float GetValueRaw ()
	{
		if (negative_values) {
			float value = Input.GetAxisRaw (name_axis);
			value = TGScriptUtils.Remap (value, -1, 1, 0, 1);
			return value;
		}
		return Input.GetAxisRaw (name_axis);
	}

	public void SetInputManager (InputManager _input)
	{
		input_manager = _input;
	}
}
