/*
 * Drives the boat along an ordered trail of waypoints without player steering. SetSequenceList
 * picks a sequence object, and its children in hierarchy order become the waypoint list.
 * StartMoving then runs a coroutine that slides the rigidbody toward each waypoint over that
 * waypoint's TravelTime while feeding a throttle value to the boat navigation.
 * StartBoatTrailerMode and StopBoatTrailerMode switch the boat manager between the trailer and
 * docked states, and ResetBoatPosition puts the boat back on the first waypoint facing the second.
 * The boat references are fetched in Start, so the public methods rely on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SBoatTrailerModeManager : MonoBehaviour {
    Transform boat_transform;
    Vector3 dir_to_wp = Vector3.zero;
    List<Transform> waypoint_list = new List<Transform>();
    SBoatNavigation boat_navigation;
    SBoatManager boat_manager;
    int current_wp = 0;
    float trigger_modifier;
    GameObject current_sequence;
    IEnumerator move_coroutine;
    float dist_to_point;

    private void Awake()
    {
        // Registers in Awake so the singleton already holds this manager when other objects run
        // their Start.
        Singleton.Instance.BoatTrailerManager = this;
    }
    // Use this for initialization
    void Start () {
        boat_manager = Singleton.Instance.BoatManager;
        boat_navigation = boat_manager.GetBoatNavigation();
        boat_transform = boat_manager.transform;
	}
	
	// Update is called once per frame
	void Update () {

	}
    //starts boat trailer mode.
    public void StartBoatTrailerMode()
    {
        boat_navigation.TrailerMode(true);
        boat_manager.ChangeState(boat_manager.Trailer_Boat_State);
        boat_manager.ActivatePlayer(true);
    }
    public void StopBoatTrailerMode()
    {
        boat_navigation.TrailerMode(false);
        boat_manager.ChangeState(boat_manager.DockedState);
        boat_manager.ActivatePlayer(false);
    }
    //decides which boat trailer waypoint to use.
    public void SetSequenceList(GameObject _go)
    {
        current_sequence = _go;
        GetSequenceWaypoints(current_sequence);
    }
    //fills the list with the sequence's waypoints
    void GetSequenceWaypoints(GameObject _go)
    {
        // Cleared first so that choosing another sequence replaces the waypoints instead of
        // appending to them.
        waypoint_list.Clear();
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            waypoint_list.Add(_go.transform.GetChild(i));
        }
    }
    public void StartMoving()
    {
        // Every run starts again from the first waypoint, wherever an earlier run stopped.
        current_wp = 0;
        boat_navigation.DoUnfoldSail();
        boat_manager.Trailer_Boat_State.ChangeBoatState(STrailerBoatState.TRAILERBOATSTATE.SAILING);
        StartMoveBoatCoroutine();
    }
    void StartMoveBoatCoroutine()
    {
        // Any earlier movement coroutine is stopped first, so two coroutines never drive the boat
        // at the same time.
        if(move_coroutine != null)
        {
            StopCoroutine(move_coroutine);
            move_coroutine = null;
        }
        move_coroutine = MoveCoroutine(waypoint_list);
        StartCoroutine(move_coroutine);
    }
    void StopMoving()
    {
        // The throttle is zeroed before the sail folds, so the navigation stops pushing the boat.
        boat_navigation.CustomInputRightTrigger = 0.0f;
        boat_navigation.DoFoldToggle();
        boat_manager.Trailer_Boat_State.ChangeBoatState(STrailerBoatState.TRAILERBOATSTATE.DOCKED);
    }
    public void ResetBoatPosition()
    {
        // With no sequence loaded there is nothing to reset to; the boat is aimed at the second
        // waypoint, so a sequence is expected to hold at least two.
        if (waypoint_list.Count == 0)
        {
            return;
        }
        Singleton.Instance.BoatManager.GetComponentInChildren<Cloth>().ClearTransformMotion();
        Singleton.Instance.BoatManager.GetBoatNavigation().TryFixSail();
        Vector3 temp = waypoint_list[0].position;

        boat_transform.LookAt(waypoint_list[1].position);
        // Only x and z come from the waypoint, so the boat keeps its current height on the water.
        temp.y = boat_transform.position.y;
        boat_transform.position = temp;
        // Cloth motion is cleared again after the next physics step, so the teleport is not fed
        // into the sail simulation.
        StartCoroutine(WaitforFixedframe());
    }
    IEnumerator WaitforFixedframe()
    {
        yield return new WaitForFixedUpdate();
        boat_manager.GetComponentInChildren<Cloth>().ClearTransformMotion();
        boat_navigation.ResetSpeed();
    }
    IEnumerator MoveCoroutine(List<Transform> _waypoint_list)
    {
        float travel_time = _waypoint_list[current_wp].GetComponent<SBoatTrailWaypoint>().TravelTime;
        float time_passed = 0.0f;

        Vector3 from_pos = boat_transform.position;
        Vector3 to_pos = _waypoint_list[current_wp].position;
        while (true)
        {
            // The target is held at the boat's height, so distance and heading are measured on the
            // flat.
            to_pos.y = boat_transform.position.y;

            // time_passed is a 0 to 1 fraction of the leg: with TravelTime 12 at 60 fps it grows
            // by about 0.0014 per frame and reaches 1 after 12 seconds, after which Lerp keeps the
            // boat at the target.
            time_passed += Time.deltaTime / travel_time;

            dist_to_point = Vector3.Distance(boat_navigation.transform.position, to_pos);
            dir_to_wp = (to_pos - boat_navigation.transform.position).normalized;
            Debug.DrawRay(boat_navigation.transform.position, dir_to_wp * 10, Color.black);
            // The dot with the boat's right vector is near 0 when the waypoint lies straight ahead
            // or behind, and negative when it lies to the left.
            float dot = Vector3.Dot(boat_navigation.transform.right.normalized, dir_to_wp);
            // Beyond 50 units the throttle is full. Closer in, it stays full for a waypoint that
            // is not last and whose dot is under 0.05. Otherwise it comes from LinearFormula with
            // the points (2,0) and (50,1) and the distance.
            if (dist_to_point > 50.0f)
            {
                trigger_modifier = 1.0f;
            }
            else
            {
                if (dot < 0.05f && current_wp != waypoint_list.Count-1)
                {
                    trigger_modifier = 1.0f;
                }
                else
                {
                    trigger_modifier = TGScriptUtils.LinearFormula(new Vector2(2.0f, 0.0f), new Vector2(50.0f, 1.0f), dist_to_point);
                }
            }            
            boat_navigation.CustomInputRightTrigger = trigger_modifier;
            
            // The position comes from the timed lerp, not from the throttle, so each leg takes its
            // TravelTime whatever the navigation does with the trigger value.
            boat_transform.GetComponent<Rigidbody>().MovePosition(
                    Vector3.Lerp(from_pos, to_pos, time_passed)
                );

            boat_transform.LookAt(to_pos);

            yield return null;
            // Arrival is judged by distance, measured before the frame's yield, not by
            // time_passed: within 6 units the next leg begins, and at the last waypoint the run
            // ends.
            if (dist_to_point < 6.0f)
            {
                if(current_wp < waypoint_list.Count - 1)
                {
                    current_wp++;

                    travel_time = _waypoint_list[current_wp].GetComponent<SBoatTrailWaypoint>().TravelTime;
                    to_pos = _waypoint_list[current_wp].position;
                    time_passed = 0.0f;
                    // The next leg starts from where the boat actually is, so the lerp does not
                    // jump back to the previous target.
                    from_pos = boat_transform.position;
                    // The wait lets the physics step apply the move before cloth motion and speed
                    // are reset for the new leg.
                    yield return new WaitForFixedUpdate();

                    boat_manager.GetComponentInChildren<Cloth>().ClearTransformMotion();
                    Singleton.Instance.BoatManager.GetBoatNavigation().TryFixSail();
                    boat_navigation.ResetSpeed();
                }
                else
                {
                    // At the last waypoint the throttle is zeroed, the sail folds, the trailer
                    // state goes to DOCKED, and the coroutine ends.
                    StopMoving();
                    yield break;
                }
            }
        }
    }
}
