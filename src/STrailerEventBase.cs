/*
 * Base for trailer events. StartLogic starts a coroutine that waits seconds_delay and then calls
 * DoLogic, which subclasses override along with StopLogic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class STrailerEventBase : MonoBehaviour, ITrailerEvent
{

    [SerializeField]
    private float seconds_delay;

    private IEnumerator actual_rutine;



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void StartLogic()
    {
        // A second StartLogic call cancels the pending wait, so the delay restarts and DoLogic
        // runs once.
        if (actual_rutine != null)
            StopCoroutine(actual_rutine);

        actual_rutine = WaitSecondsAndDelay();

        StartCoroutine(actual_rutine);
    }

    public virtual void StopLogic()
    {

    }

    IEnumerator WaitSecondsAndDelay()
    {
        yield return new WaitForSeconds(seconds_delay);
        DoLogic();
    }

    public virtual void DoLogic()
    {

    }
}
