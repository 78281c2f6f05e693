/*
 * Animator state callback that, when a state exits, forwards resets to the
 * SGuardianAnimatorManager on the same object and does nothing if that component is absent.
 */
using UnityEngine;

/**
 * @brief		Callbacks for the guardian animations
 */
public class SGuardianAnimatorHelper : StateMachineBehaviour
{
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(animator.GetComponent<SGuardianAnimatorManager>() == null)
		{
			return;
		}

		if(stateInfo.fullPathHash == animator.GetComponent<SGuardianAnimatorManager>().HeadInStateHash)
		{
			animator.GetComponent<SGuardianAnimatorManager>().ResettingHead();
		}
		// The idle reset runs on every state exit, after any head reset and before any give reset.
		animator.GetComponent<SGuardianAnimatorManager>().ResettingToIdle();

		if (stateInfo.fullPathHash == animator.GetComponent<SGuardianAnimatorManager>().GiveStateHash)
		{
			animator.GetComponent<SGuardianAnimatorManager>().ResettingGive();
		}
	}
}
