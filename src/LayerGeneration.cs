/*
 * Builds one square grid layer of an island by random flood growth, where 0 means empty and any
 * other value is a tile. GenerateMap() grows blobs from the centre and from optional points offset
 * toward four sides for several passes, merges each blob into map, then fills gaps twice.
 * GenerateMap(size, parent) grows from a random filled cell of a parent layer and clips the result
 * to cells where the parent holds 1. The remaining methods copy, compare, merge, recolour or query
 * layers that are assumed to have the same size.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LayerGeneration {

    /// <summary>
    /// Choose which seed points GenerateMap grows from on each pass.
    /// </summary>
    public bool Up, Right, Down, Left, Center;

    [SerializeField]
    [HideInInspector]
    private bool is_sediment;
    public int size;
    /// <summary>
    /// Indexed [x, y]; every loop here runs to size, so map, and any other layer's map passed in,
    /// must be at least size by size.
    /// </summary>
    public int [,] map;

    private int layer_height;
    private LayerGeneration parent_layer;
    [System.NonSerialized]
    public GameObject prefab;

    [SerializeField]
    public SoloColor layer_color = new SoloColor ();
    [Range ( 1, 20 )]
    public int passes = 1;
    /// <summary>
    /// Percentage points of survival chance lost per step away from the seed; at 5, growth can
    /// reach about 20 steps.
    /// </summary>
    [Range ( 0.5f, 20 )]
    public float survavility_decrease = 5;
    public float minimum_survavility = 10f;

    public Color LayerColor { 
        get {
            return layer_color.SColor;
        }
        set {
            layer_color.SColor = value;
        }
    }

    public bool IsSediment {
        get {
            return is_sediment;
        }
        set {
            is_sediment = value;
        }
    }

    public int LayerHeight { 
        get {
            return layer_height;
        }
        set {
            layer_height = value; 
        }
    }

    public enum Side { CENTER, UP, LEFT, RIGHT, DOWN }

    /// <summary>
    /// size is still 0 when this runs, so map starts empty until GenerateMap allocates it.
    /// </summary>
    public LayerGeneration () {
        map = new int[size, size];
    }

    /// <summary>
    /// Copies size, passes, colour and survival settings, but not the side flags, the sediment flag
    /// or the prefab.
    /// </summary>
    public LayerGeneration ( LayerGeneration _layer_values, int _layer_height ) {
        size = _layer_values.size;
        map = new int[size, size];
        passes = _layer_values.passes;
        LayerColor = _layer_values.LayerColor;
        survavility_decrease = _layer_values.survavility_decrease;
        minimum_survavility = _layer_values.minimum_survavility;
        layer_height = _layer_height;
    }

    public LayerGeneration ( int _layer_height ) {
        map = new int[size, size];
        LayerHeight = _layer_height;
    }


    private void Update () {

    }

    // Generate map
    public void GenerateMap (int _size) {
        size = _size;
        GenerateMap ();
    }

    /// <summary>
    /// The parent's map must be at least size by size. Growth starts at full survival from a parent
    /// cell.
    /// </summary>
    public void GenerateMap ( int _size, LayerGeneration _parent_layer) {
        size = _size;
        parent_layer = _parent_layer;
        map = new int[size, size];
        int pos_x, pos_y;
        GetValidPositionFromParent ( out pos_x, out pos_y );
        GenerateCell ( pos_x, pos_y, map, 100f );
        IntersectLayers ( parent_layer.map );
    }

    /// <summary>
    /// Keeps only cells where the parent is exactly 1, so parent cells recoloured by ChangeValueTo
    /// clear this layer.
    /// </summary>
    public void IntersectLayers ( int[,] _parent_layer ) {
        for (int i = 0;i < size;i++) {
            for (int j = 0;j < size;j++) {
                if (_parent_layer[i,j] != 1) {
                    map[i, j] = 0;
                }
            }
        }
    }

    public bool IsSame ( LayerGeneration _other ) {
        for (int i = 0;i < size;i++) {
            for (int j = 0;j < size;j++) {
                if (!(_other.map[i, j] == map[i, j])) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Recolours every filled cell and leaves empty cells at 0.
    /// </summary>
    public void ChangeValueTo ( int _value ) {
        for (int i = 0;i < size;i++) {
            for (int j = 0;j < size;j++) {
                if (map[i, j] != 0) {
                    map[i, j] = _value;
                }
            }
        }
    }

    /// <summary>
    /// Nonzero cells of the other layer overwrite this one; its empty cells leave this one
    /// unchanged.
    /// </summary>
    public void OverlapLayers(LayerGeneration _other) {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                if (_other.map[i, j] != 0) {
                    map[i,j] = _other.map[i, j];
                }
            }
        }
    }

    /// <summary>
    /// Falls back to (0, 0) when the parent is empty; growth from there is then cleared by
    /// IntersectLayers.
    /// </summary>
    private void GetValidPositionFromParent ( out int _pos_x, out int _pos_y ) {
        _pos_x = 0;
        _pos_y = 0;
        List<Vector2> list_valid = new List<Vector2> ();
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                if (parent_layer.map[i,j] != 0) {
                    list_valid.Add ( new Vector2 ( i, j ) );
                }
            }
        }
        if (list_valid.Count > 0) {
            int random = Random.Range ( 0, list_valid.Count );
            _pos_x = (int)list_valid[random].x;
            _pos_y = (int)list_valid[random].y;
        }
    }

    /// <summary>
    /// Copy other map into this one
    /// </summary>
    /// <param name="_other"></param>
    public void CopyMap ( LayerGeneration _other) {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                map[i,j] = _other.map[i, j];
            }
        }
    }
    /// <summary>
    /// Out-of-range reads count as empty, so neighbour checks at the edge need no special case.
    /// </summary>
    public int GetValue ( int x, int y ) {
        if (x < 0 || x >= size || y < 0 || y >= size) {
            return 0;
        }
        return map[x, y]; 
    }

    public void SetValue ( int x, int y, int value ) {
        if (x < 0 || x >= size || y < 0 || y >= size) {
            return;
        }
        map[x, y] = value;
    }

    /// <summary>
    /// Counts only the four orthogonal neighbours whose value is exactly 1.
    /// </summary>
    public int GetNeighboursCount ( int x, int z ) {
        int neightbourgs = 0;
        if (GetValue ( x + 1, z ) == 1) {
            neightbourgs++;
        }
        if (GetValue ( x - 1, z ) == 1) {
            neightbourgs++;
        }
        if (GetValue ( x, z +1 ) == 1) {
            neightbourgs++;
        }
        if (GetValue ( x, z - 1 ) == 1) {
            neightbourgs++;
        }
        return neightbourgs;
    }
    /// <summary>
    /// Each side flag adds a separate blob per pass; with passes = 3 and two flags set, six blobs
    /// are merged.
    /// </summary>
    public void GenerateMap () {
        map = new int[size, size];
        
        
        InitializeMap ( map );
        
        for (int i = 0;i < passes; i++) {
            
            if (Center) {
                GenerateSide ( Side.CENTER );
            }
            if (Up) {
                GenerateSide ( Side.UP );
            }
            if (Right) {
                GenerateSide ( Side.RIGHT );
            }
            if (Down) {
                GenerateSide ( Side.DOWN );
            }
            if (Left) {
                GenerateSide ( Side.LEFT );
            }
            
        }
        // A second pass can fill cells that only became eligible after the first pass filled their
        // neighbours.
        ClearNoise ();
        ClearNoise ();

    }

    private void GenerateSide(Side _side ) {
        // Side seeds sit size / 15 cells from the middle: with size 60 the middle is 30 and UP
        // seeds at (30, 34). With a size under 15 the offset is 0, so every side seeds at the
        // centre.
        int middle = (int)Mathf.Floor ( size / 2 );   
        int[,] _aux_map = new int[size, size];
        switch (_side) {
            case Side.CENTER:
                
                InitializeMap ( _aux_map );
                _aux_map = GenerateCell ( middle, middle, _aux_map, 100.0f );
                OverlapMaps ( map, _aux_map );
                
                break;
            case Side.UP:
                InitializeMap ( _aux_map );
                _aux_map = GenerateCell ( middle, middle + size/15, _aux_map, 100.0f );
                OverlapMaps ( map, _aux_map );
                break;
            case Side.RIGHT:
                InitializeMap ( _aux_map );
                _aux_map = GenerateCell ( middle + size / 15, middle, _aux_map, 100.0f );
                OverlapMaps ( map, _aux_map );
                break;
            case Side.DOWN:
                InitializeMap ( _aux_map );
                _aux_map = GenerateCell ( middle, middle -size / 15, _aux_map, 100.0f );
                OverlapMaps ( map, _aux_map );
                break;
            case Side.LEFT:
                InitializeMap ( _aux_map );
                _aux_map = GenerateCell ( middle + -size / 15, middle, _aux_map, 100.0f );
                OverlapMaps ( map, _aux_map );
                break;
        }
    }

    /// <summary>
    /// Copies the blob's nonzero cells into the final map through SetTile, leaving existing tiles
    /// where the blob is empty.
    /// </summary>
    private int[,] OverlapMaps ( int[,] _final_map, int[,] _other_map ) {
        for (int i =0;i < size;i++) {
            for (int j = 0; j < size; j++) {
                if (_other_map[i,j] != 0) {
                    SetTile ( i, j, _final_map, _other_map[i,j] );
                }
            }
        }
        return _final_map;
    }

    private void ApplyClear() {
        ClearNoise();
    }

    #region MapMethods
    private int[,] InitializeMap ( int[,] _aux_map ) {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                _aux_map[i, j] = 0;
            }
        }
        return _aux_map;
    }

    /// <summary>
    /// Returns -1 out of range, which never equals 0, so GenerateCell does not recurse off the
    /// grid.
    /// </summary>
    private int GetTile ( int pos_x, int pos_y, int[,] _aux_map ) {
        if (pos_x >= 0 && pos_x < size && pos_y >= 0 && pos_y < size) {
            return _aux_map[pos_x, pos_y];
        }
        return -1;
    }

    private int[,] SetTile ( int pos_x, int pos_y, int[,] _aux_map, int _value ) {
        if (pos_x >= 0 && pos_x < size && pos_y >= 0 && pos_y < size) {
            _aux_map[pos_x, pos_y] = _value;
        }
        return _aux_map;
    }

    private int[,] GenerateCell (int x, int y, int[,] _aux_map, float _survavility )
    {
        // The roll is an integer from 0 to 99, so a survival of 100 always passes and a survival
        // of 0 or less never does. A passing cell is filled on rolls 6 to 99, which is 94 in 100.
        if (Random.Range(0, 100) < _survavility ) {
            int random = Random.Range ( 0, 100 );
            if (random > 5) {
                _aux_map = SetTile ( x, y, _aux_map, 1 );
            }
            
        }
        else {
            // A failed roll stops spreading along this branch.
            return _aux_map;
        }

        if (GetTile ( x, y, _aux_map ) == -1) {
            return _aux_map;
        }
        // Spreads only into empty neighbours with survival lowered by survavility_decrease. A cell
        // that passed the roll but stayed empty still spreads, and it may be revisited later.
        if (GetTile ( x, y - 1, _aux_map ) == 0) {
            _aux_map = GenerateCell ( x, y - 1, _aux_map, _survavility - survavility_decrease );
        }
        if (GetTile ( x - 1, y, _aux_map ) == 0) {
            _aux_map = GenerateCell ( x - 1, y, _aux_map, _survavility - survavility_decrease );
        }
        if (GetTile ( x, y + 1, _aux_map ) == 0) {
            _aux_map = GenerateCell ( x, y + 1, _aux_map, _survavility - survavility_decrease );
        }
        if (GetTile ( x + 1, y, _aux_map ) == 0) {
            _aux_map = GenerateCell ( x + 1, y, _aux_map, _survavility - survavility_decrease );
        }

        return _aux_map;
    }

    /// <summary>
    /// Fills an empty cell when at least 3 of 4 checked cells hold 1: above, below, and the two
    /// diagonals (i+1, j+1) and (i-1, j-1). Cells filled earlier in the same sweep count for the
    /// cells checked after them.
    /// </summary>
    private void ClearNoise () {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                int tiles_neighbour = 0; ;
                if (map[i, j] == 0) {
                    if (GetTile ( i, j + 1, map ) == 1) {
                        tiles_neighbour += 1;
                    }
                    if (GetTile ( i + 1, j + 1, map ) == 1) {
                        tiles_neighbour += 1;
                    }
                    if (GetTile ( i, j - 1, map ) == 1) {
                        tiles_neighbour += 1;
                    }
                    if (GetTile ( i - 1, j - 1, map ) == 1) {
                        tiles_neighbour += 1;
                    }
                    if (tiles_neighbour > 2) {
                        SetTile ( i, j, map, 1 );
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Force all layer generation based layers to be of the same tile
    /// </summary>
    public void ClearToBasciTerrain () {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                if (map[i,j] != 0) {
                    map[i, j] = 1;
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Reallocates and regrows the map from the current settings.
    /// </summary>
    public void Regenerate()
    {
        GenerateMap();
    }
}
