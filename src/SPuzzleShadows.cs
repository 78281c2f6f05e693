/*
 * Runs a shadow-matching puzzle. Solution boxes are turned into shadow-only casters, and the
 * player must push movable boxes onto the solution box positions. Start builds the solution data,
 * the pools and a grid of clamped positions. CheckPuzzleIsResolved is then called from a 0.25
 * second timer and 0.1 seconds after each placement, but it only does work while the player is
 * inside the trigger. Each check marks placed boxes as well placed or not, redraws the merged
 * shadow outlines of the well-placed ones, and completes the puzzle once their count matches the
 * solution boxes. Completion is kept in puzzle_data and replayed without cutscene by LoadElement;
 * SBoxWellPlaced and SBoxesGroup hold per-check box data and proximity groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SPuzzleShadows : MonoBehaviour, SICustomClampedPositions, SISaveElement {
    #region VARIABLES
    private bool can_be_modified = true;
    public bool CanBeModified {
        get { return can_be_modified; }
        set { can_be_modified = value; }
    }
    /// <summary>
    /// The same light is handed to every SBoxPuzzleShadows this component initializes, solution and
    /// movable boxes alike.
    /// </summary>
    [SerializeField] private Transform light_puzzle = null;
    [SerializeField] private Transform parent_boxes_to_place = null;
    public Transform ParentBoxesToPlace {
        get { return parent_boxes_to_place; }
    }
    [SerializeField] private Transform parent_boxes_solution = null;
    /// <summary>
    /// Solution boxes found under parent_boxes_solution in Start; their world positions are the
    /// targets a placed box centre must come within 0.2 of.
    /// </summary>
    private List<SBoxPuzzleShadows> list_box_puzzle = new List<SBoxPuzzleShadows>();
    /// <summary>
    /// Shadow points of all solution boxes, gathered once by CreatePuzzleSolutions;
    /// CheckPuzzleIsResolved consumes a copy, so this list stays intact between checks.
    /// </summary>
    private List<Vector3> list_pos_solution_plane_shadows = new List<Vector3>();
    /// <summary>
    /// Distance under which a placed box's shadow point is paired with a solution shadow point;
    /// each solution point can be paired once per check.
    /// </summary>
    [SerializeField] private float margin_correct = 0.15f;

    [SerializeField] private Transform initial_pos_transform = null;

    private SBasicTrigger trigger_puzzle = null;
    [SerializeField] private Transform platform = null;

    public UnityEvent OnPuzzleComplete = new UnityEvent();
    /// <summary>
    /// Names the audio state of the next puzzle: index 2 sets "PUZZLE_3".
    /// </summary>
    private int index_puzzle_order = 0;
    public int IndexPuzzleOrder { get { return index_puzzle_order; } set { index_puzzle_order = value; } }
    private bool is_last_puzzle = false;
    public bool IsLastPuzzle { get { return is_last_puzzle; } set { is_last_puzzle = value; } }

    private MeshRenderer mesh_renderer_platform = null;
    private bool player_inside_puzzle = false;

    private PoolManager<SSimplePooleableParticle> pool_particles_correct = new PoolManager<SSimplePooleableParticle>(); 
    public PoolManager<SSimplePooleableParticle> PoolParticlesCorrect { get { return pool_particles_correct; } }
    private PoolManager<SSimplePooleableParticle> pool_particles_box_correct = new PoolManager<SSimplePooleableParticle>();
    public PoolManager<SSimplePooleableParticle> PoolParticlesBoxCorrect { get { return pool_particles_box_correct; } }
    [SerializeField] private GameObject particle_correct_prefab = null;
    [SerializeField] private GameObject particle_correct_box_prefab = null;
    private GameObject parent_particles = null;

    private Bounds grid_bounds;

    [SerializeField] private LineRenderer prefab_line_renderer = null;
    /// <summary>
    /// Completion flag that is saved; LoadElement replaces the whole object when saved data exists
    /// for this object's SGUID.
    /// </summary>
    private SBasicObjectData puzzle_data = new SBasicObjectData();
    public SBaseSaveData DataToSave { get { return puzzle_data; } }
    public bool IsCompleted { get { return puzzle_data.is_completed_data; } }

    private SCavesLogic cave_logic = null;

    [SerializeField] private SCavePuzzleAssest cave_assets_own = null;
    /// <summary>
    /// Set as initial in Start and unlocked when this puzzle completes.
    /// </summary>
    [SerializeField] private SCavePuzzleAssest cave_assets_next_puzzle = null;

    private STimer timer_shadows_lines = null;

    #region DEBUG
    private PoolManager<BasicPooleableObject> pool_line_renderer = new PoolManager<BasicPooleableObject>();
    private List<GameObject> list_debug_pos = new List<GameObject>();
    /// <summary>
    /// Scratch list reused for each placed box during a check; SBoxWellPlaced copies it, so
    /// clearing it for the next box leaves stored entries unchanged.
    /// </summary>
    private List<Vector3> list_pos_shadows_boxes_placed = new List<Vector3>();
    private List<GameObject> list_debug_solutions = new List<GameObject>();
    /// <summary>
    /// Rebuilt on every check and feeds both the polygon outlines and box grouping.
    /// </summary>
    private List<SBoxWellPlaced> list_boxes_well_placed = new List<SBoxWellPlaced>();

    private List<Polygons.SPolygon> list_polygons = new List<Polygons.SPolygon>();
    private List<Polygons.SPolygon> list_merged_polygons = new List<Polygons.SPolygon>();
    private List<Vector3> list_positions_all_boxes_points = new List<Vector3>();
    private List<GameObject> list_debug_points = new List<GameObject>();
    /// <summary>
    /// World height at which merged outline edges are drawn, taken from the first vertex of the
    /// first well-placed box.
    /// </summary>
    private float pos_y_plane = 0;

    /// <summary>
    /// Maximum centre distance for two well-placed boxes to join one group; because groups grow by
    /// chaining, the grouping is transitive.
    /// </summary>
    [SerializeField] private float margin_divide_boxes = 1.1f;
    private List<SBoxesGroup> list_group_boxes = new List<SBoxesGroup>();
    #endregion
    #endregion


    #region START
    // Use this for initialization
    void Start () {
        // Created before the pools are filled, since ParticlesPoolCreation parents every pooled
        // instance under it.
        parent_particles = new GameObject();
        parent_particles.transform.SetParent(transform);
        parent_particles.name = "ParentParticlesPooled";
        ParticlesPoolCreation();
        // Solution boxes are initialized here, before CreatePuzzleSolutions reads their shadow
        // points.
        list_box_puzzle.AddRange(parent_boxes_solution.GetComponentsInChildren<SBoxPuzzleShadows>());
        for (int i = 0; i < list_box_puzzle.Count; i++) {
            list_box_puzzle[i].Initialize(light_puzzle, this, prefab_line_renderer);
        }
        trigger_puzzle = GetComponent<SBasicTrigger>();
        if (trigger_puzzle != null) {
            trigger_puzzle.OnTriggerEnterEvent.AddListener(PlayerEntersPuzzle);
            trigger_puzzle.OnTriggerExitEvent.AddListener(PlayerExitsPuzzle);
        }

        CreateClampedPositions();
        CreatePuzzleSolutions();

        // Any movable box child lacking the shadow component gets one configured as a
        // non-solution, non-pivot-centre box, the same setup AddComponentToBox gives boxes added
        // later.
        for (int i = 0; i < parent_boxes_to_place.childCount; i++) {
            if (parent_boxes_to_place.GetChild(i).GetComponent<SBoxPuzzleShadows>() == null) {
                parent_boxes_to_place.GetChild(i).gameObject.AddComponent<SBoxPuzzleShadows>();
                parent_boxes_to_place.GetChild(i).GetComponent<SBoxPuzzleShadows>().IsPivotCenter = false;
                parent_boxes_to_place.GetChild(i).GetComponent<SBoxPuzzleShadows>().IsSolutionBox = false;
                parent_boxes_to_place.GetChild(i).GetComponent<SBoxPuzzleShadows>().Initialize(light_puzzle, this, prefab_line_renderer);
            }
        }

        if (platform != null) {
            mesh_renderer_platform = platform.GetComponent<MeshRenderer>();
            // Placement volume centred on the platform: with grid_size 6 it is 6 wide, 18 high and
            // 6 deep. BoxPlaced only flags boxes inside it as placed.
            grid_bounds = new Bounds();
            grid_bounds.center = platform.transform.position;
            grid_bounds.size = new Vector3(grid_size, grid_size * 3, grid_size);
        }
        if(cave_assets_next_puzzle != null) {
            cave_assets_next_puzzle.SetAsInitial();
        }
        // The prefab itself is hidden after ParticlesPoolCreation has made its 75 pooled copies.
        prefab_line_renderer.gameObject.SetActive(false);
        cave_logic = GetComponentInParent<SCavesLogic>();

        // A 0.25 second STimer on this object calls CheckPuzzleIsResolved, in addition to the
        // delayed check BoxPlaced schedules after each placement.
        timer_shadows_lines = gameObject.AddComponent<STimer>();
        timer_shadows_lines.StartTimer(0.25f, true, CheckPuzzleIsResolved);
    }
    /// <summary>
    /// Fills three pools: 50 correct-shadow particles, 10 correct-box particles and 75 line
    /// renderers. Each pool is cleared first, and every instance is deactivated and parented under
    /// parent_particles.
    /// </summary>
    private void ParticlesPoolCreation() {
        pool_particles_correct.ClearAll();
        for (int i = 0; i < 50; i++) {
            GameObject go = Instantiate(particle_correct_prefab);
            go.name += "_" + i;
            pool_particles_correct.Add(go.GetComponent<SSimplePooleableParticle>());
            go.SetActive(false);
            go.transform.SetParent(parent_particles.transform);
        }
        pool_particles_box_correct.ClearAll();
        for (int i = 0; i < 10; i++) {
            GameObject go = Instantiate(particle_correct_box_prefab);
            go.transform.SetParent(transform);
            pool_particles_box_correct.Add(go.GetComponent<SSimplePooleableParticle>());
            go.SetActive(false);
            go.transform.SetParent(parent_particles.transform);
        }
        pool_line_renderer.ClearAll();
        for (int i = 0; i < 75; i++) {
            GameObject go = Instantiate(prefab_line_renderer.gameObject);
            go.transform.SetParent(transform);
            pool_line_renderer.Add(go.GetComponent<BasicPooleableObject>());
            go.SetActive(false);
            go.transform.SetParent(parent_particles.transform);
        }
    }

    // Update is called once per frame
    void Update () {

    }
    #endregion

    #region INTERACTIONS
    /// <summary>
    /// Hooks the puzzle up only while the player is inside its trigger. Grid positions go to the
    /// clamped-position service, pull-manager push and attract events drive the placement flags,
    /// and each movable box's wind-end event counts as a placement; PlayerExitsPuzzle removes the
    /// same listeners.
    /// </summary>
    private void PlayerEntersPuzzle() {
        Singleton.Instance.CustomClampedPositions.AddInterfaceToCustom(this);
        player_inside_puzzle = true;
        Singleton.Instance.PullManager.OnPush.AddListener(BoxPlaced);
        Singleton.Instance.PullManager.OnAttract.AddListener(BoxAttracted);
        for (int i = 0; i < parent_boxes_to_place.childCount; i++) {
            parent_boxes_to_place.GetChild(i).GetComponent<SBaseBox>().OnBoxReachEndWindBox.AddListener(BoxPlaced);
        }
        cave_logic.ActivePuzzleShadow = this;
    }
    private void PlayerExitsPuzzle() {
        Singleton.Instance.CustomClampedPositions.RemoveInterface(this);
        player_inside_puzzle = false;
        Singleton.Instance.PullManager.OnPush.RemoveListener(BoxPlaced);
        Singleton.Instance.PullManager.OnAttract.RemoveListener(BoxAttracted);
        for (int i = 0; i < parent_boxes_to_place.childCount; i++) {
            parent_boxes_to_place.GetChild(i).GetComponent<SBaseBox>().OnBoxReachEndWindBox.RemoveListener(BoxPlaced);
        }
    }
    /// <summary>
    /// For boxes that appear at runtime: configures them like the movable boxes found in Start and
    /// subscribes their wind-end event immediately, whether or not the player is inside.
    /// </summary>
    public void AddComponentToBox(GameObject _go) {
        var script = _go.AddComponent<SBoxPuzzleShadows>();
        script.IsPivotCenter = false;
        script.IsSolutionBox = false;
        script.Initialize(light_puzzle, this, prefab_line_renderer);
        script.GetComponent<SBaseBox>().OnBoxReachEndWindBox.AddListener(BoxPlaced);
    }

    /// <summary>
    /// Collects every solution box's shadow points, then makes the solution boxes shadow-only
    /// casters without colliders, so only their shadows show and nothing collides with them.
    /// </summary>
    private void CreatePuzzleSolutions() {
        list_pos_solution_plane_shadows.Clear();
        for (int i = 0; i < list_box_puzzle.Count; i++) {
            list_box_puzzle[i].AddPositionsOnPlaneShadows(ref list_pos_solution_plane_shadows);
        }
        for(int i = 0; i < list_debug_pos.Count; i++) {
            Destroy(list_debug_pos[i]);
        }
        list_debug_pos.Clear();
        ClearDuplicatedPositions();

        for (int i = 0; i < list_box_puzzle.Count; i++) {
            list_box_puzzle[i].GetComponent<Collider>().enabled = false;
            list_box_puzzle[i].GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
        }
    }
    /// <summary>
    /// A placed box is well placed when its SBaseBox centre lies within 0.2 of a still unclaimed
    /// solution position; the claimed position is removed from lvectors, so two boxes cannot match
    /// one target. Example: two placed boxes both 0.1 from solution A, with solution B far away:
    /// the first claims A, the second finds only B and is marked not well placed.
    /// </summary>
    private void CheckPuzzleIsResolved() {
        if (puzzle_data.is_completed_data || !player_inside_puzzle)
            return;
        list_pos_shadows_boxes_placed.Clear();
        list_boxes_well_placed.Clear();
        List<SBoxPuzzleShadows> lboxes = new List<SBoxPuzzleShadows>();
        lboxes.AddRange(parent_boxes_to_place.GetComponentsInChildren<SBoxPuzzleShadows>());

        List<Vector3> lvectors = new List<Vector3>();
        for (int i = 0; i < list_box_puzzle.Count; i++) {
            lvectors.Add(list_box_puzzle[i].transform.position);
        }
        for(int i = 0; i < list_debug_solutions.Count; i++) {
            Destroy(list_debug_solutions[i]);
        }
        list_debug_solutions.Clear();
        // Working copy of the solution shadow points; matched points are removed from it, never
        // from the stored list.
        List<Vector3> lpos_solution_plane_clone = new List<Vector3>();
        lpos_solution_plane_clone.AddRange(list_pos_solution_plane_shadows);
        for (int i = 0; i < lboxes.Count; i++) {
            list_pos_shadows_boxes_placed.Clear();
            // Unplaced boxes are skipped and keep their current flags and look; BoxAttracted is
            // what resets a box taken away.
            if (lboxes[i].IsPlaced) {
                lboxes[i].AddPositionsOnPlaneShadows(ref list_pos_shadows_boxes_placed);
                int n_punctual_wells = 0;
                bool is_box_well_placed = false;
                for (int j = 0; j < lvectors.Count; j++) {
                    if (lboxes[i].IsPlaced) {
                        float dist = Vector3.Distance(lboxes[i].GetComponent<SBaseBox>().Center, lvectors[j]); 
                        if (dist < 0.2f) {
                            lvectors.RemoveAt(j);
                            is_box_well_placed = true;
                            break;
                        }
                    }
                }
                if (is_box_well_placed) {
                    lboxes[i].IsWellPlaced = true;
                    lboxes[i].ShowAsResolved(true);
                    list_boxes_well_placed.Add(new SBoxWellPlaced(lboxes[i], list_pos_shadows_boxes_placed));
                }
                else {
                    lboxes[i].IsWellPlaced = false;
                    lboxes[i].ShowAsResolved(false);
                }
                // Each shadow point of the box removes at most one solution shadow point within
                // margin_correct, thanks to the break, and n_punctual_wells counts those pairs.
                for (int j = 0; j < list_pos_shadows_boxes_placed.Count; j++) {
                    for (int k = lpos_solution_plane_clone.Count - 1; k >= 0; k--) {
                        float dist = Vector3.Distance(lpos_solution_plane_clone[k], list_pos_shadows_boxes_placed[j]);
                        if (dist < margin_correct) {
                            lpos_solution_plane_clone.RemoveAt(k);
                            n_punctual_wells++;
                            break;
                        }
                    }
                }
            }
        }

        // Outlines are redrawn on every check, whether or not the puzzle is solved yet.
        ShowLineRenderersBoxes();

        // Solved when the well-placed count equals the number of children under the solution
        // parent; with 4 solution children and 3 matches, PuzzleFailed runs instead.
        if (list_boxes_well_placed.Count == parent_boxes_solution.childCount) {
            PuzzleResolved();
        }
        else { 
            PuzzleFailed();
        }
    }
    private void ShowLineRenderersBoxes() {
        CreatePolygonsByBoxes();
        PaintLineRenderers();
        PaintPointsInPlane();
    }
    /// <summary>
    /// Builds one polygon per well-placed box from its shadow vertices projected onto the XZ plane
    /// (world x to x, world z to y), then merges them into outlines.
    /// </summary>
    private void CreatePolygonsByBoxes() {
        list_polygons.Clear();
        List<Vector2> lpoints = new List<Vector2>();
        List<Vector3> lvertex = new List<Vector3>();
        for (int i = 0; i < list_boxes_well_placed.Count; i++) {
            lpoints.Clear();
            lvertex.Clear();
            list_polygons.Add(new Polygons.SPolygon());
            list_boxes_well_placed[i].box.AddPositionsOnPlaneShadowsIgnoringBoxes(ref lvertex);
            for (int j = 0; j < lvertex.Count; j++) {
                lpoints.Add(new Vector2(lvertex[j].x, lvertex[j].z));
            }
            // Only the first box sets the drawing height; a box with no vertices leaves the
            // previous value.
            if (i == 0 && lvertex.Count > 0) {
                pos_y_plane = lvertex[0].y;
            }
            list_polygons[list_polygons.Count - 1].SetVertexAndOrder(lpoints);
        }
        MergePolygons();
    }
    /// <summary>
    /// Seeds the result with the first polygon and folds every polygon into it through
    /// STGTrigonometry.MergePolygons, which returns a new list each time; with no polygons the
    /// result stays empty.
    /// </summary>
    private void MergePolygons() {
        list_merged_polygons.Clear();
        if (list_polygons.Count > 0) {
            list_merged_polygons.Add(list_polygons[0]);
            for (int i = 0; i < list_polygons.Count; i++) {
                list_merged_polygons = Polygons.STGTrigonometry.MergePolygons(list_merged_polygons, list_polygons[i]);
            }
        }
    }
    /// <summary>
    /// Destroys the previous debug spheres and places a 0.1 sphere at each point of
    /// list_positions_all_boxes_points.
    /// </summary>
    private void PaintPointsInPlane() {
        for (int i = list_debug_points.Count - 1; i >= 0; i--) {
            Destroy(list_debug_points[i]);
        }
        list_debug_points.Clear();
        for (int i = 0; i < list_positions_all_boxes_points.Count; i++) {
            list_debug_points.Add(TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere, list_positions_all_boxes_points[i], 0.1f));
        }
    }
    /// <summary>
    /// Splits well-placed boxes into clusters. group_box is reset to null first; each box still
    /// ungrouped then starts a new group that CheckAllBoxesToGroup grows; finally each group's
    /// points are ordered into a loop.
    /// </summary>
    private void DivideBoxes() {
        list_group_boxes.Clear();
        if (list_boxes_well_placed.Count == 0) {
            return;
        }
        for (int i = 0; i < list_boxes_well_placed.Count; i++) {
            list_boxes_well_placed[i].group_box = null;
        }
        for (int i = 0; i < list_boxes_well_placed.Count; i++) {
            if (list_boxes_well_placed[i].group_box == null) {
                list_group_boxes.Add(new SBoxesGroup());
                list_group_boxes[list_group_boxes.Count - 1].AddBoxToGroup(list_boxes_well_placed[i]);
                CheckAllBoxesToGroup(list_boxes_well_placed[i]);
            }
        }
        for (int i = 0; i < list_group_boxes.Count; i++) {
            list_group_boxes[i].OrderPointsWell();
        }
    }

    /// <summary>
    /// Depth-first growth: any ungrouped box whose centre is within margin_divide_boxes of _box
    /// joins _box's group and is then searched from in turn. AddBoxToGroup sets group_box before
    /// the recursion, which keeps a box from being visited twice. With margin 1.1, centres at x 0,
    /// 1 and 2 form one group although the ends are 2 apart, while a box at x 3.5 starts its own.
    /// </summary>
    private void CheckAllBoxesToGroup(SBoxWellPlaced _box) {
        for (int i = 0; i < list_boxes_well_placed.Count; i++) {
            if (list_boxes_well_placed[i].group_box == null && list_boxes_well_placed[i] != _box) {
                float dist = Vector3.Distance(list_boxes_well_placed[i].box.GetComponent<SBaseBox>().Center, _box.box.GetComponent<SBaseBox>().Center);
                if (dist < margin_divide_boxes) {
                    _box.group_box.AddBoxToGroup(list_boxes_well_placed[i]);
                    CheckAllBoxesToGroup(list_boxes_well_placed[i]);
                }
            }
        }
    }
    /// <summary>
    /// Frees every pooled line, then takes one per merged-polygon edge. Polygon points hold world x
    /// and z in their x and y, so each end is mapped back: (2, 3) becomes (2, pos_y_plane, 3).
    /// </summary>
    private void PaintLineRenderers() {
        pool_line_renderer.FreeAll();
        for (int i = 0; i < list_merged_polygons.Count; i++) {
            for(int j = 0; j < list_merged_polygons[i].ListEdges.Count; j++) {
                LineRenderer line_renderer = pool_line_renderer.InstantiateObject().GetComponent<LineRenderer>();
                line_renderer.numPositions = 2;
                line_renderer.gameObject.SetActive(true);
                Vector3 pos_1 = ((Vector3)list_merged_polygons[i].ListEdges[j].vert_from);
                pos_1.z = pos_1.y;
                pos_1.y = pos_y_plane;
                Vector3 pos_2 = ((Vector3)list_merged_polygons[i].ListEdges[j].vert_to);
                pos_2.z = pos_2.y;
                pos_2.y = pos_y_plane;

                line_renderer.SetPosition(0, pos_1);
                line_renderer.SetPosition(1, pos_2);
            }
        }
    }
    /// <summary>
    /// Runs on push or when a box reaches the end of a wind box. Only an object inside grid_bounds
    /// is flagged as placed, but the check is scheduled either way. Restarting the coroutine means
    /// a burst of placements leads to a single check 0.1 seconds after the last one.
    /// </summary>
    private void BoxPlaced() {
        
        if (player_inside_puzzle) {
            if (grid_bounds.Contains(Singleton.Instance.PullManager.ObjectLogicBlob.transform.position)) {
                Singleton.Instance.PullManager.ObjectLogicBlob.GetComponent<SBoxPuzzleShadows>().IsPlaced = true;
            }
            if(rutine_check_resolve != null) {
                StopCoroutine(rutine_check_resolve);
            }
            rutine_check_resolve = ResolveAfterSeconds();
            StartCoroutine(rutine_check_resolve);
        }
    }
    /// <summary>
    /// Pulling a box back clears its placed and well-placed flags and its resolved look, so it
    /// stops counting until placed again.
    /// </summary>
    private void BoxAttracted() {
        if (player_inside_puzzle) {
            Singleton.Instance.PullManager.ObjectLogicBlob.GetComponent<SBoxPuzzleShadows>().IsPlaced = false;
            Singleton.Instance.PullManager.ObjectLogicBlob.GetComponent<SBoxPuzzleShadows>().IsWellPlaced = false;
            Singleton.Instance.PullManager.ObjectLogicBlob.GetComponent<SBoxPuzzleShadows>().ShowAsResolved(false);
        }
    }

    /// <summary>
    /// Handle of the pending delayed check, kept so BoxPlaced can stop it before starting a new
    /// one.
    /// </summary>
    private System.Collections.IEnumerator rutine_check_resolve = null;
    private IEnumerator ResolveAfterSeconds() {
        yield return new WaitForSeconds(0.1f);
        CheckPuzzleIsResolved();
    }
    /// <summary>
    /// During play, completion runs only once; _from_load lets the load path pass the guard on data
    /// already marked complete. Both paths lock the boxes, fire OnPuzzleComplete, and unlock the
    /// next puzzle and hide this one's blocker when those assets are set. Only play blocks the
    /// character, runs the camera sequence, updates audio and analytics, and saves.
    /// </summary>
    private void PuzzleResolved(bool _from_load = false)
    {
        if (puzzle_data.is_completed_data && !_from_load)
            return;
        puzzle_data.is_completed_data.is_completed = true;
        BlockBoxesAfterPuzzleCompleted();
        if (OnPuzzleComplete != null) {
            OnPuzzleComplete.Invoke();
        }
        if(cave_assets_next_puzzle != null) {
            cave_assets_next_puzzle.UnlockPuzzle();
        }
        if (cave_assets_own != null) {
            cave_assets_own.HideBlocker();
        }
        // With a camera behaviour the sequence starts after 2 seconds, and CavePuzzleCompleted is
        // sent even for the last puzzle because the analytics call sits outside the IsLastPuzzle
        // check.
        if (GetComponent<SCameraTemplePuzzleBehaviour>() != null && !_from_load) {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
            StartCoroutine(WaitAndLaunchCamAnim(2f));
            if (!IsLastPuzzle)
                Singleton.Instance.AudioManager.SetCavePuzzleState("PUZZLE_" + (IndexPuzzleOrder + 1));
            
                Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("CavePuzzleCompleted", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "IndexPuzzle" , IndexPuzzleOrder}
            });
        }
        else if (!_from_load) {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
            StartCoroutine(WaitAndLaunchCamAnim(0f));
            if (!IsLastPuzzle)
            {
                Singleton.Instance.AudioManager.SetCavePuzzleState("PUZZLE_" + (IndexPuzzleOrder + 1));
            }
            else
            {
                Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("CavesCompleted");
            }

            Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("CavePuzzleCompleted", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "IndexPuzzle" , IndexPuzzleOrder }
            });
        }
        else {
            // On load the resolved logic is applied directly, with no character block, camera,
            // audio or analytics.
            cave_assets_own.DoPuzzleResolvedLogic();
        }
        // Only completion during play saves: the cave saves its elements and the save manager's
        // autosave UI is triggered.
        if (!_from_load) {
            cave_logic.SaveElement();
            Singleton.Instance.SaveManager.DoAutosaveUI();
        }
    }

    /// <summary>
    /// Disables pulling on every SBaseBox under this object, so solved boxes there can no longer be
    /// moved.
    /// </summary>
    private void BlockBoxesAfterPuzzleCompleted() {
        SBaseBox[] list_boxes = transform.GetComponentsInChildren<SBaseBox>();
        foreach (SBaseBox _box in list_boxes) {
            _box.CanBePulled = false;
        }
    }

    /// <summary>
    /// After the delay, the camera behaviour frames this puzzle and its door and receives
    /// DoPuzzleResolvedLogic and BackToNormal as callbacks; without one both run at once. Either
    /// way, BackToNormal releases the character that PuzzleResolved blocked.
    /// </summary>
    private IEnumerator WaitAndLaunchCamAnim(float _seconds) {
        yield return new WaitForSeconds(_seconds);
        List<GameObject> temp_list = new List<GameObject>();
        temp_list.Add(transform.gameObject);
        temp_list.Add(cave_assets_own.DoorTransfor.gameObject);
        if (GetComponent<SCameraTemplePuzzleBehaviour>() != null) {
            GetComponent<SCameraTemplePuzzleBehaviour>().CalculatePosSpecialBehaviour(temp_list, null, cave_assets_own.DoPuzzleResolvedLogic, BackToNormal, false);
        } else {
            cave_assets_own.DoPuzzleResolvedLogic();
            BackToNormal();
        }
    }

    /// <summary>
    /// Undoes the BLOCKED state set when the puzzle was solved.
    /// </summary>
    private void BackToNormal() {
        Singleton.Instance.CharacterManager.ReturnToPreviousState();
    }

    private void PuzzleFailed() {
    }

    private void ClearDuplicatedPositions() {

    }
    #endregion

    #region SAVE LOAD
    public void SaveElement() {
        DataToSave.PrepareToSave(transform);
    }
    /// <summary>
    /// Loading needs an SGUID, and ?? keeps the current puzzle_data when nothing is saved for it. A
    /// saved completion replays PuzzleResolved in load mode, locking boxes and unlocking the next
    /// puzzle without cutscene or save.
    /// </summary>
    public void LoadElement() {
        if (GetComponent<SGUID>() != null) {
            puzzle_data = (SBasicObjectData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? puzzle_data;

            if (puzzle_data != null && puzzle_data.is_completed_data) {
                PuzzleResolved(true);
            }
        }
    }
    #endregion

    #region CUSTOM CLAMPED POSITIONS
    [SerializeField] private int grid_size = 6;
    [SerializeField] private int height = 6;

    private List<SClampedPosition> list_custom_clamped_positions = new List<SClampedPosition>();

    /// <summary>
    /// Builds grid_size by grid_size positions one unit apart, offset half a unit from
    /// initial_pos_transform so they sit at cell centres, all with its rotation. With grid_size 6
    /// this yields 36 positions, z varying fastest, from (x+0.5, y, z+0.5) to (x+5.5, y, z+5.5).
    /// </summary>
    private void CreateClampedPositions() {
        list_custom_clamped_positions.Clear();
        Vector3 pos_ini = initial_pos_transform.transform.position;
        pos_ini.x += 0.5f;
        pos_ini.z += 0.5f;
        Vector3 pos_clone = pos_ini;
        for (int i = 0; i < grid_size; i++) {
            for (int j = 0; j < grid_size; j++) {
                list_custom_clamped_positions.Add(new SClampedPosition(pos_clone, initial_pos_transform.rotation));
                pos_clone.z += 1;
            }
            pos_clone.z = pos_ini.z;
            pos_clone.x += 1;
        }

        pos_clone.x = pos_ini.x;
        pos_clone.y += 1;
    }

    /// <summary>
    /// Returns the stored list itself; the clamped-position service is given this component while
    /// the player is inside.
    /// </summary>
    public List<SClampedPosition> ReturnCustomClampedPositions() {
        return list_custom_clamped_positions;
    }
    #endregion
    /// <summary>
    /// Draws grid_bounds in the editor; before Start, or without a platform, it is a zero-sized box
    /// at the origin.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(grid_bounds.center, grid_bounds.size);
    }
}

/// <summary>
/// Pairs a well-placed box with its own copy of its shadow points; group_box serves as the visited
/// marker during DivideBoxes.
/// </summary>
public class SBoxWellPlaced {
    public SBoxPuzzleShadows box = null;
    public List<Vector3> list_positions_on_plane = new List<Vector3>();
    public SBoxesGroup group_box = null;
    public SBoxWellPlaced(SBoxPuzzleShadows _box, List<Vector3> _list_positions) {
        box = _box;
        list_positions_on_plane.AddRange(_list_positions);
    }
    public void SetGroupBox(SBoxesGroup _group) {
        group_box = _group;
    }
}

/// <summary>
/// Gathers boxes joined by proximity along with all their shadow points, and orders those points
/// into a debug loop.
/// </summary>
public class SBoxesGroup{
    public List<SBoxWellPlaced> list_boxes = new List<SBoxWellPlaced>();
    public List<Vector3> list_all_points = new List<Vector3>();
    public List<Vector3> list_points_ordered = new List<Vector3>();
    private Color color_debug = new Color();
    public SBoxesGroup() {

    }
    /// <summary>
    /// Sets the back-reference before the caller recurses and appends the box's points. A new
    /// random debug colour is picked on every call, so the last added box decides the colour.
    /// </summary>
    public void AddBoxToGroup(SBoxWellPlaced _box_to_add) {
        list_boxes.Add(_box_to_add);
        _box_to_add.SetGroupBox(this);
        list_all_points.AddRange(_box_to_add.list_positions_on_plane);
        color_debug = Random.ColorHSV();
    }
    /// <summary>
    /// Orders points greedily by nearest neighbour from the first collected point, then draws each
    /// consecutive pair plus a closing edge back to the start for 2 seconds. It needs at least two
    /// points: with one, the recursive step finds no candidate and indexes -1.
    /// </summary>
    public void OrderPointsWell() {
        List<Vector3> llist_points = new List<Vector3>();
        llist_points.AddRange(list_all_points);
        list_points_ordered.Clear();
        list_points_ordered.Add(llist_points[0]);
        llist_points.RemoveAt(0);

        AddClosestPointToList(ref llist_points, ref list_points_ordered, list_points_ordered[0]);

        for(int i = 0; i < list_points_ordered.Count; i++) {
            if(i < list_points_ordered.Count - 1) {
                Debug.DrawLine(list_points_ordered[i], list_points_ordered[i + 1], color_debug, 2);
            }
            else {
                Debug.DrawLine(list_points_ordered[i], list_points_ordered[0], color_debug, 2);
            }
        }
    }
    /// <summary>
    /// Moves the remaining point nearest _pos_to_check to the ordered list and recurses from it
    /// until none remain, so recursion depth equals the point count. The &lt;= test sends ties to
    /// the later index, and points more than 5000 away are never chosen. From (0,0,0) with (3,0,0)
    /// and (1,0,0) left, (1,0,0) comes first, then (3,0,0).
    /// </summary>
    private void AddClosestPointToList(ref List<Vector3> _list_positions, ref List<Vector3> _list_ordered, Vector3 _pos_to_check) {
        float min_dist = 5000;
        int cached_index = -1;
        for(int i = 0; i < _list_positions.Count; i++) {
            float dist = Vector3.Distance(_pos_to_check, _list_positions[i]);
            if (dist <= min_dist) {
                min_dist = dist;
                cached_index = i;
            }
        }
        _list_ordered.Add(_list_positions[cached_index]);
        _list_positions.RemoveAt(cached_index);
        if(_list_positions.Count > 0) {
            AddClosestPointToList(ref _list_positions, ref _list_ordered, _list_ordered[_list_ordered.Count - 1]);
        }
    }
}
