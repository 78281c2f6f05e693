/*
 * A trapdoor that sends the player down the lighthouse: interacting with it forwards to the
 * parent's SIOTeleportCharacter.GoDownStairs.
 */
using UnityEngine;

public class SIOTrapdoorLighthouse : IOBasicObject {

	//--------------------------------------------------
	//				VARIABLES 
	//--------------------------------------------------
	#region VARIABLES
    public SIOTeleportCharacter lighthouse;
    #endregion

    #region GETTERS_SETTERS
    public override TYPE_UI_INTERACT TypeInteractUI {
        get { return TYPE_UI_INTERACT.ENTER_PLACE; }
    }
    #endregion
    
    //--------------------------------------------------
    //				ENGINE LOOP
    //--------------------------------------------------
    #region MONOBEHAVIOUR_FUNCTIONS
    public override void Start ()
    {
        base.Start();

        // This lookup replaces any inspector value, so the trapdoor must be a direct child of the
        // object carrying SIOTeleportCharacter for the interaction to reach it.
        lighthouse = transform.parent.GetComponent<SIOTeleportCharacter>();
    }

    private void Reset()
    {
        lighthouse = transform.parent.GetComponent<SIOTeleportCharacter>();
    }

    #endregion

    #region INTERACTION_FUNCTIONS
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        lighthouse.GoDownStairs();
    }

    #endregion
}
