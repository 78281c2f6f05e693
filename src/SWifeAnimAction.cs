/*
 * Plays one animation asset on the wife ghost for exactly its clip's length: StartAction sets the
 * bool named after the clip and applies the asset's root-motion flag, and WaitDuration calls
 * FinishAction once the clip time has passed. FinishAction clears the bool, turns root motion off
 * and fires the base finished event.
 */
using System.Collections;
using UnityEngine;

public class SWifeAnimAction : SWifeAction{

	[SerializeField] private SWifeAnimSO wife_anim;

	#region Monobehaviour functions
	void Start(){
	
    }
    void Update(){
		
	}
	#endregion

	#region Wife Action functions
	public override void StartAction(){
		// The bool parameter is looked up by the clip's name, so the animator needs a bool with
		// that exact name.
		WifeGhost.GhostAnimator.SetBool(wife_anim.anim_clip.name, true);
		WifeGhost.GhostAnimator.applyRootMotion = wife_anim.apply_root_motion;
		StartCoroutine(WaitDuration());
		UnityEngine.Debug.Log("Anim started");
        base.StartAction();
    }
	public override void FinishAction(){
		WifeGhost.GhostAnimator.SetBool(wife_anim.anim_clip.name, false);
		WifeGhost.GhostAnimator.applyRootMotion = false;
		base.FinishAction();
    }
	#endregion

	IEnumerator WaitDuration(){
		// A 3 second clip finishes the action 3 seconds after it starts.
		yield return new WaitForSeconds(wife_anim.anim_clip.length);
		FinishAction();
    }
}
