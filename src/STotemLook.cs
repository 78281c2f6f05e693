/*
 * Yaws the totem toward the player while HasToLook(true) holds, and back to its starting forward
 * once it is switched off. Each frame current_look turns by the signed remaining angle times
 * rotation_speed times deltaTime, so the motion slows as it closes and stops within 1 degree.
 * Passing 15 degrees fires OnHaveToMove and starts the look sound once; dropping under 15 fires
 * OnHaveToStop and fades the sound out.
 */
using UnityEngine;

public class STotemLook : MonoBehaviour
{
	[SerializeField]
	private bool debug_mode = false;
	public UnityEngine.Events.UnityEvent OnHaveToMove;
	public UnityEngine.Events.UnityEvent OnHaveToStop;
	private bool question_answered = false;
	private bool sticky = false;
	private bool default_reset_once = false;
	[SerializeField]
	[Range(1, 10)]
	private float rotation_speed = 3;
	private bool rotation_completed = false;

	//Play the sound once
	private bool play_once = false;

	Vector3       look_direction;
	Vector3 current_look;
	Vector3 desired_look;
	Vector3 default_look;
	Transform char_controller_trans;
	AudioSource as_stone_grid;
	

	// Use this for initialization
	void Start ()
	{
		char_controller_trans = Singleton.Instance.CharacterController.transform;
		default_look = transform.forward;
		desired_look = transform.forward;
		current_look = transform.forward;
	}

	public void HasToLook(bool _has_to_look)
	{
		sticky = _has_to_look;
	}

	private void Update()
	{
		if (debug_mode)
		{
			SDebugDraw.Vector(transform.position, desired_look * 3.0f, Color.red);
			SDebugDraw.Vector(transform.position, current_look * 3.0f, Color.green);
		}
		if (sticky)
		{
			// Lifting the player's position to the totem's height keeps desired_look horizontal,
			// so the totem only turns about the vertical axis.
			float height_between_charachter_controller_totem = transform.position.y - char_controller_trans.position.y;
			desired_look = Vector3.Normalize(char_controller_trans.position + new Vector3(0, height_between_charachter_controller_totem, 0) - transform.position);
			// The y of the cross product gives the turn direction, which makes actual_angle signed
			// for AngleAxis.
			int sign = Vector3.Cross(desired_look, current_look).y < 0 ? 1 : -1;
			float actual_angle = Vector3.Angle(desired_look, current_look) * sign;
			if (Mathf.Abs(actual_angle) > 1.0f)
			{
				// The step grows with the remaining angle: at 90 degrees, speed 3 and a 0.016 s
				// frame, the first step is about 4.3 degrees.
				current_look = Quaternion.AngleAxis(actual_angle * rotation_speed * Time.deltaTime, Vector3.up) * current_look;
				transform.LookAt(transform.position + current_look);
				if (!play_once)
				{
					if (Mathf.Abs(actual_angle) > 15.0f)
					{
						if (OnHaveToMove != null)
						{
							OnHaveToMove.Invoke();
						}
						AkSoundEngine.PostEvent("ETotemLook", gameObject);
						play_once = true;
					}
				}
			}

			if (Mathf.Abs(actual_angle) < 15.0f)
			{
				if (play_once)
				{
					if (OnHaveToStop != null)
					{
						OnHaveToStop.Invoke();
					}
					AkSoundEngine.ExecuteActionOnEvent("ETotemLook", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp1);
					play_once = false;
				}
			}

			default_reset_once = false;
		}
		else
		{
			// The first frame after looking stops retargets default_look and restarts the return
			// turn; looking again re-arms this.
			if (!default_reset_once)
			{
				desired_look = default_look;
				default_reset_once = true;
				rotation_completed = false;
			}

			if (!rotation_completed)
			{
				int sign = Vector3.Cross(desired_look, current_look).y < 0 ? 1 : -1;
				float actual_angle = Vector3.Angle(desired_look, current_look) * sign;
				if (Mathf.Abs(actual_angle) > 1.0f)
				{
					current_look = Quaternion.AngleAxis(actual_angle * rotation_speed * Time.deltaTime, Vector3.up) * current_look;
					transform.LookAt(transform.position + current_look);
					if (!play_once)
					{
						if (Mathf.Abs(actual_angle) > 15.0f)
						{
							if (OnHaveToMove != null)
							{
								OnHaveToMove.Invoke();
							}
							AkSoundEngine.PostEvent("ETotemLook", gameObject);
							play_once = true;
						}
					}
				}
				else
				{
					// Within 1 degree, the return stops updating until the next time looking is
					// switched off.
					rotation_completed = true;
				}
				if (Mathf.Abs(actual_angle) < 15.0f)
				{
					if (play_once)
					{
						if (OnHaveToStop != null)
						{
							OnHaveToStop.Invoke();
						}
						AkSoundEngine.ExecuteActionOnEvent("ETotemLook", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp1);
						play_once = false;
					}
				}
			}
		}

	}
}
