/*
 * Moves the boat directly through its transform using a stick and two triggers. The stick steers,
 * and a trigger held fully down drives the boat forward at a speed that accelerates while the sail
 * is up and decays by friction otherwise. Each frame the sail swings toward an angle set by the
 * triggers. With boat control, the pad axes are read into the custom inputs; in trailer or
 * autosail mode, the custom inputs are used as set from outside through the properties.
 * ManageImput copies them into the current inputs that movement, turning and tilt read.
 */
using UnityEngine;
using System.Collections;

public class SBoatNavigation : MonoBehaviour
{
	
	#region PRIVATE_VARS

	[SerializeField]
	private float forward_max_speed = 10;
	
	/// <summary>
	/// The cap as configured, recorded in Start; SBoatManager.DefaultMaxBoatSpeed restores it.
	/// </summary>
	private float initial_forward_speed;
	
	[Tooltip("Turning Speed.")]
	[SerializeField]
	private float min_turn_speed = 10;
	
	[SerializeField]
	private float max_turn_speed = 30;
	
	[SerializeField]
	[Tooltip("Current Speed(Debugging Purposes Only).")]
	private float current_speed = 0;
	private float current_turn_speed;
	
	[SerializeField]
	private float slow_down_friction = 0.05f;
	
	[SerializeField]
	private float acceleration = 5.0f;
	
	
	private Vector3 boat_dir;
	
	private float speed_angle;
	
	private bool sail_on = false;
	
	[SerializeField]
	[Tooltip("Sail GameObject.")]
	private GameObject sail = null;
	
	private float boat_wind_angle;
	private float sail_wind_angle;
	
	private float turn_angle;
	
	private float y_rot;
	
	private Vector3 target_dir;
	private Vector3 temp_eulerangle;
	private Vector3 newDir;
	
	private Vector3 wind_dir;
	
	private bool has_boat_control = false;
	
	private SCharOnBoatAnimatorManager char_on_boat_anim_manager;
	
	[SerializeField]
	GameObject boat_tilt_go;

	[SerializeField]
	private float tilt_speed = 1.0f;
	[SerializeField]
	private float max_tilt_angle = 20;
	
	public Vector3 velocity;
	[SerializeField]
	private float velocity_f = 0;
	
	private InputManager input_manager;
	
	private bool auto_sail_mode;
	private bool is_trailer_mode;

	
	/// <summary>
	/// The values the movement code reads. They change only in ManageImput or through
	/// CurrentInputAcceleration.
	/// </summary>
	private float current_input_left_stick = 0;
	private float current_input_left_trigger = 0;
	private float current_input_right_trigger = 0;
	
	[SerializeField]
	float custom_input_left_stick = 0;
	[SerializeField]
	float custom_input_left_trigger = 0;
	[SerializeField]
	float custom_input_right_trigger = 0;
	bool trigger_pressed;
	
	#endregion
	
	#region PROPERTIES
	
	public float ForwardMaxSpeed{ get { return forward_max_speed; } set {forward_max_speed = value; } }
	public float InitialForwardSpeed{ get { return initial_forward_speed; }  }
	public float TurnSpeed{ get { return min_turn_speed; } set {min_turn_speed = value; } }
	public float SlowDownFriction{ get { return slow_down_friction; } set {slow_down_friction = value; } }
	
	public GameObject GetSail{ get {return sail;} }
	public bool Sail_On{ get {return sail_on; } set {sail_on = value;} }
	public GameObject BoatMesh{ get{return boat_tilt_go;} }
	public float CurrentBoatSpeed {get {return current_speed;} set { current_speed = value;} }
	public float CustomInputLeftStick {get { return custom_input_left_stick;} set {custom_input_left_stick = value;} }
	public float CustomInputLeftTrigger {get { return custom_input_left_trigger;} set {custom_input_left_trigger = value;} }
	public float CustomInputRightTrigger {get { return custom_input_right_trigger;} set {custom_input_right_trigger = value;} }
	public float CurrentInputAcceleration {get { return current_input_right_trigger;} set {current_input_right_trigger = value;} }
	#endregion
	private IEnumerator TryFixSailClothroutine = null;
	
	void Start()
	{
		char_on_boat_anim_manager = GetComponentInChildren<SCharOnBoatAnimatorManager>(true);
		
		y_rot = sail.transform.localEulerAngles.y;
		
		initial_forward_speed = forward_max_speed;
		
		input_manager = Singleton.Instance.InputManager;
		
		has_boat_control = false;
		TryFixSail();
	}
	
