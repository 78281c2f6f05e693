/*
 * DoPuzzleBehaviour eases object_affected from its current local position to the stored height at
 * its current x and z, using smootherstep over lerpTime seconds in a coroutine that replaces any
 * running one. The coroutine ends when the object is within 0.01 of the target, snaps it there and
 * calls OnFinishedBehaviour. That method calls DeactivateColliders(true) on SDeactivateColliders
 * when present, then the base handling. There are no emerging flags or sounds, and the editor
 * helpers capture or jump to the two stored positions.
 */
using UnityEngine;
using System.Collections;

public class SPuzzleEmergeNew : SBasicPuzzleMechanic {

    [SerializeField]
    private Vector3 pos_to_move;

    IEnumerator move_rutine; 

    [SerializeField]
    private Vector3 pos_initial;

    Transform cached_trans;
    Vector3 pos_from;
    float currentLerpTime;

    [SerializeField]
    private float lerpTime = 2f;

    public override void Start()
    {
        // Reads object_affected without a check, so it must be assigned before Start runs.
        cached_trans = object_affected.transform;
    }

    public override void DoPuzzleBehaviour()
    {
        base.DoPuzzleBehaviour();

        pos_from = object_affected.transform.localPosition;

        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;

        // Restarting replaces any movement in progress, and the new one continues from wherever
        // the object currently is.
        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
            move_rutine = null;
        }

        move_rutine = Move();
        StartCoroutine(move_rutine);

    }


    private IEnumerator Move()
    {
        currentLerpTime = 0;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime)
            {
                currentLerpTime = lerpTime; // This prevents the lerp to go more than 100% if there's lag
            }
            float t = currentLerpTime / lerpTime; //the lerp value
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            //apply the lerp to your cube's position:
            cached_trans.localPosition = Vector3.Lerp(pos_from, pos_to_move, t);

            yield return null;

            // The distance test runs after the yield, so the frame that reaches t = 1 is drawn
            // before the snap and the finish call.
            if (Vector3.Distance(cached_trans.localPosition, pos_to_move) < 0.01f)
            {
                cached_trans.localPosition = pos_to_move; // Ensures it's set to the target position
                OnFinishedBehaviour(); //if you want to invoke an event the moment the lerp is finished
                break;
            }
        }
    }

    public override void OnFinishedBehaviour()
    {
        if (object_affected.GetComponent<SDeactivateColliders>())
        {
            object_affected.GetComponent<SDeactivateColliders>().DeactivateColliders(true);
        }
        base.OnFinishedBehaviour();
    }

    public void SetInitialPos() {
        pos_initial = object_affected.transform.localPosition;
    }

    public void SetFinalPos() {
        pos_to_move = object_affected.transform.localPosition;
    }

    /// <summary>
    /// Snaps without animation to the stored height, keeping the current x and z; ResetToInitial
    /// below does the same.
    /// </summary>
    public void GoToInitialPos() {
        pos_initial.x = object_affected.transform.localPosition.x;
        pos_initial.z = object_affected.transform.localPosition.z;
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

    /// <summary>
    /// Goes through DoPuzzleBehaviour, so the base call runs as well.
    /// </summary>
    public void ForcePuzzle() {
        DoPuzzleBehaviour();
    }

}
