/*
 * Runs the yes/no dock that carries the player to the next archipelago. On yes, the question hides
 * and the character is blocked. A fade to black then switches to the boat in ChangeToBoatState.
 * BoatReachEndArchipelago is subscribed to the boat's autosail finish. When the boat arrives, the
 * game autosaves, fades out and shows the between-archipelagos screen. It then unloads this dock's
 * scene and loads the next archipelago only after the unload callback. Boat arrival at this dock
 * does nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// CHange archipelago
/// </summary>
public class IODockEndOfArchipelago : IODockQuestions {

	#region exposed vars
	[SerializeField]
	SSceneField scene_next_archipelago;

    // auxiliar area
    [SerializeField]
    GameObject pimpollo_dock;
	#endregion
	#region private vars
	IEnumerator rutine_load;
	#endregion
	#region properties
	protected override SUIBasicQuestion UILinked {
		get {
			return Singleton.Instance.UIEndOfArchipelago;
		}
	}
	#endregion
	#region public methods
	public override void InteractWithBoat(){
    }

	protected override void DoAfirmativeDecision () {
		base.DoAfirmativeDecision ();
        HideUIQuestions();

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.UIFadeManager.FadeOut(0.25f, 0.25f, ChangeToBoatState, BASIC_COLORS.BLACK);
        Debug.Log("Get on boat to next archipelago");
        // Subscribed here and removed again in BoatReachEndArchipelago, so only the autosail that
        // follows this decision triggers the archipelago change.
        Singleton.Instance.BoatManager.OnFinishAutosail.AddListener(BoatReachEndArchipelago);
	}

	protected override void DoNegativeDecision () {
		base.DoNegativeDecision ();
	}

    /// <summary>
    /// Forces the place of UI.
    /// </summary>
    protected override void ForcePlaceUI()
    {
        // Places the question UI relative to the dock helper and the character mesh before the
        // base placement runs.
        UILinked.ForcePlaceQAndA(pimpollo_dock.gameObject, Singleton.Instance.CharacterController.GOCharacterMesh);

        base.ForcePlaceUI();
    }
    #endregion
    public override void ChangeToBoatState() {
        // A transition dock: the boat autosails, and its OnFinishAutosail brings the next archipelago.
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.ONBOAT, true);
        Singleton.Instance.CameraController.AlignCameraBehindInstantly();

        if (pimpollo_dock != null)
            pimpollo_dock.SetActive(false);

        // The dock helper is hidden and the boat's own copy is shown, so the helper appears to
        // have boarded.
        Singleton.Instance.BoatManager.SetActivePimpollo(true);

        Singleton.Instance.UIFadeManager.FadeIn(1, 1.5f);

        // The event name is built from the current archipelago type; for a type printing as X it
        // posts EBoatLeavesTo_X_Archipelago.
        AkSoundEngine.PostEvent("EBoatLeavesTo_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString()+ "_Archipelago", Singleton.Instance.CharacterController.gameObject);
    }

    public void BoatReachEndArchipelago() {

        Singleton.Instance.SaveManager.Autosave(false);
        Singleton.Instance.UIFadeManager.FadeOut(0, 1, LoadAfterFade, BASIC_COLORS.BLACK);
        Singleton.Instance.UIBetweenArchipelagos.Show();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        // Unsubscribes itself so a later autosail finish does not start a second load.
        Singleton.Instance.BoatManager.OnFinishAutosail.RemoveListener(BoatReachEndArchipelago);
        AkSoundEngine.PostEvent("EStartLoadBetweenArchipelagos", Singleton.Instance.CharacterController.gameObject);
    }

    void LoadAfterFade()
    {
        // Unloads the scene holding this dock. The next archipelago is requested only from the
        // unload-complete callback.
        Singleton.Instance.SceneLoader.UnloadScene(gameObject.scene.name, LogicAfterUnload);
    }
    void LogicAfterUnload()
    {
        Singleton.Instance.PortalManager.LoadArchipelago(scene_next_archipelago);
    }

}
