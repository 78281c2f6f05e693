/*
 * Makes a turtle hide in its shell when the player moves through its detection range faster than
 * animal_data.player_speed_to_flee, and come back out a short while after the player leaves. Range
 * events set player_in_range, Update checks the player's speed each frame, and is_scared guards
 * both directions. Hiding and emerging also toggle the child particle object and post the
 * ETurtleIn or ETurtleOut Wwise event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SAIStaticTurtle : MonoBehaviour
{
    private SAIPlayerDetection player_detection;
    private bool player_in_range;
    private SCharacterController character_controller;
    [SerializeField]
    private SAnimalData animal_data;
    private bool is_scared = false;
    private Animator animator;
    private IEnumerator rutine_to_not_scared;
    private ParticleSystem particles;

    // Use this for initialization
    void Start()
    {
        player_detection = GetComponent<SAIPlayerDetection>();
        player_detection.OnPlayerEntersRange.AddListener(PlayerEnterRanges);
        player_detection.OnPlayerExitsRange.AddListener(PlayerExitRange);
        character_controller = Singleton.Instance.CharacterController;

        animator = GetComponent<Animator>();
        particles = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        CheckPlayerSpeed();
    }

    void PlayerEnterRanges()
    {
        player_in_range = true;
    }

    void PlayerExitRange()
    {
        player_in_range = false;
        if (is_scared)
        {
            // Each exit while scared restarts the delay, so only the most recent exit schedules
            // the Out.
            if (rutine_to_not_scared != null)
            {
                StopCoroutine(rutine_to_not_scared);
            }

            rutine_to_not_scared = BackToNotScared();
            StartCoroutine(rutine_to_not_scared);
        }
    }

    IEnumerator BackToNotScared()
    {
        // Random.Range with two ints excludes the max, so the wait is 1, 2 or 3 whole seconds.
        yield return new WaitForSeconds(Random.Range(1, 4));

        animator.SetTrigger("Out");
        is_scared = false;
        if (particles != null)
        {
            particles.gameObject.SetActive(true);
        }
        AkSoundEngine.PostEvent("ETurtleOut", this.gameObject);
    }

    void CheckPlayerSpeed()
    {
        // The speed test runs only while the player is in range and the turtle is out, so In fires
        // once per scare.
        if (player_in_range)
        {
            if (!is_scared)
            {
                if(character_controller.ActualSpeed > animal_data.player_speed_to_flee)
                {
                    is_scared = true;
                    // Clearing any pending Out first keeps a leftover emerge trigger from firing
                    // after In.
                    animator.ResetTrigger("Out");
                    animator.SetTrigger("In");
                    if (particles != null)
                    {
                        particles.gameObject.SetActive(false);
                    }
                    AkSoundEngine.PostEvent("ETurtleIn", this.gameObject);
                }
            }
        }
    }
}
