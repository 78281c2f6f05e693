/*
 * Runs a dock that the boat can moor at and that the sailor can use to board. Two serialized flags
 * separately allow the boat side and the player side. Docking posts a sound, sets this transform
 * as the mooring point, and switches the boat to its docked state. Boarding blocks the character
 * and fades to black; ChangeToBoatState then fades back in and puts the player on the boat. Range
 * entry is only accepted within 20 units of the boat. ForcePlaceBoatAtDockingPoint snaps the boat
 * onto the nearest of the listed dock places.
 */
using System.Collections.Generic;
using UnityEngine;


public class IODockObject : IOBasicObject {
    #region properties

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.DOCK_BOAT;
        }
    }

    protected override bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }
    #endregion
    #region private vars

    [SerializeField]
    bool boat_interaction = false;

    [SerializeField]
    bool sailor_interaction = false;
    #endregion
    #region public vars
    /// <summary>
    /// Candidate boat positions; ForcePlaceBoatAtDockingPoint needs at least one entry because it
    /// always indexes the chosen slot.
    /// </summary>
    public List<GameObject> list_dock_places = new List<GameObject>();
    #endregion
    #region public mthods

    public override void Start() {
        base.Start();
    }

    public override void InteractWithBoat() {
        if(!boat_interaction)
            return;

        var eventName = "EDocking";
        var evtId = AkSoundEngine.PostEvent(eventName, Singleton.Instance.BoatManager.gameObject);
        // A Wwise PostEvent returns 0 when the event could not be posted, which is reported as an
        // error without stopping the docking.
        if (evtId == 0)
        {
            Debug.LogError("Nombre de evento de sonido " + eventName + " no encontrado en " + gameObject);
        }


        Singleton.Instance.BoatManager.DockedState.SetDockingMooragePoint(this.gameObject.transform);
        Singleton.Instance.BoatManager.ChangeState(Singleton.Instance.BoatManager.DockedState);
        // Re-runs range entry with the dock's own collider so the dock's interaction state is set
        // up at once after mooring, subject to the 20-unit boat check below.
        OnTriggerEnter(GetComponent<Collider>());

        base.InteractWithBoat();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        
        if (!sailor_interaction)
            return;

        var eventName = "EUndocking";
        var evtId = AkSoundEngine.PostEvent(eventName, Singleton.Instance.BoatManager.gameObject);
        if (evtId == 0)
        {
            Debug.LogError("Nombre de evento de sonido " + eventName + " no encontrado en " + gameObject);
        }

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        // ChangeToBoatState runs only when the fade-out completes, so the switch to the boat
        // happens behind black.
        Singleton.Instance.UIFadeManager.FadeOut(0.25f, 0.25f, ChangeToBoatState, BASIC_COLORS.BLACK);
        OnTriggerEnter(GetComponent<Collider>());
        base.InteractWithPlayer(_character);
    }

    public virtual void ChangeToBoatState()
    {
        Singleton.Instance.UIFadeManager.FadeIn(0.25f, 0.25f,null, BASIC_COLORS.BLACK);
        // Subclasses call ChangeState with true where this passes false.
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.ONBOAT, false);
        Singleton.Instance.CameraController.AlignCameraBehindInstantly();
    }

	/// <summary>
	/// Forces the place boat at docking point.
	/// </summary>
    [ContextMenu("ForcePlaceAtDock")]
    public void ForcePlaceBoatAtDockingPoint() {

        // Starting value for the nearest search. A place at 5000 units or more never beats it, so
        // when all places are that far the first entry is used. For example, places at 12 and 30
        // units pick index 0.
        float distance = 5000;
        int closest_id = 0;

        Transform t_boat = Singleton.Instance.BoatManager.transform;

        for(int i = 0; i < list_dock_places.Count; i++) {
            float aux_dist = Vector3.Distance(t_boat.position, list_dock_places[i].transform.position);
            if (aux_dist < distance) {
                distance = aux_dist;
                closest_id = i;
            }
        }

        t_boat.position = list_dock_places[closest_id].transform.position;
        t_boat.rotation = list_dock_places[closest_id].transform.rotation;

        // Clears the cloth's recorded motion so the cloth simulation does not react to the
        // teleport as movement.
        Singleton.Instance.BoatManager.GetComponentInChildren<Cloth>().ClearTransformMotion();
        Singleton.Instance.BoatManager.ResetBoatTrail();

		Singleton.Instance.BoatManager.GetBoatNavigation().TryFixSail();
		Singleton.Instance.BoatManager.GetBoatNavigation().DoFoldSail();

	}

	#region UI

	public override void ShowUI(){
        // No dock prompt while sailing. On foot, it only appears when boarding is allowed.
        if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT)
            return;

        if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL && !sailor_interaction)
			return;
		
		base.ShowUI ();
	}

	public override void HideUI(){
		base.HideUI();
	}
	#endregion
	#endregion


	public override void OnTriggerEnter(Collider _object){

		// Trigger entries are ignored unless the boat is within 20 units of the dock, so a player
		// walking past without the boat nearby gets no dock interaction.
		if (Vector3.Distance (transform.position, Singleton.Instance.BoatManager.transform.position) < 20) {
				base.OnTriggerEnter (_object);
		}
	}
	public override void OnTriggerExit (Collider _object)
	{
			base.OnTriggerExit (_object);
	}

}
