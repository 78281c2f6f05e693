// The host's part for the intro clip's camera curve, which the intro's animator controller would hold
// and Unity's Animator would play (the Animator stand-in moves nothing): while the camera's animator
// plays the intro (its "intro" bool, set by the camera's intro state), the camera rests at the pose the
// clip hands over to the normal state, behind and above the character by its camera target's distances
// (distance_up, distance_back), looking at it. The flight before that pose is art we don't have.
using UnityEngine;

namespace Start
{
    public class IntroClipCamera : MonoBehaviour
    {
        Animator animator;
        SCameraController controller;

        void Awake()
        {
            animator = GetComponent<Animator>();
            controller = GetComponent<SCameraController>();
        }

        void LateUpdate()
        {
            if (!animator.isActiveAndEnabled || !animator.GetBool("intro")) return;
            SCameraTarget target = controller.CharacterTarget;
            Transform character = target.transform;
            transform.position = character.position + character.up * target.distance_up - character.forward * target.distance_back;
            transform.LookAt(character.position);
        }
    }
}
