// The host's part for the walk clip's foot curves, which the character's clips would hold and Unity's
// Animator would play (the Animator stand-in moves no bones): while the Animator on this object walks
// (its SpeedInput at or above 0.05, where the character controller starts the walk), the two foot
// bones lift in turn, each for half a stride, and rest at the feet otherwise. A stride of 0.8 s and a
// lift of 0.1 are plain values for a walk (the clips are art we don't have).
using UnityEngine;

namespace Start
{
    public class WalkClipFeet : MonoBehaviour
    {
        [SerializeField]
        Transform left_foot;

        [SerializeField]
        Transform right_foot;

        [SerializeField]
        float stride_length = 0.8f;

        [SerializeField]
        float lift = 0.1f;

        Animator animator;
        float stride;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            bool walking = animator != null && animator.isActiveAndEnabled && animator.GetFloat("SpeedInput") >= 0.05f;
            stride = walking ? stride + Time.deltaTime * animator.speed / stride_length : 0f;
            Lift(right_foot, stride);
            Lift(left_foot, stride + 0.5f);
        }

        void Lift(Transform _foot, float _stride)
        {
            Vector3 p = _foot.localPosition;
            p.y = lift * Mathf.Max(0f, Mathf.Sin(_stride * 2f * Mathf.PI));
            _foot.localPosition = p;
        }
    }
}
