// The host's part for an animation event at the end of a clip, which the scene's clip would hold and
// Unity's Animator would fire (the Animator stand-in fires none): once the Animator on this object has
// played for the clip's length (its time runs at the Animator's speed), the named function is called
// on this object's scripts, once.
using UnityEngine;

namespace Start
{
    public class AnimationClipEvent : MonoBehaviour
    {
        [SerializeField]
        float clip_length = 1f;

        [SerializeField]
        string function_name = "";

        Animator animator;
        float played;
        bool fired;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (fired || animator == null || !animator.isActiveAndEnabled) return;
            played += Time.deltaTime * animator.speed;
            if (played >= clip_length)
            {
                fired = true;
                SendMessage(function_name);
            }
        }
    }
}
