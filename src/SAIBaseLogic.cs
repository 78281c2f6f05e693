/*
 * Central state machine for one animal. Awake finds the detection, animation and movement
 * components under the same parent and links them back to this object. Start subscribes to the
 * detection events, adds the queue component, creates one state component per supported AI_STATE,
 * hands each of them this logic, and enters IDLE. FixedUpdate drives the current state, and
 * ChangeAiState is the only path that replaces it. Subclasses hook in through the virtual enter,
 * exit, range and eating methods.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SAIBaseLogic : MonoBehaviour
{
    #region Design_Configurables
    /// <summary>
    /// Optional object whose renderer is tinted with each state's color_test when the state
    /// changes.
    /// </summary>
    [SerializeField]
    private GameObject test_states_go;
    [SerializeField]
    private SAnimalData animal_data;
    #endregion
    #region PrivateReferenceVariables
    /// <summary>
    /// Filled once in InitializeStates. Asking ChangeAiState for a key that was never added, such
    /// as CHASE, throws KeyNotFoundException.
    /// </summary>
    Dictionary<SAiBaseState.AI_STATE, SAiBaseState> dic_states = new Dictionary<SAiBaseState.AI_STATE, SAiBaseState>();
    SAIBaseAnimManager base_anim;
    SAIBaseMovement base_move;
    protected SAIPlayerDetection player_detection;
    public SAIObjectDetection object_detection;
    protected SAiBaseState current_state;

    [SerializeField]
    protected SAiBaseState.AI_STATE my_state_enum;
    #endregion
    public UnityEvent OnChangeState;
    protected bool player_in_range;
    protected SCharacterController character_controller;

    #region Getters
    public SAIBaseAnimManager AnimManager
    {
        get
        {
            return base_anim;
        }
    }
    public SAIBaseMovement BaseMovement
    {
        get
        {
            return base_move;
        }
    }
    public SAiBaseState CurrentState
    {
        get
        {
            return current_state;
        }
    }

    public SAiBaseState.AI_STATE MyStateEnum
    {
        get
        {
            return my_state_enum;
        }
    }

    public SAnimalData AnimalData
    {
        get
        {
            return animal_data;
        }
    }
    #endregion
    #region Spawn_Callbacks

    void Awake()
    {
        // This requires a parent transform. The search covers the parent and all of its children,
        // and the anim manager and movement are dereferenced at once, so they must exist.
        player_detection = transform.parent.GetComponentInChildren<SAIPlayerDetection>();
        object_detection = transform.parent.GetComponentInChildren<SAIObjectDetection>();
        base_anim = transform.parent.GetComponentInChildren<SAIBaseAnimManager>();
        base_anim.Logic = this;
        base_move = transform.parent.GetComponentInChildren<SAIBaseMovement>();
        base_move.AILogic = this;
        
    }
    protected virtual void Start()
    {
      


        if (player_detection != null)
        {
            player_detection.OnPlayerEntersRange.AddListener(PlayerEntersRange);
            player_detection.OnPlayerExitsRange.AddListener(PlayerExitsRange);
        }
        if(object_detection != null)
        {
            object_detection.base_logic = this;
            object_detection.OnClosesObjectChangedEvent.AddListener(EnterObjectOfInterest);
        }
        // The queue behaviour is added at runtime, so every animal gets one.
        gameObject.AddComponent<SAIAnimalQueueBehaviour>();
        // The states must exist before ChangeAiState(IDLE), because that call indexes dic_states.
        InitializeStates();
        ChangeAiState(SAiBaseState.AI_STATE.IDLE);
        // This runs after IDLE is entered, so the movement speed is taken from the state that is
        // now current.
        BaseMovement.ChangeSpeedAsState();
        character_controller = Singleton.Instance.CharacterController;
    }
    private void InitializeStates()
    {
        dic_states.Add(SAiBaseState.AI_STATE.IDLE, gameObject.AddComponent<SAIBasicIdle>());
        dic_states.Add(SAiBaseState.AI_STATE.PATROL, gameObject.AddComponent<SAIBasicPatrol>());
        dic_states.Add(SAiBaseState.AI_STATE.FLEE, gameObject.AddComponent<SAiBasicFlee>());
        dic_states.Add(SAiBaseState.AI_STATE.POST_FLEE, gameObject.AddComponent<SAiBasePostFlee>());
        dic_states.Add(SAiBaseState.AI_STATE.GO_PLAYER_FRUIT, gameObject.AddComponent<SAiBaseGoPlayerFruit>());
        dic_states.Add(SAiBaseState.AI_STATE.GO_TO_POINT_OF_INTEREST,gameObject.AddComponent<SAiBaseGoToPOI>());
        dic_states.Add(SAiBaseState.AI_STATE.FOLLOW_PLAYER, gameObject.AddComponent<SAiBaseFollowPlayer>());
        dic_states.Add(SAiBaseState.AI_STATE.GO_TO_PLATFORM,gameObject.AddComponent<SAiBaseGoToPlatform>());
        dic_states.Add(SAiBaseState.AI_STATE.PET,gameObject.AddComponent<SAiBasePet>());
        dic_states.Add(SAiBaseState.AI_STATE.EATING,gameObject.AddComponent<SAIBaseEating>());
        dic_states.Add(SAiBaseState.AI_STATE.GETTOGETHER, gameObject.AddComponent<SAIBaseGetTogether>());
        dic_states.Add(SAiBaseState.AI_STATE.GET_AROUND_SONG, gameObject.AddComponent<SAIBaseGetAroundSong>());
        dic_states.Add(SAiBaseState.AI_STATE.DANCING_SONG, gameObject.AddComponent<SAIBaseDancingSong>());


        // GetComponents returns every state component on this object, including any placed in the
        // editor, so all of them get this logic and its animal data.
        foreach (SAiBaseState _state in GetComponents<SAiBaseState>())
        {
            _state.SetBasicLogic(this);
        }
    }
    #endregion

    #region Logic
    /// <summary>
    /// Running in FixedUpdate ties each state's StateUpdate to the physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (current_state != null)
        {
            current_state.StateUpdate();
        }
    }
    #endregion


    #region ChangeAiState
    public virtual void ChangeAiState(SAiBaseState.AI_STATE _state)
    {

        // Re-requesting the current state does nothing, so its EnterState is not run again. For
        // example, two calls to ChangeAiState(IDLE) enter IDLE only once.
        if (CurrentState != null && _state == CurrentState.MyState)
        {
            return;
        }

        // The old state's own ExitState runs first, then the subclass hook receives the old enum.
        if(current_state != null)
        {
            current_state.ExitState();
            ExitState(current_state.MyState);
        }

        // The new state's EnterState runs before current_state is reassigned. Inside that
        // EnterState, CurrentState still reports the previous state.
        dic_states[_state].EnterState();
        EnterState(_state);

        current_state = dic_states[_state];
        my_state_enum = _state;
        if(OnChangeState != null)
        {
            OnChangeState.Invoke();
        }
        // The tint is applied last, after listeners have reacted to the change.
        SetTestColor(current_state.color_test);


    }
    void SetTestColor(Color _color)
    {
       
        if (test_states_go != null)
        {
            test_states_go.GetComponent<Renderer>().material.color = _color;
        }
    }
    protected virtual void EnterState(SAiBaseState.AI_STATE _state)
    {

    }
    protected virtual void ExitState(SAiBaseState.AI_STATE _state)
    {

    }
    #endregion

    protected virtual void PlayerEntersRange()
    {
        player_in_range = true;
    }

    protected virtual void PlayerExitsRange()
    {
        player_in_range = false;
    }



    public virtual void EatFruit(bool from_player)
    {

    }

    /// <summary>
    /// By default, any finished movement returns the animal to IDLE.
    /// </summary>
    protected virtual void OnFinishMovement()
    {

        ChangeAiState(SAiBaseState.AI_STATE.IDLE);
    }

    /// <summary>
    /// Objects without the interest component are ignored, and only FOOD triggers a reaction.
    /// </summary>
    public virtual void EnterObjectOfInterest(GameObject _go)
    {
        SAIObjectOfInterestBase oi_logic = _go.GetComponent<SAIObjectOfInterestBase>();

		if(oi_logic == null)
		{
			return;
		}
        switch (oi_logic.MyType)
        {
            case SAIObjectOfInterestBase.OBJECTTYPE.ANIMAL:
			break;
            case SAIObjectOfInterestBase.OBJECTTYPE.FOOD:
                // The state is switched before the target is set. If the animal is already in this
                // state, the switch is a no-op and SetPointToGo simply retargets it.
                ChangeAiState(SAiBaseState.AI_STATE.GO_TO_POINT_OF_INTEREST);
                GetComponent<SAiBaseGoToPOI>().SetPointToGo(_go);
                break;
            case SAIObjectOfInterestBase.OBJECTTYPE.OTHER:

                break;
        }
    }


}
