/*
 * Sets an audio state once, when the SBasicTrigger on the same object first raises its enter
 * event. The state values come from an SCustomSetState on that object and are sent to the audio
 * manager held in Singleton.
 */
using UnityEngine;

public class STriggerSetState : MonoBehaviour {

    private bool has_been_launched=false;

	private void Start () {
		// Without an SBasicTrigger nothing subscribes, so SetStateInAudio runs only if something
		// else calls it.
		SBasicTrigger temp_trigger=GetComponent<SBasicTrigger>();
		if(temp_trigger!=null){
			temp_trigger.OnTriggerEnterEvent.AddListener(SetStateInAudio);
		}
	}

    /// <summary>
    /// Sets the audio state described by the SCustomSetState on this object, only the first time
    /// </summary>
    public void SetStateInAudio()
    {
        // The flag is set before the SCustomSetState lookup, so a first call made while that
        // component is missing uses up the one chance.
        if (!has_been_launched)
        {
            has_been_launched = true;
            if (GetComponent<SCustomSetState>() != null)
            {
                // Archipelago-group states pass only their value; other states pass the group name
                // together with the value.
                if (GetComponent<SCustomSetState>().IsArchipelagoGroupState)
                {
                    Singleton.Instance.AudioManager.SetActualArchipelagoState(GetComponent<SCustomSetState>().StateValue);
                }
                else
                {
                    Singleton.Instance.AudioManager.SetState(GetComponent<SCustomSetState>().StateGroupName, GetComponent<SCustomSetState>().StateValue);
                }
            }
        }
    }
}
