/*
 * Moves object_affected up or down in local space while keeping its current x and z.
 * DoPuzzleBehaviour raises it to the height cached from pos_to_move at Start, and
 * DeActivateMechanic lowers it to pos_initial.y. Both restart one shared coroutine, which eases
 * the object toward the target and calls OnFinishedBehaviour when it arrives. The activated flag
 * makes each call do something only when the state actually changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SPuzzleActiveEmerge : SBasicPuzzleMechanic {
    #region VARAIBLES
    /// <summary>
    /// Keeps the raised height from Start, because DeActivateMechanic overwrites pos_to_move.y with
    /// the lowered height.
    /// </summary>
    Vector3 cache_pos_to_move;
    /// <summary>
    /// Stored so that a new move stops the running one, and two coroutines never fight over the
    /// position.
    /// </summary>
    IEnumerator move_rutine;
    #endregion
    #region VARIABLES

    /// <summary>
    /// Position where the gameobject has to move
    /// </summary>
    public Vector3 pos_to_move;

    /// <summary>
    /// BOOL to control the state of the mechanic
    /// </summary>
    bool activated;

    /// <summary>
    /// Y offset of the object
    /// </summary>
    [SerializeField] protected float offset_y;

    #endregion
    #region PROPERTIES

    /// <summary>
    /// Property to get and set the initial position
    /// </summary>
    public Vector3 pos_initial;

    #endregion

    /// <summary>
    /// Method called before the first update
    /// 
    /// Cache the position to move
    /// </summary>
    public override void Start() {
        activated = false;
        cache_pos_to_move = pos_to_move;

        base.Start();
    }

    /// <summary>
    /// Do the logic of the puzzle behaviour
    /// </summary>
    public override void DoPuzzleBehaviour() {
        if (!activated) {
            base.DoPuzzleBehaviour();
            activated = true;

            // x and z are taken from the current position, so only the height animates.
            pos_to_move.x = object_affected.transform.localPosition.x;
            pos_to_move.z = object_affected.transform.localPosition.z;
            pos_to_move.y = cache_pos_to_move.y;

            if (move_rutine != null) {
                StopCoroutine(move_rutine);
                move_rutine = null;
            }
            move_rutine = Move();
            StartCoroutine(move_rutine);
        }
    }

    public void DeActivateMechanic() {
        if (activated) {
            // The base call also runs here, so lowering fires the do-behaviour event and the
            // optional camera interest point too.
            base.DoPuzzleBehaviour();
            activated = false;

            pos_to_move.x = object_affected.transform.localPosition.x;
            pos_to_move.z = object_affected.transform.localPosition.z;
            pos_to_move.y = pos_initial.y;

            if (move_rutine != null) {
                StopCoroutine(move_rutine);
                move_rutine = null;
            }
            move_rutine = Move();
            StartCoroutine(move_rutine);
        }
    }

    IEnumerator Move() {
        while (true) {    
            // Each frame covers a speed times deltaTime fraction of the remaining gap. At speed 1
            // and 60 fps that is about 1/60, giving an easing-out motion. The check below then
            // snaps the object to the target.
            object_affected.transform.localPosition = Vector3.Lerp(object_affected.transform.localPosition, pos_to_move, speed * Time.deltaTime);
            yield return null;
            if (Vector3.Distance(object_affected.transform.localPosition, pos_to_move) < 0.001f) {
                object_affected.transform.localPosition = pos_to_move;
                OnFinishedBehaviour();
                break;
            }
        }
    }

    public void SetInitialPos() {
        pos_initial = object_affected.transform.localPosition;
    }
    public void SetFinalPos() {
        pos_to_move = object_affected.transform.localPosition;
    }
    /// <summary>
    /// These snaps skip animation and leave activated unchanged.
    /// </summary>
    public void GoToInitialPos() {
        pos_initial.x = object_affected.transform.localPosition.x;
        pos_initial.z = object_affected.transform.localPosition.z;
        object_affected.transform.localPosition = pos_initial;
    }
    public void GoToFinalPos() {
        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;
        object_affected.transform.localPosition = pos_to_move;
    }
    public void ResetToInitial() {
        pos_initial.x = object_affected.transform.localPosition.x;
        pos_initial.z = object_affected.transform.localPosition.z;
        object_affected.transform.localPosition = pos_initial;
    }
}