	void Update()
	{
		SailMovementEasy();
		
		if(has_boat_control)
		{
			// The pad's stick and triggers (the input configurations' HorizontalLeft, TriggerLeft and
			// TriggerRight) reach the custom inputs here; the first sail holds its own right trigger.
			custom_input_left_stick = input_manager.GetAxisValue("HorizontalLeft");
			custom_input_left_trigger = input_manager.GetAxisValue("TriggerLeft");
			if(Singleton.Instance.BoatManager.Boat_State != SBoatState.BOATSTATE.FIRSTSAIL)
				custom_input_right_trigger = input_manager.GetAxisValue("TriggerRight");
			ManageImput();
			BoatMovement();
		}
		
		// Trailer mode only copies the custom inputs, which moves the sail through
		// SailMovementEasy on the next frame; autosail also moves and steers the boat.
		if(is_trailer_mode || auto_sail_mode)
		{
			ManageImput();
			if(auto_sail_mode)
			{
				BoatMovement();
			}
		}
	}
	
	/// <summary>
	/// Speed grows by acceleration per second while the sail is up and speed is at or below the
	/// cap; otherwise it drops by slow_down_friction per second, never below 0. With cap 10, speed
	/// 9.95, 0.02 s frames and acceleration 5, it reaches 10.05, then loses only 0.001 per frame.
	/// </summary>
	float BoatSpeed()
	{
		if(current_speed > forward_max_speed || ! sail_on)
		{
			current_speed -= Time.deltaTime * slow_down_friction;
			if(current_speed < 0)
				current_speed = 0;
		}
		else
		{
			current_speed += Time.deltaTime * acceleration;
		}


		AkSoundEngine.SetRTPCValue("BoatSpeed",GetBoatSpeedRTPC());

		return current_speed;
	}
	
	/// <summary>
	/// The line through (0, 0) and (17, 2), evaluated at the current speed and clamped to 0..2: a
	/// speed of 8.5 gives 1, and 17 or more gives 2.
	/// </summary>
	float GetBoatSpeedRTPC()
	{
		float enter_value_one = 0;
		float max_range =  17; //Esta en la speed maxima que puede tener el boat.
		float enter_value_two = 0;
		float middle_value = 2; //Aqui se pone el valor que quiera en el punto de speed que quiera.
		
		float value = 0;
		
		value = Mathf.Clamp(TGScriptUtils.LinearFormula(new Vector2(enter_value_one,enter_value_two),new Vector2(max_range,middle_value),current_speed),0,2);
		
		return value;
	}
	
	/// <summary>
	/// Nothing moves, and speed does not change, unless a trigger is at exactly 1; a trigger at 0.9
	/// leaves the boat in place. The Lerp gives a horizontal step of speed times deltaTime, 0.2
	/// units for speed 10 at 0.02 s.
	/// </summary>
	void BoatMovement()
	{
		if(current_input_left_trigger == 1 || current_input_right_trigger == 1)
		{
			boat_dir = transform.forward;
			boat_dir.y = 0;
			transform.position = Vector3.Lerp(transform.position,transform.position + boat_dir * BoatSpeed(),Time.deltaTime);
			BoatTurning(); 
		}
	}
	
	void BoatTilt()
	{
		if(boat_tilt_go == null)
			return;
		
		// Roll grows with both stick deflection and the speed's share of the cap. Max 20, speed 5
		// of 10 and stick -0.5 give Lerp(0, -10, 0.5), which is -5 degrees about forward.
		float angle = Mathf.Lerp(0,max_tilt_angle * (current_speed/forward_max_speed) * Mathf.Sign(current_input_left_stick),Mathf.Abs(current_input_left_stick));
		

		Quaternion final_rot  = transform.rotation*Quaternion.AngleAxis(angle,Vector3.forward);

		// Below 0.1 deflection the target is upright. Between 0.1 and 0.15, the hull leans
		// although BoatTurning does not turn.
		if(Mathf.Abs(current_input_left_stick) <= 0.1f )
		{
			final_rot  = transform.rotation;
		}
		
		boat_tilt_go.transform.rotation = Quaternion.Lerp(boat_tilt_go.transform.rotation,final_rot,Time.deltaTime * tilt_speed);
	}

	
	void BoatTurning()
	{

		turn_angle = 0;

		// Turning rate falls from max_turn_speed at rest to min_turn_speed at forward_max_speed;
		// with 30/10 and a cap of 10, a speed of 5 gives 20 degrees per second.
		// A zero cap (the first sail's slowing down) leaves no line to follow: the slowest turn.
		current_turn_speed = forward_max_speed > 0 ? TGScriptUtils.LinearFormula(new Vector2(0,max_turn_speed),new Vector2(forward_max_speed, min_turn_speed),current_speed) : min_turn_speed;
		current_turn_speed = Mathf.Clamp(current_turn_speed, min_turn_speed, max_turn_speed);

		// A stick under 0.15 gives no turn and no steering animation. Above it, the rate is scaled
		// by the signed stick and applied per second about the boat's local up axis.
		if(Mathf.Abs(current_input_left_stick) >= 0.15f )
		{
				char_on_boat_anim_manager.SetCharBoatSteering(current_input_left_stick);

				turn_angle = current_turn_speed * current_input_left_stick;

		}
		
		transform.Rotate(Vector3.up,turn_angle * Time.deltaTime);
		
		BoatTilt();

	}
	
