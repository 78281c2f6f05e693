using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class for puzzle mechanic, this one change the state of several objects to active
/// </summary>
public class SPuzzleActivator : MonoBehaviour, IPuzzleMechanic {

    #region VARAIBLES

    /// <summary>
    /// List of object which become active with this puzzle mechanic
    /// </summary>
    public List<GameObject> list_go_to_active = new List<GameObject>();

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

    /// <summary>
    /// Property to get and set the horizontal input
    /// </summary>
    public float HorizontalInput { get; set; }

    /// <summary>
    /// Property to get and set the vertical input
    /// </summary>
    public float VerticalInput { get; set; }
    #endregion


    #region INTERFACE METHODS

    /// <summary>
    /// Do the logic of the puzzle behaviour when the player is interacted with the mechanic
    /// </summary>
    public void DoPuzzleBehaviour() {

    }

    public void ExitPuzzleMechanic() {

    }

    /// <summary>
    /// When there is no player interaction, deactive all the elements that is steep in the list
    /// </summary>
    public void OnEnergyLost() {
        // Every entry must be non-null or this throws. Objects are deactivated and also blocked
        // from interaction.
        for (int i = 0; i < list_go_to_active.Count; ++i) {
            list_go_to_active[i].SetActive(false);
            if (list_go_to_active[i].GetComponent<IOBasicObject>()) {
                Debug.Log("Energy lost on " + list_go_to_active[i].name);
                list_go_to_active[i].GetComponent<IOBasicObject>().BlockInteract();
            }
        }
    }

    /// <summary>
    /// When there is a player interaction, active all the elements that is steep in the list
    /// </summary>
    public void OnEnergyReceived() {
        // This reverses OnEnergyLost: each object is activated and made interactable again.
        for (int i = 0; i < list_go_to_active.Count; ++i) {
            list_go_to_active[i].SetActive(true);
            if (list_go_to_active[i].GetComponent<IOBasicObject>()) {
                // The log text says lost although this is the energy-received path.
                Debug.Log("Energy lost on " + list_go_to_active[i].name);
                list_go_to_active[i].GetComponent<IOBasicObject>().CanInteract = true;
            }
        }
    }

    public void OnFinishedBehaviour() {

    }
    #endregion

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
