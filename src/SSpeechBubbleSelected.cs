/*
 * On entering this state, calls AnimFilling(false) on the animator object's SSpeechBubble.
 */
using UnityEngine;

public class SSpeechBubbleSelected : StateMachineBehaviour
{
    public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        _animator.GetComponent<SSpeechBubble>().AnimFilling(false);
    }
}
