/*
 * Drives the lighthouse's door pair, ray emitter and gem door animators through two shared bool
 * parameters, open and close. Every open or close method clears the opposite bool before setting
 * its own, so neither bool is left true alongside the other after one of these calls. OpenDoors
 * and CloseDoors touch both door animators together.
 */
using UnityEngine;

public class SLighthouseAnimationManager : MonoBehaviour
{
    [SerializeField]
    private Animator left_door_animator;

    [SerializeField]
    private Animator right_door_animator;

    [SerializeField]
    private Animator ray_emmiter_animator;

    [SerializeField]
    private Animator gemdoor_animator;

    /// <summary>
    /// Hashes are computed once per instance, so SetBool skips a string lookup, and all four
    /// animators share these parameter names.
    /// </summary>
    int open_hashid = Animator.StringToHash("open");
    int close_hashid = Animator.StringToHash("close");

    #region GETTER
    public Animator LeftDoorAnim
    {
        get { return left_door_animator; }
    }

    public Animator RightDoorAnim
    {
        get { return right_door_animator; }
    }

    public Animator RayEmmiterAnim
    {
        get { return ray_emmiter_animator; }
    }

    public Animator GemDoorAnim
    {
        get { return gemdoor_animator; }
    }
    #endregion

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// A null animator reaches Animator.SetBool on a null reference and throws, so every animator a
    /// method uses must be assigned in the inspector.
    /// </summary>
    public void SetBool(Animator _anim, int _hash_id, bool _b)
    {
        _anim.SetBool(_hash_id, _b);
    }

    public void OpenDoors()
    {
        SetBool(left_door_animator, close_hashid, false);
        SetBool(right_door_animator, close_hashid, false);

        SetBool(left_door_animator, open_hashid, true);
        SetBool(right_door_animator, open_hashid, true);
    }

    public void CloseDoors()
    {
        SetBool(left_door_animator, open_hashid, false);
        SetBool(right_door_animator, open_hashid, false);

        SetBool(left_door_animator, close_hashid, true);
        SetBool(right_door_animator, close_hashid, true);
    }


    public void OpenRayEmitter()
    {
        SetBool(ray_emmiter_animator, close_hashid, false);
        SetBool(ray_emmiter_animator, open_hashid, true);
    }

     public void CloseRayEmitter()
    {
        SetBool(ray_emmiter_animator, open_hashid, false);
        SetBool(ray_emmiter_animator, close_hashid, true);
    }

    public void OpenGemDoor()
    {
        SetBool(gemdoor_animator, close_hashid, false);
        SetBool(gemdoor_animator, open_hashid, true);
    }

    public void CloseGemDoor()
    {
        SetBool(gemdoor_animator, open_hashid, false);
        SetBool(gemdoor_animator, close_hashid, true);
    }
    #endregion
}
