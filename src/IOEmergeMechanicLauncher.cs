using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class to load a mechanic
/// </summary>
public class IOEmergeMechanicLauncher : IOBasicMechanicLauncher {
    #region VARIABLES
    /// <summary>
    /// Transform for the left side of the statue 
    /// </summary>
    [SerializeField] Transform character_transform_left;

    /// <summary>
    /// Transform for the right side of the statue 
    /// </summary>
    [SerializeField] Transform character_transform_right;

    /// <summary>
    /// Rotate around axis behaviour
    /// </summary>
    [SerializeField] SRotateAroundAxis rotate_around_axis;

    /// <summary>
    /// Flag to know if ghost is flipped or not, it depends on which transform was used
    /// </summary>
    bool ghost_need_mirror;

    /// <summary>
    /// Ghost character, could be different gender
    /// </summary>
    SGhostCharacter ghost_character;

    /// <summary>
    /// Transform for use in ghost placement, it depends on the character position
    /// </summary>
    Transform trans_for_char;

    //transform aux
    [SerializeField]Transform midpoint_trans_right;
    [SerializeField]Transform midpoint_trans_left;
    Transform midpoint_trans_for_char;

    /// <summary>
    /// Event called when the player gets back to normal after the emerge
    /// </summary>
    public UnityEvent OnBackToNormalAfterEmergeEvent = new UnityEvent();

    #endregion

    #region PROPERTIES
    /// <summary>
    /// Getter to tranform of the left side
    /// </summary>
    public Transform CharacterTransformLeft {
        get {
            return character_transform_left;
        }
    }

    /// <summary>
    /// Getter to tranform of the right side
    /// </summary>
    public Transform CharacterTransformRight {
        get {
            return character_transform_right;
        }
    }

    /// <summary>
    /// Getter and setter to transform used for the placement of ghost 
    /// </summary>
    public Transform TransformForChar { get => trans_for_char; set => trans_for_char = value; }

    /// <summary>
    /// Getter to the type of interaction of this object
    /// </summary>
    public override TYPE_UI_INTERACT TypeInteractUI {
        get {
            return TYPE_UI_INTERACT.MECHANISM;
        }
    }
    #endregion


    #region UNITY_CALLS

    /// <summary>
    /// Method called before the first player update
    /// 
    /// Get the SRotateAroundAxis component of the parent and create the midpoints
    /// </summary>
    public override void Start() {
        // The base class sets up first; the SRotateAroundAxis found below replaces any value
        // assigned in the Inspector.
        base.Start();
        //get compontent rotate around axis
        if (transform.parent.GetComponentInChildren<SRotateAroundAxis>() != null) {
            rotate_around_axis = transform.parent.GetComponentInChildren<SRotateAroundAxis>();
        } else {
            Debug.LogError("There is no SRotateAroundAxis compontent atached to islandmech_emerge_handler_01 gameobject");
        }

        //aux midpoint
        midpoint_trans_left = (new GameObject()).transform;
        // Midpoints are children of the parent so they stay in the mechanism's local space, 2.38
        // units either side of its centre on the local X axis.
        midpoint_trans_left.parent = transform.parent;
        midpoint_trans_left.name = "MidpointLeft";
        midpoint_trans_left.localPosition = new Vector3(2.38f, 0, 0);

        // The right midpoint mirrors the left one at -2.38 on local X.
        midpoint_trans_right = (new GameObject()).transform;
        midpoint_trans_right.parent = transform.parent;
        midpoint_trans_right.name = "MidpointRight";
        midpoint_trans_right.localPosition = new Vector3(-2.38f, 0, 0);

    }


    /// <summary>
    /// Interact with the object when the player uses it
    /// </summary>
    /// <param name="_character"></param>
    public override void InteractWithPlayer(SCharacterManager _character) {
        if (EnergyLinked.HasEnergy) {

        }
    }
    #endregion

    #region METHODS

