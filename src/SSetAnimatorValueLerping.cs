/*
 * On each entry to its state, picks a new target for a float animator parameter and sets the
 * SSeagullSteer flowing flag; every update then eases the parameter toward that target.
 */
using UnityEngine;

public class SSetAnimatorValueLerping : StateMachineBehaviour
{
    [SerializeField]
    private float speed_transition;
    [SerializeField]
    private string parameter_str;
    [SerializeField]
    private float MAX_VALUE;

    private float target_float;

    float actual_value;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (target_float < MAX_VALUE)
        {
            // The float Range includes both ends, so targets lie in 0 to MAX_VALUE+1; e.g. with
            // MAX_VALUE 2 a draw of 2.5 sets IsFlowing, and the next entry resets the target to 0.
            target_float = Random.Range(0, MAX_VALUE + 1);
        }
        else
        {
            target_float = 0;
        }
        if (target_float >= MAX_VALUE)
        {
            animator.transform.GetComponent<SSeagullSteer>().IsFlowing = true;
        }
        else
        {
            animator.transform.GetComponent<SSeagullSteer>().IsFlowing = false;
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Each frame closes the fraction deltaTime times speed_transition of the remaining gap.
        actual_value = Mathf.Lerp(actual_value, target_float, Time.deltaTime * speed_transition);
        animator.SetFloat(parameter_str, actual_value);
    }
}
