/*
 * Raises or lowers object_affected along its local y axis toward a stored height, keeping its
 * current local x and z, with smootherstep easing over lerp_time seconds run in a coroutine. Every
 * entry point that starts a movement first stops the coroutine held in move_rutine, so only one
 * movement per component runs at a time. DoPuzzleBehaviour is the full path: it marks SIslandLogic
 * or SEmergeHelper on the target as emerging and plays the emerge sound and a music layer.
 * OnFinishedBehaviour later clears those flags and raises OnIslandEmerged. The Force paths skip
 * the sound and base call, and ReverseForcePuzzle eases back to pos_initial.
 */
using UnityEngine;
using System.Collections;

public class SPuzzleEmerge : SBasicPuzzleMechanic {

    /// <summary>
    /// Target local position. Only its y matters for the movement, because x and z are overwritten
    /// with the object's current local x and z before every forward move.
    /// </summary>
    [SerializeField]
    protected Vector3 pos_to_move;

    IEnumerator move_rutine;

    /// <summary>
    /// Lower resting local position, used by the trailer and reverse paths. Its x and z are
    /// likewise replaced with the current ones before use, except in ForceBehaviourFromTrailer,
    /// which snaps to it whole.
    /// </summary>
    [SerializeField]
    private Vector3 pos_initial;

    /// <summary>
    /// Transform moved by the coroutines; Start sets it only when object_affected exists.
    /// </summary>
    Transform cached_trans;
    Vector3 pos_from;
    /// <summary>
    /// Seconds elapsed in the current movement, shared by all three coroutines and reset to zero
    /// when each one starts.
    /// </summary>
    float currentLerpTime;

    [SerializeField]
    private float lerp_time = 2f;
    /// <summary>
    /// When false, DoPuzzleBehaviour moves the object without posting the emerge sound.
    /// </summary>
    private bool make_sound = true;

    public Vector3 FinalLocalPosition
    {
        get { return pos_to_move; }
    }

    public float LerpTime
    {
        get { return lerp_time; }
    }

    public bool MakeSound
    {
        get { return make_sound; }
        set { make_sound = value; }
    }

    /// <summary>
    /// Without object_affected it logs an error and leaves cached_trans unset.
    /// </summary>
    public override void Start()
    {
       
        if (object_affected != null)
        {
            cached_trans = object_affected.transform;
        }
        else {
            transform.position = transform.position;
            Debug.LogError("Object affected not set");
        }
        
    }

    public override void DoPuzzleBehaviour()
    {
        base.DoPuzzleBehaviour();
        // The base call above runs even when there is no object to move.
        if (object_affected == null) return;

        // Start from the current position and aim for the stored height directly above or below
        // it: current (3, 0, 5) with pos_to_move (0, 4, 0) gives a target of (3, 4, 5).
        pos_from = object_affected.transform.localPosition;

        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;

        // Stopping the running coroutine first keeps two movements from writing the position on
        // the same frame.
        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
            move_rutine = null;
        }

        // Flags the target as emerging for the components that read it; OnFinishedBehaviour sets
        // these back to false.
        if (object_affected.GetComponent<SIslandLogic>() != null) { object_affected.GetComponent<SIslandLogic>().IsEmerging = true; }
        if (object_affected.GetComponent<SEmergeHelper>() != null) { object_affected.GetComponent<SEmergeHelper>().IsEmerging = true; }

        move_rutine = Move();
        StartCoroutine(move_rutine);

        if (make_sound)
        {
            // With several SPuzzleEmerge components on this GameObject, only the first one
            // returned by GetComponents posts the event, so components that fire together produce
            // one sound.
            if (GetComponents<SPuzzleEmerge>().Length > 1)
            {
                if (this.Equals(GetComponents<SPuzzleEmerge>()[0]))
                {
                    AkSoundEngine.PostEvent("EIslandEmerge", object_affected);
                    Debug.Log("Debug this.equals");
                }
            }
            else
            {
                AkSoundEngine.PostEvent("EIslandEmerge", object_affected);
            }

        }

