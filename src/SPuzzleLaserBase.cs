/*
 * A common base for laser puzzle pieces. It owns the SRay the piece fires and the transform that
 * aims it, implements IPuzzleLaserMechanic with empty virtual hooks for subclasses, and exposes
 * UnityEvents assigned in the inspector. DoPuzzleBehaviour and EmitRay start the ray. StopRay
 * shuts it down, which also tells whatever the ray was hitting that the energy is gone.
 */
using UnityEngine;

public class SPuzzleLaserBase : MonoBehaviour, IPuzzleLaserMechanic
{
    #region Ray

    /// <summary>
    /// This ray must be assigned, since starting or stopping it dereferences it.
    /// </summary>
    public SRay ray_emitted;

    /// <summary>
    /// Subclasses copy this transform's position and forward into the ray.
    /// </summary>
    public Transform ray_transform;


    #endregion
   
    #region IPuzzleMechanic

    public float HorizontalInput { get; set; }

    public float VerticalInput { get; set; }


    [SerializeField]
    private UnityEngine.Events.UnityEvent puzzle_on_energy_received = new UnityEngine.Events.UnityEvent();
    /// <summary>
    /// DoPuzzleBehaviour invokes this after the ray starts. The energy and finished events are
    /// exposed but never raised by this class.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnEnergyReceiveEvent
    {
        get
        {
            return puzzle_on_energy_received;
        }
    }

    [SerializeField]
    private UnityEngine.Events.UnityEvent puzzle_on_energy_lost = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent OnEnergyLostEvent
    {
        get
        {
            return puzzle_on_energy_lost;
        }
    }

    [SerializeField]
    private UnityEngine.Events.UnityEvent puzzle_on_do_puzzle_behaviour = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent OnDoPuzzleBehaviourEvent
    {
        get
        {
            return puzzle_on_do_puzzle_behaviour;
        }
    }

    [SerializeField]
    private UnityEngine.Events.UnityEvent puzzle_on_finished_puzzle_behaviour = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent OnFinishedBehaviourEvent
    {
        get
        {
            return puzzle_on_finished_puzzle_behaviour;
        }
    }

    #endregion


    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LoseRay(SRay _ray) 
    {
    }

    public virtual void ReceiveRay(SRay _sray) 
    {
    }

    public virtual void DoPuzzleBehaviour()
    {
        ray_emitted.StartRay();

        if (OnDoPuzzleBehaviourEvent != null)
        {
            OnDoPuzzleBehaviourEvent.Invoke();
        }
    }

    public virtual void OnFinishedBehaviour() 
    {
    }

    public virtual void ExitPuzzleMechanic() { }

    public virtual void EmitRay() 
    {
        ray_emitted.StartRay();
    }

    public void StopRay()
    {
        ray_emitted.DeactivateLaser();
    }

    public void OnEnergyLost()
    {
    }

    public void OnEnergyReceived()
    {
    }
}
