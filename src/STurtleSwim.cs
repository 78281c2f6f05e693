/*
 * Alternates the SwimType target on each state entry and eases the parameter toward it every
 * update.
 */
using UnityEngine;

public class STurtleSwim : StateMachineBehaviour
{
    [SerializeField]
    private float speed_transition;

    private float target_float;

    float actual_value;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (target_float == 0)
        {
            // The int Range excludes 2, so the target is 0 or 1; after a 1 the next entry always
            // returns to 0.
            target_float = Random.Range(0, 2);
        }
        else
        {
            target_float = 0;
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        actual_value = Mathf.Lerp(actual_value, target_float, Time.deltaTime * speed_transition);
        animator.SetFloat("SwimType", actual_value);
    }
}
