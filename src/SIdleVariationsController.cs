/*
 * Plays occasional idle variations while the character stands still in the NORMAL state. Update
 * watches the character controller's HasToStop flag and reports each stop and each move once. A
 * stop starts a countdown, and moving or leaving NORMAL cancels it. When the countdown ends,
 * LaunchRandomVariation either plays a variation and schedules CharacterHasStopped after its clip,
 * or restarts the countdown, so the cycle repeats while the character stays idle. At most one
 * countdown runs at a time, held in actual_routine.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SIdleVariationsController : MonoBehaviour {

    [SerializeField]
    bool enable = false;

    private bool once = false;

    [Tooltip("Times basic idle loop has to reproduce before try to play a variation")]
    [SerializeField]
    [Range(1,5)]
	private int basic_idle_times = 3;

    [Tooltip("Probability of a variation being reproduced after Basic_idle_times")]
    [SerializeField]
    [Range(0,100)]
	private int variation_probability = 60;
    
    IEnumerator actual_routine = null;

	private int actual_rand_idle = 1;
	private float wait_for_variation = 3f;

	private SAnimatorManager animatorManager;

	private SCharacterController characterController;

	private string[] clip_names = {"SIdleVariation1","SIdleVariation3","SIdleVariation4"};

	void Start(){
		animatorManager = Singleton.Instance.AnimatorManager;
		characterController = Singleton.Instance.CharacterController;
		// The clip length is read 0.05 s later; until then wait_for_variation keeps its default of
		// 3 s.
		StartCoroutine(LateStart(0.05f));
        if (!enable)            
            this.enabled = false;
	}
	
	IEnumerator LateStart(float waitTime){
		yield return new WaitForSeconds(waitTime);
        if (enable)
        {
            GetIdleClipLength();
        }
		
	}

	private void GetIdleClipLength(){
		// For example, a 2 s SIdle clip with basic_idle_times 3 gives a 6 s wait. If no SIdle clip
		// is found, the length is 0 and there is no wait.
		wait_for_variation = animatorManager.GetClipLength("SIdle") * basic_idle_times;
	}

	void Update(){
        if (!enable)
            return;
		else
        {
            // Any state other than NORMAL cancels the pending variation every frame.
            if ((int)Singleton.Instance.CharacterManager.ActualState.MyState != (int)SCharacterBaseState.CHARACTER_STATE.NORMAL)
            {
                this.CharacterHasMoved();
                return;
            }
            // once makes each stop and each move act a single time instead of every frame.
            if (characterController.HasToStop && !this.once)
            {
                this.CharacterHasStopped();
                this.once = true;
            }
            if (!characterController.HasToStop && this.once)
            {
                this.CharacterHasMoved();
                this.once = false;
            }
        }

	}

	/// <summary>
	/// Reports to Idle Variations controller that the player has stoped and the system has to wait a concrete amount of time
	/// to give any idle variation
	/// </summary>
	public void CharacterHasStopped(){
		StopActualCoroutine();
		// Clearing VariatingIdle here also ends a playing variation when its countdown calls back
		// into this method.
		animatorManager.SetBool(animatorManager.AnimatorHashId.variatingidle_bool,false);
		actual_routine = Countdown (wait_for_variation,LaunchRandomVariation);
		StartCoroutine (actual_routine);
	}

	/// <summary>
	/// Reports to Idle Variations controller that the player has started moving, so everytime he/she stops 
	/// he will have to wait a concrete amount of time and a random variation trigger for idle will start being called
	/// </summary>
	public void CharacterHasMoved(){
		StopActualCoroutine();
	}

	private void StopActualCoroutine(){
		if (actual_routine != null) {
			StopCoroutine(actual_routine);
		}
	}

	private void LaunchRandomVariation(){
		if(TGScriptUtils.RollTheDice(variation_probability)){
			int array_length = clip_names.Length;
			// Lists indices 1 to 3 except the last one played, so no variation repeats twice in a
			// row. With actual_rand_idle 1 the list is [2, 3], and Random.Range picks index 0 or
			// 1.
			int[] converted_max_idle_array = new int[array_length-1];
			int contAux = 0;
			for (int idx = 1; idx <= array_length;idx++){
				if(actual_rand_idle != idx){
					converted_max_idle_array[contAux] = idx;
					contAux++;
				}
			}
			actual_rand_idle = converted_max_idle_array[UnityEngine.Random.Range(0,converted_max_idle_array.Length)];

			// Indices 1, 2 and 3 map to IDIdle values 0, 0.5 and 1.
			switch(actual_rand_idle){
			case 1:
				animatorManager.SetFloat(animatorManager.AnimatorHashId.ididle_float,0f);
				break;
			case 2:
				animatorManager.SetFloat(animatorManager.AnimatorHashId.ididle_float,0.5f);
				break;
			case 3:
				animatorManager.SetFloat(animatorManager.AnimatorHashId.ididle_float,1f);
				break;
			}
			animatorManager.SetBool(animatorManager.AnimatorHashId.variatingidle_bool, true);

			StopActualCoroutine();

			// Waits for the chosen clip, for example SIdleVariation3 for index 2, and then clears
			// the variation and starts a new countdown.
			actual_routine = Countdown(animatorManager.GetClipLength(clip_names[actual_rand_idle-1]),CharacterHasStopped);
			StartCoroutine(actual_routine);
		}
		else{
			CharacterHasStopped();
		}
	}

    IEnumerator Countdown(float _wait_time, UnityAction _method)
    {
        float elapsed_time = 0f;
        while (true)
        {
            elapsed_time += Time.deltaTime;
            // The check comes before the first yield, so a wait of 0 calls _method inside
            // StartCoroutine itself.
            if (elapsed_time >= _wait_time)
            {
                _method();
                break;
            }
            yield return null;
        }
    }
	
}
