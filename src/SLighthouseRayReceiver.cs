/*
 * Fires OnAllEnergyReceived once its listed energy receivers have signalled, comparing calls of
 * EnergyReceived against the list size taken in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SLighthouseRayReceiver : MonoBehaviour
{
    public List<SEnergyReceiverComponent> energy_receivers = new List<SEnergyReceiverComponent>();

    private int number_of_receivers;
    private int counter_received;

    [SerializeField]
    private bool is_active;

    public UnityEvent OnAllEnergyReceived;

    private void Awake() {

        number_of_receivers = energy_receivers.Count;

        for (int i=0; i < energy_receivers.Count; i ++) {
            energy_receivers[i].OnEnergyReceivedEvent.AddListener(EnergyReceived);
        }
    }

    public void EnergyReceived()
    {
        // Once active, further signals are ignored, so the event fires at most once; starting with
        // is_active set in the inspector suppresses it entirely.
        if (is_active) { return; }

        counter_received++;
        // Counts calls, not distinct receivers; with an empty list the target is 0 and the first
        // call fires.
        if(counter_received >= number_of_receivers)
        {
            AllRaysReceived();
        }
    }

    public void LoseEnergy()
    {
        Debug.Log("How the fuck is a lighthouse ray receiver losing its energy?");
    }

    private void AllRaysReceived()
    {
        is_active = true;
        OnAllEnergyReceived.Invoke();
    }
}
