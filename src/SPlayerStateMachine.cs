/*
 * Switches the player between walking on land and sailing the boat. ChangeState records the new
 * mode, then for land enables the character object and normal camera and starts island checks and
 * world interaction, or for the boat disables the character object, switches to the boat camera
 * and character state and puts the boat into auto-sail or first-sail mode. After either branch
 * listeners of OnChangePlayerState are told. No check skips a change to the current mode, so
 * repeating it reruns all steps.
 */
using UnityEngine;
using UnityEngine.Events;

public class SPlayerStateMachine : MonoBehaviour
{
    public enum PLAYERSTATE
    {
        NORMAL,
        ONBOAT
    }

    private PLAYERSTATE player_state;
    public PLAYERSTATE PlayerState { get { return player_state; } }

    public UnityEvent OnChangePlayerState = new UnityEvent();

    void Awake()
    {
        Singleton.Instance.PlayerStateMachine = this;
    }

    // Update is called once per frame
    public void Update()
    {

    }

    //TO BOAT o TO FOREST
    public void ChangeState(PLAYERSTATE _player_state, bool _is_transition_dock = false)
    {
        // Stored before the switch, so listeners invoked at the end read the new mode through
        // PlayerState.
        player_state = _player_state;

        switch (player_state)
        {
            case PLAYERSTATE.NORMAL:

                // Switching Stuff
                Singleton.Instance.CameraManager.ChangeCurrentCameraState(CAMERA_STATE.NORMAL);
                // The character object is re-enabled before the character manager resets and
                // starts raycasts that rely on it.
                Singleton.Instance.CharacterController.gameObject.SetActive(true);
                Singleton.Instance.BoatManager.ActivatePlayer(false);

                Singleton.Instance.CharacterManager.ResetPlayerFully(false);
                Singleton.Instance.CharacterManager.StartCheckingIslandsRay();

                Singleton.Instance.CharacterManager.WorldInteraction.StartWorldInteraction();
                Singleton.Instance.CharacterManager.WorldInteraction.ForceRefresh();

                Singleton.Instance.CursorManager.CursorActive = false;

                break;

            case PLAYERSTATE.ONBOAT:

                // Switching Stuff
                Singleton.Instance.CharacterController.gameObject.SetActive(false);
                Singleton.Instance.CameraManager.ChangeCurrentCameraState(CAMERA_STATE.BOAT);
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BOAT);
                Singleton.Instance.BoatManager.ActivatePlayer(true);

                // A dock transition starts the boat sailing automatically; otherwise navigation is
                // manual and the boat enters its first-sail state.
                if (_is_transition_dock)
                {
                    Singleton.Instance.BoatManager.GetBoatNavigation().AutoSailMode(true);
                    Singleton.Instance.BoatManager.ChangeState(Singleton.Instance.BoatManager.AutoSailState);
                }
                else
                {
                    Singleton.Instance.BoatManager.GetBoatNavigation().AutoSailMode(false);
                    Singleton.Instance.BoatManager.ChangeState(Singleton.Instance.BoatManager.FirstSailState);
                }

                Singleton.Instance.BoatManager.GetFocus();
                Singleton.Instance.BoatManager.ResetBoatTrail();
                Singleton.Instance.BoatManager.GetBoatNavigation().TryFixSail();
                Singleton.Instance.CharacterManager.StopCheckingIslandsRay();

                Singleton.Instance.CharacterManager.WorldInteraction.ForceRefresh();

                Singleton.Instance.CursorManager.CursorActive = false;

                break;
        }

        // Runs for both modes after all switching steps have finished.
        if (OnChangePlayerState != null)
        {
            OnChangePlayerState.Invoke();
        }
    }

    /// <summary>
    /// Button hook that moves the player onto the boat without a dock transition, so manual
    /// first-sail mode is used.
    /// </summary>
    public void RespawnBoatButton()
    {
        ChangeState(PLAYERSTATE.ONBOAT);
    }

    public void RespawnCharButton()
    {
        ChangeState(PLAYERSTATE.NORMAL);
    }
}
