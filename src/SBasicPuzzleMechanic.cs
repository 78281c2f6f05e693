using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class for use as template for the mechanics
/// </summary>
public class SBasicPuzzleMechanic : MonoBehaviour, IPuzzleMechanic {
    #region VARIABLES
    /// <summary>
    /// Flag to know if the mechanic is doing its logic
    /// </summary>
    protected bool doing_logic;

    /// <summary>
    /// Gameobject affected by the puzzle mechanic
    /// </summary>
    public GameObject object_affected;

    /// <summary>
    /// Initial position of the gameobject
    /// </summary>
    [SerializeField] protected Vector3 initial_pos;

    /// <summary>
    /// Captured in Start together with initial_pos, only when object_affected is set.
    /// </summary>
    protected Quaternion initial_rotation;

    /// <summary>
    /// Boolean to show the link betewwn the object and the mechanic
    /// </summary>
    [SerializeField] bool show_link;

    /// <summary>
    /// If the object is in puzzle
    /// </summary>
    protected bool in_puzzle;

    /// <summary>
    /// If the object has to look it or not
    /// </summary>
    public bool has_to_look_object = false;

    /// <summary>
    /// The speed of the mechanic
    /// </summary>
    public float speed = 1.0f;


    #region EVENTS

    /// <summary>
    /// Event called when there is input access 
    /// </summary>
    [SerializeField] UnityEvent puzzle_on_energy_received = new UnityEvent();

    /// <summary>
    /// Event called when there is not input access 
    /// </summary>
    [SerializeField] UnityEvent puzzle_on_energy_lost = new UnityEvent();

    /// <summary>
    /// Event called before starting the mechanic behaviour
    /// </summary>
    [SerializeField] UnityEvent puzzle_on_do_puzzle_behaviour = new UnityEvent();

    /// <summary>
    /// Event called after finish the mechanic behaviour
    /// </summary>
    [SerializeField] UnityEvent puzzle_on_finished_puzzle_behaviour = new UnityEvent();
    #endregion

    #endregion

    #region PROPERTIES
    /// <summary>
    /// Property to get and set the horizontal input
    /// </summary>
    public float HorizontalInput { get; set; }

    /// <summary>
    /// Property to get and set the vertical input
    /// </summary>
    public float VerticalInput { get; set; }

    /// <summary>
    /// Property to get the puzzle_on_energy_received event if the mechanic needs to implement some behaviour when the player press the interact key
    /// </summary>
    public UnityEvent OnEnergyReceiveEvent {
        get { return puzzle_on_energy_received; }
    }

    /// <summary>
    /// Property to get the puzzle_on_energy_lost event if the mechanic needs to implement some behaviour when there is no player interaction
    /// </summary>
    public UnityEvent OnEnergyLostEvent {
        get { return puzzle_on_energy_lost; }
    }

    /// <summary>
    /// Property to get the puzzle_on_do_puzzle_behaviour event if the mechanic needs to implement some behaviour when the player interacts
    /// </summary>
    public UnityEvent OnDoPuzzleBehaviourEvent {
        get { return puzzle_on_do_puzzle_behaviour; }
    }

    /// <summary>
    /// Property to get the puzzle_on_finished_puzzle_behaviour event if the mechanic needs to implement some behaviour when the the mechanic ik finished
    /// </summary>
    public UnityEvent OnFinishedBehaviourEvent { get { return puzzle_on_finished_puzzle_behaviour; } }

    #endregion

    #region UNITY_CALLS

    /// <summary>
    /// Method called at the start
    /// </summary>
    private void Awake() {
    }

    /// <summary>
    /// Method called before the first update
    /// 
    /// Get the initial position
    /// </summary>
    public virtual void Start() {
        if (object_affected != null) {
            // This stores the world position, while subclasses may move the object in local space.
            initial_pos = object_affected.transform.position;
            initial_rotation = object_affected.transform.rotation;
        }
    }

    /// <summary>
    /// Method called at each frame
    /// </summary>
    public virtual void Update() {
    }

    #region INTERFACE LOGIC
    /// <summary>
    /// Subclasses should call this base method so that the state flags, the optional camera focus
    /// and the event all happen.
    /// </summary>
    public virtual void DoPuzzleBehaviour() {
        doing_logic = true;
        in_puzzle = true;
        if (has_to_look_object) {
            // This asks the camera to treat this object as a point of interest.
            SCameraEventActions _event = new SCameraEventActions(gameObject, SCameraEventActions.CAM_ACTION.INTEREST_POINT);
            Singleton.Instance.GameEventManager.camera_events.Invoke(_event);
        }

        if (puzzle_on_do_puzzle_behaviour != null) {
            puzzle_on_do_puzzle_behaviour.Invoke();
        }
    }

    public virtual void OnEnergyLost() {
        if (puzzle_on_energy_lost != null) {
            puzzle_on_energy_lost.Invoke();
        }
    }

    public virtual void OnEnergyReceived() {
        if (puzzle_on_energy_received != null) {
            puzzle_on_energy_received.Invoke();
        }
    }

    /// <summary>
    /// Timed buttons listen to this event to unlock, so a subclass that never calls it keeps them
    /// locked.
    /// </summary>
    public virtual void OnFinishedBehaviour() {
        doing_logic = false;
        in_puzzle = false;
        if (puzzle_on_finished_puzzle_behaviour != null) {
            puzzle_on_finished_puzzle_behaviour.Invoke();
        }
    }

    /// <summary>
    /// Leaving a mechanic counts as finishing it, so finished listeners fire.
    /// </summary>
    public virtual void ExitPuzzleMechanic() {
        OnFinishedBehaviour();
    }
    #endregion
    #endregion

    private void OnDrawGizmos() {
        if (show_link) {
            Gizmos.color = Color.red;
            if (object_affected != null) {
                Gizmos.DrawLine(this.transform.position, object_affected.transform.position);
            }
        }
    }
}
