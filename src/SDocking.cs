/*
 * Boat state that steers the boat to a mooring point and then lands the player there. Entering the
 * state removes player control and adds three helper points to the boat at bow, stern and centre.
 * It then picks a target for each point near the shore. DockingUpdate pushes each point toward its
 * target until the centre is close, then fades to black. The fade's callback fades back in,
 * removes the helpers, puts the player on the dock and snaps the boat into place.
 * SetDockingMooragePoint must run before the state is entered, because the targets are built from
 * the mooring position.
 */
using UnityEngine;

public class SDocking : SBoatState
{
    private SBoatManager sboat_manager;
    private SBoatNavigation boat_navigation;

    private Transform boat_front_point;
    private Transform boat_back_point;
    private Transform boat_dock_point;
    private Vector3 target_dock;
    private Vector3 target_front;
    private Vector3 target_back;
    private Transform dock_transform;
    private GameObject boat;
    private Vector3 front_dir;
    private Vector3 back_dir;
    private Vector3 dock_point_dir;

    //Raycast to get islandterrain
    private LayerMask my_mask;
    private Vector3 temp_vec;


    private Ray my_ray;
    private RaycastHit my_hit;

    private float force_strength = 0.5f;
    private bool has_to_update = false;
    // Use this for initialization
    public SDocking()
    {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
        boat = Singleton.Instance.BoatManager.GetBoatNavigation().gameObject;
        // Bit mask selecting only the "IslandTerrain" layer for the shore raycast.
        my_mask = 1 << LayerMask.NameToLayer("IslandTerrain");
    }

    public override BOATSTATE MyState
    {
        get { return SBoatState.BOATSTATE.DOCKING; }
    }

    public override void OnChangeState()
    {
        base.OnChangeState();
        sboat_manager.Boat_State = MyState;
        boat_navigation.BoatControl(false);

        boat_back_point = new GameObject().transform;
        boat_front_point = new GameObject().transform;
        boat_dock_point = new GameObject().transform;

        boat_back_point.parent = boat.transform;
        boat_front_point.parent = boat.transform;
        boat_dock_point.parent = boat.transform;

        boat_back_point.name = "BackPoint";
        boat_front_point.name = "FrontPoint";
        boat_dock_point.name = "BoatDockingPoint";

        // Bow and stern helpers sit 3 units ahead of and behind the boat's origin, so forces
        // applied there can turn the hull as well as move it.
        boat_front_point.localPosition = new Vector3(0, 0, 3);
        boat_back_point.localPosition = new Vector3(0, 0, -3);
        boat_dock_point.localPosition = Vector3.zero;

        has_to_update = true;

        // Must run after the helpers exist, since the raycast starts from the centre helper.
        CheckDistances();
    }


    /// <summary>
    /// Not called by Unity. Another component must call it every frame while docking.
    /// </summary>
    public void DockingUpdate()
    {
        if (has_to_update)
        {
            // Compares on the horizontal plane only: the target is lifted to the bow helper's
            // height. The boat is treated as docked within 1.5 units.
            if (Vector3.Distance(boat_dock_point.position, new Vector3(target_dock.x, boat_front_point.position.y, target_dock.z)) > 1.5f)
            {
                front_dir = (target_front - boat_front_point.position);
                back_dir = (target_back - boat_back_point.position);

                dock_point_dir = (target_dock - boat_dock_point.position);

                Debug.DrawRay(boat_front_point.position, front_dir);
                Debug.DrawRay(boat_back_point.position, back_dir);
                Debug.DrawRay(boat_dock_point.position, dock_point_dir);


                // Each direction is normalized, so every point gets a constant 0.5 push whatever
                // its distance. Unequal bow and stern pulls produce the turning.
                boat.GetComponent<Rigidbody>().AddForceAtPosition(front_dir.normalized * force_strength, boat_front_point.position, ForceMode.Force);
                boat.GetComponent<Rigidbody>().AddForceAtPosition(back_dir.normalized * force_strength, boat_back_point.position, ForceMode.Force);
                boat.GetComponent<Rigidbody>().AddForceAtPosition(dock_point_dir.normalized * force_strength, boat_dock_point.position, ForceMode.Force);
            }
            else
            {
                has_to_update = false;
                // Stops further forces before the fade, so FadeIn runs only once per docking.
                Singleton.Instance.UIFadeManager.FadeOut(1, 1, FadeIn, BASIC_COLORS.BLACK);

            }
        }
    }
    private void CheckDistances()
    {
        // Casts horizontally at the boat's height toward the mooring point, up to the full
        // straight-line distance, looking for island terrain in between.
        my_ray = new Ray(boat_dock_point.position, (new Vector3(target_dock.x, boat_dock_point.position.y, target_dock.z) - boat_dock_point.position));

        if (Physics.Raycast(my_ray, out my_hit, Vector3.Distance(boat_dock_point.position, target_dock), my_mask))
        {
            Debug.DrawRay(my_ray.origin, my_hit.point, Color.green, 10.0f);
            temp_vec = boat.transform.InverseTransformPoint(my_hit.point);
            Vector3 temp_normal = my_hit.normal;
            // The centre target is moved 2 units off the shore along its surface normal.
            target_dock = my_hit.point + temp_normal * 2;

            // The hit point in boat-local space tells which side the shore is on: positive x is
            // the boat's right.
            if (temp_vec.x > 0)
            {
                // (-nz, ny, nx) is the normal turned a quarter turn about the vertical axis, so
                // bow and stern targets lie 2 units either side along the shore. Example: normal
                // (1,0,0) with the shore on the right gives back = dock + (0,0,2) and front = dock
                // + (0,0,-2).
                target_back = target_dock + new Vector3(-temp_normal.z, temp_normal.y, temp_normal.x).normalized * 2;
                target_front = target_dock + new Vector3(temp_normal.z, temp_normal.y, -temp_normal.x).normalized * 2;
            }
            else
            {
                target_front = target_dock + new Vector3(-temp_normal.z, temp_normal.y, temp_normal.x).normalized * 2;
                target_back = target_dock + new Vector3(temp_normal.z, temp_normal.y, -temp_normal.x).normalized * 2;
            }
        }
        else
        {
            // No shore found: front and back targets keep the boat's current heading around the dock target.
            target_front = target_dock + (boat_front_point.position - boat_dock_point.position);
            target_back = target_dock + (boat_back_point.position - boat_dock_point.position);
        }
    }

    private void AllignBoat()
    {
        
    }

    private void FadeIn()
    {
        // Fades back in while the remaining steps happen under the black screen.
        Singleton.Instance.UIFadeManager.FadeIn(2, 2, null, BASIC_COLORS.BLACK);
        FinishedDocking();
        // dock_transform must carry an IODockObject, since the boat is snapped to its docking
        // point last.
        dock_transform.GetComponent<IODockObject>().ForcePlaceBoatAtDockingPoint();
    }

    private void FinishedDocking()
    {
        UnityEngine.Object.Destroy(boat_front_point.gameObject);
        UnityEngine.Object.Destroy(boat_back_point.gameObject);
        UnityEngine.Object.Destroy(boat_dock_point.gameObject);

        GameObject player = Singleton.Instance.CharacterController.gameObject;

        // Places the player 2 units above the mooring point and clears their velocity before the
        // player state machine returns to NORMAL.
        player.transform.position = dock_transform.position + Vector3.up * 2;
        player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL, false);
        Singleton.Instance.BoatManager.ReleaseFocus();

    }

    public void SetDockingMooragePoint(Transform _t)
    {
        target_dock = _t.position;
        dock_transform = _t;
    }


}