    /// <summary>
    /// End instruction of the CharacterInstructionSystem
    /// </summary>
    public void CharacterGoesToRudderInstructions() {
        //find mid point
        if (midpoint_trans_for_char != null) {
            //aux
            Vector3 center = this.transform.parent.position;
            // Both vectors are measured from the parent's centre, so the angle is how far around
            // the mechanism the player stands from the target side.
            Vector3 v1 = Singleton.Instance.CharacterController.transform.position - center;
            Vector3 v2 = trans_for_char.position - center;
            // Vector3.Angle returns 0 to 180 degrees; anything over 60 means the player is far
            // enough around that a straight walk could cut across the mechanism.
            float ang = Vector3.Angle(v1, v2);
            //mas de 60
            if (ang > 60) {
                // The detour through the midpoint is queued before the final move, so the player
                // walks around rather than through.
                Singleton.Instance.CharacterInstructionSystem.MoveTo(midpoint_trans_for_char.position, 2, 0);
            }
        } else {
            Debug.LogError("IOEmergeMechanicLauncher hasnt the midpoint_trans attached");
        }

        // This move is always queued, and it needs trans_for_char, which is only set by
        // CalculateGhostTransform, so that must have run first.
        Singleton.Instance.CharacterInstructionSystem.MoveTo(trans_for_char.position, 2, 0);
        // ChangeStateToEmergeStateNew runs only once every queued move has finished.
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(ChangeStateToEmergeStateNew);
    }

    /// <summary>
    /// Calculate where the ghost will be instantiated, on the side opposite to the character
    /// </summary>
    /// <returns></returns>
    public Transform CalculateGhostTransform() {
        // Both sides must be assigned; otherwise null is returned and callers that read its
        // position will throw.
        if (character_transform_left != null && character_transform_right != null) {
            Vector3 character_pos = Singleton.Instance.CharacterController.transform.position;
            Vector3 dist_left = character_pos - character_transform_left.position;
            Vector3 dist_right = character_pos - character_transform_right.position;

            // The player takes the nearer side and the ghost gets the other, so the two stand on
            // opposite sides. On equal distances the player takes the left.
            if (dist_left.magnitude > dist_right.magnitude) {
                // The ghost is mirrored only when it stands on the left side.
                ghost_need_mirror = true;
                trans_for_char = character_transform_right;
                //aux
                if (midpoint_trans_right != null) {
                    midpoint_trans_for_char = midpoint_trans_right;
                }
                return character_transform_left;
            } else {
                ghost_need_mirror = false;
                trans_for_char = character_transform_left;
                //aux
                if (midpoint_trans_left != null) {
                    midpoint_trans_for_char = midpoint_trans_left;
                }
                return character_transform_right;
            }
        }
        Debug.LogError("IOEmergeMechanicLauncher hasnt the character_transforms attached");
        return null;
    }

    /// <summary>
    /// When a temple camera behaviour is present, the camera visits this object and then the emerge
    /// target, and linked mechanics fire from that sequence instead of directly here.
    /// </summary>
    public void ChangeStateToEmergeStateNew() {
        //camara va a la posicion o no
        if (GetComponent<SPuzzleEmerge>().object_affected != null) {
            //if spcial behaviour
            if (GetComponent<SCameraTemplePuzzleBehaviour>() != null) {
                List<GameObject> posList = new List<GameObject>();
                posList.Add(this.transform.gameObject);
                posList.Add(GetComponent<SPuzzleEmerge>().GetFinalPosTrans().gameObject);
                GetComponent<SCameraTemplePuzzleBehaviour>().CalculatePosSpecialBehaviour(posList, DoLinkedMechanics, null, BackToNormal);
            } else {
                CameraBackToInitPosition();
                DoLinkedMechanics();
            }
        } else {
            CameraBackToInitPosition();
            DoLinkedMechanics();
        }
        // This needs ghost_character and trans_for_char already set, normally by CreateGhost or
        // TransferGhost followed by the walk instructions.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.EMERGE);
        Singleton.Instance.CharacterController.transform.rotation = trans_for_char.rotation;
        ghost_character.Rotate(true);
        rotate_around_axis.Rotate = true;

    }

