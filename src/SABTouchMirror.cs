/*
 * On leaving the mirror-touch state, clears the MirrorTouch and Touch bools and fades the
 * MirrorInteraction layer to 0. It then raises the mirror manager's finished and sync flags and
 * returns the character to NORMAL.
 */
using UnityEngine;

public class SABTouchMirror : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("MirrorTouch", false);
		animator.SetBool("Touch", false);
		animator.GetComponentInParent<SCharacterController>().AnimatorManager.SetLayerWeight(animator.GetComponentInParent<SCharacterController>().AnimatorManager.AnimatorHashId.dic_animator_layers
            ["MirrorInteraction"], 0f, 0.2f);
		Singleton.Instance.MirrorManager.AnimationFinished = true;
        Singleton.Instance.MirrorManager.HasToSyncronize = true;
        animator.GetComponentInParent<SCharacterManager>().ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
	}
}
