/*
 * An AI state in which the animal walks at speed 1.3 to a random point that AnimalGroupManager
 * picks around this object. It then stops and keeps turning toward the player's character until
 * the state exits.
 */
using UnityEngine;

public class SAIBaseGetAroundSong : SAiBaseState
{
    bool look_at_player = false;

    public override AI_STATE MyState
    {
        get
        {
            return AI_STATE.GET_AROUND_SONG;
        }
    }

    void Start()
    {

    }

    public override void StateUpdate()
    {
        if (look_at_player)
        {
            basic_logic.BaseMovement.RotateMe(Singleton.Instance.CharacterController.transform.position);
        }
    }
    
    public override void EnterState()
    {
        base.EnterState();

        GoToPointAroundPlayer();
    }

    public override void ExitState()
    {
        base.ExitState();

        look_at_player = false;

    }

    void GoToPointAroundPlayer()
    {
        basic_logic.BaseMovement.ClearCallBack();

        basic_logic.BaseMovement.MyActualSpeed = 1.3f;

        basic_logic.BaseMovement.GoToPosition(Singleton.Instance.AnimalGroupManager.GetRandomPointAround(gameObject), MovementFinished);
    }

    void MovementFinished()
    {
        // Turning starts only after arrival; the callback is cleared and the speed zeroed so the
        // animal stays put.
        look_at_player = true;

        basic_logic.BaseMovement.ClearCallBack();
        basic_logic.BaseMovement.MyActualSpeed = 0;
    }
}
