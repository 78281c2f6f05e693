/*
 * Drives a swing's Animator and the character's animator from stick input while a character sits
 * on it, and reports whether the swing is back in its idle state. Another script sets CharOnSwing.
 * While it is true, Update turns the camera-relative input into a signed angle against the swing
 * parent's up axis and chooses forward or backward swing parameters. StopSwingAnimation clears
 * those parameters, and SwingIdle lets callers wait for the "SwingIdle" state.
 */
using UnityEngine;

/** @brief Class in charge of the Swing animations */
public class SSwingController : MonoBehaviour
{

    private bool char_on_swing;
    private Animator swing_animator;
    private InputManager input_manager;
    private SAnimatorManager char_anim_manager;

    /// <summary>
    /// True whenever layer 0 of the swing animator is in the "SwingIdle" state; Update refreshes it
    /// every frame.
    /// </summary>
    private bool swing_idle = true;

    /// <summary>
    /// -1 or 1; it turns the unsigned result of Vector3.Angle into a signed angle.
    /// </summary>
    private int sign;
    private float abs_angle;

    private Vector3 cam_rel_input = Vector3.zero;

    #region SET_GET

    public bool CharOnSwing
    {
        set { char_on_swing = value; }
    }

    public bool SwingIdle
    {
        get { return swing_idle; }
    }

    #endregion

    private void Start()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
            swing_animator = anim;
        else
            Debug.LogError("Animator not found in " + gameObject.name);
        

        input_manager = Singleton.Instance.InputManager;
        char_anim_manager = Singleton.Instance.AnimatorManager;

        // SwingSound is subscribed only if the linker component is present; without it the swing
        // plays no sound.
        if(GetComponent<SAnimationEventLinker>())
        {
            GetComponent<SAnimationEventLinker>().MyEvent.AddListener(SwingSound);
        }
    }

    /*
	* Check the animator state and the inputs
	*    Launch the input --> animation
	*/
    void Update()
    {
        if (char_on_swing)
        {
            // SitDown stays true until StopSwingAnimation clears it.
            swing_animator.SetBool("SitDown", true);

            cam_rel_input = Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager);

            // Vector3.Angle is always 0..180, so the sign of the cross product's y decides the
            // side: y >= 0 gives -1, otherwise 1.
            sign = Vector3.Cross(cam_rel_input, transform.parent.up).y >= 0 ? -1 : 1;

            // Example: input at 120 degrees from up with a positive cross y gives 120 * -1 = -120,
            // which falls in the backward branch.
            abs_angle = Vector3.Angle(cam_rel_input, transform.parent.up) * sign;

            // Input weaker than 0.75 counts as released and goes to the else branch, which stops
            // the swinging.
            if (cam_rel_input.magnitude >= 0.75f)
            {
                // The first strong push hides the tutorial, and the once_tutorial flag keeps this
                // from happening more than once.
                if(!Singleton.Instance.SwingTutorial.once_tutorial)
                {
                    Singleton.Instance.SwingTutorial.once_tutorial = true;
                    Singleton.Instance.SwingTutorial.HideTutorial();
                }

                swing_animator.SetBool("Swinging", true);
                char_anim_manager.SetBool(char_anim_manager.AnimatorHashId.swinging_bool, true);

                // Exactly ±90 counts as forward. The two range checks are exclusive, so an angle
                // of exactly ±180 sets neither direction and leaves only Swinging set.
                if (abs_angle >= -90 && abs_angle <= 90 && cam_rel_input.magnitude >= 0.75f)
                {

                    swing_animator.SetBool("ForwardFail", true);
                    swing_animator.SetBool("Swinging", true);
                    swing_animator.SetBool("StartForward", true);

                    char_anim_manager.SetBool(char_anim_manager.AnimatorHashId.swing_forward_bool, true);

                }

                if ((abs_angle > -180 && abs_angle < -90) || (abs_angle < 180 && abs_angle > 90))
                {

                    swing_animator.SetBool("BackFail", true);
                    swing_animator.SetBool("Swinging", true);
                    swing_animator.SetBool("StartForward", false);

                    char_anim_manager.SetBool(char_anim_manager.AnimatorHashId.swing_forward_bool, false);
                }
            }
            else
            {
                // Releasing the stick clears both fail flags, so the next push starts from a clean
                // state.
                swing_animator.SetBool("BackFail", false);
                swing_animator.SetBool("ForwardFail", false);
                swing_animator.SetBool("Swinging", false);

                char_anim_manager.SetBool(char_anim_manager.AnimatorHashId.swinging_bool, false);
            }
        }

        // This runs even when no character is on the swing, so SwingIdle stays current while the
        // swing winds down after CancelSwing.
        if (swing_animator.GetCurrentAnimatorStateInfo(0).IsName("SwingIdle") == true)
        {
            swing_idle = true;
        }
        else
        {
            swing_idle = false;
        }

    }

    /// <summary>
    /// This also clears SitDown, which Update sets every frame while a character is on, so callers
    /// must set CharOnSwing to false first.
    /// </summary>
    public void StopSwingAnimation()
    {
        swing_animator.SetBool("BackFail", false);
        swing_animator.SetBool("ForwardFail", false);
        swing_animator.SetBool("Swinging", false);
        swing_animator.SetBool("SitDown", false);
    }

    /// <summary>
    /// Posts the "ESwing" sound event through AkSoundEngine on this object.
    /// </summary>
    private void SwingSound(int _direction)
    {
        AkSoundEngine.PostEvent("ESwing", gameObject);
    }
}
