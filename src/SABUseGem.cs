/*
 * On leaving the state, clears UseMechanism and sets the UseMechanism layer weight to 0, calling
 * SetLayerWeight without a third argument.
 */
using UnityEngine;

public class SABUseGem : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.SetBool("UseMechanism", false);
		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["UseMechanism"], 0f);
	}
}
