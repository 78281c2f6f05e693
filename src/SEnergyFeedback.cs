/*
 * Relays the linked energy receiver's gain and loss events, plus its state at Start, to every
 * IEnergyFeedback on this object and its children.
 */
using UnityEngine;

public class SEnergyFeedback : MonoBehaviour {

    [SerializeField]
    private SEnergyReceiverComponent energy_component;

	void Start () {
        if (energy_component != null)
        {
            energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
            energy_component.OnEnergyLostEvent.AddListener(EnergyLost);

            if (energy_component.HasEnergy)
            {
                EnergyReceived();
            }
            else
            {
                EnergyLost();
            }
        }
        else
        {
            Debug.LogError("Energy Component not added");
        }
	}
	

	void Update () {
	
	}

    void EnergyReceived()
    {
        // Passing true includes inactive objects, so an SEnergyFeedbackActivator that disabled
        // itself can still be switched back on; the lookup runs on every event.
        foreach (IEnergyFeedback item in GetComponentsInChildren<IEnergyFeedback>(true))
        {
            item.EnergyReceived();
        }
    }

    void EnergyLost()
    {
        foreach (IEnergyFeedback item in GetComponentsInChildren<IEnergyFeedback>(true))
        {
            item.EnergyLost();
        }
    }

    
}
