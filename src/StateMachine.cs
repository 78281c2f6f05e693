/*
 * Drives the top-level game state. Each GAME_STATE maps to one state object created in Awake;
 * ChangeState exits the current object, pushes the new state on a history stack and enters its
 * object, and ReturnToPreviousState pops the stack and re-enters the state beneath. Only the top
 * of the stack is compared, so repeated requests for the current state do nothing, while earlier
 * states can appear several times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GameStates;

public class StateMachine : MonoBehaviour
{
    //State machine    
    public GAME_STATE actual_state;
    private BasicState actual_state_instance;

    public Stack<GAME_STATE> stack_states = new Stack<GAME_STATE>();
    /// <summary>
    /// Each state object is created once and reused, so any fields a state keeps persist across
    /// visits.
    /// </summary>
    private Dictionary<GAME_STATE, BasicState> dic_game_states = new Dictionary<GAME_STATE, BasicState>();

    public UnityEvent OnChangeToNormal = new UnityEvent();

    void Awake()
    {
        Singleton.Instance.StateMachine = this;
        dic_game_states.Add(GAME_STATE.DEAD_PLAYER, new DeadState());
        dic_game_states.Add(GAME_STATE.INVENTORY, new InventoryState());
        dic_game_states.Add(GAME_STATE.NORMAL, new NormalState());
        dic_game_states.Add(GAME_STATE.INTRO, new IntroState());
        dic_game_states.Add(GAME_STATE.LOADING, new SLoadingState());
        dic_game_states.Add(GAME_STATE.LOADING_NEXT_ARCHIPELAGO, new SLoadingNextArchipeagoState());
        dic_game_states.Add(GAME_STATE.PAUSE, new SPauseState());
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeState(GAME_STATE _state)
    {
        if (stack_states.Count > 0)
        {
            // Example: with NORMAL on top, ChangeState(NORMAL) returns here without exit or enter;
            // ChangeState(PAUSE) pushes PAUSE and continues.
            if (_state == stack_states.Peek())
            {
                return;
            }
            else
            {
                stack_states.Push(_state);
            }
        }
        else
        {
            stack_states.Push(_state);
        }

        // Null only on the first change, when no state has been entered yet.
        if (actual_state_instance != null)
        {
            actual_state_instance.OnExitState();
        }

        actual_state = _state;
        actual_state_instance = dic_game_states[_state];

        actual_state_instance.OnEnterState();

        // Fires only on changes made through this method; returning to NORMAL through
        // ReturnToPreviousState does not invoke it.
        if (_state == GAME_STATE.NORMAL)
        {
            if (OnChangeToNormal != null)
            {
                OnChangeToNormal.Invoke();
            }
        }
    }

    /// <summary>
    /// Needs at least two entries on the stack, since Peek after Pop throws
    /// InvalidOperationException on an empty stack. Example: from [NORMAL, PAUSE], PAUSE exits, is
    /// popped, and NORMAL's OnEnterState runs again.
    /// </summary>
    public void ReturnToPreviousState()
    {
        actual_state_instance.OnExitState();
        stack_states.Pop();

        actual_state = stack_states.Peek();
        actual_state_instance = dic_game_states[actual_state];

        actual_state_instance.OnEnterState();
    }

    public void DebugStates()
    {
    }

    public GAME_STATE GetStateMachine()
    {
        return actual_state;
    }
}
