/*
 * Builds a voxel island as a 3D integer grid, BaseTerrain, and splits it into pooled IslandChunk
 * objects that are positioned, filled, coloured and painted. The grid comes either from a
 * serialized IslandGeneratorData asset (LoadIslandFromData, then CreateIsland(data, ...)) or from
 * random generation. In the random path, GenerateLayers grows stacked 2D layers from
 * initial_layer, merges layers of equal height and writes them above ground_level. GenerateMap, or
 * the frame-spread GenerateMapRutine, then places one chunk per grid cell, records it in both
 * island_chunks and chunks, and fires OnGenerated. The editing and flood-fill methods read and
 * write BaseTerrain alongside the chunk tiles, and every array and loop depends on
 * size_x/size_y/size_z, so SetSize must run before Initialize allocates anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using SimplexNoise;
using UnityEngine.Events;


/// <summary>
/// ExecuteInEditMode makes Awake, OnEnable, Start and Update run in the editor as well, which is
/// why several methods branch on Application.isPlaying and take a synchronous path outside play
/// mode.
/// </summary>
[Serializable, RequireComponent(typeof(ColorPicker)), ExecuteInEditMode]
public class IslandGenerator : BasicPooleableObject
{
    /// <summary>
    /// Deserialized island description filled by LoadIslandFromData; IncreaseSize and
    /// UpdateChunksize also rebuild it from the live state through GetIslandData before recreating
    /// the island.
    /// </summary>
    [HideInInspector]
    public IslandGeneratorData data;
    /// <summary>
    /// Serialized bytes read by LoadIslandFromData; RefreshIsland and GenerateEditorIsland return
    /// at once while it is null, and LoadIslandFromData first tries Resources
    /// "SavedIslands/&lt;object name&gt;" to fill it.
    /// </summary>
    public TextAsset data_asset;
    /// <summary>
    /// Instantiated once per chunk slot by CreateChunkPool; its localScale also multiplies chunk
    /// positions, environment object positions and the centring offset of the parent objects.
    /// </summary>
    public GameObject island_chunk_prefab;
    [HideInInspector]
    public List<GameObject> enviro_prefab = new List<GameObject>();

    [SerializeField]
    private SIslandMaterialsManager island_materials;
    /// <summary>
    /// When set, GenerateLayers ends with GenerateAssets, which overwrites surface cells of
    /// BaseTerrain with tile-type flag values.
    /// </summary>
    public bool allow_assets;
    [SerializeField]
    public int SIZE;
    [HideInInspector, SerializeField, Tooltip("Number of formations"), Range(1, 10)]
    private int superficial_layers  = 3;
    [SerializeField, Tooltip("Max height"), Range(1, 40)]
    private int max_height = 2;
    [SerializeField, Tooltip("As higher each layer has less size"), Range(0.5f, 25)]
    private float generation_decrease = 2;
    [SerializeField, Tooltip("Levels of ground layers"), Range(0, 15)]
    private int ground_level = 1;
    [HideInInspector, SerializeField, Tooltip("Max height vegetation"), Range(0, 15)]
    private int max_height_vegetation = 1;
    [HideInInspector, SerializeField]
    private ColorComplementary island_color;
    [NonSerialized]
    private Palette palette_island;
    /// <summary>
    /// Name of the palette most recently applied by the colour methods.
    /// </summary>
    private string name_palette;

    [HideInInspector, SerializeField]
    private LayerGeneration initial_layer;
    [NonSerialized]
    private Texture2D pattern_texture;

    [HideInInspector]
    public List<LayerGeneration> list_layers = new List<LayerGeneration>();
    [SerializeField]
    public Dictionary<WorldPos, IslandChunk> chunks = new Dictionary<WorldPos, IslandChunk>();
    /// <summary>
    /// Same chunks as the dictionary, indexed by chunk coordinates rather than cell coordinates;
    /// PaintChunks and PaintRutine walk it.
    /// </summary>
    public IslandChunk[,,] island_chunks;

    /// <summary>
    /// Chunk counts per axis set by SetSize; BaseTerrain is always allocated as these counts times
    /// chunkSize, and all loops and range checks use them.
    /// </summary>
    public int size_x;
    public int size_y;
    public int size_z;

    /// <summary>
    /// Holds the chunk objects that GenerateMap draws from; CreateChunkPool or
    /// GeneratePoolFromChilds must fill it with size_x*size_y*size_z entries first.
    /// </summary>
    private PoolManager<IslandChunk> pool_chunks = new PoolManager<IslandChunk>();

    public GameObject parent_chunks;
    public GameObject parent_enviroment;
    /// <summary>
    /// When unassigned it is taken from this object's third child by the build paths; its objects
    /// are re-materialed, raised or lowered by edits and given Rigidbodies.
    /// </summary>
    public GameObject parent_custom_objects;
    private PoolManager<EnvironmentObjects> pool_enviro_objects = new PoolManager<EnvironmentObjects>();
    [SerializeField]
    public int[,,] BaseTerrain;
    [NonSerialized]
    public UnityEvent OnGenerated = new UnityEvent();
    [NonSerialized]
    private UnityEvent OnRendered;

	[NonSerialized]
	private IslandsManager islands_manager;

	private IslandChunk aux_search_chunk;
    
    /// <summary>
    /// Tiles whose state is kept by coordinates; AddPersistentTile replaces entries with equal
    /// coordinates, and size changes or regeneration clear the list.
    /// </summary>
    private List<IslandTilePersistent> list_persistent_tiles = new List<IslandTilePersistent>();

    /// <summary>
    /// CreateRandomIsland clears this so that Start does not queue an already built island with the
    /// IslandsManager.
    /// </summary>
    private bool has_to_initialize_start = true;
    [HideInInspector]
    public string custom_palette_name;

    /// <summary>
    /// Chooses between the custom palette path and the random palette path in CreateIsland(data).
    /// </summary>
    public bool random_color = true;

    #region GETTERS/SETTERS

    public SIslandMaterialsManager IslandsMaterials {
        get {
            return island_materials;
        }
    }

    public ColorComplementary IslandColor { get { return island_color; } }

    public Palette PaletteIsland {
        get { return palette_island; }
        set { palette_island = value; }
    }
    public LayerGeneration InitialLayer {
        get { return initial_layer; }
        set { initial_layer = value; }
    }

    public int SuperficialLayers {
        get { return superficial_layers; }
        set { superficial_layers = value; }
    }
    public int MaxHeight {
        get { return max_height; }
        set { max_height = value; }
    }
    public float GenerationDecrease {
        get { return generation_decrease; }
        set { generation_decrease = value; }
    }
    public int GroundLevel {
        get { return ground_level; }
        set { ground_level = value; }
    }
    public List<IslandTilePersistent> ListPersistentTiles {
        get { return list_persistent_tiles; }
    }

    #endregion
    
    #region MONO_FUNCTIONS
    /// <summary>
    /// In play mode the runtime components are ensured; in the editor only SIslandLogic is added
    /// when missing.
    /// </summary>
    void Awake() {

        if (Application.isPlaying) {
            AddScripts();
        } else {
            if (GetComponent<SIslandLogic>() == null) {
                gameObject.AddComponent<SIslandLogic>();
            }
        }
    }

    /// <summary>
    /// Removes SBaseDistanceCulling and adds each listed component only when it is absent, so
    /// repeated calls never stack duplicates; parent_chunks must already be assigned because its
    /// component is checked last.
    /// </summary>
    void AddScripts() {
        SBaseDistanceCulling s = GetComponent<SBaseDistanceCulling>();
        if (s != null) {
            DestroyImmediate(s);
        }

        if (GetComponent<SCullUnderwater>() == null) {
            gameObject.AddComponent<SCullUnderwater>();
        }

        if (GetComponent<SResetIsland>() == null) {
            gameObject.AddComponent<SResetIsland>();
        }
        if (GetComponent<SIslandBounds>() == null) {
            gameObject.AddComponent<SIslandBounds>();
        }
        if (GetComponent<SIslandTrigger>() == null) {
            gameObject.AddComponent<SIslandTrigger>();
        }
        if (GetComponent<SIslandLogic>() == null) {
            gameObject.AddComponent<SIslandLogic>();
        }
        if (GetComponent<SStarfallIslandBehaviour>() == null) {
            gameObject.AddComponent<SStarfallIslandBehaviour>();
        }
        if (GetComponent<SIslandBoxesVanish>() == null) {
            gameObject.AddComponent<SIslandBoxesVanish>();
        }
        if (GetComponent<SIslandMoleManager>() == null) {
            gameObject.AddComponent<SIslandMoleManager>();
        }

        if (parent_chunks.GetComponent<SIgnoreStaticBatch>() == null) {
            parent_chunks.gameObject.AddComponent<SIgnoreStaticBatch>();
        }
    }

    void Start() {
        // Runs only in play mode and only for islands not already built by CreateRandomIsland.
        if (!Application.isPlaying || !has_to_initialize_start) { return; }
        
        // When no save is being loaded, the island is queued for generation and AllIslandsCreated
        // is subscribed with the argument 10 to the manager's all-loaded event.
        if (!Singleton.Instance.HasToLoad) {
            Singleton.Instance.IslandsManager.AddIslandToGenerate(this);
            Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(AllIslandsCreated, 10);
        }
    }

    /// <summary>
    /// Gives every chunk child and every non-trigger BoxCollider under parent_custom_objects a
    /// Rigidbody when it has none; kinematic with gravity off, so physics never moves them while
    /// they still take part in collisions.
    /// </summary>
    void AllIslandsCreated() {
        for (int i = 0; i < parent_chunks.transform.childCount; ++i) {
            if ( parent_chunks.transform.GetChild(i).GetComponent<Rigidbody>() == null) {
                Rigidbody rb = parent_chunks.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                rb.useGravity = false;
                rb.isKinematic = true;
            }
        }
        // The true argument also collects colliders on inactive objects, so hidden custom objects
        // get their Rigidbody too.
        BoxCollider[] custom_box_colliders = parent_custom_objects.GetComponentsInChildren<BoxCollider>(true);
        for (int n = 0; n < custom_box_colliders.Length; ++n) {
            if (!custom_box_colliders[n].isTrigger) {
                if (custom_box_colliders[n].transform.GetComponent<Rigidbody>() == null) {
                    Rigidbody rb = custom_box_colliders[n].gameObject.AddComponent<Rigidbody>();
                    rb.useGravity = false;
                    rb.isKinematic = true;
                }
            }
        }
    }

    public void SequentialGeneration() {
        InitializeFromAwake();
    }
    #endregion
 
    #region EDITOR_REFRESH
    /// <summary>
    /// Editor-only: enabling the component in edit mode rebuilds the island from its data asset.
    /// </summary>
    public void OnEnable() {
        if (!Application.isPlaying) {
            RefreshIsland();
        }
    }


    IEnumerator RefreshIslandCoroutine() {
        yield return null;
    }


    #endregion
    /// <summary>
    /// Editor rebuild that reuses the existing chunk children as the pool instead of instantiating
    /// new ones, then builds from the deserialized data with update off.
    /// </summary>
    void RefreshIsland(bool has_to_paint = true) {
        if (data_asset == null) { return; }
        // Fresh pools discard any references left from an earlier rebuild before the children are
        // gathered again.
        pool_chunks = new PoolManager<IslandChunk>();
        pool_enviro_objects = new PoolManager<EnvironmentObjects>();

        InitializeIslandMaterials();

        // Registers this generator as the global one before chunks are built.
        Singleton.Instance.WorldGenerator = this;

        // Uses the size fields held before the data is applied, so parent_chunks must already have
        // at least size_x*size_y*size_z children or GetChild throws.
        GeneratePoolFromChilds();

        if (data_asset != null) {
            LoadIslandFromData();
            CreateIsland(data, false, has_to_paint);
        }

        if (parent_custom_objects == null) {
            parent_custom_objects = transform.GetChild(2).gameObject;
        }
    }



    void OnApplicationQuit() {
    }
    #region POOLING
    /// <summary>
    /// One chunk object per slot; for example SIZE 2 gives sizes 2, 3, 2 and therefore 12
    /// instances, all parented to parent_chunks.
    /// </summary>
    void CreateChunkPool() {
        for (int i = 0; i < size_x * size_y * size_z; ++i) {
            GameObject instantiated = GameObject.Instantiate(island_chunk_prefab);
            instantiated.transform.parent = parent_chunks.transform;
            pool_chunks.Add(instantiated.GetComponent<IslandChunk>());
        }
    }

    /// <summary>
    /// Counterpart of CreateChunkPool for the editor, taking the first size_x*size_y*size_z
    /// existing children in order as pool entries.
    /// </summary>
    void GeneratePoolFromChilds() {
        for (int i = 0; i < size_x * size_y * size_z; ++i) {
            GameObject container_go = parent_chunks.transform.GetChild(i).gameObject;
            container_go.transform.parent = parent_chunks.transform;
            pool_chunks.Add(container_go.GetComponent<IslandChunk>());
        }
    }
    /// <summary>
    /// Fills the environment pool with number_of_pools copies of each prefab that has
    /// EnvironmentObjects, all parented under parent_enviroment.
    /// </summary>
    void CreatePoolOfEnviro() {
        for (int i = 0; i < enviro_prefab.Count; ++i) {
            if (enviro_prefab[i].GetComponent<EnvironmentObjects>() != null) {
                int number_of_pools = enviro_prefab[i].GetComponent<EnvironmentObjects>().number_of_pools;

                for (int n = 0; n < number_of_pools; ++n) {
                    GameObject instantiated = GameObject.Instantiate(enviro_prefab[i]);
                    instantiated.transform.parent = parent_enviroment.transform;
                    pool_enviro_objects.Add(instantiated.GetComponent<EnvironmentObjects>());
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Creates the materials manager on first use; both branches then initialize it from
    /// island_color, passed by ref so the manager may replace it.
    /// </summary>
    void InitializeIslandMaterials() {
        if (island_materials == null) {
            island_materials = new SIslandMaterialsManager();
            island_materials.Initialize(ref island_color, this);
        } else {
            island_materials.Initialize(ref island_color, this);
        }
    }
    /// <summary>
    /// Full rebuild from the data asset: old chunk children are destroyed and a new pool is made,
    /// and the data is deserialized only on the first call because data_island_loaded stays set
    /// afterwards.
    /// </summary>
    public void InitializeFromAwake() {
        TGScriptUtils.DestroyChildren(parent_chunks);
        pool_chunks.ClearAll();

        InitializeIslandMaterials();

        Singleton.Instance.WorldGenerator = this;

        CreateChunkPool();
        if (data_asset != null) {
            if (!data_island_loaded) {
                LoadIslandFromData();
            }
            CreateIsland(data, true, true);
        }

        if (parent_custom_objects == null) {
            parent_custom_objects = transform.GetChild(2).gameObject;
        }
    }

    /// <summary>
    /// Truncates the float to SIZE and gives size_y one chunk more than the horizontal counts, so
    /// SIZE 3 yields 3, 4, 3 chunks; size_x always equals size_z.
    /// </summary>
    public void SetSize(float _size) {
        SIZE = (int)_size;
        int x = Mathf.FloorToInt((_size) / IslandChunk.chunkSize);
        x++;
        size_x = SIZE;
        size_y = SIZE + 1;
        size_z = SIZE;
    }

    /// <summary>
    /// Random build; the order matters: SetSize before Initialize so the arrays get the new size,
    /// SetRandomValues before GenerateLayers, and CreateChunkPool before GenerateMapRutine draws
    /// from the pool.
    /// </summary>
    public void CreateRandomIsland(int _size) {

        if (_size == 0) {
            SIZE = 1;
        }
        Debug.Log("Random Island");
        // SetSize reassigns SIZE from _size right after, so the final SIZE is whatever was passed
        // in.
        SIZE = _size;
        SetSize(_size);

        Initialize();
        SetRandomValues();
        has_to_initialize_start = false;
        gameObject.SetActive(true);

        TGScriptUtils.DestroyChildren(parent_chunks);
        pool_chunks.ClearAll();

        InitializeIslandMaterials();

        Singleton.Instance.WorldGenerator = this;

        CreateChunkPool();

        GenerateLayers();

        // Runs with update and paint on, so OnGenerated fires only after PaintRutine completes.
        StartCoroutine(GenerateMapRutine(true, true));
    }

    /// <summary>
    /// The RANDOM ISLAND GENERATION
    /// </summary>
    private void SetRandomValues() {
        // The palette comes from the IslandsManager rather than from a parent archipelago.
        island_color.SetAsPalette(Singleton.Instance.IslandsManager.GetRandomPalette());
        MaxHeight = UnityEngine.Random.Range(4, 5);
        // Shrink rate of the base layer falls with island size: SIZE 10 gives 8 - 1.212 = 6.788,
        // while SIZE 60 gives 0.728, which the clamp raises to 2.
        initial_layer.survavility_decrease = 8f - (0.1212f * (float)SIZE);
        initial_layer.survavility_decrease = Mathf.Clamp(initial_layer.survavility_decrease, 2, 20);
        GenerationDecrease = 7f - (0.05f * (float)SIZE);
        generation_decrease = Mathf.Clamp(generation_decrease, 2, 10);
        generation_decrease = 1;
        // Single-chunk islands get a taller solid base (15..19 rows) than larger ones (10..13),
        // since integer Range excludes its upper bound.
        if (SIZE > 1) {
            GroundLevel = UnityEngine.Random.Range(10, 14);
        } else {
            GroundLevel = UnityEngine.Random.Range(15, 20);
        }
        // Integer Range excludes the upper bound, so the branching count is 3 or 4.
        SuperficialLayers = UnityEngine.Random.Range(3, 5);
        AssignPatternTexture();
    }

    /// <summary>
    /// Builds from the current sizes and parameters with a fresh complementary colour set; unlike
    /// the data overload it does not call SetSize, so size_x/size_y/size_z must already be valid.
    /// </summary>
    public void CreateIsland() {
        Initialize();

        island_color.CreateComplementary();
        island_materials.Initialize(ref island_color, this);
        GenerateLayers();
        StartCoroutine(GenerateMapRutine());

        gameObject.SetActive(true);
    }

    bool data_island_loaded = false;
    /// <summary>
    /// Data-driven build: sizes from the data, new empty arrays, all pooled objects returned, a
    /// palette chosen, then the stored layers and BaseTerrain applied and the chunks placed.
    /// </summary>
    public void CreateIsland(IslandGeneratorData _data, bool _has_to_update = true, bool _has_to_paint = false) {
        
        SIZE = _data.size;
        SetSize(SIZE);

        Initialize();
        
        // Pooled chunks and environment objects are released first so the following build can draw
        // every one of them again.
        pool_chunks.FreeAll();
        pool_enviro_objects.FreeAll();
        island_color = _data.island_color;
        island_color.CreateComplementary();
        // When no palette source yields a result, the colour stored in the data, with its
        // complementary set, stays in use.
        if (!random_color) {
            if (!string.IsNullOrEmpty(custom_palette_name)) {
                PaletteItems palette_items = Resources.Load<PaletteItems>("Palettes/ListPalettes");
                if (palette_items != null) {
                    Palette found_palette = palette_items.GetPaletteByName(custom_palette_name);
                    if (found_palette != null) {
                        island_color.SetAsPalette(found_palette);
                    }
                }
            } else if (Singleton.Instance.PalettesManager != null) {
                Palette picked_palette = Singleton.Instance.PalettesManager.GetRandomPalette();
                if (picked_palette != null) {
                    island_color.SetAsPalette(picked_palette);
                }
            }
        } else {
            // Outside play mode the palette comes from PalettesManager; in play mode a parent
            // SArchipelago takes precedence and PalettesManager is the fallback.
            if (!Application.isPlaying) {
                if (Singleton.Instance.PalettesManager != null) {
                    Palette picked_palette = Singleton.Instance.PalettesManager.GetRandomPalette();
                    if (picked_palette != null) {
                        island_color.SetAsPalette(picked_palette);
                        name_palette = picked_palette.name_palette;
                    }
                }
            } else {
                SArchipelago architelago = transform.GetComponentInParent<SArchipelago>();
                if (architelago != null) {
                    Palette picked_palette = architelago.GetRandomPalette();
                    if (picked_palette != null) {
                        island_color.SetAsPalette(picked_palette);
                        name_palette = picked_palette.name_palette;
                    }
                } else {
                    if (Singleton.Instance.PalettesManager != null) {
                        Palette picked_palette = Singleton.Instance.PalettesManager.GetRandomPalette();
                        if (picked_palette != null) {
                            island_color.SetAsPalette(picked_palette);
                            name_palette = picked_palette.name_palette;
                        }
                    }
                }
            }
        }

        if (island_materials != null) {
            island_materials.Initialize(ref island_color, this);
        }
        // Runs after Initialize, so the BaseTerrain from the data replaces the freshly allocated
        // one; its dimensions must match the sizes times chunkSize or later indexing fails.
        SetIslandAsData(_data);

        // Play mode spreads chunk placement over frames; the editor builds everything in this
        // call.
        if (Application.isPlaying) {
            StartCoroutine(GenerateMapRutine(_has_to_update, _has_to_paint));
        } else {
            GenerateMap(_has_to_update, _has_to_paint);
        }
    }

    /// <summary>
    /// Copies the stored generation parameters, layers, terrain and persistent tiles onto this
    /// generator and allocates a new chunk index array for the current sizes.
    /// </summary>
    private void SetIslandAsData(IslandGeneratorData _data) {
        initial_layer = _data.initial_layer;
        superficial_layers = _data.initial_iterations_layer;
        max_height = _data.max_layers;
        generation_decrease = _data.generation_decrease;
        ground_level = _data.ground_level;
        list_layers = _data.list_layers;
        island_chunks = new IslandChunk[size_x, size_y, size_z];
        BaseTerrain = _data.BaseTerrain;
        list_persistent_tiles = _data.list_persistent_tiles;
    }

    /// <summary>
    /// Must follow SetSize: both arrays are sized from size_x/size_y/size_z, and the chunk
    /// dictionary is replaced so that re-adding the same WorldPos keys does not throw.
    /// </summary>
    void Initialize() {
        // A build still running would go on writing into the new grid.
        StopAllCoroutines();
        chunks = new Dictionary<WorldPos, IslandChunk>();

        island_chunks = new IslandChunk[size_x, size_y, size_z];
        BaseTerrain = new int[size_x * IslandChunk.chunkSize, size_y * IslandChunk.chunkSize, size_z * IslandChunk.chunkSize];
        islands_manager = Singleton.Instance.IslandsManager;
    }

    /// <summary>
    /// Two passes: every chunk is marked, started and updated before any is painted, so ForcePaint
    /// on one chunk runs after all chunks have updated.
    /// </summary>
    private void PaintChunks() {
        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    island_chunks[x, y, z].update = true;
                    island_chunks[x, y, z].Start();
                    island_chunks[x, y, z].Update();
                }
            }
        }
        
        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    island_chunks[x, y, z].ForcePaint();
                }
            }
        }
    }

    /// <summary>
    /// Re-applies island materials to custom objects and chunks.
    /// </summary>
    public void OnIslandOnrange() {
        SetAssetsMaterials();
    }

    /// <summary>
    /// Does nothing in the editor; in play mode it walks both hierarchies so every descendant
    /// receives the island materials.
    /// </summary>
    private void SetAssetsMaterials() {
        if (Application.isPlaying) {
            SetMaterialsRecursively(parent_custom_objects);
            SetMaterialsRecursively(parent_chunks);
        }
    }

    public void SetMaterialsAsDefault() {
        SetOriginalsMaterialsRecursively(parent_custom_objects);
    }

    /// <summary>
    /// Depth-first walk that resets each object and all its descendants to their default materials.
    /// </summary>
    private void SetOriginalsMaterialsRecursively(GameObject _go) {
        island_materials.SetAsDefault(_go);

        for (int i = 0; i < _go.transform.childCount; ++i) {
            SetOriginalsMaterialsRecursively(_go.transform.GetChild(i).gameObject);
        }
    }

    private void SetMaterialsRecursively(GameObject _go) {
        island_materials.SetObjMaterials(_go);

        for (int i = 0; i < _go.transform.childCount; ++i) {
            SetMaterialsRecursively(_go.transform.GetChild(i).gameObject);
        }
    }

    public void OptimizeGeneratedIsland() {
    }
    #region GENERATION
    /// <summary>
    /// Pipeline order: seed the base layer, carve it with noise, grow child layers, colour them,
    /// merge by height, flag sediment, then write into BaseTerrain and optionally tag assets;
    /// PutLayersIntoTerrain relies on the merge making list index equal height.
    /// </summary>
    void GenerateLayers() {
        list_layers.Clear();
        initial_layer.GenerateMap(size_x * IslandChunk.chunkSize);
        initial_layer.LayerColor = GetColorByHeight(0);
        ModifyLayerByNoise();
        list_layers.Add(initial_layer);
        RecursiveLayerGeneration(initial_layer, 0, 0, superficial_layers);
        FillLayerColors();     
        CollapseLayers();
        for (int i = 0; i < list_layers.Count; ++i) {
            // Range(0, 10) yields 0..9 and values 5..9 pass, so each merged layer becomes sediment
            // with a one-in-two chance.
            if (UnityEngine.Random.Range(0,10) > 4) {
                list_layers[i].IsSediment = true;
            }
        }
        PutLayersIntoTerrain();

        if (allow_assets) {
            GenerateAssets();
        }
    }



    /// <summary>
    /// Clears base-layer cells where scaled noise falls below 0.2; the position term makes islands
    /// at different places differ, and the random offset of 0..10 makes repeated runs at one place
    /// differ too.
    /// </summary>
    private void ModifyLayerByNoise() {
        Vector3 pos = transform.position;
        float random_value = UnityEngine.Random.Range(0f, 10f);
        for (int x = 0; x < initial_layer.size; ++x) {
            for (int z = 0; z < initial_layer.size; ++z) {
                if (initial_layer.GetValue(x, z) == 1) {
                    float perlin_value = Noise.ScaledNoise(pos.x + x + random_value, pos.z + z + random_value, 0.05f);
                    if (perlin_value < .2f) {
                        initial_layer.SetValue(x, z, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a layer the colour of the layer before it when the shapes match: an inner layer if the
    /// next one sits two heights higher, otherwise an inner layer at height max_height*2, and the
    /// last layer if the previous one sits two heights lower; the first layer keeps its own.
    /// </summary>
    private void FillLayerColors() {
        int number_of_layers = this.list_layers.Count;
        for (int i = 0; i < number_of_layers; ++i) {
            if (i > 0) {
                if (i < number_of_layers - 1) {
                    if (list_layers[i + 1].LayerHeight == list_layers[i].LayerHeight + 2) {
                        if (list_layers[i].IsSame(list_layers[i + 1])) {
                            list_layers[i].LayerColor = list_layers[i - 1].LayerColor;
                        }
                    } else {
                        if (list_layers[i].LayerHeight == max_height * 2) {
                            if (list_layers[i].IsSame(list_layers[i - 1])) {
                                list_layers[i].LayerColor = list_layers[i - 1].LayerColor;
                            }
                        }
                    }
                } else {
                    if (list_layers[i - 1].LayerHeight == list_layers[i].LayerHeight - 2) {
                        if (list_layers[i - 1].LayerHeight == list_layers[i].LayerHeight - 2) {
                            if (list_layers[i - 1].IsSame(list_layers[i])) {
                                list_layers[i].LayerColor = list_layers[i - 1].LayerColor;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces list_layers with max_height + 1 layers, one per height 0..max_height; for example
    /// max_height 4 yields 5 layers at heights 0..4.
    /// </summary>
    private void CollapseLayers() {
        LayerGeneration map = new LayerGeneration(initial_layer, 0);
        List<LayerGeneration> new_layers = new List<LayerGeneration>();
        for (int i = 0; i < max_height + 1; ++i) {
            // Each merged layer starts as a copy of the first layer found at that height, or of
            // list_layers[0] when none exists, and then overlaps every layer of that height.
            map = new LayerGeneration(GetLayerByHeight(i), i);
            GenerateCollapsedLayer(ref map, i);
            new_layers.Add(map);
        }
        list_layers = new_layers;
    }

    /// <summary>
    /// Linear search for the first layer at the given height; when none matches it falls back to
    /// list_layers[0], so list_layers must not be empty.
    /// </summary>
    private LayerGeneration GetLayerByHeight(int _height) {
        for (int i = 0; i < list_layers.Count; ++i) {
            if (list_layers[i].LayerHeight == _height) {
                return list_layers[i];
            }
        }
        return list_layers[0];
    }

    /// <summary>
    /// Forces the target's height and overlaps into it every layer currently listed at that height;
    /// the source list is read while the caller builds a separate new list.
    /// </summary>
    void GenerateCollapsedLayer(ref LayerGeneration _layer, int _height_to_collapse) {
        _layer.LayerHeight = (_height_to_collapse);
        for (int i = 0; i < list_layers.Count; ++i) {
            if (list_layers[i].LayerHeight == _height_to_collapse) {
                _layer.OverlapLayers(list_layers[i]);
            }
        }
    }

    /// <summary>
    /// Fills rows below ground_level from layer 0 and row y above from layer y - ground_level; e.g.
    /// ground_level 12 with 5 layers fills rows 0..11 from layer 0, rows 12..16 from layers 0..4,
    /// and leaves higher rows at 0.
    /// </summary>
    void PutLayersIntoTerrain() {
        for (int y = 0; y < (size_y) * IslandChunk.chunkSize; ++y) {
            for (int x = 0; x < size_x * IslandChunk.chunkSize; ++x) {
                for (int z = 0; z < size_z * IslandChunk.chunkSize; ++z) {
                    if (y <= ground_level - 1) {
                        BaseTerrain[x, y, z] = (byte)list_layers[0].GetValue(x, z);
                    } else if (y - ground_level < list_layers.Count) {
                        // Only empty cells are written, so values already placed by
                        // ModifyBaseTerrain on lower passes survive.
                        if (BaseTerrain[x, y, z] == 0) {
                            BaseTerrain[x, y, z] = (byte)list_layers[y - ground_level].GetValue(x, z);
                        }

                        if (list_layers[y - ground_level].GetValue(x, z) == 1 && y > ground_level + 15) {
                            if (list_layers[y - ground_level].GetValue(x + 1, z) == 0) {
                                // Range(0, 40) == 1 gives a one-in-40 chance of a two-cell column
                                // beside a layer edge on the +x side; the -x branch uses one in 50
                                // and three cells.
                                if (UnityEngine.Random.Range(0, 40) == 1) {
                                    if (x + 1 > 0 && x + 1 < size_x * IslandChunk.chunkSize) {
                                        for (int i = 0; i < 2; ++i) {
                                            ModifyBaseTerrain((x + 1), y + i, z, 1);
                                        }
                                    }
                                }
                            }
                            if (list_layers[y - ground_level].GetValue(x - 1, z) == 0) {
                                if (UnityEngine.Random.Range(0, 50) == 1) {
                                    if (x - 1 > 0 && x + 1 < size_x * IslandChunk.chunkSize) {
                                        for (int i = 0; i < 3; ++i) {
                                            ModifyBaseTerrain((x - 1), y + i, z, 1);
                                        }
                                    }
                                }
                            }

                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Bounds-checked write to BaseTerrain that logs each change; out-of-range coordinates are
    /// ignored.
    /// </summary>
    void ModifyBaseTerrain(int x, int y, int z, byte value) {

        if (InRange(x) && InRangeVertical(y) && InRange(z)) {
            BaseTerrain[x, y, z] = (int)value;
            Debug.Log("Terrain modified atx_" + x + "y_" + y + "z_" + z);
        }
    }

    int GetTerrainValue(Vector3 _vec) {
        return GetTerrainValue((int)_vec.x, (int)_vec.y, (int)_vec.z);
    }

    /// <summary>
    /// Returns -1 for coordinates outside the grid, which callers treat as distinct from 0 (air),
    /// so edges act as neither open nor solid in the fill and edge tests.
    /// </summary>
    int GetTerrainValue(int x, int y, int z) {
        if (InRange(x) && InRangeVertical(y) && InRange(z)) {
            return BaseTerrain[x, y, z];
        }
        return -1;
    }

    /// <summary>
    /// Checks both x and z against size_x; this holds because SetSize always makes size_z equal to
    /// size_x.
    /// </summary>
    public bool InRange(int index) {
        if (index < 0 || index >= size_x * IslandChunk.chunkSize) {
            return false;
        }

        return true;
    }
    public bool InRangeVertical(int index) {
        if (index < 0 || index >= size_y * IslandChunk.chunkSize) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks base-layer cells with exactly one neighbour as value 4 at row ground_level, which
    /// GenerateAssets later reads as a DOCK tile.
    /// </summary>
    void GenerateSpecialAssets() {
        for (int x = 0; x < list_layers[0].size; ++x) {
            for (int z = 0; z < list_layers[0].size; ++z) {
                if (list_layers[0].GetValue(x, z) == 1) {
                    int neigh_count = list_layers[0].GetNeighboursCount(x, z);
                    if (neigh_count == 1) {
                        BaseTerrain[x, ground_level, z] = 4;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each non-empty cell in the vegetation band below the top row, samples the manager's
    /// noise at the cell's world position and stores SURFACE (or DOCK for value 4) combined with
    /// flag ranges; e.g. 28 gives SURFACE|GRASS|TREE and 12 gives SURFACE|ROCK.
    /// </summary>
    void GenerateAssets() {
        LayerGeneration alpha_grass_layers = new LayerGeneration();
        alpha_grass_layers.survavility_decrease = 10f;
        alpha_grass_layers.GenerateMap(size_x * IslandChunk.chunkSize, initial_layer);

        alpha_grass_layers.ChangeValueTo(2);

        for (int y = 0; y < size_y * IslandChunk.chunkSize; ++y) {
            for (int x = 0; x < size_x * IslandChunk.chunkSize; ++x) {
                for (int z = 0; z < size_z * IslandChunk.chunkSize; ++z) {
                    if (y + 1 < size_y * IslandChunk.chunkSize) {
                        if (BaseTerrain[x, y, z] != 0) {
                            if (y >= ground_level && y < ground_level + max_height_vegetation) {
                                // The island's transform position is added so that neighbouring
                                // islands get different vegetation patterns from the same noise
                                // field.
                                float result = islands_manager.GetNoiseAtPos((int)(x + this.transform.position.x), (int)(y + this.transform.position.y), (int)(z + this.transform.position.z));
                                ISLAND_TILE_TYPE my_type = ISLAND_TILE_TYPE.SURFACE;

                                if (BaseTerrain[x, y, z] == 4) {
                                    my_type = ISLAND_TILE_TYPE.DOCK;
                                }

                                if (result > 15 && result < 30) {
                                    my_type |= ISLAND_TILE_TYPE.GRASS;
                                }

                                if (result > 60 && result < 70) {
                                    my_type |= ISLAND_TILE_TYPE.GRASS;
                                }

                                if (result > 25 && result < 35) {
                                    my_type |= ISLAND_TILE_TYPE.TREE;
                                }
                                if (result > 10 && result < 20) {
                                    my_type |= ISLAND_TILE_TYPE.ROCK;
                                }

                                if (result > 70 && result < 80) {
                                    my_type |= ISLAND_TILE_TYPE.ROCK;
                                }

                                BaseTerrain[x, y, z] = (int)my_type;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps 1 to a plain IslandTile and any other value to air.
    /// </summary>
    IslandTile ReturnTileByID(int _value) {
        if (_value == 1) {
            return new IslandTile();
        }
        return new IslandTileAir();
    }

    /// <summary>
    /// Depth-first growth: each child sits one height above its parent, and the branch count drops
    /// by one per level; superficial_layers 3 with max_height 2 makes 3 layers at height 1 and 2
    /// under each, 9 in all besides the base.
    /// </summary>
    void RecursiveLayerGeneration(LayerGeneration _parent_layer, int _height, int _level, int _iterations) {
        if (_level == max_height) {
            return;
        }

        _iterations = Mathf.Clamp(_iterations, 1, 4);
        for (int i = 0; i < _iterations; ++i) {
            LayerGeneration map = new LayerGeneration(_parent_layer, _height + 1);

            // Adds the extra shrink rate to the child's value before its map is grown inside the
            // parent's footprint.
            map.survavility_decrease += generation_decrease;
            map.GenerateMap(size_x * IslandChunk.chunkSize, _parent_layer);

            map.LayerColor = GetColorByHeight(map.LayerHeight);

            list_layers.Add(map);
            RecursiveLayerGeneration(map, _height + 1, _level + 1, _iterations - 1);
        }
    }
    /// <summary>
    /// Uses the same y to layer mapping as PutLayersIntoTerrain; rows below ground_level and rows
    /// above the last layer are never sediment.
    /// </summary>
    public bool IsLayerSediment(int _height) {
        if (_height < ground_level) { return false; }
        if (_height - ground_level < list_layers.Count) {
            if (list_layers[_height - ground_level].IsSediment) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Base layer gets magenta and every other height cyan; FillLayerColors may later copy colours
    /// between layers.
    /// </summary>
    public Color GetColorByHeight(int _height) {
        if (_height == 0) {
            return new Color(1, 0, 1, 1);
        } else {
            return new Color(0, 1, 1, 1);
        }
    }

    /// <summary>
    /// Colour of a terrain row: rows below ground_level use layer 0, rows past the layers use
    /// green, and alpha alternates 1 on even and 0 on odd heights; e.g. ground_level 12 and height
    /// 13 gives layer 1's colour with alpha 0.
    /// </summary>
    public Color GetColorByLayer(int _height) {
        if (_height < ground_level) {
            Color ground_color = list_layers[0].LayerColor;
            if (_height % 2 == 0) {
                ground_color.a = 1;
            } else {
                ground_color.a = 0;
            }
            return ground_color;
        } else {
            if (_height - ground_level < list_layers.Count) {
                Color ground_color = list_layers[_height - ground_level].LayerColor;
                if (_height % 2 == 0) {
                    ground_color.a = 1;
                } else {
                    ground_color.a = 0;
                }
                return ground_color;
            } else {
                Color ground_color = new Color(0, 1, 0, 0);
                if (_height % 2 == 0) {
                    ground_color.a = 1;
                } else {
                    ground_color.a = 0;
                }
                return ground_color;
            }
        }
    }

    /// <summary>
    /// Picks a random texture from Resources "WorldMapping Textures"; with none found the previous
    /// texture is kept, and the guard keeps the index of 0 from being used on an empty array.
    /// </summary>
    public void AssignPatternTexture() {
        Texture2D[] pattern = Resources.LoadAll<Texture2D>("WorldMapping Textures");
        int random_number = UnityEngine.Random.Range(0, pattern.Length);
        if (pattern.Length > 0) {
            pattern_texture = pattern[random_number];
        }
    }

    public Texture2D GetPatternTexture() {
        return pattern_texture;
    }
    #endregion
    #region CHUNKS
    /// <summary>
    /// Synchronous placement: each chunk takes its local position from its index times chunkSize
    /// times the prefab scale, is filled, coloured and registered; then the parents are centred and
    /// the chunks optionally painted before OnGenerated.
    /// </summary>
    private void GenerateMap(bool has_to_update = true, bool _has_to_paint = false) {

        float time = Time.realtimeSinceStartup;
        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    WorldPos worldPos = new WorldPos(x * IslandChunk.chunkSize, y * IslandChunk.chunkSize, z * IslandChunk.chunkSize);
                    Vector3 pos_to_instantiate = new Vector3((x * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.x, (y * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.y, (z * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.z);
                    IslandChunk instantiated_go = pool_chunks.InstantiateObject(pos_to_instantiate, Quaternion.identity);
                    instantiated_go.transform.parent = parent_chunks.transform;
                    instantiated_go.transform.localPosition = pos_to_instantiate;
                    instantiated_go.transform.localRotation = Quaternion.identity;
                    island_chunks[x, y, z] = instantiated_go.GetComponent<IslandChunk>();
                    island_chunks[x, y, z].world = this;
                    island_chunks[x, y, z].pos = worldPos;

                    // Chunk centre relative to the island centre; with size_x 3 the x indices 0,
                    // 1, 2 give -chunkSize, 0 and chunkSize.
                    float rad_pos_x = worldPos.x - (((((float)IslandChunk.chunkSize)) * ((float)size_x)) / 2f) + (IslandChunk.chunkSize / 2f);
                    float rad_pos_z = worldPos.z - (((((float)IslandChunk.chunkSize)) * ((float)size_z)) / 2f) + (IslandChunk.chunkSize / 2f);
                    island_chunks[x, y, z].radial_pos = new Vector3(rad_pos_x, 0, rad_pos_z);
                    island_chunks[x, y, z].FillChunk(has_to_update);
                    island_chunks[x, y, z].SetShaderColors(island_color.list_complementary_colors.ToArray());
                    // Add rather than indexer, so the dictionary must be empty of these keys,
                    // which Initialize and the regenerate paths ensure.
                    chunks.Add(worldPos, island_chunks[x, y, z]);

                    if (Time.realtimeSinceStartup - time > 0.0075f) {
                        time = Time.realtimeSinceStartup;
                    }
                }
            }
        }

        // Half the island's scaled width; moving both parents by its negative puts the island's
        // centre under this transform, e.g. size_x 3 shifts by -1.5 chunkSize times the scale.
        float x_parent = (size_x * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.x / 2;
        float z_parent = (size_z * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.z / 2;
        parent_chunks.transform.localPosition = -new Vector3(x_parent, 0, z_parent);
        parent_enviroment.transform.localPosition = -new Vector3(x_parent, 0, z_parent);

        SetAssetsMaterials();
        if (_has_to_paint) {
            PaintChunks();
        }

        if (OnGenerated != null) {
            OnGenerated.Invoke();
        }
    }

    /// <summary>
    /// Same placement as GenerateMap spread over frames: while the game is loading or an
    /// archipelago is loading it yields only after 7.5 ms of work, otherwise it yields after every
    /// chunk, placing one per frame.
    /// </summary>
    private IEnumerator GenerateMapRutine(bool has_to_update = true, bool _has_to_paint = false) {
        float time = Time.realtimeSinceStartup;

        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    WorldPos worldPos = new WorldPos(x * IslandChunk.chunkSize, y * IslandChunk.chunkSize, z * IslandChunk.chunkSize);
                    Vector3 pos_to_instantiate = new Vector3((x * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.x, (y * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.y, (z * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.z);
                    IslandChunk instantiated_go = pool_chunks.InstantiateObject(pos_to_instantiate, Quaternion.identity);
                    instantiated_go.transform.parent = parent_chunks.transform;
                    instantiated_go.transform.localPosition = pos_to_instantiate;
                    instantiated_go.transform.localRotation = Quaternion.identity;
                    island_chunks[x, y, z] = instantiated_go.GetComponent<IslandChunk>();
                    island_chunks[x, y, z].world = this;
                    island_chunks[x, y, z].pos = worldPos;

                    float rad_pos_x = worldPos.x - (((((float)IslandChunk.chunkSize)) * ((float)size_x)) / 2f) + (IslandChunk.chunkSize / 2f);
                    float rad_pos_z = worldPos.z - (((((float)IslandChunk.chunkSize)) * ((float)size_z)) / 2f) + (IslandChunk.chunkSize / 2f);
                    island_chunks[x, y, z].radial_pos = new Vector3(rad_pos_x, 0, rad_pos_z);
                    island_chunks[x, y, z].FillChunk(has_to_update);
                    island_chunks[x, y, z].SetShaderColors(island_color.list_complementary_colors.ToArray());
                    chunks.Add(worldPos, island_chunks[x, y, z]);

                    if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.LOADING || Singleton.Instance.PortalManager.IsLoadingArchipelago) {
                        if (Time.realtimeSinceStartup - time > 0.0075f) {
                            yield return null;
                            time = Time.realtimeSinceStartup;
                        }
                    } else {
                        yield return null;
                    }
                    
                }
            }
        }

        float x_parent = (size_x * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.x / 2;
        float z_parent = (size_z * IslandChunk.chunkSize) * island_chunk_prefab.transform.localScale.z / 2;
        parent_chunks.transform.localPosition = -new Vector3(x_parent, 0, z_parent);
        parent_enviroment.transform.localPosition = -new Vector3(x_parent, 0, z_parent);

        SetAssetsMaterials();
        yield return null;
        if (_has_to_paint) {
            // Waits for PaintRutine to finish so that OnGenerated fires only on fully painted
            // chunks.
            yield return StartCoroutine(PaintRutine());
        }

        if (OnGenerated != null) {
            OnGenerated.Invoke();
        }
    }

    /// <summary>
    /// Coroutine counterpart of PaintChunks: all chunks are updated with the same frame budgeting
    /// first, then every chunk gets LatePaint in one frame.
    /// </summary>
    IEnumerator PaintRutine() {
        float time = Time.realtimeSinceStartup;
        yield return null;
        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    island_chunks[x, y, z].update = true;
                    island_chunks[x, y, z].Start();
                    island_chunks[x, y, z].Update();
                    if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.LOADING || Singleton.Instance.PortalManager.IsLoadingArchipelago) {
                        if (Time.realtimeSinceStartup - time > 0.0075f) {
                            yield return null;
                            time = Time.realtimeSinceStartup;
                        }
                    } else {
                        yield return null;
                    }
                }
            }
        }
        yield return null;
        time = Time.realtimeSinceStartup;
        for (int x = 0; x < size_x; ++x) {
            for (int y = 0; y < size_y; ++y) {
                for (int z = 0; z < size_z; ++z) {
                    island_chunks[x, y, z].LatePaint();
                    if (Time.realtimeSinceStartup - time > 0.001f) {
                        time = Time.realtimeSinceStartup;
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Play-mode regeneration with new random parameters at the current size; the fresh BaseTerrain
    /// must exist before GenerateLayers writes into it, and the dictionary is replaced because
    /// GenerateMapRutine adds every key again.
    /// </summary>
    public void RegenerateMap() {
        // As in Initialize, a build still running is ended first.
        StopAllCoroutines();
        BaseTerrain = new int[size_x * IslandChunk.chunkSize, size_y * IslandChunk.chunkSize, size_z * IslandChunk.chunkSize];
        SetRandomValues();
        GenerateLayers();
        pool_chunks.FreeAll();
        pool_enviro_objects.FreeAll();
        // Persistent tiles are dropped since the terrain they were stored against is replaced.
        list_persistent_tiles.Clear();
        island_chunks = new IslandChunk[size_x, size_y, size_z];
        chunks = new Dictionary<WorldPos, IslandChunk>();
        StartCoroutine(GenerateMapRutine(true, true));
    }
    /// <summary>
    /// Regenerates with the current parameters, without drawing new random ones.
    /// </summary>
    public void RegenerateMapEditor() {
        BaseTerrain = new int[size_x * IslandChunk.chunkSize, size_y * IslandChunk.chunkSize, size_z * IslandChunk.chunkSize];
        GenerateLayers();
        pool_chunks.FreeAll();
        pool_enviro_objects.FreeAll();
        list_persistent_tiles.Clear();
        island_chunks = new IslandChunk[size_x, size_y, size_z];
        chunks = new Dictionary<WorldPos, IslandChunk>();
        StartCoroutine(GenerateMapRutine(true, true));
    }
    #endregion
    #region ENVIRONMENT
    #region GETTING_TILES

    /// <summary>
    /// Places pooled copies of the given prefabs at a cell, scaled by the chunk prefab's scale;
    /// cells above the vegetation band get nothing, and each copy is linked to the tile and moved
    /// with its children onto the "IslandObject" layer.
    /// </summary>
    public void InstantiateObject(List<GameObject> _objects, float _x, float _y, float _z, IslandTile _tile) {
        if (_y > ground_level + max_height_vegetation) {
            return;
        }

        if (_objects == null) { return; }

        for (int i = 0; i < _objects.Count; ++i) {
            // The pool picks an instance matching the given prefab; the world position passed here
            // is then replaced by a local position under parent_enviroment.
            EnvironmentObjects current_env = pool_enviro_objects.InstantiateObjectByGameobject(new Vector3(_x, _y, _z), Quaternion.identity, _objects[i]);
            current_env.transform.parent = parent_enviroment.transform;
            current_env.transform.localPosition = new Vector3(_x * island_chunk_prefab.transform.localScale.x, _y * island_chunk_prefab.transform.localScale.y, _z * island_chunk_prefab.transform.localScale.z);
            current_env.transform.localRotation = _objects[i].transform.localRotation;
            if (current_env.GetComponent<IOBasicObject>() != null) {
                current_env.GetComponent<IOBasicObject>().SetLinkedTile(_tile);
            }
            current_env.gameObject.layer = LayerMask.NameToLayer("IslandObject");
            TGScriptUtils.ChangeLayerRecursive(current_env.gameObject, LayerMask.NameToLayer("IslandObject"));
        }
    }
    #endregion

    public List<Vector3> GetValidPosFloodFillFromTile(Vector3 _vec_start) {
        return GetValidPosFloodFillFromTile((int)_vec_start.x, (int)_vec_start.y, (int)_vec_start.z);
    }

    /// <summary>
    /// Returns an empty list when the start lies outside the grid; otherwise the start itself is
    /// always the first entry, whatever it holds.
    /// </summary>
    public List<Vector3> GetValidPosFloodFillFromTile(int _x, int _y, int _z) {
        List<Vector3> valid_vectors = new List<Vector3>();
        
        int result_test = GetTerrainValue(_x,_y,_z);
        if (result_test != -1) {
            RecursiveFlood(new Vector3(_x, _y, _z), ref valid_vectors);
        }

        return valid_vectors;
    }

    /// <summary>
    /// Walks eight horizontal directions: solid with air above continues at that level, solid with
    /// solid above but air two up steps up one cell, and air searches downward; visited checks are
    /// linear scans of the result list.
    /// </summary>
    void RecursiveFlood(Vector3 _from, ref List<Vector3> _list_to_add_valid) {
        _list_to_add_valid.Add(_from);

        List<Vector3> directions = new List<Vector3>();
        directions.Add(new Vector3(1, 0, 0));
        directions.Add(new Vector3(-1, 0, 0));
        directions.Add(new Vector3(0, 0, 1));
        directions.Add(new Vector3(0, 0, -1));
        directions.Add(new Vector3(1, 0, 1));
        directions.Add(new Vector3(1, 0, -1));
        directions.Add(new Vector3(-1, 0, 1));
        directions.Add(new Vector3(-1, 0, -1));

        for (int i = 0; i < directions.Count; ++i) {
            Vector3 next_pos = _from + directions[i];
            int result = GetTerrainValue(next_pos);
            if (result != -1 && result != 0) {
                if (GetTerrainValue(next_pos + new Vector3(0, 1, 0)) == 0) {
                    bool found = false;
                    for (int n = 0; n < _list_to_add_valid.Count; ++n) {
                        if (_list_to_add_valid[n] == next_pos) {
                            found = true;
                            break;
                        }
                    }
                    if (!found) {
                        RecursiveFlood(next_pos, ref _list_to_add_valid);
                    }
                } else if (GetTerrainValue(next_pos + new Vector3(0, 2, 0)) == 0) {
                    bool found = false;
                    for (int n = 0; n < _list_to_add_valid.Count; ++n) {
                        if (_list_to_add_valid[n] == next_pos + new Vector3(0, 1, 0)) {
                            found = true;
                            break;
                        }
                    }
                    if (!found) {
                        RecursiveFlood(next_pos + new Vector3(0, 1, 0), ref _list_to_add_valid);
                    }
                }
            } else {
                // Out-of-range neighbours (-1) are neither walked nor searched below, so the walk
                // stops at the grid edge.
                if (result == 0) {
                    RecursiveLookDown(next_pos, ref _list_to_add_valid, 0);
                }
            }
        }
    }

    /// <summary>
    /// Descends from an air cell until it finds a cell with a positive value, then floods from
    /// there; it gives up after 10 steps, and out-of-range cells (-1) count as not found.
    /// </summary>
    void RecursiveLookDown(Vector3 _from, ref List<Vector3> _list_to_add_valid, int _deep_level) {
        if (_deep_level >= 10) {
            return;
        }
        bool found = false;
        // Example: from air at y 20 with air down to y 16 and solid at 15, the cells 19, 18, 17
        // and 16 are checked at depths 0..3 and depth 4 finds 15 and floods from it.
        int result = GetTerrainValue(_from + Vector3.down);
        if (result > 0) {
            for (int n = 0; n < _list_to_add_valid.Count; ++n) {
                if (_list_to_add_valid[n] == _from + Vector3.down) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                RecursiveFlood(_from + Vector3.down, ref _list_to_add_valid);
            }
        } else {
            RecursiveLookDown(_from + Vector3.down, ref _list_to_add_valid, _deep_level + 1);
        }
    }
    #endregion
    #region GETTING_SETTING_MAPPING
    /// <summary>
    /// Floors each coordinate to its chunk's origin and looks it up; x = 2*chunkSize + 3 maps to
    /// origin 2*chunkSize, while x = -1 floors to -chunkSize, which has no entry, so null is
    /// returned.
    /// </summary>
    public IslandChunk GetChunk(int x, int y, int z) {
        WorldPos pos = new WorldPos();
        float multiple = IslandChunk.chunkSize;

        pos.x = Mathf.FloorToInt(x / multiple) * IslandChunk.chunkSize;
        pos.y = Mathf.FloorToInt(y / multiple) * IslandChunk.chunkSize;
        pos.z = Mathf.FloorToInt(z / multiple) * IslandChunk.chunkSize;
        IslandChunk container = null;
        chunks.TryGetValue(pos, out container);
        return container;
    }

    public IslandChunk GetChunk(Vector3 _vec) {
        return GetChunk((int)_vec.x, (int)_vec.y, (int)_vec.z);
    }



    /// <summary>
    /// Writes the tile into the owning chunk using chunk-local coordinates and marks the chunk for
    /// update; BaseTerrain is left as it was, and coordinates outside every chunk are ignored.
    /// </summary>
    public void SetTile(int x, int y, int z, IslandTile tile) {
        IslandChunk chunk = GetChunk(x, y, z);
        if (chunk != null) {
            chunk.SetTile(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z, tile);
            chunk.update = true;
        }
    }

    public void SetTileFromEditor(Vector3 _vec, IslandTile _tile) {
        SetTileFromEditor((int)_vec.x, (int)_vec.y, (int)_vec.z, _tile);
    }

    /// <summary>
    /// Any chunk found covers cells inside the grid, so the BaseTerrain writes below stay in range;
    /// the cell is set to 0 or 1 and the custom objects at its converted position are moved down or
    /// up.
    /// </summary>
    public void SetTileFromEditor(int x, int y, int z, IslandTile tile) {
        int result = GetTerrainValue(x, y, z);

        IslandChunk chunk = GetChunk(x, y, z);
        if (chunk != null) {
            chunk.SetTile(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z, tile);
            chunk.update = true;
            if (tile.MyType == ISLAND_TILE_TYPE.AIR) {
                BaseTerrain[x, y, z] = 0;
                Vector3 actual = new Vector3(x,y,z);
                // The grid cell is scaled by (3, 0.5, 3) and transformed through the first child's
                // transform to get the position passed to ModifyHeightObjectsAtLevel.
                actual.Scale(new Vector3(3,0.5f,3));
                actual = this.transform.GetChild(0).TransformPoint(actual);
                TGScriptUtils.ModifyHeightObjectsAtLevel(actual, DIRECTIONS.DOWN, parent_custom_objects.transform);
            } else {
                Vector3 actual = new Vector3(x, y, z);
                actual.Scale(new Vector3(3, 0.5f, 3));
                actual = this.transform.GetChild(0).TransformPoint(actual);
                BaseTerrain[x, y, z] = 1;
                TGScriptUtils.ModifyHeightObjectsAtLevel(actual, DIRECTIONS.UP, parent_custom_objects.transform);
            }
            // Neighbours are updated before the painting so a change on a chunk border also
            // refreshes the adjacent chunk's faces.
            UpdateNeighbours(chunk);
            chunk.ForcePaint();
        }
    }

    /// <summary>
    /// Applies every cell first and refreshes all chunks only once at the end instead of once per
    /// cell.
    /// </summary>
    public void SetListOfTilesFromEditor(List<Vector3> _list_vecs, IslandTile _tile) {
        for (int i = 0; i < _list_vecs.Count; ++i) {
            SetListOfTilesFromEditor((int)_list_vecs[i].x, (int)_list_vecs[i].y, (int)_list_vecs[i].z, _tile);
        }
        UpdateAllChunks();
    }

    /// <summary>
    /// Puts a fresh air or surface tile into the owning chunk and sets BaseTerrain to 0 or 1 to
    /// match; it sets no update flag, so callers run UpdateAllChunks afterwards.
    /// </summary>
    public void SetListOfTilesFromEditor(int x, int y, int z, IslandTile _tile) {
        int result = GetTerrainValue(x, y, z);

        IslandTile tile_to_paint;
        if (_tile.MyType == ISLAND_TILE_TYPE.AIR) {
            tile_to_paint = new IslandTileAir();
        } else {
            tile_to_paint = new IslandTileSurface();
        }

        IslandChunk chunk = GetChunk(x, y, z);
        if (chunk != null) {
            chunk.SetTile(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z, tile_to_paint);

            if (_tile.MyType == ISLAND_TILE_TYPE.AIR) {
                BaseTerrain[x, y, z] = 0;
            } else {
                BaseTerrain[x, y, z] = 1;
            }
        }
    }

    public void Fill(Vector3 _vec, IslandTile _tile) {
        Fill((int)_vec.x, (int)_vec.y, (int)_vec.z, _tile);
    }

    /// <summary>
    /// Editor flood fill on one y level from the start cell: air erases the connected top surface,
    /// anything else fills connected air resting on solid; the start cell is always listed, and
    /// out-of-range cells are later skipped because no chunk is found.
    /// </summary>
    public void Fill(int x, int y, int z, IslandTile _tile) {
        List<Vector3> vectors = new List<Vector3>();
        vectors.Add(new Vector3(x, y, z));
        if (_tile.MyType == ISLAND_TILE_TYPE.AIR) {
            if (GetTerrainValue(x, y, z) != -1) {
                BaseTerrain[x, y, z] = 0;
            }
            GetRecursiveEraseFill(x + 1, y, z, ref vectors);
            GetRecursiveEraseFill(x - 1, y, z, ref vectors);
            GetRecursiveEraseFill(x, y, z + 1, ref vectors);
            GetRecursiveEraseFill(x, y, z - 1, ref vectors);
        } else {
            if (GetTerrainValue(x, y, z) != -1) {
                BaseTerrain[x, y, z] = 1;
            }
            GetRecursiveFill(x + 1, y, z, ref vectors);
            GetRecursiveFill(x - 1, y, z, ref vectors);
            GetRecursiveFill(x, y, z + 1, ref vectors);
            GetRecursiveFill(x, y, z - 1, ref vectors);

        }

        // Converts each touched cell with the same (3, 0.5, 3) scale and first-child transform as
        // SetTileFromEditor, so custom objects move once for the whole batch.
        List<Vector3> modified_vectors = new List<Vector3>();
        for (int i = 0; i < vectors.Count; ++i) {
            Vector3 actual = vectors[i];
            actual.Scale(new Vector3(3, 0.5f, 3));
            actual = this.transform.GetChild(0).TransformPoint(actual);
            modified_vectors.Add(actual);
        }
        if (_tile.MyType == ISLAND_TILE_TYPE.AIR) {
            TGScriptUtils.ModifyHeightObjectsAtLevel(modified_vectors, DIRECTIONS.DOWN, parent_custom_objects.transform);
        } else {
            TGScriptUtils.ModifyHeightObjectsAtLevel(modified_vectors, DIRECTIONS.UP, parent_custom_objects.transform);
        }
        SetListOfTilesFromEditor(vectors, _tile);
    }

    /// <summary>
    /// Fills air cells whose cell below is solid (value 1) and spreads along x and z; writing 1
    /// before recursing stops the same cell from being visited twice.
    /// </summary>
    private void GetRecursiveFill(int x, int y, int z, ref List<Vector3> _list_tiles) {
        if (GetTerrainValue(x, y, z) != -1) {
            if (GetTerrainValue(x, y, z) == 0) {
                if (GetTerrainValue(x, y - 1, z) == 1) {
                    _list_tiles.Add(new Vector3(x, y, z));
                    BaseTerrain[x, y, z] = 1;

                    GetRecursiveFill(x + 1, y, z, ref _list_tiles);
                    GetRecursiveFill(x - 1, y, z, ref _list_tiles);
                    GetRecursiveFill(x, y, z + 1, ref _list_tiles);
                    GetRecursiveFill(x, y, z - 1, ref _list_tiles);
                }
            }
        }
    }

    /// <summary>
    /// Erases solid cells that have air above and anything but air below and spreads along x and z;
    /// a cell in row 0 qualifies, because the cell below it reads as -1, not 0.
    /// </summary>
    private void GetRecursiveEraseFill(int x, int y, int z, ref List<Vector3> _list_tiles) {
        if (GetTerrainValue(x, y, z) != -1) {
            if (GetTerrainValue(x, y, z) == 1) {
                if (GetTerrainValue(x, y - 1, z) != 0) {
                    if (GetTerrainValue(x, y + 1, z) == 0) {
                        _list_tiles.Add(new Vector3(x, y, z));
                        BaseTerrain[x, y, z] = 0;

                        GetRecursiveEraseFill(x + 1, y, z, ref _list_tiles);
                        GetRecursiveEraseFill(x - 1, y, z, ref _list_tiles);
                        GetRecursiveEraseFill(x, y, z + 1, ref _list_tiles);
                        GetRecursiveEraseFill(x, y, z - 1, ref _list_tiles);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Updates every chunk before any is painted, so painting sees the final tiles of neighbouring
    /// chunks.
    /// </summary>
    void UpdateAllChunks() {
        foreach (KeyValuePair<WorldPos, IslandChunk> chunk in chunks) {
            chunk.Value.update = true;
            chunk.Value.Update();
        }
        foreach (KeyValuePair<WorldPos, IslandChunk> chunk in chunks) {
            chunk.Value.ForcePaint();
        }
    }

    /// <summary>
    /// Refreshes the chunk and its six face neighbours; neighbours beyond the island are null and
    /// skipped, and all updates finish before any LateUpdate runs.
    /// </summary>
    void UpdateNeighbours(IslandChunk _chunk) {
        int chunkSize = IslandChunk.chunkSize;
        List<IslandChunk> neighbours = new List<IslandChunk>();
        neighbours.Add(_chunk);
        neighbours.Add(GetChunk(_chunk.pos.x + chunkSize, _chunk.pos.y, _chunk.pos.z));
        neighbours.Add(GetChunk(_chunk.pos.x - chunkSize, _chunk.pos.y, _chunk.pos.z));
        neighbours.Add(GetChunk(_chunk.pos.x, _chunk.pos.y + chunkSize, _chunk.pos.z));
        neighbours.Add(GetChunk(_chunk.pos.x, _chunk.pos.y - chunkSize, _chunk.pos.z));
        neighbours.Add(GetChunk(_chunk.pos.x, _chunk.pos.y, _chunk.pos.z + chunkSize));
        neighbours.Add(GetChunk(_chunk.pos.x, _chunk.pos.y, _chunk.pos.z - chunkSize));

        for (int i = 0; i < neighbours.Count; ++i) {
            if (neighbours[i] != null) {
                neighbours[i].update = true;
                neighbours[i].Update();
            }
        }

        for (int i = 0; i < neighbours.Count; ++i) {
            if (neighbours[i] != null) {
                neighbours[i].LateUpdate();
            }
        }
    }

    void UpdateChunk(IslandChunk _chunk) {
        if (_chunk != null) {
            _chunk.update = true;
        }
    }

    /// <summary>
    /// Writes to the cell directly above the given position.
    /// </summary>
    public void SetTileUp(Vector3 _vec, IslandTile _tile) {
        SetTile((int)_vec.x, (int)_vec.y + 1, (int)_vec.z, _tile);
    }

    /// <summary>
    /// Direct read with no range check, so callers must pass in-range coordinates.
    /// </summary>
    public int GetTileFromLayer(int x, int y, int z) {
        return BaseTerrain[x, y, z];
    }

    /// <summary>
    /// Returns a fresh air tile both outside the island and when the coordinates fall inside the
    /// asking chunk itself, so a chunk querying its neighbours only ever gets real tiles from other
    /// chunks.
    /// </summary>
    public IslandTile GetTile(int x, int y, int z, IslandChunk _sender_chunk) {
        IslandChunk chunk = GetChunk(x, y, z);
        if (chunk != null) {
            if (chunk != _sender_chunk) {
                return chunk.GetTile(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z);
            }
        }
        return new IslandTileAir();
    }

    public IslandTile GetTile(int x, int y, int z) {
        IslandChunk chunk = GetChunk(x, y, z);
        if (chunk != null) {
            return chunk.GetTile(x - chunk.pos.x, y - chunk.pos.y, z - chunk.pos.z);
        }
        return new IslandTileAir();
    }

    public IslandTile GetTile(Vector3 _vec) {
        return GetTile((int)_vec.x, (int)_vec.y, (int)_vec.z);
    }

    /// <summary>
    /// Replaces an existing entry with the same coordinates, keeping one entry per position;
    /// otherwise appends the tile if it is not null.
    /// </summary>
    public void AddPersistentTile(IslandTilePersistent _tile) {
        for (int i = 0; i < list_persistent_tiles.Count; ++i) {
            if (list_persistent_tiles[i].IsSameCoords(_tile.X, _tile.Y, _tile.Z)) {
                list_persistent_tiles[i] = _tile;
                return;
            }
        }
        if (_tile != null) {
            list_persistent_tiles.Add(_tile);
        }
    }

    /// <summary>
    /// Linear search by coordinates; returns null when no tile is stored there.
    /// </summary>
    public IslandTilePersistent GetPersistentTile(int _x, int _y, int _z) {
        for (int i = 0; i < list_persistent_tiles.Count; ++i) {
            if (list_persistent_tiles[i].IsSameCoords(_x, _y, _z)) {
                return list_persistent_tiles[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Collects surface edge cells (solid, air above, at least one horizontal neighbour of air)
    /// converted to world space, and returns one at random.
    /// </summary>
    public Vector3 GetValidTilePosition() {
        List<Vector3> list_valids = new List<Vector3>();
        // A temporary child of parent_chunks with scale (3, 0.5, 3) converts grid coordinates to
        // world positions through TransformPoint; Destroy removes it at the end of the frame.
        GameObject fake_gameobject = new GameObject();
        fake_gameobject.transform.parent = parent_chunks.transform;
        fake_gameobject.transform.localPosition = new Vector3(0,0,0);
        fake_gameobject.transform.localScale = new Vector3(3, 0.5f, 3);
        for (int x = 0; x < size_x * IslandChunk.chunkSize; ++x) {
            for (int y = 0; y < size_y * IslandChunk.chunkSize; ++y) {
                for (int z = 0; z < size_z * IslandChunk.chunkSize; ++z) {
                    if (BaseTerrain[x, y, z] != 0) {
                        if (y + 1 < size_y * IslandChunk.chunkSize) {
                            if (BaseTerrain[x, y + 1, z] == 0) {
                               // If no cell qualifies, Range(0, 0) returns 0 on an empty list.
                               if( GetTerrainValue(x-1, y, z) == 0 || GetTerrainValue(x + 1, y, z) == 0 || GetTerrainValue(x, y, z + 1) == 0 || GetTerrainValue(x, y, z - 1) == 0) {
                                    Vector3 final_pos = fake_gameobject.transform.localPosition + new Vector3(x, y, z);
                                    final_pos.y = y;
                                    list_valids.Add(fake_gameobject.transform.TransformPoint(final_pos));
                                }
                            }
                        }
                    }
                }
            }
        }
        Destroy(fake_gameobject);
        return list_valids[UnityEngine.Random.Range(0, list_valids.Count)];
    }

    /// <summary>
    /// Same edge test and world conversion as GetValidTilePosition, returning every match; the list
    /// is empty when no cell qualifies.
    /// </summary>
    public List<Vector3> GetAllEdgePositions() {
        List<Vector3> list_valids = new List<Vector3>();

        GameObject fake_gameobject = new GameObject();
        fake_gameobject.transform.parent = parent_chunks.transform;
        fake_gameobject.transform.localPosition = new Vector3(0, 0, 0);
        fake_gameobject.transform.localScale = new Vector3(3, 0.5f, 3);
        fake_gameobject.transform.localRotation = Quaternion.identity;
        for (int x = 0; x < size_x * IslandChunk.chunkSize; ++x) {
            for (int y = 0; y < size_y * IslandChunk.chunkSize; ++y) {
                for (int z = 0; z < size_z * IslandChunk.chunkSize; ++z) {
                    if (BaseTerrain[x, y, z] != 0) {
                        if (y + 1 < size_y * IslandChunk.chunkSize) {
                            if (BaseTerrain[x, y + 1, z] == 0) {
                                if (GetTerrainValue(x - 1, y, z) == 0 || GetTerrainValue(x + 1, y, z) == 0 || GetTerrainValue(x, y, z + 1) == 0 || GetTerrainValue(x, y, z - 1) == 0) {
                                    Vector3 final_pos = fake_gameobject.transform.localPosition + new Vector3(x, y, z);
                                    final_pos.y = y;
                                    list_valids.Add(fake_gameobject.transform.TransformPoint(final_pos));
                                }
                            }
                        }
                    }
                }
            }
        }
        Destroy(fake_gameobject);
        return list_valids;
    }

    /// <summary>
    /// After the pooled restart the terrain is reallocated at the current size, so every cell reads
    /// as 0.
    /// </summary>
    public override void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale) {
        base.Restart(_pos, _rot, _scale);
        BaseTerrain = new int[size_x * IslandChunk.chunkSize, size_y * IslandChunk.chunkSize, size_z * IslandChunk.chunkSize];
    }
    #endregion

    void Update() {
    }

    public IslandGeneratorData GetIslandData() {
        return new IslandGeneratorData(this);
    }

    public void SaveAsPrefab(string _name_to_save) {
        SaveIslandButton(_name_to_save);
    }

    /// <summary>
    /// Writes the current state with BinaryFormatter to
    /// Assets/Resources/SavedIslands/&lt;name&gt;.bytes under Application.dataPath, deleting any
    /// existing file first so the new file starts empty.
    /// </summary>
    public IslandGeneratorData SaveIslandButton(string _name_to_save) {

        IslandGeneratorData instance = GetIslandData();
        BinaryFormatter bf = new BinaryFormatter();
        File.Delete(Application.dataPath + "/Resources/SavedIslands/" + _name_to_save + ".bytes");
        FileStream file = File.Create(Application.dataPath + "/Resources/SavedIslands/" + _name_to_save + ".bytes");
        bf.Serialize(file, instance);
        file.Close();

        UnityEngine.Object after_load = Resources.Load(Application.dataPath + "/Resources/SavedIslands/" + _name_to_save + ".bytes");
        Debug.Log("load after prefab " + after_load);
        Debug.Log("Acabo de guardar a traves del boton");
        return instance;
    }

    /// <summary>
    /// Falls back to the Resources asset named after this object when data_asset is unset; on
    /// success data is replaced and data_island_loaded set, otherwise an error is logged and data
    /// is left as it was.
    /// </summary>
    public void LoadIslandFromData() {
        if (data_asset == null) {
            TextAsset small = Resources.Load<TextAsset>("SavedIslands/" + this.name);
            if (small != null) {
                data_asset = small;
            }
        }
        if (data_asset != null) {
            Stream stream = new MemoryStream(data_asset.bytes);

            BinaryFormatter bin = new BinaryFormatter();
            data = (IslandGeneratorData)bin.Deserialize(stream);
            data_island_loaded = true;
        } else {
            Debug.LogError("[Island generator " + this.transform.name + " ] Data Asset is Null");
        }
    }

    /// <summary>
    /// Palette source priority is parent SArchipelago, then PalettesManager, then the Resources
    /// palette list; chunk shader colours are pushed only in that last branch, while materials are
    /// reapplied in every case.
    /// </summary>
    public void RandomColor() {
        SArchipelago archipelago = transform.GetComponentInParent<SArchipelago>();
        if (archipelago != null) {
            Palette picked_palette = archipelago.GetRandomPalette();
            if (picked_palette != null) {
                island_color.SetAsPalette(picked_palette);
                name_palette = picked_palette.name_palette;
            }
        } else {
            if (Singleton.Instance.PalettesManager != null) {
                Palette picked_palette = Singleton.Instance.PalettesManager.GetRandomPalette();
                if (picked_palette != null) {
                    island_color.SetAsPalette(picked_palette);
                    name_palette = picked_palette.name_palette;
                }
            } else {
                PaletteItems palette_items = Resources.Load<PaletteItems>("Palettes/ListPalettes");
                if (palette_items != null) {
                    Palette picked_palette = palette_items.list_palettes[UnityEngine.Random.Range(0, palette_items.list_palettes.Count)];
                    if (picked_palette != null) {
                        island_color.SetAsPalette(picked_palette);
                        name_palette = picked_palette.name_palette;
                    }
                }
                foreach (KeyValuePair<WorldPos, IslandChunk> chunk in chunks) {
                    chunk.Value.SetShaderColors(island_color.list_complementary_colors.ToArray());
                }
            }
        }

        SetAssetsMaterials();
    }

    /// <summary>
    /// With PalettesManager the palette is found by name; without it a random palette from the
    /// Resources list is applied and every chunk's shader colours are refreshed.
    /// </summary>
    public void ChangeColor(string _name_palette) {
        if (Singleton.Instance.PalettesManager != null) {
            Palette picked_palette = Singleton.Instance.PalettesManager.GetPaletteByName(_name_palette);
            if (picked_palette != null) {
                island_color.SetAsPalette(picked_palette);
                name_palette = picked_palette.name_palette;
            }
        } else {
            PaletteItems palette_items = Resources.Load<PaletteItems>("Palettes/ListPalettes");
            if (palette_items != null) {
                Palette picked_palette = palette_items.list_palettes[UnityEngine.Random.Range(0, palette_items.list_palettes.Count)];
                if (picked_palette != null) {
                    island_color.SetAsPalette(picked_palette);
                    name_palette = picked_palette.name_palette;
                }
            }
            foreach (KeyValuePair<WorldPos, IslandChunk> chunk in chunks) {
                chunk.Value.SetShaderColors(island_color.list_complementary_colors.ToArray());
            }
        }
        SetAssetsMaterials();
    }

    /// <summary>
    /// The materials start moving to the new main and secondary colours before island_color is
    /// switched; the callback is handed to the manager, and a null palette changes nothing.
    /// </summary>
    public void ChangeColor(Palette _palette, UnityAction _callback = null) {
        if (_palette != null) {
            if (island_materials == null) {
                Debug.LogError("Island materials is null in island " + transform.name);
                return;
            }
            island_materials.LerpMaterialsToNewColor(_palette.main_color, _palette.secondary_color, _callback);
            island_color.SetAsPalette(_palette);
            name_palette = _palette.name_palette;
        }
    }

    /// <summary>
    /// Editor rebuild that clears chunk and environment children and pools, optionally runs the
    /// full InitializeFromAwake, then paints every chunk.
    /// </summary>
    public void GenerateEditorIsland(bool _has_to_initialize = true) {
        if (data_asset == null) { return; }

        TGScriptUtils.DestroyChildren(parent_chunks);
        TGScriptUtils.DestroyChildren(parent_enviroment);
        
        pool_chunks = new PoolManager<IslandChunk>();
        pool_enviro_objects = new PoolManager<EnvironmentObjects>();
        
        if (_has_to_initialize) {
            InitializeFromAwake();
        }
        PaintChunks();
    }

	#region RESTRUCTURE_CHUNKS

	/// <summary>
	/// Grows the island by one chunk per axis; RestructureBaseTerrain runs before SetSize because
	/// it copies using the old sizes, and the data is rebuilt from the new terrain before
	/// CreateIsland reads it.
	/// </summary>
	public void IncreaseSize() {
        this.SIZE = this.SIZE + 1;
        RestructureBaseTerrain();
        SetSize(SIZE);
        pool_chunks.FreeAll();
        pool_chunks.ClearAll();
        pool_enviro_objects.FreeAll();
        list_persistent_tiles.Clear();
        island_chunks = new IslandChunk[size_x, size_y, size_z];
        chunks = new Dictionary<WorldPos, IslandChunk>();
        data = GetIslandData();
        TGScriptUtils.DestroyChildren(parent_chunks);
        CreateChunkPool();

        if (!Application.isPlaying) {
            CreateIsland(data, true, true);
        } else {
            CreateIsland(data);
        }

        if (parent_custom_objects == null) {
            parent_custom_objects = transform.GetChild(2).gameObject;
        }
    }

    /// <summary>
    /// Copies the old grid into one a chunk larger per axis, offset by chunkSize / 2 in x and z so
    /// the island stays centred; e.g. old sizes 2, 3, 2 give a 3, 4, 3 chunk grid with content
    /// starting at chunkSize / 2.
    /// </summary>
    private void RestructureBaseTerrain() {
        int[,,] new_terrain = new int[((size_x + 1) * IslandChunk.chunkSize), ((size_y + 1) * IslandChunk.chunkSize), ((size_z + 1) * IslandChunk.chunkSize)];
        Debug.Log("START RESTRUCTURE");
        // With no live terrain the copy is taken from the deserialized data's terrain.
        if (BaseTerrain == null) {
            BaseTerrain = data.BaseTerrain;
        }

        for (int y = 0; y < size_y * IslandChunk.chunkSize; ++y) {
            for (int x = 0; x < size_x * IslandChunk.chunkSize; ++x) {
                for (int z = 0; z < size_z * IslandChunk.chunkSize; ++z) {
                    new_terrain[x + (IslandChunk.chunkSize / 2), y, z + (IslandChunk.chunkSize / 2)] = BaseTerrain[x, y, z];
                }
            }
        }

        BaseTerrain = new_terrain;
    }

    /// <summary>
    /// Keeps the current sizes and copies the old cells into a new array shifted by 8 cells along x
    /// and z, then frees everything and rebuilds the island from the resulting data.
    /// </summary>
    public void UpdateChunksize() {
        int[,,] new_terrain = new int[(size_x * IslandChunk.chunkSize), ((size_y * IslandChunk.chunkSize)), ((size_z * IslandChunk.chunkSize))];
        
        for (int y = 0; y < size_y*8; ++y) {
            for (int x = 0; x < size_x*8; ++x) {
                for (int z = 0; z < size_z*8; ++z) {
                    new_terrain[x + 8, y, z + 8] = BaseTerrain[x, y, z];
                }
            }
        }

        BaseTerrain = new_terrain;

        pool_chunks.FreeAll();
        pool_chunks.ClearAll();
        pool_enviro_objects.FreeAll();
        list_persistent_tiles.Clear();
        island_chunks = new IslandChunk[size_x, size_y, size_z];
        chunks = new Dictionary<WorldPos, IslandChunk>();
        data = GetIslandData();
        TGScriptUtils.DestroyChildren(parent_chunks);
        CreateChunkPool();

        CreateIsland(data,true);
        if (!Application.isPlaying) {
            PaintChunks();
        }

        if (parent_custom_objects == null) {
            parent_custom_objects = transform.GetChild(2).gameObject;
            parent_custom_objects.transform.localPosition = new Vector3(-24, 0, -24);
        }
    }

    /// <summary>
    /// Restores BaseTerrain from the stored data asset only when it is missing, deserializing again
    /// first.
    /// </summary>
    public void RecoverBaseTerrain() {
        if (BaseTerrain == null) {
            LoadIslandFromData();
            BaseTerrain = data.BaseTerrain;
        }
    }
	#endregion
}
