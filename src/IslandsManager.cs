/*
 * Lays out an archipelago and drives the building of its islands. Rectangles that do not overlap
 * are placed around a first rectangle centred on the origin, and one island generator is
 * instantiated per rectangle into a pool. Islands registered through AddIslandToGenerate form a
 * queue that is built one at a time: each waits for the head's OnGenerated event before the next
 * starts. When the queue drains, or a delayed check finds nothing queued, OnAllIslandsLoaded is
 * raised after one second. Layout and island data can be saved to and loaded from a binary file
 * under the application data path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.Events;

public class IslandsManager : MonoBehaviour {

    public GameObject island_gen_prefab;
    public IslandGenerator island_generator;
    public PaletteItems palettes;
    /// <summary>
    /// Guards CreateAll so the map layout and islands are built only once per component lifetime.
    /// </summary>
    bool is_created;
    public bool generate_path;
    /// <summary>
    /// Private and never assigned in this class, so it stays the zero vector and GetNoiseAtPos
    /// samples at the raw coordinates.
    /// </summary>
    Vector3 offset_noise;
    /// <summary>
    /// True while the head of list_islands_to_generate is running its sequential generation.
    /// </summary>
    private bool is_generating;
    /// <summary>
    /// Created in Awake, so listeners can only subscribe after Awake has run; raised by
    /// InvokeAllIslandLoaded.
    /// </summary>
    private SPriorityEvent on_all_islands_loaded;
    private bool all_islands_are_loaded;

    [SerializeField]
    public List<IslandGeneratorData> list_islands_data = new List<IslandGeneratorData>();
    /// <summary>
    /// Holds the pending InvokeAllIslandLoaded coroutine so CallbackIslandCreated can stop and
    /// replace it; while it is non-null the delayed check will not start another.
    /// </summary>
    private System.Collections.IEnumerator rutine_all_islands_loaded;
    /// <summary>
    /// Generators created by PoolCreation, CreateLoadCustomIsland or CreateIslandEditor; pool index
    /// i corresponds to list_rects[i] in PoolCreation and CreateLoadedIslands.
    /// </summary>
    private PoolManager<IslandGenerator> pool_islands = new PoolManager<IslandGenerator>();
    // Rects al generar int distintas zonas
    public List<Rect> list_rects = new List<Rect>();

    /// <summary>
    /// Serializable copy of list_rects, filled by SaveIslands and read back by LoadIslands.
    /// </summary>
    public List<SoloRect> list_solo_rect = new List<SoloRect>();

    public List<Palette> list_valid_palettes = new List<Palette>();

    /// <summary>
    /// Kept so ArchipelagoSet can stop a pending check and restart the seven-second wait.
    /// </summary>
    System.Collections.IEnumerator check_uslands_to_create_rutine;

    public float distance_view_islands = 5;
    [Range ( 1, 15 )]
    public int number_of_islands = 5;
    [Range ( 1, 5)]
    public int initial_size = 20;
    /// <summary>
    /// Divides the chunk size when sizing the first rectangle and multiplies the chunk count when
    /// sizing islands in CreateIslands.
    /// </summary>
    private int value_size_modifier = 5;
    [Tooltip ( "Initial vertical position of the islands" )]
    public float height_islands = -3;
    public float scale_noise = 0.075f;
    public Vector3 test_bound_graph = new Vector3 ( 100, 40, 100 );
    /// <summary>
    /// Set when an island is registered and cleared after the loaded event or on reset; it keeps
    /// the delayed check from firing the loaded event on its own once islands were registered.
    /// </summary>
    bool there_are_islands;
    public bool AllIslandsAreLoaded {
        get {
            return all_islands_are_loaded;
        }
    }
    /// <summary>
    /// FIFO queue; index 0 is the island currently generating, and it is removed only in
    /// CallbackIslandCreated.
    /// </summary>
    public List<IslandGenerator> list_islands_to_generate = new List<IslandGenerator> ();
    /// <summary>
    /// Every island registered since the last clear, including finished ones; GetClosestIsland
    /// searches this list.
    /// </summary>
    List<IslandGenerator> list_islands_created = new List<IslandGenerator> ();
    public List<IslandGenerator> IslandsCreated {
        get {
            return list_islands_created;
        }
    }

    public UnityEvent OnAllIslandsEmerged = new UnityEvent ();
    int count_island_to_emerge_load;
    int count_islands_emerged_load;

    /// <summary>
    /// Forgets registered and queued islands; pooled generator objects are left untouched.
    /// </summary>
    public void ClearIslandsCreated () {
        list_islands_created.Clear ();
        list_islands_to_generate.Clear ();
    }

    /// <summary>
    /// The check is started before the flags are reset, but it waits seven seconds before reading
    /// them, so the reset values are what it sees.
    /// </summary>
    public void ResetIslandsCreatedAndDoLogicNewArchipelago () {
        ClearIslandsCreated ();
        StartCoroutine ( CheckIfThereAreIslandToCreateRutine () );
        rutine_all_islands_loaded = null;
        there_are_islands = false;
    }
    public SPriorityEvent OnAllIslandsLoaded { 
        get {
            return on_all_islands_loaded;
        }
    }
	// Use this for initialization
	void Start () {
        // Shares the palette asset's list rather than copying it.
        list_valid_palettes = palettes.list_palettes;
	}

    public void ArchipelagoSet () {
        // Stopping the previous check means repeated calls push the seven-second deadline forward
        // instead of running several checks.
        if (check_uslands_to_create_rutine != null) {
            StopCoroutine ( check_uslands_to_create_rutine );
        }
        check_uslands_to_create_rutine = CheckIfThereAreIslandToCreateRutine ();
        StartCoroutine ( check_uslands_to_create_rutine );
    }


    /// <summary>
    /// Waits one physics step so islands registered in the same frame are already in the queue; all
    /// of them load their data, and only the head starts generating. Islands queued after this
    /// point skip LoadIslandFromData here.
    /// </summary>
    IEnumerator StartCreatingIslands () {
        yield return new WaitForFixedUpdate ();
        for (int i = 0; i < list_islands_to_generate.Count; i++) {
            list_islands_to_generate[i].LoadIslandFromData ();
        }
        list_islands_to_generate[0].OnGenerated.AddListener ( CallbackIslandCreated );
        list_islands_to_generate[0].SequentialGeneration ();
        is_generating = true;
    }

    /// <summary>
    /// Fires the loaded event only if, after seven seconds, nothing is queued, nothing was
    /// registered since the last reset, and no loaded coroutine already exists.
    /// </summary>
    IEnumerator CheckIfThereAreIslandToCreateRutine () {
        yield return new WaitForSeconds ( 7 );
        Debug.LogError ( "Check if there are islands to create" );
        if (list_islands_to_generate.Count == 0 && !there_are_islands) {
            Debug.LogError ( "Has to call island loaded" );
            if (rutine_all_islands_loaded == null) {
                Debug.LogError ( "Invoke of allIslandsLoaded" );
                rutine_all_islands_loaded = InvokeAllIslandLoaded ();
                StartCoroutine ( rutine_all_islands_loaded );
            }

        }
    }

    public void RefreshIslandsCreated () {
        StartCoroutine ( CheckIfThereAreIslandToCreateRutine () );
    }

    /// <summary>
    /// Returns the first pooled generator, or null when the pool is empty.
    /// </summary>
    public IslandGenerator GetMainIsland () {
        if (pool_islands.Count > 0) {
            return pool_islands.GetItem ( 0 );
        }
        return null;
    }

    public bool IslandCreated () {
        return pool_islands.Count > 0;
    }
    // Generate all islands
    private void CreateIslands()
    {
        for (int i = 0; i < pool_islands.Count; i++)
        {
            pool_islands.GetItem(i).CreateRandomIsland((int)list_rects[i].size.x / IslandChunk.chunkSize * value_size_modifier);
        }
        // Unity's name-based Invoke calls GeneratePath two seconds later.
        Invoke("GeneratePath", 2);
    }

    /// <summary>
    /// Replaces the whole pool with one island at the world origin; height_islands is not applied
    /// here.
    /// </summary>
    public void CreateLoadCustomIsland (IslandGeneratorData _data) {
        pool_islands.FreeAll ();
        GameObject _gameObject = Instantiate ( island_gen_prefab );
        _gameObject.transform.parent = transform;
        pool_islands.Add ( _gameObject.GetComponent<IslandGenerator> () );
        Vector3 position = new Vector3 ( 0.0f, 0.0f, 0.0f );
        
        pool_islands.GetItem ( 0 ).transform.position = position;
        pool_islands.GetItem ( 0 ).CreateIsland ( _data, true, true );
        pool_islands.GetItem ( 0 ).gameObject.SetActive ( true );
    }

    public void GeneratePath () {
    }

    /// <summary>
    /// Needs list_rects to hold at least _count_items rectangles; a rectangle's 2D y becomes world
    /// z, and every island sits at height_islands.
    /// </summary>
    private void PoolCreation(int _count_items) {
        pool_islands.FreeAll();
        for (int i = 0; i < _count_items; i++)
        {
            GameObject _gameObject = Instantiate(island_gen_prefab);
            _gameObject.transform.parent = transform;
            pool_islands.Add(_gameObject.GetComponent<IslandGenerator>());
            Vector3 position = pool_islands.GetItem(i).transform.position;
            position.x = list_rects[i].center.x;
            position.z = list_rects[i].center.y;
            position.y = height_islands;
            pool_islands.GetItem ( i ).transform.position = position;
        }
    }
    /// <summary>
    /// The first rectangle is centred on the origin and serves as the anchor for all later
    /// placements; PoolCreation then needs the full list built by GeneratePositions.
    /// </summary>
    private void GenerateMap() {
        list_rects.Clear ();
        Rect first_rect = new Rect ( 0, 0, initial_size * (IslandChunk.chunkSize / value_size_modifier), initial_size * IslandChunk.chunkSize / value_size_modifier);
        first_rect.center = new Vector2 ( 0, 0 );
        list_rects.Add(first_rect);
        GeneratePositions(first_rect, 1);
        PoolCreation(number_of_islands);
    }
    /// <summary>
    /// Recursive; each call adds one rectangle until number_of_islands exist, so one island gives
    /// only the first rectangle.
    /// </summary>
    private void GeneratePositions( Rect _previous, int _generated)
    {
        if (_generated == number_of_islands)
        {
            return;
        }

        Rect rectToApply = new Rect(_previous);
        // Each rectangle shrinks by a quarter of the previous one in width and height, for example
        // 64 to 48 to 36.
        rectToApply.width =  rectToApply.width - _previous.size.x / 4;
        rectToApply.height = rectToApply.height - _previous.size.y / 4;
        bool isValidPosition = false;
        int safeWhile = 0;
        while(!isValidPosition && safeWhile < 50) {
            // Candidates are centred on the first rectangle plus an integer offset from -10 to 9
            // per axis, scaled by (attempt + 1) * 0.5. The search widens from about ±5 on the
            // first try to about ±250 on the fiftieth.
            rectToApply.center = list_rects[0].center+ new Vector2 (Random.Range(-10,10), Random.Range(-10,10)) * ((safeWhile + 1) * .5f);
            if (IsValidPosition ( rectToApply )) {
                isValidPosition = true;
                break;
            }
            safeWhile++;
        }
        Debug.Log ( "Number of iterations needed " + safeWhile );
        // After 50 rejected tries the last candidate is added anyway, whether it overlaps or not.
        list_rects.Add ( rectToApply );
        GeneratePositions ( rectToApply, _generated + 1 );
    }

    /// <summary>
    /// A candidate is rejected if it overlaps any rectangle already placed, including the first.
    /// </summary>
    private bool IsValidPosition( Rect _rectToValidate)
    {
        for(int i = 0; i < list_rects.Count; i++)
        {
            if (_rectToValidate.Overlaps ( list_rects[i] )) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With no valid palettes, a fresh Palette is built and its texture created on each call.
    /// </summary>
    public Palette GetRandomPalette()
    {
        if(list_valid_palettes.Count > 0) {
            return list_valid_palettes[Random.Range ( 0, list_valid_palettes.Count )];
        }
        Palette _palette = new Palette ();
        _palette.CreateTexture ();
        return _palette;
    }

    // Update is called once per frame
    void Update () {
    }
    /// <summary>
    /// Adds to the pool without freeing it, so slot 0 only gets this island if the pool was empty.
    /// </summary>
    private void CreateIslandEditor()
    {
        GameObject _gameObject = Instantiate(island_gen_prefab);
        _gameObject.transform.parent = transform;
        pool_islands.Add(_gameObject.GetComponent<IslandGenerator>());
        Vector3 position = pool_islands.GetItem(0).transform.position;
        position.x = 0.0f;
        position.z = 0.0f;
        position.y = height_islands;
        pool_islands.GetItem ( 0 ).transform.position = position;
        pool_islands.GetItem(0).CreateRandomIsland(initial_size);
    }
    public void CreateAll()
    {
        if (is_created) {
            return;
        }
        GenerateMap();
        CreateIslands();
        
        is_created = true;
    }

    public void RegenerateAll() {
        for (int i = 0; i < pool_islands.Count; i++) {
            pool_islands.GetItem ( i ).RegenerateMap ();
        }
    }

    public void RegenerateAllEditor () {
        for (int i = 0; i < pool_islands.Count; i++) {
            pool_islands.GetItem ( i ).RegenerateMapEditor ();
        }
    }

    #region Serialization
    /// <summary>
    /// Registers this instance with Singleton and lowers background loading priority so
    /// asynchronous loads take less time per frame.
    /// </summary>
    void Awake () {
        Singleton.Instance.IslandsManager = this;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        on_all_islands_loaded = new SPriorityEvent ();
    }
    /// <summary>
    /// Needs list_rects restored, for example by LoadIslands, with at least as many rectangles as
    /// there are entries in list_islands_data. Each island is reset at the origin, built from its
    /// data, and then moved onto its rectangle.
    /// </summary>
    private void CreateLoadedIslands () {
        pool_islands.FreeAll ();
        PoolCreation ( list_islands_data.Count );
        for (int i = 0;i < list_islands_data.Count;i++) {
            pool_islands.GetItem ( i ).Restart ( new Vector3 ( 0, 0 ), Quaternion.identity, pool_islands.GetItem ( i ).transform.localScale );
            pool_islands.GetItem ( i ).CreateIsland ( list_islands_data[i], true );
            Vector3 position = pool_islands.GetItem ( i ).transform.position;
            position.x = list_rects[i].center.x;
            position.z = list_rects[i].center.y;
            position.y = height_islands;
            pool_islands.GetItem ( i ).transform.position = position;
        }
    }

    /// <summary>
    /// Snapshots every pooled island and the layout, then overwrites the save file.
    /// </summary>
    public void SaveIslands () {
        list_islands_data.Clear ();
        for (int i = 0; i < pool_islands.Count; i++) {
            list_islands_data.Add ( pool_islands.GetItem ( i ).GetIslandData () );
        }
        list_solo_rect.Clear ();
        for (int i = 0; i < list_rects.Count; i++) {
            list_solo_rect.Add ( new SoloRect ( list_rects[i] ) );
        }
        // The data object references these lists directly, so the serialized content is their
        // state at this moment.
        IslandsManagerData manager = new IslandsManagerData ( this );
        BinaryFormatter bf = new BinaryFormatter ();
        FileStream file = File.Create ( Application.dataPath + "/savedGames.gdsolo" );

        bf.Serialize ( file, manager );
        file.Close ();
        Debug.Log ( "Acabo de guardar" );
    }

    /// <summary>
    /// Restores only data and layout; islands are built later by CreateLoadedIslands. Nothing
    /// changes if the file does not exist.
    /// </summary>
    public void LoadIslands () {
        if (File.Exists ( Application.dataPath + "/savedGames.gdsolo" )) {
            BinaryFormatter bf = new BinaryFormatter ();
            FileStream file = File.Open ( Application.dataPath + "/savedGames.gdsolo", FileMode.Open );
            IslandsManagerData data = (IslandsManagerData)bf.Deserialize ( file );
            file.Close ();
            list_islands_data = data.list_islands_data;
            list_solo_rect = data.list_rects;
            
            PutRectsIntoList ();

            number_of_islands = data.number_of_islands;
        }

    }

    /// <summary>
    /// Rebuilds list_rects from the saved x, y, width and height so positioning code can use Rect
    /// again.
    /// </summary>
    private void PutRectsIntoList() {
        list_rects.Clear ();
        for (int i = 0;i < list_solo_rect.Count;i++) {
            SoloRect _s_rect = list_solo_rect[i];
            list_rects.Add ( new Rect ( _s_rect.x, _s_rect.y, _s_rect.w, _s_rect.h ) );
        }
    }
    #endregion

    #region Getters & Setters
    /// <summary>
    /// Simplex noise at the offset position, scaled by scale_noise and multiplied by 100.
    /// </summary>
    public float GetNoiseAtPos ( int x, int y, int z) {
        return SimplexNoise.Noise.ScaledNoise ( x + offset_noise.x, y + offset_noise.y, z + offset_noise.z, scale_noise) * 100f;
    }

    public float GetNoiseAtPos ( float x, float y, float z ) {
        return SimplexNoise.Noise.ScaledNoise ( x + offset_noise.x, y + offset_noise.y, z + offset_noise.z, scale_noise ) * 100f;
    }

    #endregion

    /// <summary>
    /// Only the first island added to an empty queue starts the generation chain; later ones wait
    /// and are started by CallbackIslandCreated.
    /// </summary>
    public void AddIslandToGenerate ( IslandGenerator _island ) {
        there_are_islands = true;
        list_islands_to_generate.Add ( _island );
        if (list_islands_to_generate.Count == 1) {
            StartCoroutine ( StartCreatingIslands () );
        }
        list_islands_created.Add ( _island );
    }

    void CallbackIslandCreated () {
        Debug.Log ( "[AddIslandGenerate] event on generated" );
        // The listener is removed before dequeuing so the finished generator cannot trigger the
        // callback again.
        list_islands_to_generate[0].OnGenerated.RemoveListener ( CallbackIslandCreated );
        list_islands_to_generate.RemoveAt ( 0 );
        is_generating = false;
        
        if (list_islands_to_generate.Count > 0) {
            Debug.Log ( "[AddIslandGenerate] Has other island to generate" );
            is_generating = true;
            list_islands_to_generate[0].OnGenerated.AddListener ( CallbackIslandCreated );
            list_islands_to_generate[0].SequentialGeneration ();

        }
        else {
            // Any earlier pending loaded coroutine is replaced, so the one-second delay restarts
            // from the last finished island.
            if (rutine_all_islands_loaded != null) {
                StopCoroutine ( rutine_all_islands_loaded );
            }
            rutine_all_islands_loaded = InvokeAllIslandLoaded ();
            Debug.Log ( "All islands are created event" );
            StartCoroutine ( rutine_all_islands_loaded );
            
        }
        
    }
    /// <summary>
    /// The one-second delay gives listeners a settled scene; afterwards the loaded flag is set and
    /// the registration flag cleared.
    /// </summary>
    IEnumerator InvokeAllIslandLoaded () {
        yield return new WaitForSeconds ( 1 );
        if (OnAllIslandsLoaded != null) {
            OnAllIslandsLoaded.Invoke ();
        }
        all_islands_are_loaded = true;
        there_are_islands = false;
    }

    /// <summary>
    /// Find closest island from player. 
    /// </summary>
    /// <returns></returns>
    public IslandGenerator GetClosestIsland () {
        // Starting at 500 means islands at 500 units or more are ignored, and null is returned
        // when none is closer.
        float distance = 500f;
        IslandGenerator closest = null;
        Vector3 player_pos = Singleton.Instance.CharacterManager.PlayerFollow.position;
        for (int i = 0; i < list_islands_created.Count; i++) {
            float dist_temp = Vector3.Distance ( player_pos, list_islands_created[i].transform.position );
            if (dist_temp < distance) {
                distance = dist_temp;
                closest = list_islands_created[i];
            }
        }
        return closest;
    }


    public int CountIslandsToEmerge {
        get {
            return count_island_to_emerge_load;
        }
    }

    public void AddIslandToEmerge () {
        count_island_to_emerge_load += 1;
    }

    /// <summary>
    /// Fires only when the emerged count exactly equals the expected count; neither counter is
    /// reset in this class.
    /// </summary>
    public void IslandEmerged () {
        count_islands_emerged_load += 1;
        if (count_islands_emerged_load == count_island_to_emerge_load) {
            if (OnAllIslandsEmerged != null) {
                OnAllIslandsEmerged.Invoke ();
            }
        }
    }
}

/// <summary>
/// Serializable snapshot of the manager's saved lists and island count for BinaryFormatter.
/// </summary>
[System.Serializable]
public class IslandsManagerData {
    //variables to save
    public List<IslandGeneratorData> list_islands_data = new List<IslandGeneratorData> ();
    public List<SoloRect> list_rects = new List<SoloRect> ();
    public int number_of_islands = 5;

    public IslandsManagerData ( IslandsManager _islands ) {
        list_islands_data = _islands.list_islands_data;
        list_rects = _islands.list_solo_rect;
        number_of_islands = _islands.number_of_islands;
    }
}
