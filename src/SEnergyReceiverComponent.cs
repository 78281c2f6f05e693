/*
 * Tracks energy of one type on an object by counting how many sources currently supply it.
 * OnEnergyReceivedEvent fires when the count goes from 0 to 1, and OnEnergyLostEvent fires when a
 * loss leaves it at 0. All four receive and lose overloads drop input of another type and send the
 * rest through ModifyEnergy. With DoesntLoseEnergy set, a powered object ignores every later gain
 * and loss, so its power latches on. The Force and Reset methods set the flag and raise events
 * directly.
 */
using UnityEngine;
using UnityEngine.Events;

public class SEnergyReceiverComponent : MonoBehaviour, IEnergyReceiver
{

    [SerializeField]
    private TYPE_ENERGY type_energy_affected;

    [SerializeField]
    private bool has_energy = false;
    public UnityEvent OnEnergyReceivedEvent;
    public UnityEvent OnEnergyLostEvent;

    /// <summary>
    /// Example with two emitters: two gains give 2 and one received event; one loss gives 1 and the
    /// object stays powered; a second loss gives 0 and raises the lost event.
    /// </summary>
    private int count_energy_received = 0;

    [SerializeField]
    private bool doesnt_lose_energy = false;

    public TYPE_ENERGY EnergyAffected
    {
        get
        {
            return type_energy_affected;
        }
        set
        {
            type_energy_affected = value;
        }
    }

    public bool HasEnergy
    {
        get
        {
            return has_energy;
        }
    }

    public bool DoesntLoseEnergy
    {
        get
        {
            return doesnt_lose_energy;
        }
        set
        {
            doesnt_lose_energy = value;
        }
    }

    public TYPE_ENERGY Type_affected
    {
        get
        {
            return type_energy_affected;
        }
    }

    public void OnEnergyReceived(IEnergyEmitter _energy_received)
    {
        if (DoesntLoseEnergy && has_energy)
            return;

        if (_energy_received.EnergyEmitted == Type_affected)
        {
            ModifyEnergy(true);
        }
    }
    public void OnEnergyReceived(TYPE_ENERGY _energy_received)
    {
        if (DoesntLoseEnergy && has_energy)
            return;

        if (_energy_received == Type_affected)
        {
            ModifyEnergy(true);
        }
    }

    public void OnEnergyLost(IEnergyEmitter _energy_lost)
    {
        if (DoesntLoseEnergy && has_energy)
            return;

        if (_energy_lost.EnergyEmitted == Type_affected)
        {
            ModifyEnergy(false);
        }
    }

    public void OnEnergyLost(TYPE_ENERGY _energy)
    {
        if (DoesntLoseEnergy && has_energy)
            return;

        if (_energy == Type_affected)
        {
            ModifyEnergy(false);
        }
    }

    /// <summary>
    /// The count never goes below 0, yet a loss at 0 still raises OnEnergyLostEvent again. Extra
    /// gains above 1 raise nothing.
    /// </summary>
    public void ModifyEnergy(bool _energy)
    {
        if (_energy)
        {
            count_energy_received++;
        }
        else
        {
            count_energy_received--;
            if (count_energy_received < 0)
            {
                count_energy_received = 0;
            }
        }

        if (count_energy_received > 0)
        {
            has_energy = true;
        }
        else
        {
            has_energy = false;
        }


        if (has_energy && count_energy_received == 1)
        {
            if (_energy)
            {
                if (OnEnergyReceivedEvent != null)
                {
                    OnEnergyReceivedEvent.Invoke();
                }
            }
        }
        else if (!has_energy && !_energy)
        {
            if (OnEnergyLostEvent != null)
            {
                OnEnergyLostEvent.Invoke();
            }
        }
    }

    #region MonoBehaviours
    void Start()
    {

    }
    
    void Update()
    {

    }
    #endregion

    /// <summary>
    /// Leaves the count unchanged, so it can differ from has_energy until the next ModifyEnergy
    /// call recomputes the flag from it.
    /// </summary>
    public void ForceEnergyReceived()
    {
        has_energy = true;
        if (OnEnergyReceivedEvent != null)
        {
            OnEnergyReceivedEvent.Invoke();
        }
    }

    public void ForceEnergyLost()
    {
        has_energy = false;

        if (OnEnergyLostEvent != null)
        {
            OnEnergyLostEvent.Invoke();
        }
    }

    /// <summary>
    /// Raises the lost event even when the object had no energy.
    /// </summary>
    public void ResetAllEnergy()
    {
        has_energy = false;
        count_energy_received = 0;

        if (OnEnergyLostEvent != null)
        {
            OnEnergyLostEvent.Invoke();
        }
    }
}