	void SailMovementEasy()
	{
		if(sail == null)
		{
			Debug.LogError("Please Attach the Sail GameObject to the boat");
			return;
		}
		
		// With the sail down, the sail eases back to 180 degrees, reusing the x and z angles saved
		// on the last sail-up frame (zero before there was one).
		if(! sail_on)
		{
			y_rot = 180;
			sail.transform.localEulerAngles = new Vector3(temp_eulerangle.x,Mathf.Lerp(sail.transform.localEulerAngles.y,y_rot,Time.deltaTime),temp_eulerangle.z);
			return;
		}
		
		temp_eulerangle = sail.transform.localEulerAngles;
		
		// The right trigger has priority: 0.5 on it aims at 140 degrees, while 0.5 on the left
		// alone aims at 220. Each frame the sail covers a fraction Time.deltaTime of the gap.
		if(current_input_right_trigger > 0)
		{
			y_rot = Mathf.Lerp(180,100,current_input_right_trigger);
			if(! trigger_pressed)
			{
				trigger_pressed = true;
			}
			
		}	
		else if(Mathf.Abs(current_input_left_trigger) > 0)
		{
			y_rot = Mathf.Lerp(180,260,Mathf.Abs(current_input_left_trigger));
			if(! trigger_pressed)
			{
				trigger_pressed = true;
			}
			
		}else
		{
			y_rot = 180;
		}
		
		sail.transform.localEulerAngles = new Vector3(temp_eulerangle.x,Mathf.Lerp(sail.transform.localEulerAngles.y,y_rot,Time.deltaTime),temp_eulerangle.z);
	}
	
	public void BoatControl(bool _b)
	{
		has_boat_control = _b;
	}
	
	public void TrailerMode(bool _b)
	{
		is_trailer_mode = _b;
	}

	public void AutoSailMode(bool _b)
	{
		auto_sail_mode = _b;
	}
	
	
	void ManageImput()
	{
		
		current_input_left_stick = CustomInputLeftStick ;
		current_input_left_trigger = CustomInputLeftTrigger;
		current_input_right_trigger = CustomInputRightTrigger;
	}
	/// <summary>
	/// Only asks SSailWindBehaviour to fold or unfold and posts the matching sail sound; sail_on is
	/// not changed here.
	/// </summary>
	public void DoFoldToggle()
	{
		
		if(sail_on)
		{
			GetComponentInChildren<SSailWindBehaviour>().ChangeSailState(SSailWindBehaviour.SAILSTATE.FOLDING);
			AkSoundEngine.SetSwitch("SSail","sail_down",this.gameObject);
			AkSoundEngine.PostEvent("ESail",this.gameObject);
		}
		else 
		{
			GetComponentInChildren<SSailWindBehaviour>().ChangeSailState(SSailWindBehaviour.SAILSTATE.UNFOLDING);
			AkSoundEngine.SetSwitch("SSail","sail_up",this.gameObject); 
			AkSoundEngine.PostEvent("ESail",this.gameObject);
		}
	}
	

	public void  DoFoldSail ()
	{
		if(sail_on)
		{
			GetComponentInChildren<SSailWindBehaviour>().ChangeSailState(SSailWindBehaviour.SAILSTATE.FOLDING);
			ResetSpeed ();
		}
	}
	/// <summary>
	/// Unlike DoFoldSail, the speed reset here happens whether or not the sail was already up.
	/// </summary>
	public void DoUnfoldSail ()
	{
			ResetSpeed ();
		if(!sail_on)
		{		
			GetComponentInChildren<SSailWindBehaviour>().ChangeSailState(SSailWindBehaviour.SAILSTATE.UNFOLDING);
		}
	}
	public void ResetSpeed()
	{
		current_speed = 0;
	}
	
	/// <summary>
	/// Stopping the earlier run first keeps only one TryFixSailCloth sequence going.
	/// </summary>
	public void TryFixSail()
	{
		if(TryFixSailClothroutine != null)
		{
			StopCoroutine(TryFixSailClothroutine);
			TryFixSailClothroutine = null;
		}
		
		TryFixSailClothroutine = TryFixSailCloth();
		
		StartCoroutine(TryFixSailClothroutine);
	}
	
	/// <summary>
	/// The cloth is disabled and its object activated, then re-enabled only after one frame has
	/// passed with the object active.
	/// </summary>
	IEnumerator TryFixSailCloth()
	{
		sail.GetComponentInChildren<SSailWindBehaviour>().my_cloth.enabled = false;
		sail.GetComponentInChildren<SSailWindBehaviour>().my_cloth.gameObject.SetActive(true);
		yield return null;
		sail.GetComponentInChildren<SSailWindBehaviour>().my_cloth.enabled = true;
	}
}
