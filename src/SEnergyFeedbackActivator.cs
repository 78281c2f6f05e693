/*
 * Shows its GameObject while energy is present and hides it when energy is lost.
 */
using UnityEngine;

public class SEnergyFeedbackActivator : MonoBehaviour, IEnergyFeedback
{

    void Start()
    {

    }

    void Update()
    {
    }

    public void EnergyReceived()
    {
        gameObject.SetActive(true);
    }

    public void EnergyLost()
    {
        gameObject.SetActive(false);
    }

}
