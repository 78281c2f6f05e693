/*
 * On leaving the state, fades the InquisitionAstonished animator layer weight to 0, passing 0.2,
 * and lifts the character manager's input and movement blocks.
 */
using UnityEngine;

public class SABInquisitionAstonished : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<SCharacterController>().AnimatorManager.SetLayerWeight(animator.GetComponentInParent<SCharacterController>().AnimatorManager.AnimatorHashId.dic_animator_layers["InquisitionAstonished"], 0f, 0.2f);
        Singleton.Instance.CharacterManager.IsInputBlocked = false;
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
    }
}
