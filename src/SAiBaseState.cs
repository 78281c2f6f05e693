/*
 * Base class for the AI state components. It holds the owning logic, that logic's animal data, a
 * debug tint, and empty virtual hooks. SAIBaseLogic calls EnterState, ExitState and StateUpdate on
 * these hooks. Unless a subclass overrides MyState, it returns DEFAULT, the enum's zero value,
 * because my_state is private and never assigned here.
 */
using UnityEngine;

public class SAiBaseState : MonoBehaviour
{

    public enum AI_STATE { DEFAULT, IDLE, CHASE, PATROL,BACKTOORIGIN,FLEE,OBSERVE,LOSE_CHASE,PATH_ERROR,POST_FLEE, GO_PLAYER_FRUIT, FOLLOW_PLAYER,GO_TO_PLATFORM,PET,GO_TO_POINT_OF_INTEREST,
    EATING,GETTOGETHER,GET_AROUND_SONG,DANCING_SONG};
    AI_STATE my_state;

    protected SAIBaseLogic basic_logic;

    protected SAnimalData animal_data;
    /// <summary>
    /// SAIBaseLogic applies this colour to its test object whenever this state becomes current.
    /// </summary>
    public Color color_test = Color.white;

    public SAiBaseState()
    {
    }

    public virtual AI_STATE MyState
    {
        get
        {
            return my_state;
        }
    }
    /// <summary>
    /// This must run before any hook reads basic_logic or animal_data. The animal data is read
    /// once, at the time of the call.
    /// </summary>
    public void SetBasicLogic(SAIBaseLogic _logic)
    {
        basic_logic = _logic;
        animal_data = basic_logic.AnimalData;
    }
    public virtual void EnterState()
    {

    }

    public virtual void ExitState()
    {

    }
    public virtual void StateUpdate()
    {

    }
    public virtual void Evaluate()
    {

    }
    public virtual void OnEntitySeen()
    {
    }
    public virtual void OnEntityLose()
    {
    }
    public virtual void OnPathError()
    {
    }
    public virtual void OnPathOk()
    {
    }
    public virtual void OnCantReachHeight()
    {
    }
}
