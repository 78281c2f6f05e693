/*
 * Central input hub that registers itself on Singleton and builds one input configuration per
 * controller kind. It picks the active configuration for mouse or gamepad and polls it each frame
 * so its inputs reach SendInput. SendInput filters and rewrites a command name, then delivers
 * "OnInput"+name to button_events, to OnSendInput listeners and to the top of a stack of receiver
 * GameObjects. Awake builds the key list that Start hands to every configuration. A switch between
 * mouse and gamepad swaps the configuration, refreshes the cursor and briefly blocks input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
	[SerializeField]
	bool has_to_configure_controller;

	/// <summary>
	/// The top of the stack is the focused receiver. Stack.ToArray lists the top first, so index 0
	/// is the top and index 1 is the receiver pushed just before it.
	/// </summary>
	[SerializeField]
	public Stack input_receivers = new Stack ();
	public string name_focused;

	public SInputButtonsEvents button_events;
	public bool single_press = true;
	public enum JOYSTICK_TYPE { NONE, XBOX_360, XBOX_ONE, PS4 }
	public enum INPUT_TYPE { MOUSE, GAMEPAD }
	const float default_high_value = 0.75f;
	const float default_low_value = 0.25f;
	public INPUT_TYPE actual_type;
	public JOYSTICK_TYPE joystick_type;
	/// <summary>
	/// Consumed by the next SendInput call that gets past block_input, whatever that input is.
	/// </summary>
	bool ignore_next_input;

	float high_value = default_high_value;
	float low_value = default_low_value;
	string name_joystick;
	List<AxisInput> list_axis_input = new List<AxisInput> ();
	bool block_input;
	bool prev_frame_blocked;
	bool block_same_frame_input;

	public InputEvent OnSendInput = new InputEvent ();

	[SerializeField]
	public List<string> list_button_inputs;

	[SerializeField]
	public List<string> list_axis;

	List<KeyCode> list_keycodes = new List<KeyCode> ();
	Dictionary<TYPE_INPUT, SInputBaseConfiguration> dic_configurations = new Dictionary<TYPE_INPUT, SInputBaseConfiguration> ();
	SInputBaseConfiguration actual_configuration;
	SInputControllerConfigurator custom_config;
	UnityEngine.Events.UnityEvent left_joystick_moved = new UnityEngine.Events.UnityEvent ();

	public bool BlockInput { get { return block_input; } set { block_input = value; } }

	public SInputControllerConfigurator ControllerConfigurator { get { return custom_config; } }

	bool can_send_inputs = true;
	public UnityEngine.Events.UnityEvent LeftJoystickMoved {
		get {
			return left_joystick_moved;
		}
	}

	UnityEngine.Events.UnityEvent right_joystick_moved = new UnityEngine.Events.UnityEvent ();
	public UnityEngine.Events.UnityEvent RightJoystickMoved {
		get {
			return right_joystick_moved;
		}
	}

	UnityEngine.Events.UnityEvent left_joystick_released = new UnityEngine.Events.UnityEvent ();
	public UnityEngine.Events.UnityEvent LeftJoystickReleased {
		get {
			return left_joystick_released;
		}
	}

	UnityEngine.Events.UnityEvent right_joystick_released = new UnityEngine.Events.UnityEvent ();
	public UnityEngine.Events.UnityEvent RightJoystickReleased {
		get {
			return right_joystick_released;
		}
	}
	public UnityEngine.Events.UnityEvent OnInputChange = new UnityEngine.Events.UnityEvent ();
	public bool CanSendInputs { get { return can_send_inputs; } set { can_send_inputs = value; } }

	/// <summary>
	/// Entries are matched against axis command names in GetAxisValue and against full "OnInput..."
	/// names in SendInput, so a mask must list both kinds it should let through.
	/// </summary>
	List<string> list_valid_inputs_mask = new List<string> ();
	bool input_is_mask;

	/// <summary>
	/// Replaces the mask and turns masking on. An empty list then rejects every masked check.
	/// </summary>
	public void MaskInput (List<string> _list_valid_inputs)
	{
		input_is_mask = true;
		list_valid_inputs_mask.Clear ();
		list_valid_inputs_mask.AddRange (_list_valid_inputs);
	}

	/// <summary>
	/// Keeps the list, so ResumeMask restores the same filter. ClearMaskInput discards it.
	/// </summary>
	public void PauseMask ()
	{
		input_is_mask = false;
	}
	public void ResumeMask ()
	{
		input_is_mask = true;
	}
	public void ClearMaskInput ()
	{
		list_valid_inputs_mask.Clear ();
		input_is_mask = false;
	}

	void Awake ()
	{
		Singleton.Instance.InputManager = this;

		// Only KeyCode values below 350 are kept. Update later splits this list by index into
		// MOUSE and GAMEPAD ranges.
		System.Array array = System.Enum.GetValues (typeof (KeyCode));
		for (int i = 0; i < array.Length; i++) {
			KeyCode temp_keycode = (KeyCode)array.GetValue (i);
			if ((int)temp_keycode < 350)
				list_keycodes.Add (temp_keycode);
		}

		// Adds an SInputButtonsEvents component when the GameObject has none. SendInput
		// null-checks button_events before use.
		if (GetComponent<SInputButtonsEvents> () == null) {
			button_events = gameObject.AddComponent<SInputButtonsEvents> ();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// list_axis must be filled before this runs. Each configuration receives the key and axis
		// lists before AddNoSenderInputs copies its commands under extra names.
		ConfigureAxisInput ();

		dic_configurations.Add (TYPE_INPUT.PC_360, new SInputPC360Config ());
		dic_configurations.Add (TYPE_INPUT.PC_ONE, new SInputPCOneConfig ());
		dic_configurations.Add (TYPE_INPUT.PC_PS4, new SInputPCPS4Config ());

		dic_configurations.Add (TYPE_INPUT.MAC_360, new SInputMAC360Config ());
		dic_configurations.Add (TYPE_INPUT.MAC_ONE, new SInputMACOneConfig ());
		dic_configurations.Add (TYPE_INPUT.CUSTOM, new SInputCustomConfig ());

		dic_configurations.Add (TYPE_INPUT.PC_MOUSE, new SInputPCMouseConfig ());

		foreach (KeyValuePair<TYPE_INPUT, SInputBaseConfiguration> v in dic_configurations) {
			v.Value.InitializeAllInputs (list_keycodes, list_axis_input);
			v.Value.AddNoSenderInputs ();
		}

		// The configurator is bound to the CUSTOM configuration in the same way whether it was
		// found or just added.
		custom_config = GetComponent<SInputControllerConfigurator> ();
		if (custom_config == null) {
			custom_config = gameObject.AddComponent<SInputControllerConfigurator> ();
			custom_config.Initialize (list_axis, list_keycodes, dic_configurations [TYPE_INPUT.CUSTOM] as SInputCustomConfig);
		} else {
			custom_config.Initialize (list_axis, list_keycodes, dic_configurations [TYPE_INPUT.CUSTOM] as SInputCustomConfig);
		}

		// Detection also sets joystick_type, which SetInputTypeAsActual uses. That call also needs
		// Singleton.Instance.CursorManager.
		if (IsGamepadConnected ())
			actual_type = INPUT_TYPE.GAMEPAD;
		else
			actual_type = INPUT_TYPE.MOUSE;

		SetInputTypeAsActual ();

		if (has_to_configure_controller) {
			ConfigureCustomController ();
		}
	}

	/// <summary>
	/// Drops SendInput calls for the rest of this frame and the whole next one; see
	/// UpdateFrameBlocked.
	/// </summary>
	public void BlockFrameInput ()
	{
		prev_frame_blocked = true;
		block_same_frame_input = true;
	}

	public void AddInput (string _name_input, InputType _type_input)
	{
		if (_type_input == InputType.Button)
			list_button_inputs.Add (_name_input);
		else if (_type_input == InputType.JoystickAxis)
			list_axis.Add (_name_input);
	}

	bool is_left_joystick_moved;
	bool is_right_joystick_moved;

	/// <summary>
	/// Creates one sending AxisInput per name in list_axis, using the current thresholds and an
	/// empty command.
	/// </summary>
	void ConfigureAxisInput ()
	{
		for (int i = 0; i < list_axis.Count; i++) {
			AxisInput new_axis_input = new AxisInput ();
			new_axis_input.SetInput (list_axis [i], string.Empty, high_value, low_value, true, false);
			list_axis_input.Add (new_axis_input);
		}
	}

	/// <summary>
	/// Only the axes in list_axis_input are changed. The stored thresholds also apply to axes built
	/// later by ConfigureAxisInput.
	/// </summary>
	public void ModifyAxisValues (float _high, float _low)
	{
		high_value = _high;
		low_value = _low;
		for (int i = 0; i < list_axis_input.Count; i++) {
			list_axis_input [i].ModifyAxisValues (high_value, low_value);
		}
	}

	public void ResetAxisValues ()
	{
		ModifyAxisValues (default_high_value, default_low_value);
	}

	/// <summary>
	/// Makes CUSTOM active and stops key scanning, sending and axis reads until CanSendInputs is
	/// set back to true.
	/// </summary>
	public void ConfigureCustomController ()
	{
		dic_configurations.TryGetValue (TYPE_INPUT.CUSTOM, out actual_configuration);
		custom_config.StartConfiguration ();
		can_send_inputs = false;
	}

	public void SetCustomConfigurationControllerAsActual ()
	{
		dic_configurations.TryGetValue (TYPE_INPUT.CUSTOM, out actual_configuration);
	}

	public void RefreshCustomControllerConfiguration ()
	{
		custom_config.CopyConfigurationToInputManager (dic_configurations [TYPE_INPUT.CUSTOM] as SInputCustomConfig);
	}

	public bool IsCustomConfigurationInController ()
	{
		return custom_config.IsValidCustom ();
	}

	public void ResetAllReceivers ()
	{
		input_receivers.Clear ();
	}

	public void EnqueReceiver (GameObject _go)
	{
		name_focused = _go.transform.name;
		input_receivers.Push (_go);
	}

	/// <summary>
	/// Stack.Pop throws on an empty stack. When the last receiver is popped, name_focused keeps its
	/// old value.
	/// </summary>
	public void DequeReceiver ()
	{
		input_receivers.Pop ();
		if (input_receivers.Count > 0) {
			GameObject new_go = input_receivers.Peek () as GameObject;
			name_focused = new_go.transform.name;
		}
	}

	/// <summary>
	/// Targets ToArray index 1, the receiver just below the top. With fewer than two receivers it
	/// only logs an error.
	/// </summary>
	public void SendToParent (string _input)
	{
		if (input_receivers.Count >= 2) {
			GameObject receiver_parent = input_receivers.ToArray () [1] as GameObject;
			receiver_parent.SendMessage (_input);
		} else {
			Debug.LogError ("Parent doesnt exist");
		}
	}
	public bool DoIHaveInputFocus (GameObject _go_ask)
	{
		if ((input_receivers.Peek () as GameObject) == _go_ask) {
			return true;
		}
		return false;
	}

	public GameObject GetGOFocused ()
	{
		if (input_receivers.Count > 0)
			return (input_receivers.Peek () as GameObject);

		return null;
	}

	/// <summary>
	/// Messages the receiver one step below _sender. Example: with the stack top to bottom [C,B,A],
	/// sender B at index 1 sends to A at index 2. Nothing is sent when _sender is absent or is the
	/// bottom.
	/// </summary>
	public void SendToParent (string _input, GameObject _sender)
	{
		int index_to_send = -1;

		if (!input_receivers.Contains (_sender))
			return;

		for (int i = 0; i < input_receivers.Count; i++) {
			if (input_receivers.ToArray () [i] == _sender) {
				index_to_send = i + 1;
				break;
			}
		}

		if (index_to_send >= input_receivers.Count || index_to_send < 0) {
			return;
		}

		GameObject receiver_parent = input_receivers.ToArray () [index_to_send] as GameObject;
		receiver_parent.SendMessage (_input);
	}

	/// <summary>
	/// _index counts from the top, with 0 being the focused receiver. Out-of-range values are
	/// ignored.
	/// </summary>
	public void SendToEspecific (int _index, string _input)
	{
		if (_index >= input_receivers.Count || _index < 0) {
			return;
		}
		GameObject receiver_parent = input_receivers.ToArray () [_index] as GameObject;
		receiver_parent.SendMessage (_input);
	}

	string temp_name_controller;
	string[] controllers_names;
	/// <summary>
	/// A valid custom configuration wins. Otherwise joystick_type picks a PC configuration, and
	/// NONE falls back to PC_MOUSE while actual_type stays GAMEPAD.
	/// </summary>
	public void UpdateGamepadConfiguration ()
	{
		actual_type = INPUT_TYPE.GAMEPAD;
		if (custom_config.IsValidCustom ()) {
			dic_configurations.TryGetValue (TYPE_INPUT.CUSTOM, out actual_configuration);
		} else {
			TYPE_INPUT type_controller = TYPE_INPUT.PC_360;
			switch (joystick_type) {
			case JOYSTICK_TYPE.NONE:
				type_controller = TYPE_INPUT.PC_MOUSE;
				break;
			case JOYSTICK_TYPE.XBOX_360:
				type_controller = TYPE_INPUT.PC_360;
				break;
			case JOYSTICK_TYPE.XBOX_ONE:
				type_controller = TYPE_INPUT.PC_ONE;
				break;
			case JOYSTICK_TYPE.PS4:
				type_controller = TYPE_INPUT.PC_PS4;
				break;
			}
			dic_configurations.TryGetValue (type_controller, out actual_configuration);
		}
	}

	/// <summary>
	/// The first non-empty name decides the type: "360" gives XBOX_360, then "One" gives XBOX_ONE,
	/// and anything else gives PS4. An empty array sets NONE. Only empty names return false and
	/// leave joystick_type unchanged.
	/// </summary>
	bool IsGamepadConnected ()
	{
		controllers_names = Input.GetJoystickNames ();
		if (controllers_names.Length > 0) {
			for (int i = 0; i < controllers_names.Length; i++) {
				temp_name_controller = controllers_names [i];
				if (!string.IsNullOrEmpty (temp_name_controller)) {

					if (temp_name_controller.Contains ("360")) {
						joystick_type = JOYSTICK_TYPE.XBOX_360;
					} else if (temp_name_controller.Contains ("One")) {
						joystick_type = JOYSTICK_TYPE.XBOX_ONE;
					} else {
						joystick_type = JOYSTICK_TYPE.PS4;
					}

					return true;
				}
			}
		} else {
			joystick_type = JOYSTICK_TYPE.NONE;
			return false;
		}
		return false;
	}

	public void DebugReceivers ()
	{
		object[] receivers = input_receivers.ToArray ();

		for (int i = 0; i < receivers.Length; i++) {
			GameObject go = input_receivers.ToArray () [i] as GameObject;
			Debug.Log ("receiver " + go.name);
		}
	}

	[SerializeField]
	float min_time_spam = 0.05f;

	[SerializeField]
	float max_time_spam = 0.2f;
	/// <summary>
	/// Two-frame countdown started by BlockFrameInput. Example: a switch in frame N sets both
	/// flags. Frame N+1 only clears prev_frame_blocked, so input stays blocked. Frame N+2 clears
	/// block_same_frame_input.
	/// </summary>
	void UpdateFrameBlocked ()
	{
		if (block_same_frame_input) {
			if (prev_frame_blocked) {
				prev_frame_blocked = false;
				return;
			} else {
				block_same_frame_input = false;
			}
		}
	}

	IEnumerator rutine_spam;
	/// <summary>
	/// Sends one of four random Down/Up inputs, waiting min_time_spam to max_time_spam seconds
	/// between them. StopSpam halts it through rutine_spam.
	/// </summary>
	IEnumerator ForceInputSpam ()
	{
		while (true) {
			int rand = Random.Range (0, 4);
			switch (rand) {
			case 0:
				SendInput ("SecondaryClickDown");
				break;
			case 1:
				SendInput ("UseDown");
				break;
			case 2:
				SendInput ("SecondaryClickUp");
				break;
			case 3:
				SendInput ("UseUp");
				break;
			}
			yield return new WaitForSeconds (Random.Range (min_time_spam, max_time_spam));
		}
	}
	public void StopSpam ()
	{
		if (rutine_spam != null)
			StopCoroutine (rutine_spam);

		rutine_spam = null;
	}

	// Update is called once per frame
	void Update ()
	{
		// Both of these run before the can_send_inputs check, so they keep working while inputs
		// are off.
		UpdateFrameBlocked ();
		UpdateJoystickEvents ();

		if (!can_send_inputs)
			return;

		for (int i = 0; i < list_keycodes.Count; i++) {
			if (Input.GetKey (list_keycodes [i])) {
				// Held keys at index 140 or lower count as MOUSE and raise OnAnyButtonPressed,
				// while later indices count as GAMEPAD. Either can switch the active type and
				// block input.
				if (i <= 140) {
					InputReceivedToCheckType (INPUT_TYPE.MOUSE);

					if (button_events.OnAnyButtonPressed != null) {
						button_events.OnAnyButtonPressed.Invoke ();
					}
				} else if (i >= 141) {
					InputReceivedToCheckType (INPUT_TYPE.GAMEPAD);
				}
			}
		}

		// With no receiver nothing is polled, so the configuration never reaches SendInput's Peek
		// on an empty stack.
		if (input_receivers.Count <= 0)
			return;

		if (actual_configuration != null) {
			actual_configuration.UpdateInputs ();
		}

		CheckNumberOfJoysticks ();
	}

	/// <summary>
	/// Acts only on a change of type. It selects the matching configuration, refreshes the cursor,
	/// raises OnInputChange and blocks input.
	/// </summary>
	void InputReceivedToCheckType (INPUT_TYPE _type_input_received)
	{
		if (_type_input_received == INPUT_TYPE.MOUSE) {
			if (actual_type == INPUT_TYPE.GAMEPAD) {
				actual_type = INPUT_TYPE.MOUSE;
				SetInputTypeAsActual ();
				BlockFrameInput ();
			}
		} else {
			if (actual_type == INPUT_TYPE.MOUSE) {
				actual_type = INPUT_TYPE.GAMEPAD;
				SetInputTypeAsActual ();
				BlockFrameInput ();
			}
		}
	}

	/// <summary>
	/// RefreshCursor reads actual_type, so actual_type must be set before this is called.
	/// </summary>
	void SetInputTypeAsActual ()
	{
		if (actual_type == INPUT_TYPE.GAMEPAD) {
			UpdateGamepadConfiguration ();
			Singleton.Instance.CursorManager.RefreshCursor ();
		} else {
			dic_configurations.TryGetValue (TYPE_INPUT.PC_MOUSE, out actual_configuration);
			Singleton.Instance.CursorManager.RefreshCursor ();
		}

		if (OnInputChange != null)
			OnInputChange.Invoke ();
	}

	/// <summary>
	/// Starts at -1, so the first check always counts as a change and reruns detection.
	/// </summary>
	int previous_num_of_joystick = -1;
	void CheckNumberOfJoysticks ()
	{
		int num_of_joystick = 0;
		controllers_names = Input.GetJoystickNames ();

		for (int i = 0; i < controllers_names.Length; i++) {
			if (string.IsNullOrEmpty (controllers_names [i]) == false) {
				num_of_joystick++;
			}
		}

		// A changed count of named joysticks re-detects joystick_type and, in gamepad mode,
		// reselects the configuration.
		if (num_of_joystick != previous_num_of_joystick) {
			Debug.Log ("Number of inputs has changed");
			previous_num_of_joystick = num_of_joystick;
			IsGamepadConnected ();
			if (actual_type == INPUT_TYPE.GAMEPAD)
				UpdateGamepadConfiguration ();
		}
	}

	/// <summary>
	/// Stick events use a 0.1 dead zone. Moved fires once when either axis of a stick leaves it,
	/// and Released fires once when both return. Reads go through GetAxisValue, so masked axes, or
	/// all axes while inputs are off, read 0 and count as released.
	/// </summary>
	void UpdateJoystickEvents ()
	{
		if (GetActualType () == INPUT_TYPE.MOUSE)
			return;

		if (actual_configuration != null) {
			// These four names are among the non-sending commands that AddNoSenderInputs adds to
			// each configuration.
			if (System.Math.Abs (GetAxisValue ("HorizontalLeft")) > 0.1f ||
			    System.Math.Abs (GetAxisValue ("VerticalLeft")) > 0.1f) {
				if (!is_left_joystick_moved) {
					is_left_joystick_moved = true;
					if (LeftJoystickMoved != null)
						LeftJoystickMoved.Invoke ();

					InputReceivedToCheckType (INPUT_TYPE.GAMEPAD);
				}
			} else if (is_left_joystick_moved) {
				is_left_joystick_moved = false;
				if (LeftJoystickReleased != null)
					LeftJoystickReleased.Invoke ();
			}

			if (System.Math.Abs (GetAxisValue ("RightJoystickRight")) > 0.1f ||
			    System.Math.Abs (GetAxisValue ("RightJoystickUp")) > 0.1f) {
				if (!is_right_joystick_moved) {
					is_right_joystick_moved = true;
					if (RightJoystickMoved != null)
						RightJoystickMoved.Invoke ();

					InputReceivedToCheckType (INPUT_TYPE.GAMEPAD);
				}
			} else if (is_right_joystick_moved) {
				is_right_joystick_moved = false;
				if (RightJoystickReleased != null)
					RightJoystickReleased.Invoke ();
			}
		}
	}

	/// <summary>
	/// Returns 0 when inputs are off, when an active mask lacks the name, when there is no
	/// configuration, or when the configuration has no such command.
	/// </summary>
	public float GetAxisValue (string _name_axis)
	{
		if (!can_send_inputs)
			return 0;

		if (input_is_mask) {
			if (!list_valid_inputs_mask.Contains (_name_axis))
				return 0;
		}

		if (actual_configuration != null) {
			return actual_configuration.GetAxisValue (_name_axis);
		}

		return 0;
	}
	public float GetAxisValueRaw (string _name_axis)
	{
		if (!can_send_inputs)
			return 0;

		if (input_is_mask) {
			if (!list_valid_inputs_mask.Contains (_name_axis))
				return 0;
		}
		if (actual_configuration != null) {
			return actual_configuration.GetAxisValueRaw (_name_axis);
		}

		return 0;
	}

	void UpdateJoystickInputs ()
	{
		if (actual_type == INPUT_TYPE.MOUSE)
			return;

		for (int i = 0; i < list_axis_input.Count; i++) {
			list_axis_input [i].UpdateInput ();
		}
	}

	/// <summary>
	/// Checks run in this order: global block, one-shot ignore, frame block, then suffix filtering.
	/// "_360" or "_One" names are dropped in mouse mode. In gamepad mode the suffix is removed only
	/// if it matches joystick_type. Example: "Jump_360Down" with an XBOX_360 pad becomes
	/// "OnInputJumpDown".
	/// </summary>
	public void SendInput (string _inputName)
	{
		if (block_input)
			return;

		if (ignore_next_input) {
			ignore_next_input = false;
			return;
		}

		if (block_same_frame_input) {
			Debug.Log ("Input same frame blocked " + _inputName);
			return;
		}

		string temp_input_name = _inputName;
		if (_inputName.Contains ("_360") || _inputName.Contains ("_One")) {
			if (actual_type == INPUT_TYPE.GAMEPAD) {
				if (_inputName.Contains ("_360") && joystick_type == JOYSTICK_TYPE.XBOX_360) {
					temp_input_name = temp_input_name.Replace ("_360", string.Empty);
				} else if (_inputName.Contains ("_One") && joystick_type == JOYSTICK_TYPE.XBOX_ONE) {
					temp_input_name = temp_input_name.Replace ("_One", string.Empty);
				}
			} else {
				return;
			}
		}

		// Names holding "gamepad" pass only in GAMEPAD mode and names holding "mouse" only in
		// MOUSE mode, losing "_gamepad" or "_mouse".
		if (_inputName.Contains ("gamepad")) {
			if (actual_type == INPUT_TYPE.GAMEPAD) {
				temp_input_name = temp_input_name.Replace ("_gamepad", string.Empty);
			} else {
				return;
			}
		} else if (_inputName.Contains ("mouse")) {
			if (actual_type == INPUT_TYPE.MOUSE) {
				temp_input_name = temp_input_name.Replace ("_mouse", string.Empty);
			} else {
				return;
			}
		}

		// Needs at least one receiver. The SendMessage calls use DontRequireReceiver, so targets
		// without a matching method are skipped.
		GameObject go_receiver = input_receivers.Peek () as GameObject;

		string input_func = "OnInput" + temp_input_name;

		if (input_is_mask) {
			if (!list_valid_inputs_mask.Contains (input_func))
				return;
		}

		if (button_events != null)
			button_events.SendMessage ("OnInput" + temp_input_name, SendMessageOptions.DontRequireReceiver);

		if (OnSendInput != null)
			OnSendInput.Invoke (input_func);

		go_receiver.SendMessage ("OnInput" + temp_input_name, SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// Affects only the axes in list_axis_input. true sends Down once per push, and false sends it
	/// every frame above the high threshold.
	/// </summary>
	public void ActivateSinglePress (bool _value)
	{
		single_press = _value;
		for (int i = 0; i < list_axis_input.Count; i++) {
			list_axis_input [i].single_pressed = single_press;
		}
	}

	public void IgnoreNextInput ()
	{
		ignore_next_input = true;
	}

	public INPUT_TYPE GetActualType ()
	{
		return actual_type;
	}
}

public class InputEvent : UnityEngine.Events.UnityEvent<string>
{
}
