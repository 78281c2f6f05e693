/*
 * Wraps the character's Animator so other code can set parameters, look up clip lengths and blend
 * layer weights without touching it directly. Start fetches the Animator and the SAnimatorHashIds
 * component from the same GameObject, and most members use both, so they work only after Start has
 * run. Layer blends go through two dictionaries keyed by layer index. One holds the running fade,
 * so a new request for a layer stops the old fade first; the other holds a timer that fades a
 * layer back to 0 after a clip's duration. CopyParametersFromAnimator mirrors another Animator's
 * parameters and layer weights onto this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SAnimatorManager : MonoBehaviour {

	private Animator animator;

	private SAnimatorHashIds animator_hash_id;

	/// <summary>
	/// Set by SetHighClimbTrigger and cleared by CopyParametersFromAnimator after it re-fires the
	/// trigger. That method reads it through the singleton's manager, not through the copying
	/// instance.
	/// </summary>
	public bool has_to_copy_trigger_high_climb = false;

	/// <summary>
	/// Caches the source animator last copied from and its parameter list, so the list is fetched
	/// again only when a different animator is passed in.
	/// </summary>
	private Animator animator_to_copy;
	private AnimatorControllerParameter[] all_parameters_animator_to_copy;
	private int count_parameters;


	/// <summary>
	/// Maps a layer index to its fade coroutine. Entries are removed only by the two SetLayerWeight
	/// overloads, when a new request replaces or stops the fade.
	/// </summary>
	private Dictionary <int, IEnumerator> layers_coroutines = new Dictionary <int, IEnumerator>(); 

	/// <summary>
	/// Maps a layer index to its pending turn-off timer; each
	/// SetLayerWeightAndTurnOffWhenAnimationFinish call overwrites the entry.
	/// </summary>
	private Dictionary <int, Coroutine> layers_turn_off_coroutines = new Dictionary <int, Coroutine>();


	public SAnimatorHashIds AnimatorHashId{
		get{
			return animator_hash_id;
		}
	}


	void Awake(){
		// Only the main character's manager becomes Singleton.Instance.AnimatorManager.
		// GetComponentInParent also searches this GameObject itself.
		if (GetComponentInParent<SCharacterManager>().IsMainCharacter) {
			Singleton.Instance.AnimatorManager = this;
		}
	}

	void Start () {
		if (GetComponent<Animator>() != null) {
			animator = GetComponent<Animator>();
		}else{
			Debug.LogError("Animator not atached to character_01 Gameobject");
		}
		if (transform.GetComponent<SAnimatorHashIds>()!=null) {
			animator_hash_id = transform.GetComponent<SAnimatorHashIds>();
		}else{
			Debug.LogError("AnimatorHashIds not atached to character_01 Gameobject");
		}
	}

	public void ResetAnimator(){
		// Floats and ints go to 0 and bools to false. Each trigger is set and then reset, which
		// leaves it unset.
		int count_params = animator.parameterCount;
		for (int i = 0; i < count_params; i++) {
			switch(animator.parameters[i].type){
			case AnimatorControllerParameterType.Float:
				animator.SetFloat(animator.parameters[i].name,0f);
				break;
			case AnimatorControllerParameterType.Int:
				animator.SetInteger(animator.parameters[i].name,0);
				break;
			case AnimatorControllerParameterType.Bool:
				animator.SetBool(animator.parameters[i].name, false);
				break;
			case AnimatorControllerParameterType.Trigger:
				animator.SetTrigger(animator.parameters[i].name);
				animator.ResetTrigger(animator.parameters[i].name);
				break;
			default:
				break;
			}
		}
		int count_layers = animator.layerCount;
		// Starts at 1 so the base layer keeps its weight. Every other layer drops to 0 at once,
		// without a fade.
		for(int j = 1; j < count_layers ; ++j){
			animator.SetLayerWeight(j,0f);
		}
	}

	/// <summary>
	/// Searches all clips of the controller by name. It returns 0 when none matches, and when names
	/// repeat the first match wins.
	/// </summary>
	public float GetClipLength(string _clipname){
		float length = 0.0f; 
		bool found = false;
		AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;

		int count = clips.Length;
		for (int i =0; i < count && !found; ++i) {
			if (clips [i].name == _clipname) {
				length = clips [i].length;
				found = true;
				break;
			}
		}

		return length;
	}

	/// <summary>
	/// Same search, but each clip name is hashed per iteration. A parameter hash from
	/// SAnimatorHashIds matches only a clip whose name equals that parameter's name.
	/// </summary>
	public float GetClipLength(int _hash){
		float length = 0.0f; 
		bool found = false;
		AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;

		int count = clips.Length;
		for (int i =0; i < count && !found; ++i) {
			// Compares against the Animator.StringToHash value of the clip name.
			if (Animator.StringToHash(clips[i].name) == _hash) {				
				length = clips [i].length;
				found = true;
				break;
			}
		}

		return length;
	}

	public float GetAnimatorFloat(int _id){
		return  animator.GetFloat (_id);
	}

	public float GetLayerWeight(int _idx){
		return animator.GetLayerWeight (_idx);
	}

	public string GetLayerName(int _idx){
		return animator.GetLayerName (_idx);
	}

	/// <summary>
	/// Returns the current state's full-path hash in layer idx as a decimal string, not a readable
	/// name.
	/// </summary>
	public string GetCurrentAnimationClipStateName(int idx){
		return animator.GetCurrentAnimatorStateInfo (idx).fullPathHash.ToString();
	}

	public int GetLayerCount(){
		return animator.layerCount;
	}

	public bool GetRootMotion(){
		return animator.applyRootMotion; 
	}

	public void SetSpeedInput(float _speed_input){
		animator.SetFloat(animator_hash_id.speed_input_float, _speed_input);
	}

	public void SetRootMotion(bool _rm){
		animator.applyRootMotion = _rm; 
	}

	public void SetObjectEquipped(bool _equipped){
		animator.SetBool (animator_hash_id.equipped_bool, _equipped);
	}

	public void SetStrafeMoving(bool _moving){
		animator.SetBool (animator_hash_id.strafe_moving_bool, _moving);
	}

	public void SetStrafeDirection(int _dir){
		animator.SetInteger (animator_hash_id.strafe_direction_int, _dir);
	}

	public void SetLowClimbTrigger(){
		animator.SetTrigger (animator_hash_id.low_climb_trigger);
	}

	/// <summary>
	/// Also raises the flag, so an animator mirrored through CopyParametersFromAnimator fires the
	/// same trigger once.
	/// </summary>
	public void SetHighClimbTrigger(){
		animator.SetTrigger (animator_hash_id.high_climb_trigger);
		has_to_copy_trigger_high_climb = true;
	}

	public void SetSpecificTrigger(int _id){
		animator.SetTrigger (_id);
	}

	public void SetBool(int _id,bool _b){
		animator.SetBool (_id, _b);
	}

	public void SetFloat(int _id, float _value){
		animator.SetFloat (_id, _value);
	}

	/// <summary>
	/// Sets the weight of one animator layer.
	/// </summary>
	/// <param name="_layer_index">Index of the layer</param>
	/// <param name="_weight">Weight of the layer.</param>
	public void SetLayerWeight(int _layer_index, float _weight){
		// With fewer than two layers only the base layer exists, so the call is ignored. A running
		// fade on this layer is stopped first; otherwise it would overwrite the weight set here on
		// its next frame.
		if (animator.layerCount >= 2) {
			IEnumerator routine;
			if (layers_coroutines.TryGetValue (_layer_index, out routine)) {
				StopCoroutine (routine);
				layers_coroutines.Remove (_layer_index);
			}
			animator.SetLayerWeight (_layer_index, _weight);
		}
	}

	/// <summary>
	/// Sets the weight of one animator layer in a variating way.
	/// </summary>
	/// <param name="_layer_index">Index of the layer.</param>
	/// <param name="_weight">Weight of the layer.</param>
	/// <param name="_time">Time of variation.</param>
	public void SetLayerWeight(int _layer_index, float _weight, float _time){
		// The previous fade is stopped even when no new fade is started.
		IEnumerator routine;
		if (layers_coroutines.TryGetValue (_layer_index, out routine)) {
			StopCoroutine (routine);
			layers_coroutines.Remove (_layer_index);
		}
		if (animator.layerCount >= 2) {
			// The IEnumerator instance is what gets stored, because StopCoroutine needs the same
			// instance that was passed to StartCoroutine.
			routine = VariateLayerWeight(_layer_index, _weight, _time);
			layers_coroutines.Add (_layer_index, routine);
			StartCoroutine(routine);
		}
	}

	/// <summary>
    /// Sets the layer weight in a variating way, when the clip has finished the weight is set to 0 again
    /// </summary>
    /// <param name="_layer_name">Animator layer name</param>
    /// <param name="_clip_duration">Duration of the clip assigned to layer, it should match with it</param>
    /// <param name="_time">Incrase and decrease time</param>
    public void SetLayerWeightAndTurnOffWhenAnimationFinish(string _layer_name, float _clip_duration, float _time = 0.0f)
    {
        // Throws KeyNotFoundException when the name is not a layer of this Animator.
        int layer_id = this.animator_hash_id.dic_animator_layers[_layer_name];
        this.SetLayerWeight(layer_id, 1.0f, _time);
        Coroutine turn_off;
        // A repeated call restarts the countdown, so the layer turns off _clip_duration after the
        // latest call. For example, calls at 0 s and 1 s with a 2 s clip start the fade-out at 3
        // s.
        if (this.layers_turn_off_coroutines.TryGetValue(layer_id, out turn_off)) {
            StopCoroutine(turn_off);
        }
        this.layers_turn_off_coroutines[layer_id] = StartCoroutine(this.WaitForClipFinish(layer_id, _clip_duration));
    }

    #region Rutines
    private IEnumerator VariateLayerWeight(int _layer_index, float _weight, float _time){
		float accumulated_weight = animator.GetLayerWeight(_layer_index);
		// The speed is fixed from the starting gap, so the fade lasts about _time whatever the
		// start value. From 0.2 to 1 over 0.4 s the speed is 2 per second, about 0.033 per frame
		// at 60 fps, and the weight reaches 1 after about 24 frames.
		float speed = ( _weight - accumulated_weight) / _time;

		do{
			// MoveTowards never overshoots, so the loop ends with the weight exactly at _weight.
			accumulated_weight = Mathf.MoveTowards(accumulated_weight, _weight, Time.deltaTime*Mathf.Abs(speed));
			animator.SetLayerWeight(_layer_index, accumulated_weight);
			yield return null;
		}while(Mathf.Abs(_weight - accumulated_weight) > 0f);
		animator.SetLayerWeight(_layer_index, _weight);
	}


    private IEnumerator WaitForClipFinish(int _layer_index, float _clip_time)
    {
        // Counts scaled frame time, so a Time.timeScale of 0 holds the timer. The check comes
        // before the first yield, so a duration of 0 starts the fade-out at once.
        float elapsed_time = 0.0f;
        while (true)
        {
            elapsed_time += Time.deltaTime;
            if (elapsed_time >= _clip_time)
            {
                // Goes through the timed SetLayerWeight, so this quarter-second fade-out also
                // replaces any fade still running on the layer.
                this.SetLayerWeight(_layer_index, 0f, 0.25f);
                break;
            }
            yield return null;
        }
    }
	#endregion

	public void CopyParametersFromAnimator(Animator _other_animator){
		if (animator == null)
			return;

		// Parameters are fetched again only when the source animator changes.
		if (animator_to_copy == null) {
			animator_to_copy = _other_animator;
			all_parameters_animator_to_copy = _other_animator.parameters;
			count_parameters = all_parameters_animator_to_copy.Length;
		} else {
			if(animator_to_copy != _other_animator){
				animator_to_copy = _other_animator;
				all_parameters_animator_to_copy = _other_animator.parameters;
				count_parameters = all_parameters_animator_to_copy.Length;
			}
		}

		// Parameters are matched by name, so only names that also exist in this controller take
		// effect.
		for (int i = 0; i < count_parameters; i++) {
			switch(all_parameters_animator_to_copy[i].type){
			case AnimatorControllerParameterType.Float:
				animator.SetFloat(all_parameters_animator_to_copy[i].name,_other_animator.GetFloat(all_parameters_animator_to_copy[i].name));
				break;
			case AnimatorControllerParameterType.Int:
				animator.SetInteger(all_parameters_animator_to_copy[i].name,_other_animator.GetInteger(all_parameters_animator_to_copy[i].name));
				break;
			case AnimatorControllerParameterType.Bool:
				animator.SetBool(all_parameters_animator_to_copy[i].name,_other_animator.GetBool(all_parameters_animator_to_copy[i].name));
				break;
			case AnimatorControllerParameterType.Trigger:
				// GetBool on a trigger reports whether it is currently set. Resetting and then
				// setting fires the trigger here only while the source still holds it.
				if(_other_animator.GetBool(all_parameters_animator_to_copy[i].name)){
					animator.ResetTrigger(all_parameters_animator_to_copy[i].name);
					animator.SetTrigger(all_parameters_animator_to_copy[i].name);
				}
				break;
			default:
				break;
			}
		}
		// Clearing the flag makes the high-climb trigger reach the copy once per
		// SetHighClimbTrigger call.
		if (Singleton.Instance.AnimatorManager.has_to_copy_trigger_high_climb) {
			animator.ResetTrigger(animator_hash_id.high_climb_trigger);
			animator.SetTrigger(animator_hash_id.high_climb_trigger);
			Singleton.Instance.AnimatorManager.has_to_copy_trigger_high_climb = false;
		}

		// Uses the source's layer count, which assumes this Animator has at least that many
		// layers.
		int layer_count = _other_animator.layerCount;
		for(int i = 0; i < layer_count ; ++i){
			animator.SetLayerWeight(i,_other_animator.GetLayerWeight(i));
		}
	}
}
