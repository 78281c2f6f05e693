/*
 * Turns water arriving and leaving into machine control. ReceiveWater speeds up the child rotator
 * and activates the watering machine after water_system_delay seconds. LoseWater calms the
 * rotator, cancels any pending activation, and stops the machine at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SWateringSystemReceiver : MonoBehaviour
{

    [SerializeField]
    private SWateringSystemLogic watering_system_logic;

    SRotateAroundAxis rotator;
	[SerializeField]
    private float water_system_delay = 1f;

    IEnumerator my_routine;
    // Use this for initialization
    void Start ()
    {
        rotator = GetComponentInChildren<SRotateAroundAxis>();

    }

    public void ReceiveWater()
    {
        if (rotator != null)
            rotator.IncreaseSpeed();

        // Stops any earlier pending delay before starting a new one, so only the latest
        // ReceiveWater call can fire ActivateLogic.
        if (my_routine != null)
            StopCoroutine(my_routine);
        my_routine = Delay(watering_system_logic.ActivateLogic, water_system_delay);
        StartCoroutine(my_routine);
    }

	public void LoseWater()
    {
        if (rotator != null)
            rotator.CalmSpeed();

		if (my_routine != null)
            StopCoroutine(my_routine);

        // Nulling the reference means a later ReceiveWater has no finished routine to stop.
        my_routine = null;

        watering_system_logic.StopLogic();
    }

    IEnumerator Delay(UnityAction _callback, float _t)
    {
        yield return new WaitForSeconds(_t);
        // Runs ActivateLogic only if LoseWater or a newer ReceiveWater has not stopped this
        // routine first.
        _callback();
    }
}
