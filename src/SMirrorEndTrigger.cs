/*
 * Forwards characters entering or leaving the mirror trigger on this object to the SMirrorPuzzle
 * in its parents, which tracks who is in the end zone.
 */
using UnityEngine;
using UnityEngine.Events;

public class SMirrorEndTrigger : MonoBehaviour {

    void Start () {
        // Listeners are added in Start, so SBasicTriggerMirror must sit on this same object.
        GetComponent<SBasicTriggerMirror>().OnTriggerEnterCharacterEvent.AddListener(PlayerEntersTrigger);
        GetComponent<SBasicTriggerMirror>().OnTriggerExitsCharacterEvent.AddListener(PlayerExitsTrigger);
    }

    void PlayerEntersTrigger(SCharacterManager _character) {
        GetComponentInParent<SMirrorPuzzle>().AddCharacterInEndTrigger(_character);
    }

    void PlayerExitsTrigger(SCharacterManager _character)
    {
        GetComponentInParent<SMirrorPuzzle>().RemoveCharacterInEndTrigger(_character);
    }

}
