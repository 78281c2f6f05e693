/*
 * Forwards every enter and exit of a collider tagged "PlayerInteraction" to overridable hooks,
 * Inspector UnityEvents and SCharacterManager listeners. It has no is_inside latch and no height
 * check, so several tagged colliders produce one event each, and enters and exits need not
 * alternate.
 */
using UnityEngine;
using UnityEngine.Events;

public class SBasicTriggerMirror : MonoBehaviour {
	/* Management of Events Through Inspector */
	public UnityEvent OnTriggerEnterEvent = new UnityEvent();
	public UnityEvent OnTriggerExitEvent = new UnityEvent();
	public TriggerCharacterEvent OnTriggerEnterCharacterEvent = new TriggerCharacterEvent();
	public TriggerCharacterEvent OnTriggerExitsCharacterEvent = new TriggerCharacterEvent();

	public virtual void TriggerEnters(){}
	public virtual void TriggerExits(){}

	public virtual void OnTriggerEnter(Collider _object)
	{
		// No latch here, so a second tagged collider entering while another is still inside raises
		// the enter again.
		if (_object.transform.tag == "PlayerInteraction")
		{
			TriggerEnters();
			if (OnTriggerEnterEvent != null)
			{
				OnTriggerEnterEvent.Invoke();
			}
			if (OnTriggerEnterCharacterEvent != null)
			{
				OnTriggerEnterCharacterEvent.Invoke(_object.GetComponentInParent<SCharacterManager>());
			}
		}
	}

	public virtual void OnTriggerExit(Collider _object)
	{
		if (_object.transform.tag == "PlayerInteraction")
		{
			TriggerExits();
			if (OnTriggerExitEvent != null)
			{
				OnTriggerExitEvent.Invoke();
			}
			if (OnTriggerExitsCharacterEvent != null)
			{
				// The exit listener gets the SCharacterManager found on the leaving collider or
				// its parents, and may get null.
				OnTriggerExitsCharacterEvent.Invoke(_object.GetComponentInParent<SCharacterManager>());
			}
		}
	}

	/// <summary>
	/// With no latch to clear, this only switches the collider off and on so that overlaps can be
	/// reported again.
	/// </summary>
	public void Refresh()
	{
		GetComponent<Collider>().enabled = false;
		GetComponent<Collider>().enabled = true;
	}
}
