/*
 * Slides object_affected along a list of local waypoints, tracking progress as a continuous index
 * in actual_amount_movement between 0 and Count-1; a value of 1.3 means 30% of the way from
 * waypoint 1 to 2. FixedUpdate turns HorizontalInput beyond ±0.4 into steps along the path. With
 * no input and no queued moves, it starts ReturnToIndex to drift back to the last waypoint
 * reached. GoToIndex queues coroutines that run one at a time, 0.1 seconds apart, raising
 * OnGoToIndexFinished after each. Only x and z follow the path; y stays as it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SPuzzleMovePath : SBasicPuzzleMechanic {

    [SerializeField]
    public List<Vector3> list_of_positions = new List<Vector3>();
    /// <summary>
    /// Path-index step per Move call before scaling by speed; at 0.01 and speed 1, one waypoint
    /// takes 100 calls.
    /// </summary>
    public float amount_to_add = 0.01f;

    private float actual_amount_movement;

    private int dir_to_move = 0;
    /// <summary>
    /// Last waypoint the object reached, the point ReturnToIndex eases back to.
    /// </summary>
    private int actual_index;
    private int target_index = 1;
    private int from_index;
    private int to_index;


    /// <summary>
    /// Pending GoToIndex coroutines. The head is the one running, and it is dequeued only when it
    /// finishes.
    /// </summary>
    private Queue<IEnumerator> queue_goto_rutine = new Queue<IEnumerator>();
    IEnumerator return_pos_rutine;

    protected UnityEngine.Events.UnityEvent OnGoToIndexFinished = new UnityEngine.Events.UnityEvent();

    protected virtual void FixedUpdate()
    {
        if (HorizontalInput > 0.4f)
        {
            Move(1);
        }
        else if (HorizontalInput < -0.4f)
        {
            Move(-1);
        }
        else
        {
            dir_to_move = 0;

            // return_pos_rutine stays set after ReturnToIndex ends, so a new return starts only
            // after Move has cleared it.
            if (return_pos_rutine == null && queue_goto_rutine.Count == 0)
            {
                return_pos_rutine = ReturnToIndex();
                StartCoroutine(return_pos_rutine);
            }
        }
    }

    public override void DoPuzzleBehaviour()
    {
        base.DoPuzzleBehaviour();

    }

    public override void OnFinishedBehaviour()
    {
        base.OnFinishedBehaviour();
    }


    public void Move(int _dir)
    {
        // Input or a queued move takes over from an easing return.
        if (return_pos_rutine != null)
        {
            StopCoroutine(return_pos_rutine);
            return_pos_rutine = null;
        }

        dir_to_move = _dir;

        actual_amount_movement += dir_to_move * amount_to_add * speed;

        UpdateTargetIndex();

        ClampAmount();

        // The object counts as having reached a waypoint only within 0.01 of it.
        if (Mathf.Abs(actual_amount_movement - target_index) < 0.01f)
        {
            actual_index = target_index;
        }

        UpdatePosition();
    }

    // Separate rutine to go to index
    public void GoToIndex(int _index)
    {
        queue_goto_rutine.Enqueue(GoToIndexRutine(_index));
        Debug.Log("add index to go " + _index);

        // A count of 1 means nothing was running, so it starts now; otherwise GoToIndexFinished
        // starts it in turn.
        if (queue_goto_rutine.Count == 1)
        {
            Debug.Log("stack == 0 start rutine");
            StartCoroutine(queue_goto_rutine.Peek());
        }
    }

    private IEnumerator GoToIndexRutine(int _index)
    {
        Debug.Log("Start new rutine " + _index);
        target_index = _index;

        // The loop ends only when the amount comes within 0.01 of _index. ClampAmount keeps the
        // amount within 0..Count-1, so _index must lie in that range.
        while (true)
        {
            if (actual_amount_movement < _index)
            {
                Move(1);
            }
            else
            {
                Move(-1);
            }

            if (Mathf.Abs(actual_amount_movement - _index) < 0.01f)
            {
                target_index = _index;
                actual_index = _index;
                break;
            }

            yield return null;
        }

        GoToIndexFinished();
    }

    private void GoToIndexFinished()
    {
        queue_goto_rutine.Dequeue();

        if (queue_goto_rutine.Count > 0)
        {
            // The next queued move starts 0.1 seconds later through Invoke, which finds DoNext by
            // name.
            Invoke("DoNext", 0.1f);
        }

        if (OnGoToIndexFinished != null)
        {
            OnGoToIndexFinished.Invoke();
        }
    }

    private void DoNext()
    {
        StartCoroutine(queue_goto_rutine.Peek());
    }

    private void ClampAmount()
    {
        actual_amount_movement = Mathf.Clamp(actual_amount_movement, 0, list_of_positions.Count - 1);
    }

    /// <summary>
    /// Picks the two waypoints bracketing the amount in the direction of travel: at 1.3 moving
    /// forward, from 1 to 2; moving back, from 2 to 1. At an exact integer both are the same index,
    /// and with direction 0 the previous pair is kept.
    /// </summary>
    private void UpdateTargetIndex()
    {
        if (dir_to_move == 1)
        {
            from_index = Mathf.FloorToInt(actual_amount_movement);
            to_index = Mathf.CeilToInt(actual_amount_movement);
            target_index = to_index;
        }
        else if (dir_to_move == -1)
        {
            to_index = Mathf.FloorToInt(actual_amount_movement);
            from_index = Mathf.CeilToInt(actual_amount_movement);
            target_index = to_index;
        }

        from_index = Mathf.Clamp(from_index, 0, list_of_positions.Count - 1);
        to_index = Mathf.Clamp(to_index, 0, list_of_positions.Count - 1);
        target_index = Mathf.Clamp(target_index, 0, list_of_positions.Count - 1);
    }

    private void UpdatePosition()
    {
        float t = TGScriptUtils.Remap(amount_to_add, from_index, to_index, 0.01f, 1f);

        Vector3 from_pos = Vector3.zero;
        Vector3 to_pos = Vector3.zero;

        // t is the distance past the lower of the two indices, so amount 1.3 gives t 0.3 between
        // waypoints 1 and 2. The branches only order the pair so the lerp always runs from the
        // lower index to the higher.
        if (from_index < to_index)
        {
            t = actual_amount_movement - from_index;
            from_pos = list_of_positions[from_index];
            to_pos = list_of_positions[to_index];
        }
        else
        {
            t = actual_amount_movement - to_index;
            from_pos = list_of_positions[to_index];
            to_pos = list_of_positions[from_index];
        }

        Vector3 local_pos = object_affected.transform.localPosition;
        // Both endpoints take the current y, so the path only drives x and z.
        from_pos.y = local_pos.y;
        to_pos.y = object_affected.transform.localPosition.y;

        object_affected.transform.localPosition = Vector3.Lerp(from_pos, to_pos, t);

    }

    public void AddPosition()
    {
        if (object_affected != null)
            list_of_positions.Add(object_affected.transform.localPosition);
    }

    public void ResetPosToInitial()
    {
        if (object_affected != null && list_of_positions.Count > 0)
            object_affected.transform.localPosition = list_of_positions[0];
    }

    /// <summary>
    /// Each frame closes the fraction deltaTime of the remaining gap to actual_index, about 1/60 at
    /// 60 fps, and stops once within 0.01.
    /// </summary>
    private IEnumerator ReturnToIndex()
    {
        while (true)
        {
            actual_amount_movement = Mathf.Lerp(actual_amount_movement, actual_index, 1f * Time.deltaTime);

            if (Mathf.Abs(actual_index - actual_amount_movement) < 0.01f)
            {
                break;
            }

            UpdatePosition();
            yield return null;
        }
    }

}
