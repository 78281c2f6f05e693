using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Trailer event whose delayed start and stop actions are set up in the inspector.
/// </summary>
public class STrailerEvent : STrailerEventBase, ITrailerEvent
{
    public UnityEvent event_on_start;

    public UnityEvent event_on_stop;


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void DoLogic()
    {
        if(event_on_start != null)
            event_on_start.Invoke();
    }

    public override void StopLogic()
    {
        if (event_on_stop != null)
            event_on_stop.Invoke();
    }
}
