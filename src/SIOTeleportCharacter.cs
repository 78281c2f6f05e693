/*
 * Moves the player between the lower and upper parts of a lighthouse by queuing camera and
 * character instructions on singleton systems. Instructions runs on interaction: it walks the
 * character in and teleports it up. GoDownStairs is called from the trapdoor: it walks the
 * character out and teleports it down. When a door manager is assigned, the doors open as a trip
 * starts and close after the teleport.
 */
using UnityEngine;
using UnityEngine.Events;

public class SIOTeleportCharacter : IOBasicObject {

	//--------------------------------------------------
	//				VARIABLES 
	//--------------------------------------------------
	#region VARIABLES
    public Transform char_down_init;
    /// <summary>
    /// The final anchors double as teleport targets whose position and rotation are copied onto the
    /// character.
    /// </summary>
    public Transform char_down_final;

    public Transform cam_up_position;
	public Transform cam_down_position;

    public Transform char_up_init;
    public Transform char_up_final;

    /// <summary>
    /// Cached in Start; the callbacks below use them without null checks, so they must run after
    /// Start.
    /// </summary>
    private SCameraController camera_controller;
    private SCharacterController character_controller;
    private SCharacterManager character_manager;

    [SerializeField]
    private SLighthouseAnimationManager lh_anim_manager;
    #endregion
    
    //--------------------------------------------------
    //				GETTERS & SETTERS 
    //--------------------------------------------------
    #region GETTERS_SETTERS
    public override TYPE_UI_INTERACT TypeInteractUI {
        get { return TYPE_UI_INTERACT.ENTER_PLACE; }
    }
    #endregion

    //--------------------------------------------------
    //				ENGINE LOOP
    //--------------------------------------------------
    #region MONOBEHAVIOUR_FUNCTIONS
    public override void Start () {

		base.Start ();

        // Inspector values are kept; a missing anchor is looked up as a child by name and stays
        // null if none matches.
        if (char_down_init == null) {
            char_down_init = transform.FindChild("char_down_init");
        }

        if (char_down_final == null) {
            char_down_final = transform.FindChild("char_down_final");
        }

        if (char_up_init == null) {
            char_up_init = transform.FindChild("char_up_init");
        }

        if (char_up_final == null) {
            char_up_final = transform.FindChild("char_up_final");
        }

        if (cam_up_position == null) {
            cam_up_position = transform.FindChild("cam_up_position");
        }

        if (cam_down_position == null) {
            cam_down_position = transform.FindChild("cam_down_position");
        }

        camera_controller = Singleton.Instance.CameraController;
        character_controller = Singleton.Instance.CharacterController;
        character_manager = Singleton.Instance.CharacterManager;

    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, and this overwrites
    /// every anchor with a child lookup, including ones already assigned.
    /// </summary>
    private void Reset()
    {
        char_down_init = transform.FindChild("down_enter_init");
        char_down_final = transform.FindChild("down_enter_final");

        char_up_init = transform.FindChild("char_up_init");
        char_up_final = transform.FindChild("char_up_final");

        cam_up_position = transform.FindChild("cam_up_position");
        cam_down_position = transform.FindChild("cam_down_position");
    }

    #endregion

    #region INTERACTION_FUNCTIONS
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        Instructions();
    }

    /// <summary>
    /// The walk goes to char_up_final, then to char_up_init; PlaceCharacterDown, passed to
    /// StartExecutions, performs the teleport to the bottom.
    /// </summary>
    public void GoDownStairs()
    {
        Singleton.Instance.CameraInsertInstructions.AddInstruction(cam_down_position, 7.0f, false, 0.0f, SCameraInsertInstructions.LERP_TYPE.SMOOTH);
        Singleton.Instance.CameraInsertInstructions.ExecInstructions(CameraBackToNormal);

        Singleton.Instance.CharacterInstructionSystem.MoveTo(char_up_final.position, 2.0f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.MoveTo(char_up_init.position, 2.0f, 0.0f);

        Singleton.Instance.CharacterInstructionSystem.StartExecutions(PlaceCharacterDown, 3.0f);

        if (lh_anim_manager != null)
        {
            lh_anim_manager.OpenDoors();
        }
    }

    #endregion

    #region PRIVATE_FUNCTIONS
    private void Instructions()
    {
        // Without both down anchors nothing is queued and only the base interaction happens.
        if (char_down_init != null && char_down_final != null)
        {

            CameraMovesUp();

            Singleton.Instance.CharacterInstructionSystem.MoveTo(char_down_init.position, 1.5f, 0.0f);
            // Queued between the two moves, so the teleport is ordered after the walk to
            // char_down_init and before the move to char_down_final.
            Singleton.Instance.CharacterInstructionSystem.AddCallback(PlaceCharacterUp, 0.0f);
            Singleton.Instance.CharacterInstructionSystem.MoveTo(char_down_final.position, 3.0f, 0.0f);

            Singleton.Instance.CharacterInstructionSystem.StartExecutions();

            if (lh_anim_manager != null)
            {
                lh_anim_manager.OpenDoors();
            }
        }
    }

    private void CameraMovesUp()
    {
        Singleton.Instance.CameraInsertInstructions.AddInstruction(cam_up_position, 4.0f, false, 0.0f, SCameraInsertInstructions.LERP_TYPE.SMOOTH);
        Singleton.Instance.CameraInsertInstructions.ExecInstructions(CameraBackToNormal);
    }

    private void PlaceCharacterUp()
    {
        // The BLOCKED state set here is set back to NORMAL by CameraBackToNormal, the camera
        // insert's callback.
        character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

        character_controller.transform.position = char_up_final.position;
        character_controller.transform.rotation = char_up_final.rotation;

        if (lh_anim_manager != null)
        {
            lh_anim_manager.CloseDoors();
        }
    }

    private void PlaceCharacterDown()
    {
        character_controller.transform.position = char_down_final.position;
        character_controller.transform.rotation = char_down_final.rotation;
        // Turns the copied pose around: LookRotation of the negated forward with world up is a 180
        // degree yaw for a level anchor, e.g. forward (0,0,1) becomes (0,0,-1).
        character_controller.transform.rotation = Quaternion.LookRotation(-character_controller.transform.forward, Vector3.up);
        

        // A new queue is built from inside the previous queue's callback: restore NORMAL, then
        // walk to char_down_init, with CloseDoors handed to StartExecutions when a door manager
        // exists.
        Singleton.Instance.CharacterInstructionSystem.AddCallback(CharacterBackToNormal);
        Singleton.Instance.CharacterInstructionSystem.MoveTo(char_down_init.position, 2.0f, 0.0f);

        if (lh_anim_manager != null)
        {
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(lh_anim_manager.CloseDoors);
        }
        else Singleton.Instance.CharacterInstructionSystem.StartExecutions();
    }

    private void CameraBackToNormal()
    {
        camera_controller.ChangeState(CAMERA_STATE.NORMAL);
        character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
    
    /// <summary>
    /// Resets only the character state; the camera is restored by CameraBackToNormal.
    /// </summary>
    private void CharacterBackToNormal()
    {
        character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
    #endregion
}
