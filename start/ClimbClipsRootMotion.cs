// The host's part for the climb clips' root motion, which the character's clips would hold and Unity's
// Animator would apply to the body (the Animator stand-in moves nothing). While root motion is on: the
// high climb clip (the HighClimb trigger, taken as the clip starts) lifts the body 1.25, the height of
// the highest ledge the level detector climbs, and carries it 0.5 forward onto the ledge; the water
// ladder clip (the ClimbLadder bool) lifts it 0.7 and carries it 1 forward, from where the ladder
// manager starts it (0.7 under and 0.5 out from the ladder's top) onto the deck. Each motion is spread
// evenly over the part of the clip that plays, 1 s (PlayerPrefab.CLIPS). The dive clip of a ghost's jump
// event (the JumpWater bool) carries the body 1 forward and 10 down a second, over the edge and into
// the sea, until the event turns it off in the water. These are plain values.
using UnityEngine;

namespace Start
{
    public class ClimbClipsRootMotion : MonoBehaviour
    {
        [SerializeField]
        Vector2 high_climb = new Vector2(1.25f, 0.5f);

        [SerializeField]
        Vector2 ladder_climb = new Vector2(0.7f, 1f);

        [SerializeField]
        Vector2 dive = new Vector2(-10f, 1f);

        [SerializeField]
        float duration = 1f;

        Animator animator;
        Vector2 motion;
        float elapsed;
        bool playing;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void LateUpdate()
        {
            if (!animator.applyRootMotion)
            {
                playing = false;
                return;
            }
            if (animator.GetBool("JumpWater"))
            {
                transform.position += (Vector3.up * dive.x + transform.forward * dive.y) * Time.deltaTime;
                return;
            }
            if (!playing)
            {
                if (animator.GetBool("ClimbLadder")) motion = ladder_climb;
                else if (animator.GetBool("HighClimb")) motion = high_climb;
                else return;
                animator.ResetTrigger("HighClimb");
                playing = true;
                elapsed = 0f;
            }
            float step = Mathf.Min(Time.deltaTime, duration - elapsed);
            if (step <= 0f) return;
            elapsed += step;
            transform.position += (Vector3.up * motion.x + transform.forward * motion.y) * (step / duration);
        }
    }
}