    /// <summary>
    /// END instruction of the CharacterInstructionSystem
    /// 
    /// Change the state of the player to EMERGE, the ghost iterate with the player
    /// Set the rotation of the player as the same as the ghost, for his correct placement
    /// </summary>
    private void ChangeStateToEmergeState() {
        //camara va a la posicion o no
        if (GetComponent<SPuzzleEmerge>().object_affected != null) {
            // The camera first moves to the emerge target over the puzzle's lerp time, then
            // returns to its normal path.
            Singleton.Instance.CameraInsertInstructions.AddInstruction(GetComponent<SPuzzleEmerge>().GetFinalPosTrans(), GetComponent<SPuzzleEmerge>().LerpTime, true);
            Singleton.Instance.CameraInsertInstructions.ExecInstructions(CameraBackToInitPosition, 0.0f);
        } else {
            CameraBackToInitPosition();
        }
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.EMERGE);
        Singleton.Instance.CharacterController.transform.rotation = trans_for_char.rotation;
        ghost_character.Rotate(true);
        rotate_around_axis.Rotate = true;
        // Here linked mechanics fire at once, unlike the camera-driven variant above.
        DoLinkedMechanics();
    }

    /// <summary>
    /// Set de camera behaviour to get back to the path instructions of the camera logic,
    /// so you get back to the normal behaviour
    /// </summary>
    public void CameraBackToInitPosition() {
        //construyo el transform donde tiene que ir
        Transform trans_pos_go_to = (new GameObject("aux_calculate_pos")).transform;
        // The target is built from where the active camera target wants to be, so control hands
        // back smoothly instead of snapping.
        trans_pos_go_to.position = Singleton.Instance.CameraController.ActualTarget.GetTargetMove(); ;
        trans_pos_go_to.LookAt(Singleton.Instance.CameraController.ActualTarget.GetTargetLookScreen());

        // The move to the target takes 2 seconds; the extra 1.5 is passed on to the camera
        // instruction system.
        Singleton.Instance.CameraInsertInstructions.AddInstruction(trans_pos_go_to, 2.0f, false, 1.5f);
        Singleton.Instance.CameraInsertInstructions.ExecInstructions(BackToNormal, 0.0f);
    }

    /// <summary>
    /// Change the state of the player to NORMAL, meaning back to normal control of character and camera
    /// </summary>
    private void BackToNormal() {
        // This restores character and camera control, stops the rudder, and starts the ghost's 2
        // second wave before it disappears.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        ghost_character.Rotate(false);
        ghost_character.Waving = true;
        ghost_character.SetWaiting(false);
        StartCoroutine(WavingDelay(2.0f));
        rotate_around_axis.Rotate = false;

        if (OnBackToNormalAfterEmergeEvent != null) {
            OnBackToNormalAfterEmergeEvent.Invoke();
        }

        //temple logic
        transform.parent.GetComponent<STotemAnimationManager>().StopRudderLoop();
    }

    /// <summary>
    /// The ghost waves for waitTime seconds, then the disappear sound plays and it is hidden.
    /// </summary>
    IEnumerator WavingDelay(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        AkSoundEngine.PostEvent("EWifeDisappear", gameObject);
        ghost_character.Hide();
    }


    #endregion

    #region EMERGE LOGIC GHOST
    /// <summary>
    /// Create ghost only if the mechanic isnt finished
    /// 
    /// The gender of the ghost depends on the lover gender chosen by the player
    /// </summary>
    public void CreateGhost() {
        // Once the mechanic is done no ghost is shown again.
        if (done) {
            return;
        }
        // A ghost is created only once; later calls just show the existing one again.
        if (ghost_character == null) {
            // This also picks the player's side and midpoint as a side effect.
            Transform ghost_trans_to_set = CalculateGhostTransform();
            if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE) {
                ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, ghost_trans_to_set.position);
            } else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE) {
                ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, ghost_trans_to_set.position);
            } else {
                ghost_character = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, ghost_trans_to_set.position);
            }
            ghost_character.SetMirror(ghost_need_mirror);
            ghost_character.transform.parent = gameObject.transform;
            ghost_character.transform.rotation = ghost_trans_to_set.rotation;

            //calculo emplazamiento ground
            int layerMask = (1 << 25) | (1 << 8);
            // The ray starts 1 unit above the spot and casts along its down direction for up to 5
            // units. On a miss the ghost keeps the spawn position.
            Ray ray = new Ray(ghost_trans_to_set.position + new Vector3(0, 1, 0), -ghost_trans_to_set.up);
            RaycastHit Hit;
            if (Physics.Raycast(ray, out Hit, 5.0f, layerMask)) {
                ghost_character.transform.position = Hit.point;
            }
            //---

            ghost_character.Show();
        } else {
            ghost_character.Show();
        }

        // Listeners are added on every call while RemoveGhost removes them, so calls should
        // alternate with RemoveGhost to avoid handlers running twice.
        ghost_character.IgnoreGhostInEventSpeechBubble = true;
        ghost_character.OnPlayerTriggerEnter.AddListener(PlayerEnterGhostTrigger);
        ghost_character.OnPlayerTriggerExit.AddListener(PlayerExitGhostTrigger);
        ghost_character.Waving = true;
        ghost_character.SetEmergeLogic(true);
    }

    public void TransferGhost(SGhostCharacter _ghost_character) {
        if (done) {
            return;
        }
        if (ghost_character == null) {
            // A handed-in ghost is used only when none is held yet; otherwise the argument is
            // ignored and the current ghost just gets the emerge logic again.
            Transform ghost_trans_to_set = CalculateGhostTransform();
            ghost_character = _ghost_character;
            ghost_character.SetMirror(ghost_need_mirror);
            ghost_character.transform.rotation = ghost_trans_to_set.rotation;

            //calculo emplazamiento ground
            int layerMask = (1 << 25) | (1 << 8);
            Ray ray = new Ray(ghost_trans_to_set.position + new Vector3(0, 1, 0), -ghost_trans_to_set.up);
            RaycastHit Hit;
            if (Physics.Raycast(ray, out Hit, 5.0f, layerMask)) {
                ghost_character.transform.position = Hit.point;
            }
            //---
        }

        ghost_character.OnPlayerTriggerEnter.AddListener(PlayerEnterGhostTrigger);
        ghost_character.OnPlayerTriggerExit.AddListener(PlayerExitGhostTrigger);
        ghost_character.SetEmergeLogic(true);
    }

    /// <summary>
    /// Set hide to ghost and remove the listeners given by this Mechanic
    /// </summary>
    public void RemoveGhost() {
        // The ghost is hidden, not destroyed, so CreateGhost can show it again.
        if (ghost_character != null) {
            ghost_character.Hide();
            ghost_character.OnPlayerTriggerEnter.RemoveListener(PlayerEnterGhostTrigger);
            ghost_character.OnPlayerTriggerExit.RemoveListener(PlayerExitGhostTrigger);
        }
    }
    #endregion

    #region GHOST SPEECH BUBBLE
    /// <summary>
    /// When the player enters the ghost trigger, the ghost waits and stops waving
    /// </summary>
    private void PlayerEnterGhostTrigger() {
        // While the player is inside the ghost's trigger it stops waving and waits.
        ghost_character.SetWaiting(true);
        ghost_character.Waving = false;
    }

    private void PlayerExitGhostTrigger() {
        ghost_character.SetWaiting(false);
        ghost_character.Waving = true;
    }
    #endregion

}
