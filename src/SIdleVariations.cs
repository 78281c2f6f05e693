/*
 * Sets the animator float IdleVariationNumber to a random integer from 0 to 99 each time the state
 * is entered.
 */
using UnityEngine;

public class SIdleVariations : StateMachineBehaviour
{
    public int number_of_variations;
    
    override public void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        _animator.SetFloat("IdleVariationNumber", Random.Range(0, 100));
    }

    override public void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
    }
}
