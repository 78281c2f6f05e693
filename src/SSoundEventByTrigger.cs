/*
 * Posts a sound event when the SBasicTrigger on the same object raises its enter event. The event
 * name comes from an SCustomEventName on that object, and without one nothing plays.
 */
using UnityEngine;

public class SSoundEventByTrigger : MonoBehaviour {
    SBasicTrigger trigger_linked;

	// Use this for initialization
	void Start () {
        trigger_linked = GetComponent<SBasicTrigger>();
        if (trigger_linked != null) {
            trigger_linked.OnTriggerEnterEvent.AddListener(LaunchSoundEvent);
        }      
	}

    void LaunchSoundEvent() {
        if (GetComponent<SCustomEventName>() != null) {
            AkSoundEngine.PostEvent(GetComponent<SCustomEventName>().CustomNameEvent, this.gameObject);
            Debug.Log("Event + " + GetComponent<SCustomEventName>().CustomNameEvent);
        } 
	}
}
