/*
 * Sends enter and exit events for colliders tagged "BoatInteraction", to overridable hooks and
 * Inspector UnityEvents. It uses the same is_inside latch as the player trigger but has no
 * character events and no height tracking. Refresh re-arms it by clearing the latch and toggling
 * the collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class SBasicTriggerBoat : MonoBehaviour {
	private bool is_inside;
	/* Management of Events Through Inspector */
	public UnityEvent OnTriggerEnterEvent = new UnityEvent();
	public UnityEvent OnTriggerExitEvent = new UnityEvent();

	public virtual void TriggerEnters(){}
	public virtual void TriggerExits(){}

	public virtual void OnTriggerEnter(Collider _object)
	{
		// While the latch is set, further enters are ignored until a tagged exit clears it.
		if (is_inside) { return; }

		if (_object.CompareTag("BoatInteraction"))
		{
			TriggerEnters();
			if (OnTriggerEnterEvent != null)
			{
				OnTriggerEnterEvent.Invoke();
			}
			is_inside = true;
		}
	}

	public virtual void OnTriggerExit(Collider _object)
	{
		// Exits that arrive without a latched enter are dropped, so hooks and events stay paired.
		if (!is_inside) { return; }

		if (_object.CompareTag("BoatInteraction"))
		{
			TriggerExits();
			if (OnTriggerExitEvent != null)
			{
				OnTriggerExitEvent.Invoke();
			}
			is_inside = false;
		}
	}

	public void Refresh()
	{
		this.is_inside = false;
		GetComponent<Collider>().enabled = false;
		GetComponent<Collider>().enabled = true;
	}
}
