// The host's part for a clip whose last key turns its own object off (the GameObject's active
// property, keyed in the clip; the Animator stand-in plays no clips): once the Animator on this
// object has played for the clip's length (its time runs at the Animator's speed), the object is
// turned off. Turned on again, the Animator plays the clip from its start.
using UnityEngine;

namespace Start
{
    public class ClipTurnsOff : MonoBehaviour
    {
        [SerializeField]
        float clip_length = 1f;

        Animator animator;
        float played;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            played = 0f;
        }

        void Update()
        {
            played += Time.deltaTime * animator.speed;
            if (played >= clip_length) gameObject.SetActive(false);
        }
    }
}
