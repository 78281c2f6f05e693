/*
 * Posts an ambient sound event half a second after Start, but only when a name is set, and logs an
 * error if Wwise returns a zero playing ID. StopSound stops that event with a 1000 ms exponential
 * fade.
 */
using UnityEngine;
using System.Collections;

public class SLateStartAmbient : MonoBehaviour {
    [SerializeField] private string event_name;
       
    void Start() {
        if (!string.IsNullOrEmpty(event_name)) {
            this.StartCoroutine(LateStart(0.5f));
        }            
    }

    private IEnumerator LateStart(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        this.StartSound();
    }

    private void StartSound() {
        uint playingID = AkSoundEngine.PostEvent(this.event_name, this.gameObject);
        if (playingID == 0) {
            Debug.LogError("Nombre de evento de sonido no encontrado en " + this.transform.parent.name);
        }
    }

    public void StopSound() {
        AkSoundEngine.ExecuteActionOnEvent(event_name, AkActionOnEventType.AkActionOnEventType_Stop, this.gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp3);
    }
}
