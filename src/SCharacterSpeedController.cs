/*
 * Raises the character's speed to a top speed once movement input has stayed near full strength
 * for a set time, and drops back to regular speed when input eases. Update, while after_seconds is
 * set and the state is NORMAL, starts a timing coroutine once per push and cancels it on release;
 * the once flag keeps it from restarting every frame. The public methods set or nudge the
 * controller's speed directly.
 */
using System.Collections;
using UnityEngine;

public class SCharacterSpeedController : MonoBehaviour
{
    [SerializeField] bool after_seconds;

    [SerializeField, Range(2f, 4f)] float top_speed_time = 2;
    [SerializeField, Range(6f, 15f)] float top_speed = 6;

    bool once;

    SCameraController camera_controller;
    SCharacterController character_controller;
    SCharacterManager character_manager;

    IEnumerator cooldown_coroutine;

    void Start()
    {
        // These must already be registered, since Update dereferences character_manager whenever
        // after_seconds is set.
        camera_controller = Singleton.Instance.CameraController;
        character_controller = Singleton.Instance.CharacterController;
        character_manager = Singleton.Instance.CharacterManager;
    }

    void Update()
    {
        // Only runs in the NORMAL state; leaving it stops the timer but does not restore speed.
        if (after_seconds && character_manager.ActualState == character_manager.DicCharStates[SCharacterBaseState.CHARACTER_STATE.NORMAL])
        {
            Vector3 direction = camera_controller.GetCameraRelativeDirection(character_manager);

            // 0.95 treats a nearly full push as full; e.g. magnitude 0.97 starts the timer, 0.9
            // stops it.
            if (direction.magnitude >= 0.95f && !once)
            {
                cooldown_coroutine = StartCoolDown();

                StartCoroutine(cooldown_coroutine);
                once = true;
            }

            if (camera_controller.GetCameraRelativeDirection(character_manager).magnitude < 0.95f && once)
            {

                StopTopSpeed();
                StopCoolDownCoroutine();
                once = false;
            }

        }
        else if (once)
        {
            StopCoolDownCoroutine();
            once = false;
        }
    }

    public void StartTopSpeed()
    {
        character_controller.Speed = top_speed;
        character_controller.SpeedAnimationMultiplier = SCharacterAttributes.speed_animation_multiplier;
    }

    public void StopTopSpeed()
    {
        character_controller.Speed = SCharacterAttributes.regular_speed;
        character_controller.SpeedAnimationMultiplier = 1f;
    }

    public void IncreaseSpeed()
    {
        // No upper or lower bound is applied.
        character_controller.Speed += 1f;
    }

    public void DecreaseSpeed()
    {
        character_controller.Speed -= 1f;
    }

    public void ResetSpeed()
    {
        character_controller.Speed = SCharacterAttributes.regular_speed;
    }

    void StopCoolDownCoroutine()
    {
        if (cooldown_coroutine != null)
        {
            StopCoroutine(cooldown_coroutine);
        }
    }

    IEnumerator StartCoolDown()
    {
        float elapsed_time = 0;

        while (true)
        {
            // Scaled time accumulates, so with top_speed_time 2 top speed starts after two game
            // seconds and the wait pauses while Time.timeScale is 0.
            elapsed_time += Time.deltaTime;

            if (elapsed_time >= top_speed_time)
            {
                StartTopSpeed();
                break;
            }

            yield return null;
        }
    }
}
