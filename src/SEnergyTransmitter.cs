/*
 * Relays energy along a chain. Emitter calls arriving here pass to linked_launcher's EnergyLinked,
 * and gains and losses of the SEnergyReceiverComponent on this object pass as typed energy to
 * other_launcher_energy. Only the component's 0-to-1 and back-to-0 events are relayed, not every
 * change in its count.
 */
using UnityEngine;
using UnityEngine.Events;

public class SEnergyTransmitter : MonoBehaviour {

    private SEnergyReceiverComponent energy_component;

    public IOBasicMechanicLauncher linked_launcher;

    public SEnergyReceiverComponent other_launcher_energy;

    public void OnEnergyLost(IEnergyEmitter _energy_lost)
    {
        if (linked_launcher != null)
        {
            linked_launcher.EnergyLinked.OnEnergyLost(_energy_lost);
        }
    }

    public void OnEnergyReceived(IEnergyEmitter _energy_received)
    {
        if (linked_launcher != null)
        {
            linked_launcher.EnergyLinked.OnEnergyReceived(_energy_received);
        }
    }



    private void EnergyReceived()
    {
        if (other_launcher_energy != null)
        {
            other_launcher_energy.OnEnergyReceived(energy_component.Type_affected);
        }
    }

    private void EnergyLost()
    {
        if (other_launcher_energy != null)
        {
            other_launcher_energy.OnEnergyLost(energy_component.Type_affected);
        }
    }



    #region MonoBehaviours
    /// <summary>
    /// Subscribes only if the component exists; without it, only the emitter forwarding to
    /// linked_launcher works.
    /// </summary>
    void Start()
    {
        energy_component = GetComponent<SEnergyReceiverComponent>();
        if(energy_component != null)
        {
            energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
            energy_component.OnEnergyLostEvent.AddListener(EnergyLost);
        }
        else
        {
            Debug.LogError("Energy Component not added " + transform.name);
        }
    }
    
    void Update()
    {

    }
    #endregion
}
