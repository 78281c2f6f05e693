// The host's part for an animator state that a trigger (or a bool) enters and that leaves when its
// clip ends, with a StateMachineBehaviour on it (the Animator stand-in runs no state machine): once
// it is set on the Animator of this object, a trigger is used up (as Unity's transition does), and
// after the clip's length the behaviour's OnStateExit is called with the state's layer.
using UnityEngine;

namespace Start
{
    public class StateExitClip : MonoBehaviour
    {
        [SerializeField]
        string trigger = "";

        [SerializeField]
        string layer = "";

        [SerializeField]
        float clip_length = 1f;

        // A bool stays set through the clip: the behaviour clears it.
        [SerializeField]
        bool is_bool = false;

        [SerializeField]
        StateMachineBehaviour behaviour = null;

        Animator animator;
        float played = -1f;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (played < 0f)
            {
                if (!animator.GetBool(trigger)) return;
                if (!is_bool) animator.ResetTrigger(trigger);
                played = 0f;
                return;
            }
            played += Time.deltaTime * animator.speed;
            if (played >= clip_length)
            {
                played = -1f;
                int index = 0;
                while (index < animator.layerCount && animator.GetLayerName(index) != layer) index++;
                behaviour.OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(index), index);
            }
        }
    }
}
