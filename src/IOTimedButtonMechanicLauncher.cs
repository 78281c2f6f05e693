using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to load a timed button mechanic
/// </summary>
public class IOTimedButtonMechanicLauncher : IOBasicMechanicLauncher {
    #region VARIABLES
    /// <summary>
    /// Flag to know if the cooldown time has passed
    /// </summary>
    [SerializeField] bool time_passed = false;

    /// <summary>
    /// Cooldown time in seconds
    /// </summary>
    [SerializeField] float seconds = 5;
    #endregion

    #region UNITY_CALLS

    /// <summary>
    /// When a collider enters his collision area
    /// 
    /// Checks if the tag is any of the available
    /// </summary>
    /// <param name="_other">Collider of the gameobject that collides</param>
    public override void OnTriggerEnter(Collider _other) {
        // Any tagged collider can press the button, not only the player.
        if (_other.transform.tag != "Untagged") {
            Activate(_other);
        }
    }
    /// <summary>
    /// Holding the button down retries every physics step, so it fires again as soon as the
    /// cooldown unlocks.
    /// </summary>
    public void OnTriggerStay(Collider _other) {
        if (_other.transform.tag != "Untagged") {
            Activate(_other);
        }
    }
    #endregion

    #region METHODS

    /// <summary>
    /// Linked mechanics fire once on press and again when the cooldown ends.
    /// </summary>
    private void Activate(Collider _other) {
        //if cooldown is actve
        if (!CanInteract)
            return;

        //delay the mechanic
        if (GetComponent<SBasicPuzzleMechanic>() != null) {
            // Unlock is tied to the mechanic finishing as well as to the timer.
            GetComponent<SBasicPuzzleMechanic>().OnFinishedBehaviourEvent.AddListener(UnlockButton);
        }

        DoLinkedMechanics();
        BlockInteract();
        StartCoroutine(ButtonCooldown(seconds));
    }

    IEnumerator ButtonCooldown(float _seconds) {
        yield return new WaitForSeconds(_seconds);
        DoLinkedMechanics();
        // With a puzzle mechanic, unlocking still waits for the next finished event after this flag is set.
        time_passed = true;
        if (GetComponent<SBasicPuzzleMechanic>() == null)
            UnlockButton();
    }

    /// <summary>
    /// I need to be sure that the lock continue is called after the puzzle mechanic is finished
    /// </summary>
    public void UnlockButton() {
        // A finished event that comes before the cooldown ends is ignored, and the listener stays
        // attached for the next one.
        if (time_passed) {
            if (GetComponent<SBasicPuzzleMechanic>() != null) {
                GetComponent<SBasicPuzzleMechanic>().OnFinishedBehaviourEvent.RemoveListener(UnlockButton);
            }

            time_passed = false;
            EnableInteract();
        }
    }
    #endregion
}
