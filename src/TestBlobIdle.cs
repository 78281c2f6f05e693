/*
 * Resets the animator's Blob bool to false whenever the state carrying this behaviour is entered.
 */
using UnityEngine;

public class TestBlobIdle : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetBool("Blob", false);
    }
}
