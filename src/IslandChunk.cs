/*
 * A pooled Unity component that holds a 16×16×16 grid of island tiles for one chunk of a larger
 * world, fills it from the world's layer data, and turns it into render and collision meshes.
 * Tiles enter through SetTile, which hands coordinates outside the grid to the IslandGenerator in
 * world; GetTile falls back to world the same way when reading neighbours. Painting runs three
 * passes: every tile updates its neighbours, then appends geometry to the shared chunk_data, then
 * that data is copied into Mesh objects. PaintRutine spreads these passes over several frames,
 * while ForcePaint runs them at once. is_empty gates every update and paint path.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
//This component serves as a structure to store de MeshData per simple object, in addition with its
//Components Meshfilter and MeshCollider, and a matrix to store tile types
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class IslandChunk : MonoBehaviour, IPooleableObject {

    /// <summary>
    /// Sizes the tile array when a chunk is created and is read by InRange on every access; Restart
    /// reallocates the grid with the current value.
    /// </summary>
    public static int chunkSize = 16;

	/// <summary>
	/// Accumulates vertices, triangles, colours, UVs and collision data across GeneratePlane calls;
	/// it is replaced with a fresh instance in InitializeSingleTile and UpdateChunk.
	/// </summary>
	private IslandChunkMeshData chunk_data;
    private MeshFilter mesh_filter;
    private MeshCollider coll;

    /// <summary>
    /// Indexed [x, y, z] with local coordinates 0 to chunkSize-1; a null cell means not yet filled,
    /// which FillChunk relies on.
    /// </summary>
    private IslandTile[,,] island_tiles = new IslandTile[chunkSize, chunkSize, chunkSize];

    public int size_x;
    public int size_y;
    public int size_z;
    public bool update;
    public bool is_empty = true;
    public bool late_update;

    /// <summary>
    /// Chunk origin in world tile coordinates; local offsets are added to it, so local (-1, 2, 0)
    /// with pos (16, 0, 0) becomes world (15, 2, 0).
    /// </summary>
    public WorldPos pos;
    public IslandGenerator world;

    public Vector3 radial_pos;
    public Vector3 world_pos;
    private Vector3 tile_radial_pos;

    private int size_height;
    public int testing_neighbours;
    private bool free;

    /// <summary>
    /// Setting true deactivates the object, but setting false does not reactivate it; Restart calls
    /// SetActive(true) itself before clearing the flag.
    /// </summary>
    public bool IsFree
    {
        get { return free; }
        set
        {
            free = value;
            if (free)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void Start () 
	{
		mesh_filter = gameObject.GetComponent<MeshFilter> ();
		coll = gameObject.GetComponent<MeshCollider> ();
	}

	
	/// <summary>
	/// The flag is cleared before rebuilding so a single SetTileFromEditor request triggers one
	/// rebuild.
	/// </summary>
	public void Update() 
	{
		if (update && !is_empty)
		{
            update = false;
            UpdateChunk();
		}
	}	

	public IEnumerator CustomUpdate () 
	{
		if (update && !is_empty) 
		{
			update = false;
			yield return StartCoroutine (UpdateNeighboursRutine ());
		}
	}

	/// <summary>
	/// Caches the components itself so it works when called before Start has run. Air never clears
	/// is_empty, so the chunk keeps whatever emptiness state it had.
	/// </summary>
	public void InitializeSingleTile() 
	{
		mesh_filter = gameObject.GetComponent<MeshFilter> ();
		coll = gameObject.GetComponent<MeshCollider> ();

		chunk_data = new IslandChunkMeshData ();
		
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++) 
			{
				for (int z = 0; z < chunkSize; z++) 
				{
					SetTile(x, y, z, new IslandTileAir());	
				}	
			}	
		}
	}

	/// <summary>
	/// Surface tiles are tinted by the world colour for their absolute height pos.y + y, so a tile
	/// at local y 3 in a chunk at y 32 uses layer 35.
	/// </summary>
	public void SetTile (int x, int y, int z, IslandTile tile) 
	{
		// If the position is inside the current chunk
		if (InRange (x) && InRange (y) && InRange (z)) 
		{
			island_tiles [x, y, z] = tile;
			if(island_tiles [x, y, z].MyType == ISLAND_TILE_TYPE.SURFACE)
			{
				(island_tiles [x, y, z] as IslandTileSurface).VertexColor = world.GetColorByLayer(pos.y + y);
			}
			if(island_tiles [x, y, z].MyType != ISLAND_TILE_TYPE.AIR)
			{
				is_empty = false;
			}
		}
		// Otherwise it is in a different chunk
		else 
		{
			world.SetTile(pos.x + x, pos.y + y, pos.z + z, tile);
		}
	}

	/// <summary>
	/// Same as SetTile but raises update, so Update rebuilds the chunk on the next frame.
	/// </summary>
	public void SetTileFromEditor (int x, int y, int z, IslandTile tile) 
	{
		// If the position is inside the current chunk
		if (InRange (x) && InRange (y) && InRange (z)) 
		{
			island_tiles [x, y, z] = tile;
			if(island_tiles [x, y, z].MyType == ISLAND_TILE_TYPE.SURFACE)
			{
				(island_tiles [x, y, z] as IslandTileSurface).VertexColor = world.GetColorByLayer(pos.y + y);
			}
			update = true;
			if(island_tiles [x, y, z].MyType != ISLAND_TILE_TYPE.AIR)
			{
				is_empty = false;
			}
		}
		// Otherwise it is in a different chunk
		else 
		{
			world.SetTile(pos.x + x, pos.y + y, pos.z + z, tile);
		}
	}

	public IslandTile GetTile (int x, int y, int z) 
	{
		if (InRange (x) && InRange (y) && InRange (z)) 
		{
			return island_tiles [x, y, z];
		}
		return world.GetTile (pos.x + x, pos.y + y, pos.z + z, this);
	}

	/// <summary>
	/// Only null cells are filled, so tiles already placed, for example forwarded from a
	/// neighbouring chunk through world.SetTile, are kept.
	/// </summary>
	public void FillChunk (bool has_to_update = true)
	{
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++)
			{
				for (int z = 0; z < chunkSize; z++)
				{
					if (island_tiles [x, y, z] == null)
					{
						SetTile(x, y, z,  SelectTileToPlaceByLayers(x,y,z));
						
						if(island_tiles [x, y, z].MyType == ISLAND_TILE_TYPE.SURFACE)
						{
							(island_tiles [x, y, z] as IslandTileSurface).VertexColor = world.GetColorByLayer(pos.y + y);
							(island_tiles [x, y, z] as IslandTileSurface).IsSediment = world.IsLayerSediment(pos.y + y);
						}
						
						// is_empty is cleared here, by SetTile and by SetTileFromEditor, so one
						// non-air tile anywhere makes the chunk update and paint.
						if(island_tiles [x, y, z].MyType != ISLAND_TILE_TYPE.AIR)
						{
							is_empty = false;
						}
					}
				}
			}
		}
	}

	Color GetColorNoise (int x, int y, int z, float scale) 
	{
		// The noise value goes into the red channel only; the other channels are zero.
		float value = SimplexNoise.Noise.ScaledNoise(x, y, z, scale);
		return new Color (value, 0, 0, 0);
	}

	private void UpdateNeighbours () 
	{
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++)
			{
				for (int z = 0; z < chunkSize; z++) 
				{
					// Every cell must be non-null here, so FillChunk or InitializeSingleTile has
					// to run first; testing_neighbours keeps only the last tile's result.
					testing_neighbours = island_tiles [x, y, z].UpdateNeighbours (x, y, z, this);
				}
			}
		}
	}

	private IEnumerator UpdateNeighboursRutine()
	{
		float time = Time.realtimeSinceStartup;
		
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++)
			{
				for (int z = 0; z < chunkSize; z++) 
				{
					testing_neighbours = island_tiles [x, y, z].UpdateNeighbours (x, y, z, this);

					// Yields once more than one millisecond of real time has passed, then restarts
					// the timer, giving roughly a one-millisecond budget per frame.
					if (Time.realtimeSinceStartup - time > 0.001f)
					{
						yield return null;
						
						time = Time.realtimeSinceStartup;
					}
				}
			}
		}
	}

	private IslandTile SelectTileToPlaceByLayers(int x, int y, int z)
	{
		world_pos = new Vector3(pos.x + x, pos.y + y, pos.z + z);
		int layer_tile_value = world.GetTileFromLayer((int)world_pos.x,(int)world_pos.y,(int)world_pos.z);

		// The full layer value is kept as flags that some cases OR into the new tile's type.
		ISLAND_TILE_TYPE type_by_layers = (ISLAND_TILE_TYPE)layer_tile_value;

		// The low six bits pick the tile class: a value of 0x41 gives 1, a surface tile whose
		// MyType is then ORed with 0x41. Unlisted values such as 3 or 5 fall to the default
		// surface case.
		int tile_type_value = (layer_tile_value & 0x003F);

		switch(tile_type_value)
		{
			case 0:
				return new IslandTileAir();
			case 1:
				IslandTile tile_surface = new IslandTileSurface();
				tile_surface.MyType |= type_by_layers;
				return tile_surface;
			case 2:
                IslandTile tile_chest = new IslandTileChest();
                tile_chest.MyType |= type_by_layers;
                return tile_chest;
            case 4:
				IslandTile tile_dock = new IslandTileDock();
				tile_dock.MyType = tile_dock.MyType | type_by_layers;
				return tile_dock;
			case 6:
				return new IslandTileChest();
			case 7:
				return new IslandTileGrass();
			case 8:
				return new IslandTileTreeGrass();
			default:
				IslandTile tile_default = new IslandTileSurface();
				tile_default.MyType |= type_by_layers;
				return tile_default;
		}
	}

	private void FillSpace (int _x, int _y, int _z, int radius, IslandTile _tile)
	{
		// Covers x and z from -radius/2 up to radius-1 at height _y, so radius 4 spans -2 to 3;
		// only cells whose type is exactly TILE are replaced, and cells outside the grid go
		// through world.
		for (int x = 0 - radius/2; x < radius; x++) 
		{
			for (int z = 0 - radius/2; z < radius; z++)
			{
				if(GetTile (x, _y, z) != null && GetTile (x, _y, z).MyType == ISLAND_TILE_TYPE.TILE)
				{
					SetTile(x, _y, z, _tile);
				}
			}
		}
	}

	private void GenerateHeight (int _x, int _y, int _z, int _height) 
	{
		// Starts at 1, so the cell at _y itself is untouched; _height 3 fills _y+1 and _y+2 where
		// those cells are null.
		for (int y = 1; y < _height; y++) 
		{
			if(GetTile (_x, y + _y, _z) == null)
			{
				SetTile (_x, y + _y, _z, new IslandTile());
			}
		}
	}

	public static bool InRange (int index) 
	{
		if (index < 0 || index >= chunkSize)
			return false;
		
		return true;
	}

    private void UpdateChunk () 
	{
        // Only resets the mesh data and refreshes neighbours; nothing is drawn until a paint
        // method runs.
        if (!is_empty)
        {
			//Clear chunk data
			chunk_data = new IslandChunkMeshData ();
			//Update Neighbours first
			UpdateNeighbours ();
        }
	}	

	public void LateUpdate() 
	{
		if (late_update && !is_empty) 
		{
		}
	}

	public void LatePaint ()
	{
		if(!is_empty)
		{
			// Each yield null in PaintRutine puts the neighbour pass, the geometry pass and the
			// mesh upload in separate frames.
			StartCoroutine (PaintRutine());
		}
	}

	public void ForcePaint()
	{
		if(!is_empty)
		{
			// Runs the same passes as PaintRutine, all within the current frame.
			UpdateNeighbours ();
			
			CreateTiles ();
			
			late_update = false;
			RenderMesh ();
		}
	}

    private IEnumerator PaintRutine()
	{
		yield return null;
		
		yield return StartCoroutine (UpdateNeighboursRutine ());

		yield return null;
		
		yield return StartCoroutine (CreateTilesRutine ());

		yield return null;
		RenderMesh ();
		yield return null;
	}

	private IEnumerator CreateTilesRutine()
	{
		float time = Time.realtimeSinceStartup;
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++) 
			{
				for (int z = 0; z < chunkSize; z++) 
				{
					chunk_data = island_tiles [x, y, z].GeneratePlane (x, y, z, 1, chunk_data, this);

					if (Time.realtimeSinceStartup - time > 0.001f)
					{
						yield return null;
						
						time = Time.realtimeSinceStartup;
					}
				}
			}
		}
	}

	private void CreateTiles ()
	{
		float time = Time.realtimeSinceStartup;
		for (int x = 0; x < chunkSize; x++) 
		{
			for (int y = 0; y < chunkSize; y++) 
			{
				for (int z = 0; z < chunkSize; z++) 
				{
					chunk_data = island_tiles [x, y, z].GeneratePlane (x, y, z, 1, chunk_data, this);
					
					// The timer is reset but nothing yields, so this loop always completes
					// synchronously.
					if (Time.realtimeSinceStartup - time > 0.001f)
					{
						
						time = Time.realtimeSinceStartup;
					}
				}
			}
		}
	}

	public void ForceRender() 
	{
		// Builds geometry for the single cell [0, 0, 0] only, for chunks holding one tile.
		chunk_data = island_tiles [0, 0, 0].GeneratePlane (0, 0, 0, 1, chunk_data, this);
		RenderMeshSingle ();
	}

	public void SetShaderColors(Color[] _colors)
	{
		// Needs at least two colours; it writes to sharedMaterial, so every renderer using that
		// material changes too.
		Renderer render = GetComponent<Renderer> ();
		
		if(render != null && render.sharedMaterial != null)
		{
			render.sharedMaterial.SetColor("_R", _colors[0]);
			render.sharedMaterial.SetColor("_G", _colors[1]);
			render.sharedMaterial.SetTexture("_Texture", world.GetPatternTexture());
		}
	}

	private void RenderMesh () 
	{
		// A new mesh is assigned through mesh and then filled through sharedMesh, which refer to
		// the same object.
		mesh_filter.mesh = new Mesh ();
		mesh_filter.sharedMesh.Clear ();
		mesh_filter.sharedMesh.vertices		= chunk_data.vertices .ToArray();
		mesh_filter.sharedMesh.triangles	= chunk_data.triangles.ToArray();
		mesh_filter.sharedMesh.colors 		= chunk_data.colors   .ToArray();
		mesh_filter.sharedMesh.uv			= chunk_data.UV		  .ToArray();
		mesh_filter.sharedMesh.RecalculateNormals ();

		// The collider is cleared and then given a separate mesh built from the collision lists,
		// so collision geometry can differ from the rendered geometry.
		coll.sharedMesh = null;

		Mesh mesh = new Mesh();
		mesh.vertices = chunk_data.colVertices.ToArray();
		mesh.triangles = chunk_data.colTriangles.ToArray();
		mesh.RecalculateNormals();
		coll.sharedMesh = mesh;
	}

	private void RenderMeshSingle () 
	{
		mesh_filter.sharedMesh = new Mesh ();
		mesh_filter.sharedMesh.Clear ();
		mesh_filter.sharedMesh.vertices 		= chunk_data.vertices .ToArray();
		mesh_filter.sharedMesh.triangles 		= chunk_data.triangles.ToArray();
		mesh_filter.sharedMesh.colors			= chunk_data.colors   .ToArray();
		mesh_filter.sharedMesh.uv 				= chunk_data.UV		  .ToArray();
		mesh_filter.sharedMesh.RecalculateNormals ();
		
		coll.sharedMesh = null;
		Mesh mesh = new Mesh();
		mesh.vertices = chunk_data.colVertices.ToArray();
		mesh.triangles = chunk_data.colTriangles.ToArray();
		mesh.RecalculateNormals();
		coll.sharedMesh = mesh;
	}

	public void Restart (Vector3 _pos, Quaternion _rot, Vector3 _scale)
	{
		// A fresh all-null grid lets FillChunk repopulate every cell for the new position.
		island_tiles = new IslandTile[chunkSize,chunkSize,chunkSize];

		transform.position = _pos;
		transform.rotation = _rot;
		
		gameObject.SetActive (true);
		IsFree = false;
	}
}