        // The music layer starts together with the movement, not when it ends.
        if (object_affected.GetComponent<SIslandPlayMusicLayer>() != null) { object_affected.GetComponent<SIslandPlayMusicLayer>().PlayIslandMusicLayer(); }

    }

    /// <summary>
    /// Same setup as DoPuzzleBehaviour, but without the base call, emerging flags, sound or music,
    /// and it moves with ForceMove.
    /// </summary>
    public void ForceDoPuzzleBehaviour()
    {
        if (object_affected == null) return;

        pos_from = object_affected.transform.localPosition;

        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;

        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
            move_rutine = null;
        }

        move_rutine = ForceMove();
        StartCoroutine(move_rutine);
    }

    /// <summary>
    /// Snaps the object to pos_initial first, so the movement always starts from the stored lower
    /// position and climbs to pos_to_move at pos_initial's x and z.
    /// </summary>
    private void ForceBehaviourFromTrailer() {

        object_affected.transform.localPosition = pos_initial;

        pos_from = object_affected.transform.localPosition;

        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;

        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
            move_rutine = null;
        }

        move_rutine = ForceMove();
        StartCoroutine(move_rutine);
    }

    /// <summary>
    /// Advances by elapsed time each frame and ends on time rather than distance. Once
    /// currentLerpTime passes lerp_time it snaps to the target and calls OnFinishedBehaviour; with
    /// lerp_time 0 this happens on the first frame.
    /// </summary>
    private IEnumerator Move()
    {
        currentLerpTime = 0;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerp_time)
            {
                currentLerpTime = lerp_time; // This prevents the lerp to go more than 100% if there's lag
                cached_trans.localPosition = pos_to_move; // Ensures it's set to the target position
                OnFinishedBehaviour(); //if you want to invoke an event the moment the lerp is finished
                break;
            }
            float t = currentLerpTime / lerp_time; //the lerp value
            // Smootherstep 6t^5 - 15t^4 + 10t^3 eases in and out with zero speed at both ends: t
            // 0.25 gives about 0.10, and t 0.5 gives 0.5.
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            //apply the lerp to your cube's position:
            cached_trans.localPosition = Vector3.Lerp(pos_from, pos_to_move, t);
            yield return null;
        }
    }

    /// <summary>
    /// Clamps time at lerp_time and keeps running until the position lies within 0.01 of the
    /// target, checked after each frame's yield. At the end it raises OnIslandEmerged only, without
    /// clearing IsEmerging or calling OnFinishedBehaviour.
    /// </summary>
    private IEnumerator ForceMove() {
        currentLerpTime = 0;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerp_time)
            {
                currentLerpTime = lerp_time; // This prevents the lerp to go more than 100% if there's lag
            }
            float t = currentLerpTime / lerp_time; //the lerp value
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            //apply the lerp to your cube's position:
            cached_trans.localPosition = Vector3.Lerp(pos_from, pos_to_move, t);

            yield return null;

            if (Vector3.Distance(cached_trans.localPosition, pos_to_move) < 0.01f)
            {
                cached_trans.localPosition = pos_to_move; // Ensures it's set to the target position
                if (object_affected.GetComponent<SIslandLogic>() != null) { object_affected.GetComponent<SIslandLogic>().OnIslandEmerged.Invoke(); }
                break;
            }
        }
    }

    /// <summary>
    /// Runs when Move or MoveToInitial ends. It calls DeactivateColliders(true) if
    /// SDeactivateColliders is present, then clears the emerging flags and raises OnIslandEmerged
    /// on whichever island components the target has, before the base handling.
    /// </summary>
    public override void OnFinishedBehaviour()
    {
        if (object_affected.GetComponent<SDeactivateColliders>()) {
            object_affected.GetComponent<SDeactivateColliders>().DeactivateColliders(true);
        }
        if (object_affected.GetComponent<SIslandLogic>() != null) { object_affected.GetComponent<SIslandLogic>().IsEmerging = false; object_affected.GetComponent<SIslandLogic>().OnIslandEmerged.Invoke(); }
        if (object_affected.GetComponent<SEmergeHelper>() != null) {
            object_affected.GetComponent<SEmergeHelper>().IsEmerging = false; 
            object_affected.GetComponent<SEmergeHelper>().OnIslandEmerged.Invoke();
        }

        base.OnFinishedBehaviour();
    }

    /// <summary>
    /// Captures the object's current local position as pos_initial, and SetFinalPos below does the
    /// same for pos_to_move. Both need object_affected set.
    /// </summary>
    public void SetInitialPos()
    {
        pos_initial = object_affected.transform.localPosition;
    }

    public void SetFinalPos()
    {
        pos_to_move = object_affected.transform.localPosition;
    }

    /// <summary>
    /// Creates a new GameObject under the target's parent, at the target height plus 2 and the
    /// object's current x and z; for example, pos_to_move y 4 gives local y 6. It is returned to
    /// the caller, and nothing here destroys it.
    /// </summary>
    public Transform GetFinalPosTrans()
    {
        GameObject temp = new GameObject();
        temp.name = "emerge_trans_pos";

        Vector3 temp_pos = pos_to_move;
        temp_pos.x = object_affected.transform.localPosition.x;
        temp_pos.z = object_affected.transform.localPosition.z;
        temp_pos.y += 2f;
        temp.transform.SetParent(object_affected.transform.parent);
        temp.transform.localPosition = temp_pos;

        return temp.transform;
    }

    /// <summary>
    /// Teleports without animation to the stored lower height, first copying the current x and z
    /// into pos_initial so only y changes.
    /// </summary>
    public void GoToInitialPos()
    {
        if (object_affected == null) return;
        pos_initial.x = object_affected.transform.localPosition.x;
        pos_initial.z = object_affected.transform.localPosition.z;
        object_affected.transform.localPosition = pos_initial;
    }

    public void GoToFinalPos()
    {
        if (object_affected == null) return;
        pos_to_move.x = object_affected.transform.localPosition.x;
        pos_to_move.z = object_affected.transform.localPosition.z;
        object_affected.transform.localPosition = pos_to_move;
    }

    public void ForcePuzzle()
    {
        ForceDoPuzzleBehaviour();
    }

    public void ForcePuzzleFromTrailer() {
        ForceBehaviourFromTrailer();
    }

    /// <summary>
    /// Stops the running movement before snapping, so the coroutine does not move the object again
    /// on the next frame.
    /// </summary>
    public void ForceResetFromTrailer() {
        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
        }
        GoToInitialPos();
    }

    /// <summary>
    /// Eases back to pos_initial's height from wherever the object is, with the same x and z
    /// replacement as the forward paths.
    /// </summary>
    public void ReverseForcePuzzle()
    {
        pos_from = object_affected.transform.localPosition;
        pos_initial.x = object_affected.transform.localPosition.x;
        pos_initial.z = object_affected.transform.localPosition.z;

        if (move_rutine != null)
        {
            StopCoroutine(move_rutine);
            move_rutine = null;
        }

        move_rutine = MoveToInitial();
        StartCoroutine(move_rutine);
    }

    /// <summary>
    /// Ends like ForceMove on a 0.01 distance check, then calls OnFinishedBehaviour, so reaching
    /// the lower position also clears the emerging flags and raises OnIslandEmerged.
    /// </summary>
    private IEnumerator MoveToInitial() {
        currentLerpTime = 0;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerp_time)
            {
                currentLerpTime = lerp_time; // This prevents the lerp to go more than 100% if there's lag
            }
            float t = currentLerpTime / lerp_time; //the lerp value
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            //apply the lerp to your cube's position:
            cached_trans.localPosition = Vector3.Lerp(pos_from, pos_initial, t);

            yield return null;

            if (Vector3.Distance(cached_trans.localPosition, pos_initial) < 0.01f)
            {
                cached_trans.localPosition = pos_initial; // Ensures it's set to the target position
                OnFinishedBehaviour(); //if you want to invoke an event the moment the lerp is finished
                break;
            }
        }
    }
}
