/*
 * Raises enter and exit events when a collider tagged "PlayerInteraction" crosses this object's
 * trigger collider. The events go to overridable hooks, to Inspector UnityEvents, and to listeners
 * that receive the character's SCharacterManager. An is_inside latch lets only one enter through
 * until a matching exit clears it. When CanLaunchEventIfBelow is false, a tagged collider that
 * enters below the trigger's height is only tracked. Update then polls the tracked colliders every
 * frame and raises the enter for the first one that reaches the trigger's height. An exit, or
 * Refresh, resets the latch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A non-generic subclass of the generic UnityEvent, so the Inspector can serialize listeners that
/// take an SCharacterManager; SBasicTriggerMirror uses it too.
/// </summary>
public class TriggerCharacterEvent : UnityEvent<SCharacterManager>{};

public class SBasicTrigger : MonoBehaviour {
	/// <summary>
	/// Latch set by SendEventsAsInside and cleared by a tagged exit or by Refresh; while it is
	/// true, OnTriggerEnter ignores every collider.
	/// </summary>
	private bool is_inside;
	/* Management of Events Through Inspector */
	public UnityEvent OnTriggerEnterEvent = new UnityEvent();
	public UnityEvent OnTriggerExitEvent = new UnityEvent();
	public TriggerCharacterEvent OnTriggerEnterCharacterEvent = new TriggerCharacterEvent();
	public TriggerCharacterEvent OnTriggerExitsCharacterEvent = new TriggerCharacterEvent();

    /// <summary>
    /// Some colliders are to high to be ignored and we have to hack it so they launch trigger
    /// enter after their are not above this trigger
    /// </summary>
    private bool can_launch_event_if_below = true;
    /// <summary>
    /// The default of true makes OnTriggerEnter fire at once, whatever the collider's height, so
    /// tracking only happens after this is set to false.
    /// </summary>
    public bool CanLaunchEventIfBelow { get { return can_launch_event_if_below; } set { can_launch_event_if_below = value; } }

    /// <summary>
    /// Colliders that entered below the trigger and wait for IsAboveHeight to turn true;
    /// StartTrackingObject keeps out duplicates.
    /// </summary>
    private List<Collider> list_object_tracked = new List<Collider>();

    private void Update()
    {
        // Polls every frame; only the first tracked collider found at height raises the enter, and
        // the whole list is dropped with it.
        if (list_object_tracked.Count > 0)
        {
            for (int i = 0; i < list_object_tracked.Count; i++)
            {
                if (IsAboveHeight(list_object_tracked[i]))
                {
                    SendEventsAsInside(list_object_tracked[i]);
                    // Clearing before returning stops the loop from raising a second enter for
                    // another tracked collider in the same frame.
                    list_object_tracked.Clear();
                    return;
                }
            }
        }
    }

	public virtual void TriggerEnters(){}
    public virtual void TriggerExits() { }

    /// <summary>
    /// Any collider that is not tagged is ignored, as is any collider that arrives while is_inside
    /// is already set.
    /// </summary>
    public virtual void OnTriggerEnter(Collider _object)
	{
		if (is_inside) { return; }
		if (_object.transform.tag == "PlayerInteraction")
		{
            // Example: with the trigger at y 2 and the collider at y 1.5, IsAboveHeight is false,
            // so the collider is tracked and no event fires yet.
            if (!CanLaunchEventIfBelow && !IsAboveHeight(_object))
            {
                StartTrackingObject(_object);
            }
            else {
                SendEventsAsInside(_object);
            }
		}
	}

    private void StartTrackingObject(Collider _object)
    {
        if (!list_object_tracked.Contains(_object))
        {
            list_object_tracked.Add(_object);
        }
    }

    /// <summary>
    /// Shared by OnTriggerEnter and Update: calls the TriggerEnters hook, then the plain event,
    /// then the character event, and only then sets the latch.
    /// </summary>
    private void SendEventsAsInside(Collider _object)
    {
        TriggerEnters();

        if (OnTriggerEnterEvent != null)
        {
            OnTriggerEnterEvent.Invoke();
        }

        if (OnTriggerEnterCharacterEvent != null)
        {
            // The listener gets whatever SCharacterManager is found on the collider or its
            // parents, so a collider without one yields null.
            OnTriggerEnterCharacterEvent.Invoke(_object.GetComponentInParent<SCharacterManager>());
        }

        is_inside = true;
    }

	public virtual void OnTriggerExit(Collider _object)
	{
        // Runs before the latch and tag checks, so a collider that leaves while still tracked is
        // forgotten and never raises a late enter.
        if (list_object_tracked.Contains(_object))
        {
            list_object_tracked.Remove(_object);
        }
		
		if (!is_inside) { return; }

		// Any tagged collider clears the latch, not only the one that set it.
		if (_object.transform.tag == "PlayerInteraction")
		{
            // Drops pending colliders so that Update cannot raise an enter right after this exit.
            list_object_tracked.Clear();
			
            TriggerExits();
			if (OnTriggerExitEvent != null)
			{
				OnTriggerExitEvent.Invoke();
			}
			if (OnTriggerExitsCharacterEvent != null)
			{
				OnTriggerExitsCharacterEvent.Invoke(_object.GetComponentInParent<SCharacterManager>());
			}
			is_inside = false;
		}
	}

    /// <summary>
    /// Returns true when the collider is higher than the trigger or less than 0.1 below it.
    /// Example: with the trigger at y 2, a collider at y 1.95 gives a difference of 0.05 and
    /// passes, while one at y 1.5 gives 0.5 and fails.
    /// </summary>
    private bool IsAboveHeight(Collider _object) {
        float interact_height_difference = transform.position.y - _object.transform.position.y;
        if (interact_height_difference < 0) {
            return true;
        }
        if (Mathf.Abs(interact_height_difference) < 0.1f) {
            return true;
        }
        return false; 
    }

	/// <summary>
	/// Clears the latch and switches the collider off and on so that overlaps can be reported
	/// again; the tracked list is left as it is.
	/// </summary>
	public void Refresh()
	{
		this.is_inside = false;
		GetComponent<Collider>().enabled = false;
		GetComponent<Collider>().enabled = true;
	}
}
