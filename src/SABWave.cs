/*
 * On leaving the wave state, clears Wave, fades the MirrorInteraction layer to 0, marks the mirror
 * animation finished and returns the character to NORMAL; unlike the touch state it leaves
 * HasToSyncronize alone.
 */
using UnityEngine;

public class SABWave : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("Wave", false);
		animator.GetComponentInParent<SCharacterController>().AnimatorManager.SetLayerWeight(animator.GetComponentInParent<SCharacterController>().AnimatorManager.AnimatorHashId.dic_animator_layers
			["MirrorInteraction"], 0f, 0.2f);
		Singleton.Instance.MirrorManager.AnimationFinished = true;
		animator.GetComponentInParent<SCharacterManager>().ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
	}
}
