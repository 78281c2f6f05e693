/*
 * An AI state in which the animal stops, shows the Flamenco emoji with the hungry animation flag
 * set, and keeps turning toward the player's character until it exits.
 */
using UnityEngine;

public class SAIBaseDancingSong : SAiBaseState
{
    bool look_at_player = false;

    public override AI_STATE MyState
    {
        get
        {
            return AI_STATE.DANCING_SONG;
        }
    }

    void Start ()
    {
    
    }

    public override void StateUpdate()
    {
        // The flag is true only between EnterState and ExitState, so turning is limited to that
        // span.
        if (look_at_player)
        {
            basic_logic.BaseMovement.RotateMe(Singleton.Instance.CharacterController.transform.position);
        }
    }

    public override void EnterState()
    {
        base.EnterState();

        look_at_player = true;

        basic_logic.BaseMovement.MyActualSpeed = 0;
        basic_logic.AnimManager.SetHungryBool(true);

        basic_logic.GetComponentInParent<SAIBasicAnimal>().ShowEmoji("Flamenco",true);
    }

    public override void ExitState()
    {
        base.ExitState();

        look_at_player = false;
        basic_logic.AnimManager.SetHungryBool(false);

        basic_logic.GetComponentInParent<SAIBasicAnimal>().HideEmoji();

    }
}
