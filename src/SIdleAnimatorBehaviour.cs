/*
 * Animator state behaviour that picks a random idle variation on entry and notifies the animal's
 * SAIBaseAnimManager when an idle starts and when each loop nears its end.
 */
using UnityEngine;

public class SIdleAnimatorBehaviour : StateMachineBehaviour
{
    private SAIBaseAnimManager animator_manager;

    bool once = false;

    public override void OnStateUpdate(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        // The integer part of normalizedTime counts loops, so % 1 gives progress within the
        // current loop; below 0.1 a new loop has begun and the flag re-arms.
        if(_stateInfo.normalizedTime % 1 < 0.1f)
        {
            once = false;
        }

        // once allows one call per loop: frames at 0.96 and 0.99 both pass, but only the first
        // notifies.
        if (_stateInfo.normalizedTime % 1 >= 0.95f && !once)
        {
            once = true;

            if (animator_manager == null)
            {
                animator_manager = _animator.GetComponent<SAIBaseAnimManager>();
            }

            if (animator_manager != null)
            {
                animator_manager.IdleFinished();
            }
        }
    }

    public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        _animator.SetFloat("IdleVariationNumber", Random.Range(0, 100));
        if (animator_manager == null)
        {
            animator_manager = _animator.GetComponent<SAIBaseAnimManager>();
        }

        if (animator_manager != null)
        {
            animator_manager.IdleStarted();
            animator_manager.ChangeIdleAnim(false);
        }
    }

    public override void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
    }

    public override void OnStateMachineEnter(Animator _animator, int _stateMachinePathHash)
    {
    }

    public override void OnStateMachineExit(Animator _animator, int _stateMachinePathHash)
    {
    }
}
