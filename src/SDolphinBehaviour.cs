/*
 * Drives one dolphin with a per-frame state machine: Update dispatches on current_state to
 * circling, raycast-steered swimming, chasing a target, or a fast straight exit. InitializeDolphin
 * gives it a random heading and puts it in START. Callers then move it between states with
 * ChangeState, SetTarget and EventSuccessfull. The heading is kept as a yaw angle, y_local_rot;
 * each turning step adds to it and writes it into the local rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SDolphinBehaviour : MonoBehaviour
{
    public enum STATE
    {
        START,
        MOVING,
        IDLE,
        FINISH,
        OTHER,
        STILL
    }

    /// <summary>
    /// Yaw in degrees, accumulated without wrapping; Quaternion.Euler accepts any value.
    /// </summary>
    private float y_local_rot;

    public STATE current_state;

    private RaycastHit ray_hit;

    [SerializeField] private LayerMask layer;

    private UnityAction callback;

    private GameObject target_go;


    private Vector3 direction;
    [SerializeField] private float speed = 1.0f;
    /// <summary>
    /// Only y is ever written, so x and z stay zero and the dolphin stays level in local space.
    /// </summary>
    private Vector3 rotation_local = Vector3.zero;
    [SerializeField] private float rotate_speed = 1.0f;

    void Start () {
		
	}


    public void InitializeDolphin()
    {
        y_local_rot = UnityEngine.Random.Range(0.0f, 359.0f);
        rotation_local.y = y_local_rot;
        transform.localRotation = Quaternion.Euler(rotation_local);
        ray_hit = new RaycastHit();
        current_state = STATE.START;
    }

    private void Update()
    {

        switch(current_state)
        {
            case STATE.START:
                DoCircles();
                break;
            case STATE.MOVING:
                Move();
                break;
            case STATE.IDLE:
                DoCircles();
                break;
            case STATE.FINISH:
                EndBehaviour();
                break;
            case STATE.OTHER:
                CatchUp();
                break;
            case STATE.STILL:
                break;
            default:
                break;
        }

    

    }


    public void ChangeState(STATE _state)
    {
        if (_state != current_state)
        {
            current_state = _state;
        }
    }

    private void Move()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
        Turn();
    }

    private void Turn()
    {
        RayLogic();
        rotation_local.y = y_local_rot;
        transform.localRotation = Quaternion.Euler(rotation_local);
    }

    /// <summary>
    /// Forward rays start one unit to each side and reach 20 units; side rays start from the centre
    /// and reach 10. At most one forward hit and one side hit steer per frame, each adding the y of
    /// forward × normal. For example, forward (0,0,1) and a wall normal (-1,0,0) give -1, so the
    /// yaw drops by rotate_speed degrees per second. A wall hit straight on gives 0 and no turn.
    /// </summary>
    private void RayLogic()
    {
        // The right-hand ray is tested first; the left one is cast only if it misses.
        if (Physics.Raycast(transform.position + transform.right, transform.forward, out ray_hit, 20.0f, layer))
        {
            y_local_rot += Vector3.Cross(transform.forward, ray_hit.normal).y * rotate_speed * Time.deltaTime;
        }
        else if (Physics.Raycast(transform.position + -transform.right, transform.forward, out ray_hit, 20.0f, layer))
        {
            y_local_rot += Vector3.Cross(transform.forward, ray_hit.normal).y * rotate_speed * Time.deltaTime;
        }
        if (Physics.Raycast(transform.position, transform.right, out ray_hit, 10.0f, layer))
        {
            y_local_rot += Vector3.Cross(transform.forward, ray_hit.normal).y * rotate_speed * Time.deltaTime;
        }
        else if (Physics.Raycast(transform.position, -transform.right, out ray_hit, 10.0f, layer))
        {
            y_local_rot += Vector3.Cross(transform.forward, ray_hit.normal).y * rotate_speed * Time.deltaTime;
        }

    }
    private void DoCircles()
    {
        // Speed is fixed at 1 unit per second, and the yaw grows at rotate_speed degrees per
        // second. At the default 1.0 a full loop takes 360 seconds.
        transform.position += transform.forward * 1.0f * Time.deltaTime;
        y_local_rot += rotate_speed * Time.deltaTime;
        rotation_local.y = y_local_rot;
        transform.localRotation = Quaternion.Euler(rotation_local);
    }

    private void EndBehaviour()
    {
        transform.position += transform.forward * 25.0f * Time.deltaTime;
    }

    /// <summary>
    /// The callback lives in a field, so a second call before the first wait ends replaces it, and
    /// both pending waits invoke the newer one.
    /// </summary>
    public void EventSuccessfull(UnityAction _callback)
    {
        callback = _callback;

        ChangeState(STATE.FINISH);

        StartCoroutine(Waitseconds());
    }

    public void SetTarget(GameObject _t)
    {
        target_go = _t;
    }

    /// <summary>
    /// Each frame it copies the target's rotation, then moves 30 units per second along its own
    /// forward axis. It switches to FINISH once it is within 8 units. SetTarget must have been
    /// called before OTHER is entered.
    /// </summary>
    private void CatchUp()
    {
        transform.position += transform.forward * 30.0f * Time.deltaTime;
        transform.rotation = target_go.transform.rotation;

        if(Vector3.Distance(transform.position, target_go.transform.position) < 8 )
        {
            ChangeState(STATE.FINISH);
        }
    }

    /// <summary>
    /// The callback fires ten seconds after EventSuccessfull, whatever state the dolphin is in by
    /// then.
    /// </summary>
    private IEnumerator Waitseconds()
    {
        yield return new WaitForSeconds(10.0f);

        if (callback != null)
        {
            callback();
        }
    }
}
