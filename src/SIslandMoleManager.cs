/*
 * Moves one mole between the SMoleHole children of an island, so that it shows at one hole at a
 * time. Start collects the holes, loads SMoleData, creates the underground particle object and
 * subscribes to island, push/attract, equip and song events. When boxes block the current hole or
 * the mole song is played, a destination hole is chosen and a route is requested from the A*
 * graph. Both ends in one area need a single ABPath; otherwise a chain of segments hops between
 * graph areas. RutineMoveMole then carries the particles along list_points_path before the mole
 * appears at the new hole, and MoleIsMoving blocks new moves while it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using System;

public class SIslandMoleManager : MonoBehaviour
{
    /// <summary>
    /// Filled by RefreshListMolesHoles; holes are picked and compared by their index in this list.
    /// </summary>
    private List<SMoleHole> list_mole_holes = new List<SMoleHole>();

    /// <summary>
    /// Set while RutineMoveMole runs; ChooseNextHoleToMove returns at once while it is true, so a
    /// new move never starts mid-travel.
    /// </summary>
    private bool mole_is_moving;

    /// <summary>
    /// During travel this already points at the destination, because ChooseNextHoleToMove reassigns
    /// it before the path is requested.
    /// </summary>
    private SMoleHole actual_mole_hole;

    /// <summary>
    /// Start point of path queries: the position of the hole being left, captured before
    /// actual_mole_hole is replaced.
    /// </summary>
    private Vector3 position_mole;

    /// <summary>
    /// Particle object that travels along the path; it stays inactive until the first move.
    /// </summary>
    private GameObject mole_go_inside_terrain;

    private SMoleData mole_data;

    /// <summary>
    /// Set when no other hole can take the mole; IsUniqueValid then reports true for the current
    /// hole. Cleared as soon as a destination index is found.
    /// </summary>
    private bool actual_mole_cant_move_to_other;

    /// <summary>
    /// Waypoints followed by RutineMoveMole.
    /// </summary>
    private List<Vector3> list_points_path = new List<Vector3>();

    private List<GameObject> list_go_debug = new List<GameObject>();

    /// <summary>
    /// Read in pairs (segment start, segment end) by CreatePathSegment, which removes two entries
    /// per segment.
    /// </summary>
    private List<NNInfo> list_nodes_final_path = new List<NNInfo>();

    /// <summary>
    /// Ends the area-hopping loop in CreateComplexPath.
    /// </summary>
    private bool target_reached;

    public bool MoleIsMoving
    {
        get
        {
            return mole_is_moving;
        }
        set
        {
            mole_is_moving = value;
        }
    }

    public SMoleHole ActualMoleHole
    {
        get
        {
            return actual_mole_hole;
        }
    }

    public bool ActualMoleCantMoveToOther
    {
        get
        {
            return actual_mole_cant_move_to_other;
        }
    }

    private static SSong mole_out_song;

    /// <summary>
    /// Loaded once from Resources and cached for all instances; song handlers compare against its
    /// name_song.
    /// </summary>
    private static SSong MoleOutSong
    {
        get
        {
            if (mole_out_song == null)
            {
                SSong[] songs = Resources.LoadAll<SSong>("Songs");

                mole_out_song = Resources.Load<SSong>("Songs/MoleSong");
            }
            return mole_out_song;
        }
    }

    /// <summary>
    /// True from a played mole song until it is missed or the guitar stops, so a repeated
    /// SongPlayed is ignored.
    /// </summary>
    private bool is_playing_mole_song;
    public bool IsPlayingMoleSong
    {
        get
        {
            return is_playing_mole_song;
        }
    }

    /// <summary>
    /// Kept so the running movement can be stopped before a new one starts or by ForceStopMoving.
    /// </summary>
    [SerializeField]
    private IEnumerator rutine_mole_movement;

    private IEnumerator rutine_wait_to_move_next;

    /// <summary>
    /// Holes are registered before any listener can search them, and mole_data must be loaded
    /// before its particle prefab is instantiated. Push and unequip check immediately, while
    /// attract and equip go through the delayed check.
    /// </summary>
    private void Start()
    {
        RefreshListMolesHoles();

        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(PlayerChangeIsland);

        mole_data = (SMoleData)Resources.Load("MoleData/MoleData");

        mole_go_inside_terrain = Instantiate(mole_data.prefab_particles_ground);
        mole_go_inside_terrain.transform.SetParent(transform);
        mole_go_inside_terrain.SetActive(false);

        Singleton.Instance.PullManager.OnPush.AddListener(CheckNewBoxPlaced);
        Singleton.Instance.PullManager.OnAttract.AddListener(CheckAfterDelay);
        Singleton.Instance.CharacterManager.EquipManager.OnObjectUnEquipped.AddListener(CheckNewBoxPlaced);
        Singleton.Instance.CharacterManager.EquipManager.OnObjectEquipped.AddListener(CheckAfterDelay);

        Singleton.Instance.SongsManager.OnSongPlayed.AddListener(SongPlayed);
        Singleton.Instance.SongsManager.OnSongMissed.AddListener(SongMissed);
        Singleton.Instance.GuitarManager.OnStopPlay.AddListener(StopPlayGuitar);
    }

    public void Update()
    {
    }

    /// <summary>
    /// Does nothing unless the mole song was active; otherwise clears the flag and stops the
    /// current hole's song animation.
    /// </summary>
    private void StopPlayGuitar()
    {
        if (is_playing_mole_song)
        {
            is_playing_mole_song = false;
            if (ActualMoleHole != null && ActualMoleHole.IsPlayingAnimSong)
            {
                ActualMoleHole.StopAnimSong();
            }
        }
    }

    private void SongPlayed(SSong _song)
    {
        if (!is_playing_mole_song && _song.name_song.Equals(MoleOutSong.name_song))
        {
            is_playing_mole_song = true;
            CheckMoleHoleCloserGuitarSong();
        }
    }

    private void SongMissed(SSong _song)
    {
        if (is_playing_mole_song && _song.name_song.Equals(MoleOutSong.name_song))
        {
            is_playing_mole_song = false;
            if (ActualMoleHole != null && ActualMoleHole.IsPlayingAnimSong)
            {
                ActualMoleHole.StopAnimSong();
            }
        }
    }

    /// <summary>
    /// Picks the hole nearest the player, ignoring height; 5000 is the starting best distance, so
    /// holes farther than that are never chosen. If the mole is already out at that hole, only the
    /// animation plays; in every other case a move there is attempted.
    /// </summary>
    private void CheckMoleHoleCloserGuitarSong()
    {
        SMoleHole closer_mole = null;
        float closer_distance = 5000;
        float distance;
        for (int i = 0; i < list_mole_holes.Count; i++)
        {
            distance = TGScriptUtils.DistanceIgnoringYValue(list_mole_holes[i].transform.position, Singleton.Instance.CharacterController.transform.position);
            if (distance < closer_distance)
            {
                closer_distance = distance;
                closer_mole = list_mole_holes[i];
            }
        }

        if (closer_mole != null)
        {
            if (ActualMoleHole != null)
            {
                if (ActualMoleHole == closer_mole)
                {
                    if (ActualMoleHole.MoleIsOut)
                    {
                        ActualMoleHole.PlayAnimSong();
                    }
                    else {
                        TryToMoveMoleToCloserGuitarAnim(closer_mole);
                    }
                }
                else {
                    TryToMoveMoleToCloserGuitarAnim(closer_mole);
                }
            }
            else {
                TryToMoveMoleToCloserGuitarAnim(closer_mole);
            }
        }
    }

    /// <summary>
    /// The animation plays only if MoveMoleToSpecificHole accepted the hole.
    /// </summary>
    private void TryToMoveMoleToCloserGuitarAnim(SMoleHole _closer_mole)
    {
        bool can_move_here = MoveMoleToSpecificHole(_closer_mole);

        if (can_move_here)
        {
            _closer_mole.PlayAnimSong();
        }
    }

    /// <summary>
    /// Skipped while the player is off this island. Invoke finds CheckNewBoxTaken by its string
    /// name, so renaming that method breaks this call without a compile error.
    /// </summary>
    private void CheckAfterDelay()
    {
        if (!player_is_in_island)
        {
            return;
        }

        Invoke("CheckNewBoxTaken", 0.1f);
    }

    /// <summary>
    /// If the current hole has been freed and no other hole is valid, the mole shows again; if it
    /// is still blocked and another hole is valid, the mole moves elsewhere.
    /// </summary>
    private void CheckNewBoxTaken()
    {
        if (ActualMoleHole != null)
        {
            if (!ActualMoleHole.IsBlockedByBox)
            {
                if (IsUniqueValid(ActualMoleHole))
                {
                    ActualMoleHole.ShowMole(false);
                }
            }
            else {
                if (!IsUniqueValid(ActualMoleHole))
                {
                    ChooseNextHoleToMove();
                }
            }
        }
    }

    /// <summary>
    /// A box now covers the current hole: the mole hides in place when it has nowhere else to go;
    /// otherwise it moves to a random valid hole.
    /// </summary>
    public void CheckNewBoxPlaced()
    {
        if (!player_is_in_island)
        {
            return;
        }

        if (ActualMoleHole != null && ActualMoleHole.IsBlockedByBox)
        {
            if (IsUniqueValid(ActualMoleHole))
            {
                ActualMoleHole.HideMole(false);
            }
            else {
                ChooseNextHoleToMove();
            }
        }
    }

    /// <summary>
    /// Set on island change; the box handlers do nothing while it is false.
    /// </summary>
    private bool player_is_in_island;

    public void PlayerChangeIsland()
    {
        // The current island is compared with the IslandGenerator found above this component.
        if (Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<IslandGenerator>().transform)
        {
            PlayerEntersIsland();
        }
        else {
            PlayerExitsIsland();
        }
    }

    /// <summary>
    /// Any travel is stopped first, so the mole appears at its assigned hole or, with none
    /// assigned, at the first valid one.
    /// </summary>
    private void PlayerEntersIsland()
    {
        player_is_in_island = true;
        ForceStopMoving();

        if (actual_mole_hole != null)
        {
            actual_mole_hole.ShowMole(false);
        }
        else {
            if (list_mole_holes.Count > 0)
            {
                ShowFirstValidMole();
            }
        }
    }

    /// <summary>
    /// Takes the first active, unblocked hole in list order; box blocking is not checked here.
    /// </summary>
    private void ShowFirstValidMole()
    {
        for (int i = 0; i < list_mole_holes.Count; i++)
		{
            if (list_mole_holes[i].gameObject.activeSelf && list_mole_holes[i].IsUnblocked)
            {
                actual_mole_hole = list_mole_holes[i];
                actual_mole_hole.ShowMole(false);
                return;
            }
		}
    }

    /// <summary>
    /// actual_mole_hole is kept, so coming back shows the mole at the same hole.
    /// </summary>
    private void PlayerExitsIsland()
    {
        player_is_in_island = false;

        if (actual_mole_hole != null)
        {
            actual_mole_hole.HideMole(false);
        }
    }

    public void RefreshListMolesHoles()
    {
        // The list is not cleared first, and the true argument also includes inactive children;
        // each call appends all children again.
        list_mole_holes.AddRange(GetComponentsInChildren<SMoleHole>(true));
        for (int i = 0; i < list_mole_holes.Count; i++)
        {
            list_mole_holes[i].IslandMoleManagerLinked = this;
        }
    }

    /// <summary>
    /// True when the mole cannot go elsewhere: the current hole is pinned, this hole is
    /// song-blocked, or no other hole is both unblocked and free of boxes. Example: current A, B
    /// has a box, C is not unblocked, so the result is true.
    /// </summary>
    public bool IsUniqueValid(SMoleHole _mole)
    {
        if (actual_mole_cant_move_to_other && (_mole == ActualMoleHole))
        {
            return true;
        }
        if (_mole.IsBlocedkBySong)
        {
            return true;
        }

        for (int i = 0; i < list_mole_holes.Count; i++)
        {
            if (list_mole_holes[i].IsUnblocked && (list_mole_holes[i] != _mole) && (!list_mole_holes[i].IsBlockedByBox))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true for any box-free unblocked hole, even though ChooseNextHoleToMove may still
    /// return early while moving or without an active A* graph.
    /// </summary>
    public bool MoveMoleToSpecificHole(SMoleHole _mole_move_to)
    {
        if (!_mole_move_to.IsBlockedByBox && _mole_move_to.IsUnblocked)
        {
            ChooseNextHoleToMove(_mole_move_to);
            return true;
        }
        return false;
    }

    public void MoveToRandomHole()
    {
        ChooseNextHoleToMove();
    }

    private void ChooseNextHoleToMove(SMoleHole _specific_mole = null)
    {
        if (MoleIsMoving)
        {
            return;
        }

        // Casting to bool uses Unity's object existence check on the AstarPath component.
        if (((bool)AstarPath.active) == false)
        {
            Debug.Log("As path is not active");
            return;
        }

        int index_new_mole;
        if (_specific_mole != null)
        {
            // A hole outside the list gives -1 and takes the no-valid-hole branch below.
            index_new_mole = list_mole_holes.IndexOf(_specific_mole);
        }
        else {
            index_new_mole = SelectRandomValidMoleHole();
        }

        // With no destination, the mole hides at its hole and is pinned there through
        // actual_mole_cant_move_to_other.
        if (index_new_mole == -1)
        {
            // No more valid moles
            if (actual_mole_hole != null)
            {
                ActualMoleHole.HideMole(false);

                actual_mole_cant_move_to_other = true;
            }
            Debug.LogError("There are no more valid moles is island");
            return;
        }

        actual_mole_cant_move_to_other = false;

        // Hide at the old hole and record its position as the path start before actual_mole_hole
        // is reassigned.
        if (actual_mole_hole != null)
        {
            actual_mole_hole.HideMole(false);
        }

        if (actual_mole_hole != null)
        {
            position_mole = actual_mole_hole.transform.position;
        }
        // First placement: with no previous hole, the mole appears directly and no path is built.
        if (actual_mole_hole == null)
        {
            actual_mole_hole = list_mole_holes[index_new_mole];
            actual_mole_hole.ShowMole(false);
            position_mole = actual_mole_hole.transform.position;
        }
        else {
            // The destination must be assigned before path building, because the path code reads
            // actual_mole_hole as the target.
            actual_mole_hole = list_mole_holes[index_new_mole];

            MoveMoleTroughtPath();
        }
    }

    /// <summary>
    /// Returns a random index among unblocked, box-free holes other than the current one, or -1.
    /// Example: current index 1, valid 0, 1 and 3, so the candidates are [0, 3]; Random.Range(0, 2)
    /// excludes 2, so 0 or 3 comes back.
    /// </summary>
    private int SelectRandomValidMoleHole()
    {
        List<int> valid_indexs = new List<int>();

        int actual_index = -1;
        if (actual_mole_hole != null)
        {
            actual_index = list_mole_holes.IndexOf(actual_mole_hole);
        }

        for (int i = 0; i < list_mole_holes.Count; i++)
        {
            if (list_mole_holes[i].IsUnblocked && !list_mole_holes[i].IsBlockedByBox)
            {
                if (actual_index != -1)
                {
                    if (actual_index != i)
                    {
                        valid_indexs.Add(i);
                    }
                }
                else {
                    valid_indexs.Add(i);
                }
            }
        }

        if (valid_indexs.Count <= 0)
        {
            return -1;
        }

        return valid_indexs[UnityEngine.Random.Range(0, valid_indexs.Count)];
    }

    private void MoveMoleTroughtPath()
    {
        // Old debug spheres are destroyed before the new route is requested.
        for (int i = list_go_debug.Count - 1; i >= 0; i--)
        {
            Destroy(list_go_debug[i]);
        }
        list_go_debug.Clear();

        CreatePathToNewHole();
    }

    /// <summary>
    /// Unlocks the hole, then forces the mole there, bypassing path finding.
    /// </summary>
    public void ShowCheckpointMole(SMoleHole _mole)
    {
        _mole.IsUnblocked = true;

        ForceSetMoleAsActual(_mole);
    }

    /// <summary>
    /// Hides the old hole, halts any travel mid-path and shows the mole at once with
    /// ShowMole(true); the other calls here pass false.
    /// </summary>
    public void ForceSetMoleAsActual(SMoleHole _mole)
    {
        if (ActualMoleHole != null)
        {
            actual_mole_hole.HideMole(false);
        }
        if (MoleIsMoving)
        {
            ForceStopMoving();
        }

        actual_mole_hole = _mole;
        actual_mole_hole.ShowMole(true);
    }

    private void ForceStopMoving()
    {
        if (rutine_mole_movement != null)
        {
            StopCoroutine(rutine_mole_movement);
        }
        mole_is_moving = false;
        // Stop(true) also stops child particle systems; the object itself stays active.
        mole_go_inside_terrain.GetComponent<ParticleSystem>().Stop(true);
    }

    private NNInfo from_pos_node;
    private NNInfo target_node;

    /// <summary>
    /// Nearest nodes sharing a graph area means one direct path is possible; a missing start node
    /// or differing areas fall back to the area-hopping route.
    /// </summary>
    private void CreatePathToNewHole()
    {
        if (AstarPath.active == null)
        {
            return;
        }

        NNInfo from_node = AstarPath.active.GetNearest(position_mole);
        NNInfo to_node = AstarPath.active.GetNearest(actual_mole_hole.transform.position);
        AstarPath.active.enabled = true;

        if (from_node.node != null)
        {
            if (from_node.node.Area == to_node.node.Area)
            {
                CreateSimplePath();
            }
            else {
                CreateComplexPath();
            }
        }
        else {
            CreateComplexPath();
        }
    }

    /// <summary>
    /// The request is asynchronous; OnSimplePathComplete receives the result.
    /// </summary>
    private void CreateSimplePath()
    {
        ABPath newPath = ABPath.Construct(position_mole, actual_mole_hole.transform.position, OnSimplePathComplete);
        AstarPath.StartPath(newPath, false);
    }

    /// <summary>
    /// Builds the route backward: the search starts at the destination hole and walks area by area
    /// toward position_mole, collecting node pairs. Walkable nodes are searched without a distance
    /// limit. The loop stops at 20 cycles even if the target area was never reached.
    /// </summary>
    private void CreateComplexPath()
    {
        list_points_path.Clear();
        list_nodes_final_path.Clear();
        list_areas_visited.Clear();

        NNConstraint constraint = NNConstraint.Default;
        constraint.constrainDistance = false;
        constraint.walkable = true;

        from_pos_node = AstarPath.active.GetNearest(actual_mole_hole.transform.position, constraint);
        target_node = AstarPath.active.GetNearest(position_mole, constraint);

        // With no walkable node near either end, the mole is placed at the destination directly.
        if (from_pos_node.node == null || target_node.node == null)
        {
            ForceSetMoleAsActual(actual_mole_hole);
            return;
        }

        target_reached = false;

        int max_cycles = 20;
        int cycle = 0;
        while ((!target_reached) && (cycle < max_cycles))
        {
            LinkNodeToCloserSameArea(from_pos_node);
            if (!target_reached)
            {
                FindNextPointInOtherArea(list_nodes_final_path[list_nodes_final_path.Count - 1]);
            }
            cycle++;
        }
        if (cycle >= max_cycles) { Debug.LogError("MAX ITERATIONS REACHED"); }

        CreatePathSegment();
    }

    /// <summary>
    /// Adds a pair: the entry node and the node of the same area nearest the old position. Reaching
    /// the target's area marks the route complete, and that pair ends it.
    /// </summary>
    private void LinkNodeToCloserSameArea(NNInfo _node_from)
    {
        if (_node_from.node != null && target_node.node != null)
        {
            if (_node_from.node.Area == target_node.node.Area)
            {
                target_reached = true;
            }

            NNConstraint constraint = NNConstraint.None;
            constraint.constrainArea = true;
            constraint.constrainWalkability = true;
            constraint.walkable = true;
            constraint.area = (int)_node_from.node.Area;
            NNInfo nearest = AstarPath.active.GetNearest(position_mole, constraint);

            list_nodes_final_path.Add(_node_from);
            list_nodes_final_path.Add(nearest);
        }
    }

    /// <summary>
    /// Areas already jumped into, so the hopping never returns to one; cleared for each complex
    /// route.
    /// </summary>
    private List<uint> list_areas_visited = new List<uint>();

    /// <summary>
    /// Probes area ids 0 to 24 for the node nearest the end of the last pair, skipping visited
    /// areas. The closest node in a different area becomes the next from_pos_node.
    /// </summary>
    private void FindNextPointInOtherArea(NNInfo _node_from)
    {
        List<NNInfo> list_nodes_next = new List<NNInfo>();

        NNConstraint constraint = NNConstraint.None;
        constraint.constrainArea = true;
        constraint.constrainWalkability = true;
        constraint.walkable = true;

        for (uint i = 0; i < 25; i++)
        {
            if (!list_areas_visited.Contains(i))
            {
                constraint.area = (int)i;

                NNInfo nearest = AstarPath.active.GetNearest(_node_from.clampedPosition, constraint);
                if (nearest.node != null)
                {
                    list_nodes_next.Add(nearest);
                }
            }
        }

        float closer_distance = 5000;
        NNInfo node_info_closer = new NNInfo();
        for (int i = 0; i < list_nodes_next.Count; i++)
        {
            NNInfo node_next = list_nodes_next[i];
            if (node_next.node != null)
            {
                if (_node_from.node == null)
                {
                    Debug.Log("Node from == null");
                }
                if (_node_from.node.Area != list_nodes_next[i].node.Area)
                {
                    float distance = Vector3.Distance(_node_from.clampedPosition, list_nodes_next[i].clampedPosition);
                    if (distance < closer_distance)
                    {
                        node_info_closer = list_nodes_next[i];
                        closer_distance = distance;
                    }
                }
            }
        }

        // No other area was found: the loop ends and the pairs gathered so far form the route.
        if (node_info_closer.node == null)
        {
            target_reached = true;
            return;
        }

        from_pos_node = node_info_closer;

        list_areas_visited.Add(node_info_closer.node.Area);
    }

    /// <summary>
    /// Create path to points has been founded
    /// </summary>
    private void CreatePathSegment()
    {
        // Requests one segment from the first two entries; SegmentPathCreated chains the next
        // request, so segments are appended in order.
        NNInfo node_from = list_nodes_final_path[0];

        ABPath newPath = ABPath.Construct(node_from.clampedPosition, list_nodes_final_path[1].clampedPosition, SegmentPathCreated);
        AstarPath.StartPath(newPath, false);
    }

    /// <summary>
    /// Appends the segment's points, drops the pair and requests the next pair until none remain.
    /// </summary>
    private void SegmentPathCreated(Path p)
    {
        for (int v = 0; v < p.vectorPath.Count; v++)
        {
            list_points_path.Add(p.vectorPath[v]);
        }

        list_nodes_final_path.RemoveAt(0);
        list_nodes_final_path.RemoveAt(0);

        if (list_nodes_final_path.Count > 0)
        {
            CreatePathSegment();
        }
        else {
            // StartCoroutine runs RutineMoveMole up to its first yield, so the start position
            // comes from the uncut list; CutFinalPath then thins the list before the 0.2 s wait
            // ends.
            ReOrderPathFromComplex();
            StartMovingMole();
            CutFinalPath();
        }
    }

    /// <summary>
    /// The route was collected from destination back to the old hole, so it is reversed to start
    /// near the old hole.
    /// </summary>
    private void ReOrderPathFromComplex()
    {
        List<Vector3> list = new List<Vector3>();
        for (int i = list_points_path.Count - 1; i >= 0; i--)
        {
            list.Add(list_points_path[i]);
        }

        list_points_path = list;
    }

    /// <summary>
    /// The result replaces any earlier points; the list is cut before movement starts.
    /// </summary>
    private void OnSimplePathComplete(Path p)
    {
        list_points_path.Clear();
        for (int i = 0; i < p.vectorPath.Count; i++)
        {
            list_points_path.Add(p.vectorPath[i]);
        }

        CutFinalPath();

        StartMovingMole();
    }

    /// <summary>
    /// Removes even indices and keeps odd ones, going backward so indices stay valid. Example:
    /// p0..p4 becomes p1, p3. A one-point list becomes empty, and then StartMovingMole does
    /// nothing.
    /// </summary>
    private void CutFinalPath()
    {
        for (int i = list_points_path.Count - 1; i >= 0; i--)
        {
            if (i % 2 == 0)
            {
                list_points_path.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// With no points, no movement or sound starts and the mole is not shown.
    /// </summary>
    private void StartMovingMole()
    {
        if (list_points_path.Count > 0)
        {
            if (rutine_mole_movement != null)
            {
                StopCoroutine(rutine_mole_movement);
            }
            Debug.Log("Start movement");
            AkSoundEngine.PostEvent("EMoleDigging", gameObject);
            rutine_mole_movement = RutineMoveMole();
            StartCoroutine(rutine_mole_movement);
        }
    }

    private int index_target_in_path;

    /// <summary>
    /// Places the particles at the first point, waits 0.2 s, then picks a speed between
    /// min_speed_mole and max_speed_mole. Each frame the step is deltaTime·speed plus
    /// |sin(time)|·0.1, e.g. 0.02·10 + 0.05 = 0.25. Within margin_to_checkpoints the next point
    /// becomes the target.
    /// </summary>
    private IEnumerator RutineMoveMole()
    {
        mole_go_inside_terrain.transform.position = list_points_path[0];
        index_target_in_path = 1;

        MoleIsMoving = true;

        yield return new WaitForSeconds(0.2f);
        // Clamped because the list may have shrunk during the wait; a one-point list gives index
        // 0.
        index_target_in_path = Math.Min(index_target_in_path, list_points_path.Count - 1);
        mole_go_inside_terrain.SetActive(true);
        mole_go_inside_terrain.GetComponent<ParticleSystem>().Play(true);

        float speed_mole = UnityEngine.Random.Range(mole_data.min_speed_mole, mole_data.max_speed_mole);
        
        float sine_variation = 0;
        while (true)
        {
            sine_variation = System.Math.Abs(((float)System.Math.Sin(Time.timeSinceLevelLoad)) * 0.1f);

            mole_go_inside_terrain.transform.position = Vector3.MoveTowards(mole_go_inside_terrain.transform.position, list_points_path[index_target_in_path], Time.deltaTime * speed_mole + sine_variation);

            if (Vector3.Distance(mole_go_inside_terrain.transform.position, list_points_path[index_target_in_path]) < mole_data.margin_to_checkpoints)
            {
                if (index_target_in_path + 1 <= list_points_path.Count - 1)
                {
                    index_target_in_path++;

                    Vector3 actual = mole_go_inside_terrain.transform.position;
                    // A height jump above 0.5 is not travelled: the particles snap to that point
                    // and aim at the following one, or finish if it was the last.
                    if (Math.Abs(actual.y - list_points_path[index_target_in_path].y) > 0.5f)
                    {
                        mole_go_inside_terrain.transform.position = list_points_path[index_target_in_path];

                        if (index_target_in_path + 1 <= list_points_path.Count - 1)
                        {
                            index_target_in_path++;
                        }
                        else {
                            MovementMoleFinished();
                            break;
                        }
                    }
                }
                else {
                    MovementMoleFinished();
                    break;
                }
            }

            yield return null;
        }
    }

    private void MovementMoleFinished()
    {
        Debug.Log("Movement mole finished");
        // Stops the digging sound with a 500 ms fade, then shows the mole at its destination.
        AkSoundEngine.ExecuteActionOnEvent("EMoleDigging", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        MoleIsMoving = false;

        rutine_mole_movement = null;

        actual_mole_hole.ShowMole(false);
        mole_go_inside_terrain.GetComponent<ParticleSystem>().Stop(true);
    }

    /// <summary>
    /// Waits one frame and then a random time from mole_data before choosing a random hole.
    /// </summary>
    private IEnumerator RutineWaitMoveNext()
    {
        yield return null;
        yield return new WaitForSeconds(UnityEngine.Random.Range(mole_data.minimum_time_wait, mole_data.maximum_time_wait));

        ChooseNextHoleToMove();

        rutine_wait_to_move_next = null;
    }

    /// <summary>
    /// Replaces the previous spheres with one per waypoint.
    /// </summary>
    private void DebugPath()
    {
        for (int i = list_go_debug.Count - 1; i >= 0; i--)
        {
            Destroy(list_go_debug[i]);
        }
        list_go_debug.Clear();

        for (int i = 0; i < list_points_path.Count; i++)
        {
            list_go_debug.Add(TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere, list_points_path[i], 0.2f, true, true));
        }
    }
}
