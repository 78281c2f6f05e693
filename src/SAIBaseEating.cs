/*
 * An AI state that plays the eating animation, stops the animal and, after animal_data.time_eating
 * seconds, switches it to IDLE from a coroutine. ExitState cancels that coroutine and resets the
 * animation and focus flag unless the coroutine already did. If the player character is in FEED
 * state, it also clears the feed animation and returns the player to NORMAL after the stand-up
 * clip's length.
 */
using UnityEngine;
using System.Collections;

public class SAIBaseEating : SAiBaseState
{
    bool exit_from_routine = false;
    IEnumerator eating_routine;

    void Start ()
    {
    }
	

	void Update ()
    {
	}

    public override AI_STATE MyState
    {
        get
        {
            return AI_STATE.EATING;
        }
    }

    public override void EnterState()
    {
        base.EnterState();
        
        basic_logic.AnimManager.EatAnim(true);
        basic_logic.BaseMovement.StopMoving();
        exit_from_routine = false;

        // Stops a leftover timer so that re-entering restarts the full eating time.
        if (eating_routine != null)
        {
            StopCoroutine(eating_routine);
            eating_routine = null;
        }

        eating_routine = Eating(animal_data.time_eating);
        StartCoroutine(eating_routine);

    }

    public override void ExitState()
    {
        base.ExitState();

        if (eating_routine != null)
        {
            StopCoroutine(eating_routine);
            eating_routine = null;
        }

        // Skipped when the timer set exit_from_routine, since Eating performs the same reset
        // itself.
        if (!exit_from_routine)
        {
            basic_logic.AnimManager.EatAnim(false);
            basic_logic.object_detection.focused_on_something = false;
        }

        if (Singleton.Instance.CharacterManager.CharacterStateEnum == SCharacterBaseState.CHARACTER_STATE.FEED)
        {
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.feed_animal_bool, false);
            StartCoroutine(WaitForStandUp(Singleton.Instance.AnimatorManager.GetClipLength("SFeedStandUp")));
        }

        GetComponent<SObjectParticleGroup>().GetParticleAndStop("eat");
    }

    IEnumerator WaitForStandUp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }

    IEnumerator Eating(float _t)
    {
        yield return new WaitForSeconds(_t);

        // Set before ChangeAiState so that an ExitState reached from here skips the duplicate
        // reset.
        exit_from_routine = true;

        basic_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);

        basic_logic.AnimManager.EatAnim(false);

        basic_logic.object_detection.focused_on_something = false;
    }
}
