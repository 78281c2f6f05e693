/*
 * Runs a puzzle on one island in which one animal must cross a chain of boxes to reach another.
 * When box events fire, the player's equipment changes or a blob push ends, it rebuilds one point
 * per box (two per bridge box, plus one per tagged bridge child) and ranks them by distance to
 * moving_shiter. FindPath then searches depth-first, using downward raycasts one unit around each
 * point, from terrain inside a start zone to terrain inside a reach zone. The route with the
 * fewest points goes to the moving animal's SAIBaseGetTogether, and box pulling and interaction
 * stay locked until it crosses or fails. After crossing, a final path makes both animals play,
 * walk to the house and go inside; otherwise the parent controller is told to check its other
 * paths, and completion is kept in puzzle_data for save and load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Linq;
using Pathfinding;
using Google.GData.Spreadsheets;

/// <summary>
/// Several instances can sit under one SSideMissionTogetherController. Only the one whose
/// GetActiveMissionPath returns it freezes the animals and sends them off, but every instance keeps
/// its own points, routes and listeners.
/// </summary>
public class SSideMissionTogether : MonoBehaviour, SISaveElement
{
    /// <summary>
    /// Refilled from my_island's children by InitializedPoints, CheckIfShiterCanMove,
    /// FailedTogether, AnimalCrossed and ClearAllEvents. It starts as an empty array, so loops over
    /// it do nothing before Awake.
    /// </summary>
    private SBaseBox[] boxes_on_island = new SBaseBox[0];

    /// <summary>
    /// Holds one entry per box in boxes_on_island order, a second entry straight after each
    /// SBridgeBoxLogic box, then one per TogetherBridge child. RefreshPathPoints writes positions
    /// by walking this same order with a running index, so both loops must build and visit points
    /// identically.
    /// </summary>
    private List<STogetherPathPoint> path_point = new List<STogetherPathPoint>() { };
    /// <summary>
    /// path_point sorted by distance from moving_shiter. Every reader skips null slots.
    /// </summary>
    private STogetherPathPoint[] path_point_order;
    /// <summary>
    /// Shortest candidate chosen by FindPath. An empty list means no route, and
    /// CheckIfShiterCanMove then does nothing.
    /// </summary>
    private List<STogetherPathPoint> final_path = new List<STogetherPathPoint>() { };
    /// <summary>
    /// Every complete route found in the last search, each stored as its own copy of the route at
    /// the moment a reach-zone end point was added.
    /// </summary>
    private List<List<STogetherPathPoint>> list_possible_paths = new List<List<STogetherPathPoint>>() { };

    /// <summary>
    /// Set in Awake from the IslandGenerator parent and compared with
    /// CharacterManager.CurrentIsland.
    /// </summary>
    private Transform my_island;
    public Transform moving_shiter;
    public Transform other_shiter;
    /// <summary>
    /// Set when a route is handed to the animal and cleared only by FailedTogether. While it is
    /// set, RefreshPathPoints returns at once.
    /// </summary>
    private bool animal_moving = false;
    /// <summary>
    /// Set once the animal has crossed, so CheckIfShiterCanMove never starts a second walk from
    /// this instance.
    /// </summary>
    private bool path_done = false;
    [SerializeField]
    private bool is_final_path = false;
    private bool is_player_on_my_island;
    /// <summary>
    /// Computed in AnimalReachedPlayPoint as 2 units along the negative right axis of
    /// house_inside_point.
    /// </summary>
    private Vector3 house_entrance_point;
    [SerializeField]
    private Transform house_inside_point;
    /// <summary>
    /// Found under house_inside_point in Awake. It may be null, and SideMissionComplete checks it
    /// before playing.
    /// </summary>
    private SObjectParticleSingle house_love_particles;

    [SerializeField]
    private List<BoxCollider> reach_zone_colliders = new List<BoxCollider>();
    [SerializeField]
    private List<BoxCollider> start_zone_colliders = new List<BoxCollider>();


    /// <summary>
    /// Gates everything drawn in OnDrawGizmos.
    /// </summary>
    public bool debug = true;
    /// <summary>
    /// is_completed is set after a crossing and again when both animals are inside the house. Once
    /// true, RefreshPathPoints does nothing.
    /// </summary>
    private SSideMissionTogetherData puzzle_data = new SSideMissionTogetherData();

    /// <summary>
    /// Direct children tagged TogetherBridge, filled by FindBridgeObjects.
    /// </summary>
    private List<GameObject> bridge_objects = new List<GameObject>();
    /// <summary>
    /// Trigger spheres on the CantPlaceObjects layer, placed by InitializeBlockers half a unit past
    /// terrain beside a bridge. They stay at the origin when no zone is found.
    /// </summary>
    private GameObject box_blocker_start = null;
    private GameObject box_blocker_end = null;
    /// <summary>
    /// Returns the current puzzle_data, so after LoadElement replaces it the loaded object is the
    /// one saved.
    /// </summary>
    public SBaseSaveData DataToSave
    {
        get
        {
            return puzzle_data;
        }
    }

    /// <summary>
    /// Empty child made for a bridge box's second point. Its transform is that point's extra
    /// transform, which ContinuePath probes from instead of the tile. The field holds the most
    /// recently made one, which InitializedPoints destroys before rebuilding.
    /// </summary>
    private GameObject extra_point_01 = null;

    /// <summary>
    /// Counts OnReachedPlayPoint calls from both animals; play starts only when it equals 2.
    /// </summary>
    private int counter = 0;
    /// <summary>
    /// Counts SideMissionComplete calls: 2 plays the house particles and marks completion, 40
    /// removes both animals.
    /// </summary>
    private int counter_animals_entered_house = 0;

    /// <summary>
    /// InitializedPoints must run before InitializeBlockers, because the blockers are placed from
    /// bridge_objects, which it fills. path_point_order is still null here, so every probe starts
    /// from raw transform positions.
    /// </summary>
    void Awake()
    {
        my_island = GetComponentInParent<IslandGenerator>().transform;

        InitializedPoints();
        house_love_particles = house_inside_point.transform.GetComponentInChildren<SObjectParticleSingle>();

        InitializeBlockers();

        // Only when the house point has no sphere collider yet does it get a trigger of radius 2.5
        // and move to the CantPlaceObjects layer.
        if (house_inside_point.GetComponent<SphereCollider>() == null)
        {
            SphereCollider house_trigger = house_inside_point.gameObject.AddComponent<SphereCollider>();
            house_trigger.isTrigger = true;
            house_trigger.radius = 2.5f;

            house_inside_point.gameObject.layer = LayerMask.NameToLayer("CantPlaceObjects");
        }
    }

    /// <summary>
    /// Both listeners fire on any island change. StartTogetherLogic removes itself on its first
    /// call, so the animals are paired only once, while CheckIfPlayerIsOnIsland keeps running on
    /// every change.
    /// </summary>
    void Start()
    {
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(CheckIfPlayerIsOnIsland);
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(StartTogetherLogic);
    }

    /// <summary>
    /// Rebuilds path_point from scratch and subscribes RefreshPathPoints to box events. Calling
    /// RemoveListener before AddListener keeps subscriptions from piling up across repeated
    /// rebuilds. Once boxes are still, RefreshPathPoints overwrites the positions set here, giving
    /// a bridge's second point its EndBridgePoint position.
    /// </summary>
    private void InitializedPoints()
    {
        path_point.Clear();

        if (extra_point_01 != null)
        {
            DestroyImmediate(extra_point_01);
        }

        boxes_on_island = my_island.GetComponentsInChildren<SBaseBox>();

        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            boxes_on_island[i].OnBoxReachEndWindBox.RemoveListener(RefreshPathPoints);
            boxes_on_island[i].OnBoxReachEndWindBox.AddListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxResting.RemoveListener(RefreshPathPoints);
            boxes_on_island[i].OnBoxResting.AddListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxStuckToOtherBox.RemoveListener(RefreshPathPoints);
            boxes_on_island[i].OnBoxStuckToOtherBox.AddListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxRootedToOtherBox.RemoveListener(RefreshPathPoints);
            boxes_on_island[i].OnBoxRootedToOtherBox.AddListener(RefreshPathPoints);

            // A bridge box reacts only to OnOpenBridgeFinished, so its four generic box listeners
            // are removed again. It gets two points: pp1 on the box with true as its flag, and pp2
            // keyed to the bridge tile with extra_point_01 as its extra transform, recorded as
            // pp1's clamped child.
            if (boxes_on_island[i] is SBridgeBoxLogic)
            {
                SBridgeBoxLogic b_bridge = boxes_on_island[i] as SBridgeBoxLogic;

                boxes_on_island[i].OnBoxReachEndWindBox.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxResting.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxStuckToOtherBox.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxRootedToOtherBox.RemoveListener(RefreshPathPoints);


                b_bridge.OnOpenBridgeFinished.RemoveListener(RefreshPathPoints);
                b_bridge.OnOpenBridgeFinished.AddListener(RefreshPathPoints);

                STogetherPathPoint pp1 = new STogetherPathPoint(boxes_on_island[i].Center + Vector3.up * .55f, true, boxes_on_island[i].transform, null);
                path_point.Add(pp1);

                extra_point_01 = new GameObject("extra bridge point1");
                extra_point_01.transform.SetParent(transform);

                STogetherPathPoint pp2 = new STogetherPathPoint(boxes_on_island[i].Center + Vector3.up * .55f, false, boxes_on_island[i].GetComponent<SBridgeBoxLogic>().BridgeTile.transform, extra_point_01.transform);
                path_point.Add(pp2);

                pp1.children_clamped_points.Add(pp2);
            }
            else
            {
                path_point.Add(new STogetherPathPoint(boxes_on_island[i].Center + Vector3.up * .55f, false, boxes_on_island[i].transform, null));
            }
        }

        // Runs last so that the tagged bridge points follow all box points, matching the index
        // order used in RefreshPathPoints.
        FindBridgeObjects();
    }

    /// <summary>
    /// Looks only at direct children of this object. Each tagged child adds a point 1.05 above it,
    /// higher than the 0.55 used for box centers.
    /// </summary>
    private void FindBridgeObjects()
    {
        bridge_objects.Clear();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).CompareTag("TogetherBridge"))
            {
                bridge_objects.Add(transform.GetChild(i).gameObject);

                path_point.Add(new STogetherPathPoint(transform.GetChild(i).position + Vector3.up * 1.05f, false, transform.GetChild(i), null));
            }
        }
    }

    /// <summary>
    /// Keeps RefreshPathPoints subscribed to equip changes and finished blob pushes only while the
    /// player stands on my_island, and removes those listeners on leaving. is_player_on_my_island
    /// also gates RefreshPathPoints directly.
    /// </summary>
    private void CheckIfPlayerIsOnIsland()
    {
        if (Singleton.Instance.CharacterManager.CurrentIsland == my_island)
        {
            is_player_on_my_island = true;

            Singleton.Instance.CharacterManager.EquipManager.OnObjectEquipped.AddListener(RefreshPathPoints);
            Singleton.Instance.CharacterManager.EquipManager.OnObjectUnEquipped.AddListener(RefreshPathPoints);

            Singleton.Instance.PullManager.OnBlobPushFinished.AddListener(RefreshPathPoints);
        }
        else
        {
            is_player_on_my_island = false;

            Singleton.Instance.CharacterManager.EquipManager.OnObjectEquipped.RemoveListener(RefreshPathPoints);
            Singleton.Instance.CharacterManager.EquipManager.OnObjectUnEquipped.RemoveListener(RefreshPathPoints);

            Singleton.Instance.PullManager.OnBlobPushFinished.RemoveListener(RefreshPathPoints);
        }
    }

    /// <summary>
    /// Marks the moving animal, links each animal's SAIBaseGetTogether to the other, and switches
    /// both AIs to GETTOGETHER.
    /// </summary>
    private void StartTogetherLogic()
    {
        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().MovingAnimal = true;

        Singleton.Instance.CharacterManager.OnCurrentIslandChange.RemoveListener(StartTogetherLogic);

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OtherAnimal = other_shiter;
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OtherAnimal = moving_shiter;

        moving_shiter.GetComponentInChildren<SAIBasicAnimal>().ChangeAiState(SAiBaseState.AI_STATE.GETTOGETHER);
        other_shiter.GetComponentInChildren<SAIBasicAnimal>().ChangeAiState(SAiBaseState.AI_STATE.GETTOGETHER);
    }

    /// <summary>
    /// Entry point of a path search. It returns early while the puzzle is done, the player is
    /// elsewhere, an animal is walking, a box is being pushed or a placeable is equipped. It then
    /// waits until every box is still before repositioning the points and calling SortPath.
    /// </summary>
    private void RefreshPathPoints()
    {
        if (puzzle_data.is_completed)
            return;

        if (!is_player_on_my_island)
            return;

        if (animal_moving)
            return;

        if (Singleton.Instance.PullManager.BoxIsBlobing)
            return;

        if (Singleton.Instance.CharacterManager.EquipManager.CharacterStateEnum == SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE)
        {
            return;
        }

        // Only the active path freezes both animals' rigidbodies during a search.
        // CheckIfShiterCanMove makes them non-kinematic again when a route is found.
        if (GetComponentInParent<SSideMissionTogetherController>().GetActiveMissionPath() == this)
        {
            moving_shiter.GetComponentInChildren<Rigidbody>().isKinematic = true;
            other_shiter.GetComponentInChildren<Rigidbody>().isKinematic = true;
        }

        // Rebuilding before the stillness checks re-subscribes to the box events, so after an
        // early return below, a later box event retries the search.
        InitializedPoints();

        // Any box with nonzero velocity aborts the search.
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            Vector3 my_vector = boxes_on_island[i].MyRigidbody.velocity;
            if (my_vector.magnitude > 0)
            {
                return;
            }

            // A box sitting on a wind box's blowing side holds the search. The dot of the wind
            // box's up axis with the direction to the box is at least 0.9, which means within
            // about 26 degrees of straight along that axis.
            if (boxes_on_island[i].RootedBox is SWindBox)
            {
                SWindBox b = boxes_on_island[i].RootedBox as SWindBox;

                if (b != null)
                {
                    Vector3 v = b.transform.up;
                    Vector3 dir = boxes_on_island[i].transform.position - b.transform.position;
                    if (Vector3.Dot(v, dir.normalized) >= .9f)
                    {
                        return;
                    }
                }
            }

            // An upside-down wind box holds the search while something is rooted to it. It also
            // holds the search while its area has not reached the top, unless it cannot lift.
            if (boxes_on_island[i] is SWindBox)
            {
                SWindBox w = boxes_on_island[i] as SWindBox;
                if (w.IsUpsideDown)
                {
                    if (w.RootedBox != null)
                    {
                        return;
                    }

                    if (!w.AreaLogic.ReachedTop && !w.CantLift)
                    {
                        return;
                    }
                }
            }

        }

        // point_index follows the exact order InitializedPoints used. Example: boxes A, bridge B
        // and C plus one tagged child give A=0, B=1, B's end=2, C=3, child=4.
        int point_index = 0;
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            path_point[point_index].SetPos(boxes_on_island[i].Center + Vector3.up * .55f);

            point_index++;

            if (boxes_on_island[i] is SBridgeBoxLogic)
            {
                SBridgeBoxLogic bbL = boxes_on_island[i] as SBridgeBoxLogic;
                path_point[point_index].SetPos(bbL.EndBridgePoint.transform.position);

                point_index++;
            }
        }

        for (int i = 0; i < bridge_objects.Count; i++)
        {
            path_point[point_index].SetPos(bridge_objects[i].transform.position + Vector3.up * 1.05f);
            point_index++;
        }

        SortPath();
    }

    /// <summary>
    /// Ranks each point by how many other points are closer to moving_shiter, or equally close and
    /// earlier in path_point. With
    /// distances 3, 1 and 2 the ranks are 2, 0 and 1. O(n²), but n is the number of boxes on one
    /// island.
    /// </summary>
    private void SortPath()
    {
        if (path_point.Count > 0)
        {
            path_point_order = new STogetherPathPoint[path_point.Count];

            for (int i = 0; i < path_point.Count; i++)
            {
                // A tie between two points is broken by list order, so every point gets its own
                // rank.
                int id = 0;
                float distance = Vector3.Distance(moving_shiter.position, path_point[i].GetPathPos());

                for (int j = 0; j < path_point.Count; j++)
                {
                    if (i == j)
                        continue;

                    float dis = Vector3.Distance(moving_shiter.position, path_point[j].GetPathPos());
                    if (distance > dis || (distance == dis && j < i))
                    {
                        id++;
                    }
                }

                // With ties broken by list order the ranks are distinct and run from 0 to Count-1,
                // so each rank lands in its own slot.
                path_point_order[id] = path_point[i];
            }
            // FindPath must finish first, because CheckIfShiterCanMove reads the final_path it
            // leaves.
            FindPath();
            CheckIfShiterCanMove();
        }
    }

    /// <summary>
    /// Tries each ranked point as a start, nearest to moving_shiter first. A route begins with a
    /// new point on the start-zone terrain hit, then the start box's point, and ContinuePath
    /// extends it. Afterwards the route with the fewest points becomes final_path, and on a tie the
    /// earliest one found wins.
    /// </summary>
    private void FindPath()
    {
        list_possible_paths.Clear();

        for (int i = 0; i < path_point_order.Length; i++)
        {
            bool found_end = false;
            int shortest_route_count = 9999;

            List<STogetherPathPoint> path_list = new List<STogetherPathPoint>();

            if (path_point_order[i] == null)
                continue;

            STPathPointReturnValue return_value = CheckIfIsInStartingZone(path_point_order[i]);

            if (return_value.my_bool)
            {
                if (return_value.direction != STPathPointReturnValue.TRANSFORM_DIR.NONE)
                {
                    // p is the first ranked point keyed to the same box transform, and it becomes
                    // the second entry of the route.
                    STogetherPathPoint p = GetPathPointThatHasTransform(path_point_order[i].GetBoxTransform());

                    path_list.Add(new STogetherPathPoint(return_value.ray_hit[0].point));
                    path_list.Add(p);

                    ContinuePath(path_point_order[i].GetBoxTransform(), null, ref path_list, ref found_end, ref shortest_route_count);
                }
            }
        }

        // 20 and 999 act as sentinels. With no routes, 20 is not below a Count of 0, so final_path
        // stays empty.
        int shorter_path_id = 20;
        int lowerCount = 999;
        final_path.Clear();

        for (int i = 0; i < list_possible_paths.Count; i++)
        {
            if (list_possible_paths[i].Count < lowerCount)
            {
                lowerCount = list_possible_paths[i].Count;
                shorter_path_id = i;
            }
        }

        if (shorter_path_id < list_possible_paths.Count)
        {
            final_path.AddRange(list_possible_paths[shorter_path_id]);
        }
    }

    /// <summary>
    /// Returns the first terrain hit around a near-end or plain box point that falls inside a
    /// start zone collider, as the only entry of ray_hit. Otherwise it returns a default value
    /// with my_bool false.
    /// </summary>
    private STPathPointReturnValue CheckIfIsInStartingZone(STogetherPathPoint _pp)
    {
        STPathPointReturnValue r_value = new STPathPointReturnValue();
        if (_pp != null)
        {
            STPathPointReturnValue info_close_to_box;
            // Points with an extra transform, which are the bridge end points, never start a
            // route.
            if (_pp.GetExtraTransform() == null)
            {
                info_close_to_box = LookForTerrainAroundBox(_pp.GetBoxTransform());
            }
            else
            {
                return r_value;
            }

            if (info_close_to_box.my_bool == true)
            {
                for (int i = 0; i < info_close_to_box.ray_hit.Count; i++)
                {
                    for (int j = 0; j < start_zone_colliders.Count; j++)
                    {
                        Bounds b = start_zone_colliders[j].bounds;

                        if (b.Contains(info_close_to_box.ray_hit[i].point))
                        {
                            r_value = info_close_to_box;
                            r_value.ray_hit = new List<RaycastHit>() { info_close_to_box.ray_hit[i] };
                            return r_value;
                        }
                    }
                }
            }
        }

        return r_value;
    }

    /// <summary>
    /// Depth-first search over neighbouring boxes. _path_list is the route so far and is shared by
    /// every call. Each call first records finished routes for terrain beside _t that lies in a
    /// reach zone. It then recurses into each walkable neighbour that is not yet on the route,
    /// skipping the one it came from.
    /// </summary>
    private void ContinuePath(Transform _t, Transform _previous_t, ref List<STogetherPathPoint> _path_list, ref bool _found_end, ref int _shortest_route_count)
    {
        STogetherPathPoint p = GetPathPointThatHasTransform(_t);

        if (p == null)
        {
            return;
        }

        // A bridge's end point probes from its extra transform instead of from the tile.
        Transform start_t = _t;
        if (p.GetExtraTransform() != null)
        {
            start_t = p.GetExtraTransform();
        }

        STPathPointReturnValue info = LookForBoxAround(start_t);
        STPathPointReturnValue zone_final = LookForTerrainAroundBox(start_t);

        if (zone_final.my_bool == true)
        {
            for (int k = 0; k < reach_zone_colliders.Count; k++)
            {
                for (int i = 0; i < zone_final.ray_hit.Count; i++)
                {
                    if (zone_final.ray_hit[i].transform != null)
                    {
                        Bounds b = reach_zone_colliders[k].bounds;

                        if (b.Contains(zone_final.ray_hit[i].point))
                        {
                            // pos is the terrain hit pushed one unit further from start_t, then
                            // set to the hit's height. Example: start_t at (0,1,0) and a hit at
                            // (1,0,0) give the direction (0.71,-0.71,0), so pos becomes
                            // (1.71,-0.71,0) and then (1.71,0,0).
                            Vector3 start = zone_final.ray_hit[i].point;
                            Vector3 dist = zone_final.ray_hit[i].point - start_t.position;
                            Vector3 pos = start + dist.normalized * 1;

                            Vector3 final_pos = zone_final.ray_hit[i].point;

                            pos.y = final_pos.y;

                            // The end point is kept only when no walkable-layer collider lies
                            // inside a box of half-extent 0.1 at that spot.
                            if (!Physics.CheckBox(pos, new Vector3(.1f, .1f, .1f), Quaternion.identity, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
                            {
                                STogetherPathPoint pathp = new STogetherPathPoint(pos);

                                _path_list.Add(pathp);

                                if (_path_list.Count < _shortest_route_count)
                                {
                                    _shortest_route_count = _path_list.Count;
                                }

                                List<STogetherPathPoint> list = new List<STogetherPathPoint>();
                                list.AddRange(_path_list);

                                // A copy is stored because _path_list keeps changing as the search
                                // backtracks.
                                list_possible_paths.Add(list);

                                _found_end = true;
                            }
                        }
                    }

                    // The end point is removed right after each hit, so the next hit and the
                    // neighbour search below start from the same route.
                    if (_found_end)
                    {
                        _found_end = false;
                        _path_list.RemoveAt(_path_list.Count - 1);
                    }
                }
            }
        }

        bool found_another_route = false;

        if (info.my_bool == true)
        {
            for (int i = 0; i < info.ray_hit.Count; i++)
            {
                if (info.ray_hit[i].collider.gameObject.transform != null)
                {
                    if (info.ray_hit[i].collider.gameObject.transform != _previous_t)
                    {
                        // A ray that lands on _t itself is followed to the SBridgeBoxLogic among
                        // its parents, so the route moves from a bridge tile's point to the bridge
                        // box's point, unless that box is where it came from.
                        if (info.ray_hit[i].collider.gameObject.transform == _t)
                        {
                            if (info.ray_hit[i].collider.gameObject.transform.GetComponentInParent<SBridgeBoxLogic>().transform != _previous_t)
                            {
                                STogetherPathPoint p2 = GetPathPointThatHasTransform(info.ray_hit[i].transform.GetComponentInParent<SBridgeBoxLogic>().transform);

                                // Contains prevents loops. A point is used at most once per route.
                                // Points added here are removed again on return, so each sibling
                                // branch starts from the same route.
                                if (!_path_list.Contains(p2))
                                {
                                    found_another_route = true;

                                    _path_list.Add(p2);

                                    ContinuePath(info.ray_hit[i].collider.gameObject.transform.GetComponentInParent<SBridgeBoxLogic>().transform, _t, ref _path_list, ref _found_end, ref _shortest_route_count);

                                    _path_list.RemoveAt(_path_list.Count - 1);
                                }
                            }
                        }
                        else
                        {
                            // Any other walkable hit moves the route to the point keyed to that
                            // object. If no such point exists, the recursive call returns at once
                            // and the entry is removed again.
                            STogetherPathPoint p1 = GetPathPointThatHasTransform(info.ray_hit[i].collider.gameObject.transform);

                            if (!_path_list.Contains(p1))
                            {
                                found_another_route = true;

                                _path_list.Add(GetPathPointThatHasTransform(info.ray_hit[i].collider.gameObject.transform));

                                ContinuePath(info.ray_hit[i].collider.gameObject.transform, _t, ref _path_list, ref _found_end, ref _shortest_route_count);

                                _path_list.RemoveAt(_path_list.Count - 1);
                            }
                        }
                    }
                }
            }

            if (found_another_route == false)
            {
                return;
            }
        }

        return;
    }

    /// <summary>
    /// Finds walkable-layer objects one unit in front of, behind, right of and left of the node,
    /// using this object's axes rather than the box's. Probes start from the node's path position
    /// when it has a point, otherwise from its position raised by 0.1. Hits are added in forward,
    /// back, right, left order, and direction collects one flag per hit.
    /// </summary>
    private STPathPointReturnValue LookForBoxAround(Transform _path_point)
    {
        STPathPointReturnValue return_info = new STPathPointReturnValue();
        return_info.ray_hit = new List<RaycastHit>();
        return_info.my_bool = false;

        RaycastHit ray_hit_fw = new RaycastHit();
        RaycastHit ray_hit_bw = new RaycastHit();
        RaycastHit ray_hit_r = new RaycastHit();
        RaycastHit ray_hit_l = new RaycastHit();
        RaycastHit ray_hit_pp = new RaycastHit();

        STogetherPathPoint p = GetPathPointThatHasTransform(_path_point);

        Vector3 pp = _path_point.position;
        if (p != null)
        {
            pp = p.GetPathPos();
        }
        else
        {
            pp.y += .1f;
        }

        // Gives up unless a walkable surface lies under the node. A hit that LaunchRay rejects as
        // too high still passes when it belongs to the node itself.
        if (!LaunchRay(pp, Vector3.down, "WalkableCantPlaceObjects", out ray_hit_pp))
        {
            if (ray_hit_pp.transform != _path_point)
            {
                return return_info;
            }
        }

        if (LaunchRay(pp + transform.forward, Vector3.down, "WalkableCantPlaceObjects", out ray_hit_fw))
        {
            return_info.ray_hit.Add(ray_hit_fw);
            return_info.my_bool = true;
            return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.FORWARD;
        }

        if (LaunchRay(pp + -transform.forward, Vector3.down, "WalkableCantPlaceObjects", out ray_hit_bw))
        {
            return_info.ray_hit.Add(ray_hit_bw);
            return_info.my_bool = true;
            return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.BACK;
        }

        if (LaunchRay(pp + transform.right, Vector3.down, "WalkableCantPlaceObjects", out ray_hit_r))
        {
            return_info.ray_hit.Add(ray_hit_r);
            return_info.my_bool = true;
            return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.RIGHT;
        }

        if (LaunchRay(pp + -transform.right, Vector3.down, "WalkableCantPlaceObjects", out ray_hit_l))
        {
            return_info.ray_hit.Add(ray_hit_l);
            return_info.my_bool = true;
            return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.LEFT;
        }

        return return_info;
    }

    /// <summary>
    /// Runs the same four probes against the IslandTerrain layer. A spot counts only when
    /// TestBoxIsBlockStartEndPoint finds no walkable object over it, so the hits are open ground
    /// beside the node.
    /// </summary>
    private STPathPointReturnValue LookForTerrainAroundBox(Transform _path_point)
    {
        STPathPointReturnValue return_info = new STPathPointReturnValue();
        return_info.ray_hit = new List<RaycastHit>();
        return_info.my_bool = false;

        RaycastHit ray_hit_fw = new RaycastHit();
        RaycastHit ray_hit_bw = new RaycastHit();
        RaycastHit ray_hit_r = new RaycastHit();
        RaycastHit ray_hit_l = new RaycastHit();

        STogetherPathPoint p = GetPathPointThatHasTransform(_path_point);

        Vector3 pp = _path_point.position;
        if (p != null)
        {
            pp = p.GetPathPos();
        }
        else
        {
            pp.y += .1f;
        }

        if (LaunchRay(pp + transform.forward, Vector3.down, "IslandTerrain", out ray_hit_fw))
        {
            if (!TestBoxIsBlockStartEndPoint(pp + transform.forward))
            {
                return_info.ray_hit.Add(ray_hit_fw);
                return_info.my_bool = true;
                return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.FORWARD;
            }
        }

        if (LaunchRay(pp + -transform.forward, Vector3.down, "IslandTerrain", out ray_hit_bw))
        {
            if (!TestBoxIsBlockStartEndPoint(pp + -transform.forward))
            {
                return_info.ray_hit.Add(ray_hit_bw);
                return_info.my_bool = true;
                return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.BACK;
            }
        }

        if (LaunchRay(pp + transform.right, Vector3.down, "IslandTerrain", out ray_hit_r))
        {
            if (!TestBoxIsBlockStartEndPoint(pp + transform.right))
            {
                return_info.ray_hit.Add(ray_hit_r);
                return_info.my_bool = true;
                return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.RIGHT;
            }
        }

        if (LaunchRay(pp + -transform.right, Vector3.down, "IslandTerrain", out ray_hit_l))
        {
            if (!TestBoxIsBlockStartEndPoint(pp + -transform.right))
            {
                return_info.ray_hit.Add(ray_hit_l);
                return_info.my_bool = true;
                return_info.direction |= STPathPointReturnValue.TRANSFORM_DIR.LEFT;
            }
        }

        return return_info;
    }

    /// <summary>
    /// True when any walkable-layer collider lies within one unit above or below _p: the ray starts
    /// at _p.y+1 and runs 2 units down.
    /// </summary>
    private bool TestBoxIsBlockStartEndPoint(Vector3 _p)
    {
        Vector3 pos = _p;
        pos.y += 1;

        RaycastHit r = new RaycastHit();
        if (Physics.Raycast(pos, Vector3.down, out r, 2, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For downward casts, as every caller makes, hits span _pos.y+1 to _pos.y-1, and any hit above
    /// _pos.y+0.3 is rejected. Example: _pos.y = 2 accepts a hit at 2.2 and rejects one at 2.5. On
    /// a rejected hit _ray_hit still holds that hit, which LookForBoxAround reads.
    /// </summary>
    private bool LaunchRay(Vector3 _pos, Vector3 _dir, string _name_of_layer, out RaycastHit _ray_hit)
    {
        Vector3 pos = _pos;
        pos.y += 1.0f;

        // The probe stays visible in the Scene view for 2 seconds.
        Debug.DrawRay(pos, _dir * 2, Color.black, 2);

        if (Physics.Raycast(pos, _dir, out _ray_hit, 2, 1 << LayerMask.NameToLayer(_name_of_layer)))
        {
            if (_ray_hit.point.y > _pos.y + .3f)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear search of path_point_order by box transform. It returns the best-ranked match, or
    /// null before the first SortPath or when nothing matches.
    /// </summary>
    private STogetherPathPoint GetPathPointThatHasTransform(Transform _t)
    {
        if (path_point_order != null)
        {
            for (int i = 0; i < path_point_order.Length; i++)
            {
                if (path_point_order[i] != null)
                {
                    if (_t == path_point_order[i].GetBoxTransform())
                    {
                        return path_point_order[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts the walk only when this is the active mission path, the walk has not happened yet and
    /// FindPath produced a route. It then locks the puzzle: animal_moving blocks new searches,
    /// pulling and interaction are turned off on every box, and ClearAllEvents drops the box and
    /// push listeners. The equip listeners stay, and animal_moving is what keeps them from starting
    /// a search.
    /// </summary>
    public void CheckIfShiterCanMove()
    {
        if (GetComponentInParent<SSideMissionTogetherController>().GetActiveMissionPath() != this)
            return;

        if (path_done)
            return;

        if (final_path.Count > 0)
        {
            Singleton.Instance.PullManager.ForceRefreshObjectCloseToSelect();

            animal_moving = true;

            // If the player is aiming a pull, the aim is exited and the character returns to
            // NORMAL before the boxes are locked.
            if (Singleton.Instance.CharacterManager.ActualState is SCharacterStateAimPullObjects)
            {
                if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_PUSH && Singleton.Instance.CharacterManager.ActualState is SCharacterStateAimPullObjects)
                {
                    SCharacterStateAimPullObjects st = Singleton.Instance.CharacterManager.ActualState as SCharacterStateAimPullObjects;
                    st.ExitPullState();
                }

                Singleton.Instance.CharacterManager.ActualState.CallBack();
                Singleton.Instance.CharacterController.DeactivateStaff();
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            }

            Singleton.Instance.PullManager.GetTogetherActive = true;
            boxes_on_island = my_island.GetComponentsInChildren<SBaseBox>();
            for (int i = 0; i < boxes_on_island.Length; i++)
            {
                boxes_on_island[i].CanBePulled = false;

                if (boxes_on_island[i].GetComponentInChildren<IOCarriableObject>() != null)
                {
                    boxes_on_island[i].GetComponentInChildren<IOCarriableObject>().BlockInteract();
                }
            }
            moving_shiter.GetComponentInChildren<Rigidbody>().isKinematic = false;
            other_shiter.GetComponentInChildren<Rigidbody>().isKinematic = false;

            Singleton.Instance.WorldInteraction.ForceRefresh(true);

            // AnimalCrossed and FailedTogether each undo the box locks set above.
            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnPathCrossed.AddListener(AnimalCrossed);

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnFailedToMove.AddListener(FailedTogether);

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().PathToFollow = final_path;
            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToStartPosition();

            moving_shiter.GetComponentInChildren<SAIBasicAnimal>().ShowEmoji("Happy", false);

            moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(false);
            moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(false);
            moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(false);

            other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(false);
            other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(true);
            other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(false);

            other_shiter.GetComponentInChildren<SAIBasicAnimal>().ShowEmoji("Happy", false);

            ClearAllEvents();
        }
    }
    /// <summary>
    /// Undoes what CheckIfShiterCanMove set, freezes both animals again and puts their AIs back
    /// into their state. ClearAllEvents has already dropped the box and push listeners, so within
    /// this class the next search comes from an equip change or from CheckIfPlayerIsOnIsland
    /// re-adding the push listener. RefreshPathPoints then re-subscribes the boxes through
    /// InitializedPoints.
    /// </summary>
    private void FailedTogether()
    {
        moving_shiter.GetComponentInChildren<Rigidbody>().isKinematic = true;
        other_shiter.GetComponentInChildren<Rigidbody>().isKinematic = true;

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnPathCrossed.RemoveListener(AnimalCrossed);
        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnFailedToMove.RemoveListener(FailedTogether);

        boxes_on_island = my_island.GetComponentsInChildren<SBaseBox>();
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            boxes_on_island[i].CanBePulled = true;
            if (boxes_on_island[i].GetComponentInChildren<IOCarriableObject>() != null)
            {
                boxes_on_island[i].GetComponentInChildren<IOCarriableObject>().EnableInteract();
            }
        }

        Singleton.Instance.PullManager.GetTogetherActive = false;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().EnterState();

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().EmojitLogic();

        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().EnterState();

        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().EmojitLogic();

        animal_moving = false;
    }

    /// <summary>
    /// Runs once the moving animal reports that it has crossed. The boxes are unlocked, and
    /// path_done together with is_completed stops any further search or walk from this instance.
    /// </summary>
    private void AnimalCrossed()
    {
        ClearAllEvents();

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnPathCrossed.RemoveListener(AnimalCrossed);

        path_done = true;

        boxes_on_island = my_island.GetComponentsInChildren<SBaseBox>();
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            boxes_on_island[i].CanBePulled = true;
            if (boxes_on_island[i].GetComponentInChildren<IOCarriableObject>() != null)
            {
                boxes_on_island[i].GetComponentInChildren<IOCarriableObject>().EnableInteract();
            }
        }

        Singleton.Instance.PullManager.GetTogetherActive = false;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        // A final path sends both animals toward each other, and AnimalReachedPlayPoint then waits
        // for both of them.
        if (is_final_path)
        {
            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedPlayPoint.AddListener(AnimalReachedPlayPoint);
            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedPlayPoint.AddListener(AnimalReachedPlayPoint);

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToOtherAnimal();
            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToOtherAnimal();
        }
        else
        {
            // Otherwise both animals resume their state and the controller is asked to check its
            // other paths.
            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().EnterState();

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().EmojitLogic();

            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().EnterState();

            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().EmojitLogic();

            GetComponentInParent<SSideMissionTogetherController>().CheckOtherPaths();
        }

        puzzle_data.is_completed = true;
    }

    /// <summary>
    /// Each animal calls this. On the second call play begins and the house entrance is fixed;
    /// later calls change nothing because counter must equal 2 exactly.
    /// </summary>
    private void AnimalReachedPlayPoint()
    {
        counter++;
        if (counter == 2)
        {
            if (house_inside_point != null)
            {
                house_entrance_point = house_inside_point.position + (-house_inside_point.right * 2.0f);
            }

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnFinishedPlaying.AddListener(GoToHouse);
            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnFinishedPlaying.AddListener(GoToHouse);

            moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().PlayWithOtherAnimal();
            other_shiter.GetComponentInChildren<SAIBaseGetTogether>().PlayWithOtherAnimal();

            AkSoundEngine.PostEvent("EPuzzleShiterComplete", this.gameObject);
        }
    }

    /// <summary>
    /// Each animal's OnFinishedPlaying calls this, so it can run twice. RemoveListener before
    /// AddListener keeps one GoBothInsideHouse listener per animal, and both animals are sent to
    /// house_entrance_point on each run. With no house_inside_point it does nothing and the animals
    /// stay where they played.
    /// </summary>
    private void GoToHouse()
    {
        if (house_inside_point == null)
        {
            return;
        }

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedHousePoint.RemoveListener(GoBothInsideHouse);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedHousePoint.RemoveListener(GoBothInsideHouse);
        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedHousePoint.AddListener(GoBothInsideHouse);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedHousePoint.AddListener(GoBothInsideHouse);

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToHouse(house_entrance_point);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToHouse(house_entrance_point);

        moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(false);
        moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(false);
        moving_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(false);

        other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(false);
        other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(false);
        other_shiter.GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(false);
    }

    /// <summary>
    /// Runs on each OnReachedHousePoint raised by either animal. Every run sends both animals
    /// inside and calls the controller's CompleteIsland.
    /// </summary>
    private void GoBothInsideHouse()
    {
        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedInsideHousePoint.RemoveListener(SideMissionComplete);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedInsideHousePoint.RemoveListener(SideMissionComplete);
        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedInsideHousePoint.AddListener(SideMissionComplete);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().OnReachedInsideHousePoint.AddListener(SideMissionComplete);

        moving_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToInsideHouse(house_inside_point.position);
        other_shiter.GetComponentInChildren<SAIBaseGetTogether>().GoToInsideHouse(house_inside_point.position);

        GetComponentInParent<SSideMissionTogetherController>().CompleteIsland();
    }

    /// <summary>
    /// Drops StartTogetherLogic, the blob push listener and every box listener to
    /// RefreshPathPoints. The equip listeners added by CheckIfPlayerIsOnIsland are left in place.
    /// </summary>
    private void ClearAllEvents()
    {
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.RemoveListener(StartTogetherLogic);
        Singleton.Instance.PullManager.OnBlobPushFinished.RemoveListener(RefreshPathPoints);


        boxes_on_island = my_island.GetComponentsInChildren<SBaseBox>();

        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            boxes_on_island[i].OnBoxReachEndWindBox.RemoveListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxResting.RemoveListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxStuckToOtherBox.RemoveListener(RefreshPathPoints);

            boxes_on_island[i].OnBoxRootedToOtherBox.RemoveListener(RefreshPathPoints);

            if (boxes_on_island[i] is SBridgeBoxLogic)
            {
                SBridgeBoxLogic b_bridge = boxes_on_island[i] as SBridgeBoxLogic;

                boxes_on_island[i].OnBoxReachEndWindBox.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxResting.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxStuckToOtherBox.RemoveListener(RefreshPathPoints);
                boxes_on_island[i].OnBoxRootedToOtherBox.RemoveListener(RefreshPathPoints);


                b_bridge.OnOpenBridgeFinished.RemoveListener(RefreshPathPoints);
            }
        }
    }

    /// <summary>
    /// Runs on each OnReachedInsideHousePoint. The second call plays the house particles and marks
    /// completion. On every call, an animal whose first child is within 0.502 of the inside point
    /// is destroyed, and one standing on an unwalkable A* node is force-moved toward that point.
    /// </summary>
    private void SideMissionComplete()
    {
        counter_animals_entered_house++;
        if (counter_animals_entered_house == 2)
        {
            if (house_love_particles != null)
            {
                house_love_particles.PlayParticle(true, true);
            }

            puzzle_data.is_completed = true;
        }

        float dist = 99;

        if (moving_shiter != null)
        {
            dist = Vector3.Distance(moving_shiter.GetChild(0).position, house_inside_point.position);

            // Destroy takes effect at the end of the frame, so the A* check below still reads this
            // animal during the same call.
            if (Vector3.Distance(moving_shiter.GetChild(0).position, house_inside_point.position) < .502f)
            {
                Destroy(moving_shiter.gameObject);
            }

            if (AstarPath.active != null)
            {
                NNInfo p = AstarPath.active.GetNearest(moving_shiter.position);

                if (p.node != null)
                {
                    if (p.node.Walkable == false)
                    {
                        moving_shiter.GetComponentInChildren<SAIBaseMovement>().ForceMoveShitters(house_inside_point.position);
                    }
                }
            }
        }

        if (other_shiter != null)
        {
            Transform temp = other_shiter.GetChild(0);
            dist = Vector3.Distance(temp.position, house_inside_point.position);

            if (Vector3.Distance(temp.position, house_inside_point.position) < .502f)
            {
                Destroy(other_shiter.gameObject);
            }

            if (AstarPath.active != null)
            {
                NNInfo p = AstarPath.active.GetNearest(other_shiter.position);

                if (p.node != null)
                {
                    if (p.node.Walkable == false)
                    {
                        other_shiter.GetComponentInChildren<SAIBaseMovement>().ForceMoveShitters(house_inside_point.position);
                    }
                }
            }
        }

        // From the 40th call on, both animals are removed wherever they stand.
        if (counter_animals_entered_house >= 40)
        {
            Destroy(moving_shiter.gameObject);
            Destroy(other_shiter.gameObject);
        }
    }

    /// <summary>
    /// Creates the blocker on first use through the ref argument, parented here, on the
    /// CantPlaceObjects layer and with a trigger collider. Later calls only move it.
    /// </summary>
    private void SetBlockers(ref GameObject _go, Vector3 _pos)
    {
        if (_go == null)
        {
            _go = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere, _pos, 1);
            _go.transform.SetParent(transform);
            _go.layer = LayerMask.NameToLayer("CantPlaceObjects");
            _go.GetComponent<Collider>().isTrigger = true;
        }
        else
        {
            _go.transform.position = _pos;
        }
    }

    /// <summary>
    /// Both blockers start at the origin. For each tagged bridge child, the start blocker is moved
    /// over it to probe the terrain around. Hits in a start zone set v_s and hits in a reach zone
    /// set v_e, each half a unit further out from the bridge at the hit's height. The last matching
    /// hit across all bridges wins, and with no match a blocker stays at the origin.
    /// </summary>
    private void InitializeBlockers()
    {
        SetBlockers(ref box_blocker_start, Vector3.zero);
        SetBlockers(ref box_blocker_end, Vector3.zero);

        Vector3 v_e = Vector3.zero;
        Vector3 v_s = Vector3.zero;

        for (int j = 0; j < bridge_objects.Count; j++)
        {
            box_blocker_start.transform.position = bridge_objects[j].transform.position + Vector3.up * 1.05f;

            STPathPointReturnValue zone_final = LookForTerrainAroundBox(box_blocker_start.transform);

            if (zone_final.direction != STPathPointReturnValue.TRANSFORM_DIR.NONE)
            {
                if (zone_final.my_bool == true)
                {
                    for (int k = 0; k < start_zone_colliders.Count; k++)
                    {
                        for (int i = 0; i < zone_final.ray_hit.Count; i++)
                        {
                            Bounds b = start_zone_colliders[k].bounds;

                            if (b.Contains(zone_final.ray_hit[i].point))
                            {
                                // Example: a bridge at the origin has its center at (0,1.05,0). A
                                // hit at (0,0.5,1) gives the direction of about (0,-0.48,0.88), so
                                // the point is (0,0.26,1.44) before its y is reset to 0.5.
                                Vector3 start = zone_final.ray_hit[i].point + (zone_final.ray_hit[i].point - (bridge_objects[j].transform.position + Vector3.up * 1.05f)).normalized * .5f;
                                start.y = zone_final.ray_hit[i].point.y;
                                v_s = start;
                            }
                        }
                    }

                    for (int k = 0; k < reach_zone_colliders.Count; k++)
                    {
                        for (int i = 0; i < zone_final.ray_hit.Count; i++)
                        {
                            Bounds b = reach_zone_colliders[k].bounds;

                            if (b.Contains(zone_final.ray_hit[i].point))
                            {
                                Vector3 end = zone_final.ray_hit[i].point + (zone_final.ray_hit[i].point - (bridge_objects[j].transform.position + Vector3.up * 1.05f)).normalized * .5f;

                                end.y = zone_final.ray_hit[i].point.y;
                                v_e = end;
                            }
                        }
                    }
                }
            }
        }

        box_blocker_start.transform.position = v_s;
        box_blocker_end.transform.position = v_e;
    }

    /// <summary>
    /// Play mode only: red spheres mark the ranked points and blue lines run through each candidate
    /// route. The lines come from Debug.DrawLine and appear in the Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (debug == false)
        {
            return;
        }

        if (Application.isPlaying == true)
        {
            if (path_point_order != null)
            {
                Gizmos.color = Color.red;

                for (int i = 0; i < path_point_order.Length; i++)
                {
                    if (path_point_order[i] != null)
                    {
                        Gizmos.DrawSphere(path_point_order[i].GetPathPos(), .2f);
                    }
                }
            }

            

            if (list_possible_paths.Count < 0)
            {
                return;
            }

            for (int i = 0; i < list_possible_paths.Count; i++)
            {
                for (int j = 0; j < list_possible_paths[i].Count; j++)
                {
                    if (j + 1 < list_possible_paths[i].Count)
                        Debug.DrawLine(list_possible_paths[i][j].GetPathPos(), list_possible_paths[i][j + 1].GetPathPos(), Color.blue);
                }
            }
        }
    }

    #region DataSave
    public void SaveElement()
    {
        // PrepareToSave receives this object's transform.
        DataToSave.PrepareToSave(transform);
    }

    /// <summary>
    /// Keeps the current puzzle_data when the save manager returns nothing for this SGUID. A
    /// completed final path removes both animals. Any completed path drops its listeners, and
    /// is_completed also makes RefreshPathPoints return.
    /// </summary>
    public void LoadElement()
    {
        puzzle_data = (SSideMissionTogetherData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? puzzle_data;

        if (puzzle_data.is_completed)
        {
            if (is_final_path)
            {
                if (moving_shiter != null)
                {
                    Destroy(moving_shiter.gameObject);
                }

                if (other_shiter != null)
                {
                    Destroy(other_shiter.gameObject);
                }
            }
            ClearAllEvents();
        }
    }

    /// <summary>
    /// Always reports true; assignments are ignored.
    /// </summary>
    public bool CanBeModified
    {
        get
        {
            return true;
        }

        set
        {

        }
    }
    #endregion DataSave
}
