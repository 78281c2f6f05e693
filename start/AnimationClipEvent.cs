// The host's part for an animation event at the end of a clip, which the scene's clip would hold and
// Unity's Animator would fire (the Animator stand-in fires none): once the Animator on this object has
// played the clip for its length (its time runs at the Animator's speed), the named function is called
// on this object's scripts. The end comes again each time the clip plays again: at each loop of a
// looping clip, when its state is entered again (the Animator's bool that leads to it, if named, is
// set again) and when the object is turned on again (the Animator starts over).
using UnityEngine;

namespace Start
{
    public class AnimationClipEvent : MonoBehaviour
    {
        [SerializeField]
        float clip_length = 1f;

        [SerializeField]
        string function_name = "";

        [SerializeField]
        bool loop = false;

        [SerializeField]
        string state = "";

        Animator animator;
        float played;
        bool fired;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            played = 0f;
            fired = false;
        }

        void Update()
        {
            if (animator == null || !animator.isActiveAndEnabled) return;
            if (state != "" && !animator.GetBool(state))
            {
                OnEnable();
                return;
            }
            if (fired) return;
            played += Time.deltaTime * animator.speed;
            if (played >= clip_length)
            {
                played -= clip_length;
                fired = !loop;
                SendMessage(function_name);
            }
        }
    }
}
