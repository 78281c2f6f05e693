/*
 * Gives the inspector-set sound event name with every "ARCH" replaced by the current archipelago
 * type, so "E_ARCH_Door" becomes "E_WIND_Door".
 */
using UnityEngine;

public class SCustomEventName : MonoBehaviour {	
	[SerializeField] private string custom_name_event;

    public string CustomNameEvent {
        get {
            if (custom_name_event.Contains("ARCH")) {
                string event_name = custom_name_event;
                event_name = event_name.Replace("ARCH", Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString());
                return event_name;
            }
            return custom_name_event;
        }        
    }
}
