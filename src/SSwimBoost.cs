/*
 * Handles the swim boost button and produces a boost velocity curve in VelOutput. A press while
 * the rigidbody is moving starts one boost at a time. The speed ramps linearly up to the boost
 * value over the first half of the swim-boost clip length and back down to 0 over the second half.
 * When a boost ends without being cancelled, a short "correct zone" window opens. A press inside
 * that window uses mega_boost instead of normal_boost. The button circle is shown 0.8 s into a
 * boost and hidden when the window closes or is cancelled. boost_ac_coroutine being non-null marks
 * a boost in progress.
 */
using UnityEngine;


public class SSwimBoost : MonoBehaviour
{
    public float SwimSpeed = 2f;
    [SerializeField] private float mega_boost = 9f;
    [SerializeField] private float normal_boost = 5f;
    float vel_output = 0f;                // Velocity OUTPUT
    /// <summary>
    /// Default used until LateStart replaces it with the real clip length.
    /// </summary>
    float animation_duration = 1.1f;
    /// <summary>
    /// Fraction of the duration spent accelerating. The rest is spent decelerating.
    /// </summary>
    float acceleration_time_perc = 0.5f;

    [SerializeField] float correct_zone_time = 0.3f;
    bool correct_zone_active = false;
    /// <summary>
    /// Set by a press during a boost or by the button's stop call, so the window does not open when
    /// the current boost ends.
    /// </summary>
    bool correct_zone_canceled = false;
    System.Collections.IEnumerator boost_ac_coroutine = null;
    System.Collections.IEnumerator wait_fill;
    System.Collections.IEnumerator correct_zone;

    public SSwimBoostButton swim_boost_button;
    SCharacterManager CharacterManager;
    SCharacterController CharacterController;
    SAnimatorManager AnimatorManager;

    // ------------- GETTERS-SETTERS ----------
    public float VelOutput {
        get { return vel_output; }
    }

    // ----------------------------------------
    // ------------- CALLBACKS ----------------

    void Awake()
    {
        Singleton.Instance.SwimBoost = this;
    }

    void Start()
    {
        CharacterManager = Singleton.Instance.CharacterManager;
        CharacterController = Singleton.Instance.CharacterController;
        AnimatorManager = Singleton.Instance.AnimatorManager;

        StartCoroutine(LateStart(0.2f));
    }

    System.Collections.IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Waits 0.2 s before reading the clip length. A boost started earlier uses the 1.1 s
        // default.
        animation_duration = Singleton.Instance.AnimatorManager.GetClipLength("SSwimBoost");
    }

    // --------------------------------------
    public void PressButtonBoost()
    {
        // Presses are ignored while the character has zero velocity.
        if (CharacterController.MyRigibody.velocity.magnitude > 0)
        {
            
            // The first accepted press marks the swim tutorial as seen and fades it out.
            if (!Singleton.Instance.SwimTutorial.once_tutorial)
            {
                Singleton.Instance.SwimTutorial.once_tutorial = true;
                Singleton.Instance.SwimTutorial.HideTutorialDelayed();
            }
            

            if (boost_ac_coroutine == null)
            {
                AkSoundEngine.PostEvent("ESwimBoost", gameObject);

                // CalculateBoost reads correct_zone_active before the code below clears it, so a
                // press inside the window gets mega_boost.
                boost_ac_coroutine = BoostAceleration(CalculateBoost());
                StartCoroutine(boost_ac_coroutine);
                AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.swim_boost_bool, true);
                Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["SwimBoost"], 1, 0.25f);

                wait_fill = WaitToFillCircle(0.8f);
                StartCoroutine(wait_fill);

                if (correct_zone_active)
                {
                    if (correct_zone != null)
                    {
                        StopCoroutine(correct_zone);
                        correct_zone_active = false;
                    }
                    // Pressing inside the window ends it early and presses the circle instead of
                    // letting it disappear on timeout.
                    swim_boost_button.PressCircle(0.5f); // Hide button
                }

            }
            else
            {
                if (wait_fill != null)
                {
                    StopCoroutine(wait_fill);
                    swim_boost_button.StopFillCircle();
                }

                // A press during a boost does not queue another one. It only stops the circle and
                // blocks the window that would follow this boost.
                correct_zone_canceled = true; // Cancel correct zone execution

            }
        }
    }

    /// <summary>
    /// Cancels the pending circle and any open window, and blocks the window after the current
    /// boost. Leaving it blocked is harmless, because the next boost clears the flag when it
    /// starts.
    /// </summary>
    public void StopButtonFillOrWait() // Called by the button
    {
        if (wait_fill != null)
        {
            StopCoroutine(wait_fill);
            swim_boost_button.StopFillCircle();
        }
        if (correct_zone != null)
        {
            StopCoroutine(correct_zone);
            correct_zone_active = false;
            swim_boost_button.DisappearCircle(0.5f);
        }
        correct_zone_canceled = true;
    }



    System.Collections.IEnumerator WaitToFillCircle(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        swim_boost_button.AppearCircle(0.333f);
    }

    float CalculateBoost()
    {
        return correct_zone_active ? mega_boost : normal_boost;
    }

    System.Collections.IEnumerator BoostAceleration(float _boost)
    {
        float current_time = 0;
        // With the default 1.1 s duration, acceleration lasts 0.55 s. Halfway through, a normal
        // boost of 5 gives a velocity of 2.5.
        float time_perc = animation_duration * acceleration_time_perc;

        float lerp_perc = 0;

        // StartCoroutine runs this up to the first yield straight away, so the cancel flag is
        // cleared at press time. Only presses made after that can cancel the window.
        correct_zone_canceled = false;
        while (true)
        {
            current_time += Time.deltaTime;
            lerp_perc = current_time / time_perc;

            vel_output = Mathf.Lerp(0, _boost, lerp_perc);

            if (current_time >= time_perc)
            {
                // Snaps to the exact boost value, since the last frame's deltaTime can overshoot.
                vel_output = _boost;
                StartCoroutine(BoostDeceleration());
                break;
            }

            yield return null;
        }
    }

    System.Collections.IEnumerator BoostDeceleration()
    {
        float current_time = 0;
        float time_perc = animation_duration * (1 - acceleration_time_perc);
        float lerp_perc = 0;

        // Decelerates from the value actually reached, over the remaining half of the duration,
        // 0.55 s by default.
        float actual_vel_output = vel_output;
        while (true)
        {
            current_time += Time.deltaTime;
            lerp_perc = current_time / time_perc;

            vel_output = Mathf.Lerp(actual_vel_output, 0, lerp_perc);

            if (current_time >= time_perc)
            {

                vel_output = 0;
                // Clearing this allows the next press to start a new boost.
                boost_ac_coroutine = null;
                AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.swim_boost_bool, false);
                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["SwimBoost"], 0, 0.25f);

                if (!correct_zone_canceled)
                {
                    correct_zone = CorrectZoneCoroutine();
                    StartCoroutine(correct_zone);
                }
                // Reset so a cancel during this boost does not carry into the next one.
                correct_zone_canceled = false;

                break;
            }
            yield return null;
        }
    }

    System.Collections.IEnumerator CorrectZoneCoroutine()
    {
        float current_time = 0;
        // For correct_zone_time seconds, 0.3 by default, CalculateBoost returns mega_boost.
        correct_zone_active = true;

        while (true)
        {
            current_time += Time.deltaTime;
            if (current_time >= correct_zone_time)
            {
                correct_zone_active = false;
                swim_boost_button.DisappearCircle(0.5f);
                break;
            }

            yield return null;
        }
    }

}
