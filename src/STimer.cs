/*
 * Invokes a stored UnityAction from a coroutine once the summed frame time reaches a delay, once
 * or repeatedly. StartTimer stores the settings and restarts the coroutine, and Restart reruns it
 * with the stored settings. Each start stops the previous coroutine, so only one timer runs per
 * component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class STimer : MonoBehaviour 
{
	
	IEnumerator actual_timer_rutine;
	float time_to_action;
	bool repeat;
	UnityAction action_after_time;



	public void StartTimer (float _time, bool _repeat, UnityAction _action_after_time)
	{
		time_to_action = _time;
		repeat = _repeat;
		action_after_time = _action_after_time;
		if (actual_timer_rutine != null) {
			StopCoroutine (actual_timer_rutine);
		}	
		actual_timer_rutine = TimerRutine ();
		StartCoroutine (actual_timer_rutine);
	}

	public void Restart(){
		if (actual_timer_rutine != null) {
			StopCoroutine (actual_timer_rutine);
		}	
		actual_timer_rutine = TimerRutine ();
		StartCoroutine (actual_timer_rutine);
	}

	public void Stop(){
		if (actual_timer_rutine != null) {
			StopCoroutine (actual_timer_rutine);
		}
	}

	IEnumerator TimerRutine (){
		float actual_time = 0.0f;
		while (true) {
			actual_time += Time.deltaTime;
			if (actual_time >= time_to_action) {
				action_after_time.Invoke ();
				// Resetting to zero drops any overshoot, so each repeat may land up to a frame
				// later.
				actual_time = 0.0f;
				if (repeat == false) {
					break;	
				}
			}
			yield return null;
		}
	}
}
