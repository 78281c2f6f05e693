/*
 * Holds a list of commands, each linking a name to an IInput, which subclasses fill in
 * InitializeAllInputs. UpdateInputs polls every linked input so sending inputs reach InputManager.
 * GetAxisValue and GetAxisValueRaw read the first command with a matching name and return 0 when
 * none matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SInputBaseConfiguration
{
	protected List<SInputCommand> list_commands = new List<SInputCommand>();
	public TYPE_INPUT my_type_input;

	public virtual void InitializeAllInputs (List<KeyCode> list_all_keycodes, List<AxisInput> list_all_axis) { }

	public virtual void UpdateInputs ()
	{
		for (int i = 0; i < list_commands.Count; i++) {
			list_commands [i].input_linked.UpdateInput ();
		}
	}

	/// <summary>
	/// Adds the other configuration's entries, so both configurations then point at the same input
	/// objects.
	/// </summary>
	public void CopyAllCommandsFromOther (SInputBaseConfiguration _other_configuration)
	{
		list_commands.Clear ();
		list_commands.AddRange (_other_configuration.list_commands);
	}

	public void ClearAllInputs ()
	{
		list_commands.Clear ();
	}

	/// <summary>
	/// Needed after deserialization, since both input types keep their InputManager in a
	/// non-serialized field.
	/// </summary>
	public void SetInputManagerInAllComands ()
	{
		for (int i = 0; i < list_commands.Count; i++) {
			list_commands [i].input_linked.SetInputManager (Singleton.Instance.InputManager);
		}
	}

	public void AddInputToDefault (string _command, KeyCode _keycode)
	{
		ButtonInput button = new ButtonInput ();
		button.SetInput (_keycode);
		list_commands.Add (new SInputCommand (_command, button));
	}

	public void AddInputToDefault (string _command, string _axis, bool _is_input_sender = true, bool _negative_values = false)
	{
		AxisInput axis = new AxisInput ();
		axis.SetInput (_axis, _is_input_sender, _negative_values);
		list_commands.Add (new SInputCommand (_command, axis));
	}

	/// <summary>
	/// Adds aliases under fixed names such as "HorizontalLeft", which InputManager reads for stick
	/// events. Axis copies do not send, so they only serve value reads, while button copies still
	/// send. Missing source names are skipped, and an empty configuration gets no aliases.
	/// </summary>
	public void AddNoSenderInputs ()
	{
		if (list_commands.Count > 0) {
			CopyInputToNew ("Right", "HorizontalLeft", false);
			CopyInputToNew ("Up", "VerticalLeft", false);
			CopyInputToNew ("RightJoystickRight", "HorizontalRight", false);
			CopyInputToNew ("RightJoystickUp", "VerticalRight", false);
			CopyInputToNew ("TriggerRight", "TriggerRight", false);
			CopyInputToNew ("TriggerLeft", "TriggerLeft", false);
			CopyInputToNew ("ButtonB", "Cancel", false);
		}
	}

	/// <summary>
	/// _is_sender reaches only axis copies. Any non-axis input is cast to ButtonInput.
	/// </summary>
	void CopyInputToNew (string _input_to_copy, string _name_new_input, bool _is_sender = true)
	{
		IInput temp_input = GetInputByCommandName (_input_to_copy);
		if (temp_input != null) {
			if (temp_input is AxisInput) {
				AxisInput temp_new_input = (AxisInput)temp_input;
				AddInputToDefault (_name_new_input, temp_new_input.name_axis, _is_sender);
			} else {
				ButtonInput temp_new_input = (ButtonInput)temp_input;
				AddInputToDefault (_name_new_input, temp_new_input.KeycodeCommand);
			}
		}
	}

	public float GetAxisValue (string _command_name)
	{
		for (int i = 0; i < list_commands.Count; i++) {
			if (list_commands [i].command_name == _command_name) {
				return list_commands [i].input_linked.GetValue ();
			}
		}
		return 0;
	}

	public float GetAxisValueRaw (string _command_name)
	{
		for (int i = 0; i < list_commands.Count; i++) {
			if (list_commands [i].command_name == _command_name) {
				return list_commands [i].input_linked.GetValueRaw ();
			}
		}

		return 0;
	}

	IInput GetInputByCommandName (string _name)
	{
		for (int i = 0; i < list_commands.Count; i++) {
			if (_name == list_commands [i].command_name) {
				return list_commands [i].input_linked;
			}
		}
		return null;
	}
}
