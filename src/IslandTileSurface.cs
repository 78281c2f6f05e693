/*
 * Builds the mesh for one surface tile as a diamond whose corners sit half a tile from its centre
 * along x and z. It writes vertices, colours, UVs and triangles into a shared IslandChunkMeshData.
 * GeneratePlane is the entry point: it checks the tiles directly above and below in the chunk and
 * adds a top or bottom quad when that tile is NONE; otherwise the neighbour case of that tile can
 * block some corners. GenerateNeighbours and GenerateUnderNeighbours turn a 0–15 case into side
 * walls (GenerateDownFace, GenerateLink) and corner triangles (GenerateTopCorner, GenerateTopFace)
 * that fill the diamond out toward the tile's square. The helpers share state through fields
 * rather than parameters, so the corner flags, is_free_up and texture_offset must be set before a
 * helper reads them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IslandTileSurface : IslandTile
{
    /// <summary>
    /// Serialized copy of the type written by the MyType setter; the MyType getter does not read
    /// it.
    /// </summary>
    [SerializeField]
    private ISLAND_TILE_TYPE my_type = ISLAND_TILE_TYPE.SURFACE;

    /// <summary>
    /// Colour for top and bottom faces and corner triangles; side walls use their own colour and
    /// take only this alpha.
    /// </summary>
    protected SoloColor vertex_color = new SoloColor();

    /// <summary>
    /// Atlas cell, in tileSize units, that FaceUVs and TriangleUVs read at call time; each face
    /// builder assigns it just before asking for UVs, so the latest assignment decides the cell.
    /// </summary>
    [System.NonSerialized]
    protected Vector2 texture_offset = new Vector2(0, 0);

    /// <summary>
    /// Atlas cell for horizontal faces: with tileSize 1/6, column 0 and row 4 give a u range of 0
    /// to 1/6 and a v base of 4/6.
    /// </summary>
    [System.NonSerialized]
    protected Vector2 offfset_top = new Vector2(0, 4);

    /// <summary>
    /// Atlas cell for the vertical walls built by GenerateDownFace, one row above offfset_top.
    /// </summary>
    [System.NonSerialized]
    protected Vector2 offfset_ground = new Vector2(0, 5);

    /// <summary>
    /// Diamond corners set by GeneratePlane and read by every face and corner helper; they hold the
    /// current tile only after GeneratePlane has assigned them.
    /// </summary>
    [System.NonSerialized]
    public Vector3 vertex_up, vertex_down, vertex_left, vertex_right;

    /// <summary>
    /// Whether GenerateTopCorner may emit the top-left triangle; the four corner flags are all set
    /// true by FreeCorners, and SetCornerToDraw clears the ones covered by the tile above or below.
    /// </summary>
    [System.NonSerialized]
    protected bool corner_t_l = true;

    [System.NonSerialized]
    protected bool corner_t_r = true;

    [System.NonSerialized]
    protected bool corner_d_l = true;

    [System.NonSerialized]
    protected bool corner_d_r = true;

    [System.NonSerialized]
    private bool is_sediment;

    /// <summary>
    /// Set by GenerateTopCorner when a corner triangle was allowed and requested;
    /// CheckIfSomethingDrawed folds these and drawed_center into something_drawed.
    /// </summary>
    protected bool drawed_corner_u_l;

    [System.NonSerialized]
    protected bool drawed_corner_d_l;

    [System.NonSerialized]
    protected bool drawed_corner_u_r;

    [System.NonSerialized]
    protected bool drawed_corner_d_r;

    [System.NonSerialized]
    protected bool drawed_center;

    /// <summary>
    /// Gate read by GenerateTopFace: while false, no triangle is emitted. It starts false,
    /// GeneratePlane sets it true on several paths, and nothing in this class sets it back to
    /// false.
    /// </summary>
    [System.NonSerialized]
    private bool is_free_up;

    /// <summary>
    /// Result of CheckIfSomethingDrawed: true when any corner flag or drawed_center is true.
    /// </summary>
    [System.NonSerialized]
    private bool something_drawed;

    /// <summary>
    /// Starts with all four corner triangles allowed.
    /// </summary>
    public IslandTileSurface()
    {
        FreeCorners();
    }

    /// <summary>
    /// Names one half of an edge of the tile's square. The first two parts pick the corner, and the
    /// last part picks whether that half lies on the top or bottom edge or on the left or right
    /// edge. GenerateLink draws a wall along that half and then the corner's triangle; with size 1,
    /// UP_LEFT_UP runs from vertex_up (x, z+0.5) to (x-0.5, z+0.5).
    /// </summary>
    private enum LINK
    {
        UP_LEFT_UP,
        UP_LEFT_LEFT,
        UP_RIGHT_UP,
        UP_RIGHT_RIGHT,
        DOWN_LEFT_DOWN,
        DOWN_LEFT_LEFT,
        DOWN_RIGHT_DOWN,
        DOWN_RIGHT_RIGHT,
    }

    /// <summary>
    /// Width of one atlas cell in UV space, so the atlas is read as a 6 by 6 grid.
    /// </summary>
    [System.NonSerialized]
    private float tileSize = 1f / 6f;

    /// <summary>
    /// Reports SURFACE whatever my_type holds; the setter only stores the value in my_type.
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.SURFACE;
        }
        set
        {
            my_type = value;
        }
    }

    /// <summary>
    /// Reads and writes the colour held in the vertex_color wrapper.
    /// </summary>
    public Color VertexColor
    {
        get
        {
            return vertex_color.SColor;
        }

        set
        {
            vertex_color.SColor = value;
        }
    }

    public bool IsSediment
    {
        set
        {
            is_sediment = value;
        }
    }

    /// <summary>
    /// Appends this tile's geometry to _meshdata and returns the same object. _x, _y, _z is the
    /// tile position, and size scales only the diamond; walls drop a fixed one unit and corner
    /// offsets are a fixed 0.5. GetTile's result for y + 1 and y - 1 is used without a null check,
    /// so _plane_chunk must return a tile for both.
    /// </summary>
    public override IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        // case_neighbours_up holds the case of the tile above during the first half and of the
        // tile below during the second. It is zeroed first so that SetCornerToDraw blocks nothing
        // when the tile above is NONE.
        case_neighbours_up = 0;

        FreeCorners();

        {
            // Worked example with _x=2, _y=0, _z=3, size=1: left (1.5,0,3), up (2,0,3.5), right
            // (2.5,0,3), down (2,0,2.5).
            vertex_left = new Vector3(_x + -0.5f * size, _y, _z + 0 * size);
            vertex_up = new Vector3(_x + 0 * size, _y, _z + 0.5f * size);
            vertex_right = new Vector3(_x + 0.5f * size, _y, _z + 0 * size);
            vertex_down = new Vector3(_x + 0 * size, _y, _z + -0.5f * size);

            drawed_center = true;

            // Open space above: emit the top quad in left, up, right, down order (the bottom quad
            // reverses it), then the walls and corner triangles for this tile's own case with all
            // corners allowed.
            if (_plane_chunk.GetTile(_x, _y + 1, _z).MyType == ISLAND_TILE_TYPE.NONE)
            {
                texture_offset = offfset_top;

                _meshdata.AddVertex(vertex_left, VertexColor);
                _meshdata.AddVertex(vertex_up, VertexColor);
                _meshdata.AddVertex(vertex_right, VertexColor);
                _meshdata.AddVertex(vertex_down, VertexColor);
                _meshdata.UV.AddRange(FaceUVs());
                _meshdata.AddQuadTriangles();
                is_free_up = true;
                FreeCorners();
                SetCornerToDraw();
                GenerateNeighbours(case_neighbours, _meshdata);
                drawed_center = true;
            }
            else
            {
                // Something is above, so take that tile's case. The nine listed values are 0, a
                // single bit, or two bits that SetCornerToDraw treats as adjacent sides; for
                // these, the corners under the tile above are blocked before drawing. Any other
                // value draws with the corner flags and is_free_up left as they were.
                case_neighbours_up = _plane_chunk.GetTile(_x, _y + 1, _z).CaseNeighbours;

                if (case_neighbours_up == 0 || case_neighbours_up == 1 || case_neighbours_up == 2 ||
                     case_neighbours_up == 4 || case_neighbours_up == 8 ||
                     case_neighbours_up == 3 || case_neighbours_up == 6 || case_neighbours_up == 9 ||
                     case_neighbours_up == 12)
                {
                    is_free_up = true;
                    SetCornerToDraw();
                    GenerateNeighbours(case_neighbours, _meshdata);

                }
                else
                {
                    GenerateNeighbours(case_neighbours, _meshdata);

                }
                drawed_center = false;
            }


            // Open space below: emit the bottom quad one unit lower with the vertex order
            // reversed, then corner triangles mirrored underneath. FreeCorners runs first so that
            // corners blocked for the tile above do not carry over.
            if (_plane_chunk.GetTile(_x, _y - 1, _z).MyType == ISLAND_TILE_TYPE.NONE)
            {
                texture_offset = offfset_top;

                _meshdata.AddVertex(vertex_down + Vector3.down, VertexColor);
                _meshdata.AddVertex(vertex_right + Vector3.down, VertexColor);
                _meshdata.AddVertex(vertex_up + Vector3.down, VertexColor);
                _meshdata.AddVertex(vertex_left + Vector3.down, VertexColor);

                _meshdata.UV.AddRange(FaceUVs());

                _meshdata.AddQuadTriangles();
                is_free_up = true;
                FreeCorners();

                GenerateUnderNeighbours(case_neighbours, _meshdata, true);
                drawed_center = true;

                drawed_center = false;


            }
            else
            {
                // Something is below: under-corner triangles are added only when the tile below
                // has one of the nine simple cases and that case differs from this tile's own
                // case. The corners covered by that case are blocked first.
                is_free_up = true;
                FreeCorners();
                case_neighbours_up = _plane_chunk.GetTile(_x, _y - 1, _z).CaseNeighbours;
                if (case_neighbours_up == 0 || case_neighbours_up == 1 || case_neighbours_up == 2 ||
                     case_neighbours_up == 4 || case_neighbours_up == 8 ||
                     case_neighbours_up == 3 || case_neighbours_up == 6 || case_neighbours_up == 9 ||
                     case_neighbours_up == 12)
                {
                    if (case_neighbours != case_neighbours_up)
                    {
                        SetCornerToDraw();
                        is_free_up = true;
                        GenerateUnderNeighbours(case_neighbours, _meshdata, true);
                    }
                }
            }
        }
        return _meshdata;
    }

    /// <summary>
    /// Allows all four corner triangles again; GeneratePlane calls it before each pass so that
    /// blocks from an earlier tile or pass are cleared.
    /// </summary>
    private void FreeCorners()
    {
        corner_t_l = true;
        corner_t_r = true;
        corner_d_l = true;
        corner_d_r = true;
    }

    /// <summary>
    /// Sets something_drawed to true when at least one of the four drawed_corner flags or
    /// drawed_center is true, and to false only when all five are false.
    /// </summary>
    private void CheckIfSomethingDrawed()
    {
        bool[] corners = new bool[5];
        for (int i = 0; i < corners.Length; ++i)
        {
            corners[i] = true;


        }

        if (!drawed_corner_d_l)
            corners[0] = false;

        if (!drawed_corner_d_r)
            corners[1] = false;

        if (!drawed_corner_u_l)
            corners[2] = false;

        if (!drawed_corner_u_r)
            corners[3] = false;

        if (!drawed_center)
            corners[4] = false;

        bool isDrawed = false;

        for (int i = 0; i < corners.Length; ++i)
        {
            if (corners[i])
                isDrawed = true;
        }

        something_drawed = isDrawed;


    }

    /// <summary>
    /// Blocks corner triangles according to case_neighbours_up. Each bit blocks the two corners on
    /// one side: 1 left, 2 top, 4 right, 8 bottom. Two-bit cases block the union; for example, 3 =
    /// 1 + 2 blocks t_l, d_l and t_r. Values not listed, such as 5 or 15, block nothing.
    /// </summary>
    private void SetCornerToDraw()
    {
        switch (case_neighbours_up)
        {
            case 0:
                break;
            case 1:
                corner_t_l = false;
                corner_d_l = false;
                break;
            case 2:
                corner_t_l = false;
                corner_t_r = false;
                break;
            case 4:
                corner_t_r = false;
                corner_d_r = false;
                break;
            case 8:
                corner_d_r = false;
                corner_d_l = false;
                break;
            case 3:
                corner_t_l = false;
                corner_t_r = false;
                corner_d_l = false;
                break;
            case 6:
                corner_t_l = false;
                corner_t_r = false;
                corner_d_r = false;
                break;
            case 9:
                corner_t_l = false;
                corner_d_l = false;
                corner_d_r = false;
                break;
            case 12:
                corner_t_r = false;
                corner_d_r = false;
                corner_d_l = false;
                break;

        }

    }

    /// <summary>
    /// Adds the triangle between one diamond edge and the matching corner of the square: 0
    /// top-left, 1 top-right, 2 bottom-right, 3 bottom-left. Each is added only if its corner flag
    /// is still true. With size 1, corner 0 uses up (x, z+0.5), left (x-0.5, z) and up - (0.5,0,0)
    /// = (x-0.5, z+0.5). Any other number adds nothing.
    /// </summary>
    private IslandChunkMeshData GenerateTopCorner(int _corner, IslandChunkMeshData _meshdata, bool _is_under_face = false)
    {
        switch (_corner)
        {
            case 0:
                if (corner_t_l)
                {
                    GenerateTopFace(vertex_up, vertex_left, vertex_up - new Vector3(0.5f, 0, 0), _meshdata, _is_under_face);

                    drawed_corner_u_l = true;
                }
                break;
            case 1:
                if (corner_t_r)
                {
                    GenerateTopFace(vertex_up, vertex_up + new Vector3(0.5f, 0, 0), vertex_right, _meshdata, _is_under_face);

                    drawed_corner_u_r = true;
                }
                break;
            case 2:
                if (corner_d_r)
                {
                    GenerateTopFace(vertex_right, vertex_down + new Vector3(0.5f, 0, 0), vertex_down, _meshdata, _is_under_face);

                    drawed_corner_d_r = true;
                }
                break;
            case 3:
                if (corner_d_l)
                {
                    GenerateTopFace(vertex_left, vertex_down, vertex_down - new Vector3(0.5f, 0, 0), _meshdata, _is_under_face);

                    drawed_corner_d_l = true;
                }
                break;
        }

        return _meshdata;
    }

    /// <summary>
    /// Maps a 0–15 case to geometry. Case 0 gets four sloped walls along the diamond edges and no
    /// triangles, and case 15 gets all four corner triangles and no walls. The other cases mix
    /// diamond-edge walls, LINK walls on half edges of the square, and corner triangles. Values
    /// outside 0–15 add nothing.
    /// </summary>
    private IslandChunkMeshData GenerateNeighbours(int _case, IslandChunkMeshData _meshdata, bool _is_under_face = false)
    {
        switch (_case)
        {
            case 0:
                GenerateDownFace(vertex_right, vertex_up, _meshdata, _is_under_face);
                GenerateDownFace(vertex_down, vertex_right, _meshdata, _is_under_face);
                GenerateDownFace(vertex_up, vertex_left, _meshdata, _is_under_face);
                GenerateDownFace(vertex_left, vertex_down, _meshdata, _is_under_face);
                break;
            case 1:
                GenerateLink(LINK.UP_LEFT_UP, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_DOWN, _meshdata, _is_under_face);
                GenerateDownFace(vertex_right, vertex_up, _meshdata, _is_under_face);
                GenerateDownFace(vertex_down, vertex_right, _meshdata, _is_under_face);
                break;

            case 2:
                GenerateLink(LINK.UP_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateDownFace(vertex_down, vertex_right, _meshdata, _is_under_face);
                GenerateDownFace(vertex_left, vertex_down, _meshdata, _is_under_face);
                break;

            case 4:
                GenerateLink(LINK.UP_RIGHT_UP, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_DOWN, _meshdata, _is_under_face);
                GenerateDownFace(vertex_up, vertex_left, _meshdata, _is_under_face);
                GenerateDownFace(vertex_left, vertex_down, _meshdata, _is_under_face);
                break;

            case 8:
                GenerateLink(LINK.DOWN_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateDownFace(vertex_up, vertex_left, _meshdata, _is_under_face);
                GenerateDownFace(vertex_right, vertex_up, _meshdata, _is_under_face);
                break;

            case 3:
                GenerateTopCorner(0, _meshdata, false);
                GenerateLink(LINK.UP_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_DOWN, _meshdata, _is_under_face);
                GenerateDownFace(vertex_down, vertex_right, _meshdata, _is_under_face);
                break;

            case 5:
                GenerateLink(LINK.DOWN_LEFT_DOWN, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_DOWN, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_LEFT_UP, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_RIGHT_UP, _meshdata, _is_under_face);
                break;

            case 6:
                GenerateLink(LINK.UP_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_DOWN, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateDownFace(vertex_left, vertex_down, _meshdata, _is_under_face);
                break;

            case 7:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_DOWN, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_DOWN, _meshdata, _is_under_face);
                break;

            case 9:
                GenerateDownFace(vertex_right, vertex_up, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_LEFT_UP, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 10:
                GenerateLink(LINK.UP_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_RIGHT_RIGHT, _meshdata, _is_under_face);
                break;

            case 11:
                GenerateLink(LINK.DOWN_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_RIGHT_RIGHT, _meshdata, _is_under_face);
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 12:
                GenerateDownFace(vertex_up, vertex_left, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_RIGHT_UP, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;

            case 13:
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_LEFT_UP, _meshdata, _is_under_face);
                GenerateLink(LINK.UP_RIGHT_UP, _meshdata, _is_under_face);
                break;

            case 14:
                GenerateLink(LINK.UP_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateLink(LINK.DOWN_LEFT_LEFT, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;

            case 15:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;
        }

        return _meshdata;
    }

    /// <summary>
    /// Under-face counterpart that adds only corner triangles and no walls. A single bit adds the
    /// two corners on that side; for example, 4 adds corners 1 and 2. Case 0 adds none, while 5, 7,
    /// 10, 11, 13, 14 and 15 add all four.
    /// </summary>
    private IslandChunkMeshData GenerateUnderNeighbours(int _case, IslandChunkMeshData _meshdata,  bool _is_under_face = false)
    {
        switch (_case)
        {
            case 0:
                break;
            case 1:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 2:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                break;

            case 4:
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;

            case 8:
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 3:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 5:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 6:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;

            case 7:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 9:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 10:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 11:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 12:
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 13:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 14:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case 15:
                GenerateTopCorner(0, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;
        }

        return _meshdata;
    }


    /// <summary>
    /// Adds a vertical wall quad that hangs one unit down from the edge _vertex_0 to _vertex_1,
    /// with the top pair added first and then the bottom pair in reverse, and with ground UVs.
    /// Nothing is added when _is_under_face is true, so under passes draw no walls.
    /// </summary>
    private IslandChunkMeshData GenerateDownFace(Vector3 _vertex_0, Vector3 _vertex_1, IslandChunkMeshData _meshdata, bool _is_under_face = false)
    {
        // Walls use a fixed colour of (1, 0, 1) and take only the alpha of VertexColor.
        Color color = new Color(1, 0, 1, 1);
        color.b = 1;
        color.a = VertexColor.a;

        if (!_is_under_face)
        {
            _meshdata.AddVertex(_vertex_0, color);
            _meshdata.AddVertex(_vertex_1, color);
            _meshdata.AddVertex(_vertex_1 - new Vector3(0, 1, 0), color);
            _meshdata.AddVertex(_vertex_0 - new Vector3(0, 1, 0), color);

            texture_offset = offfset_ground;
            _meshdata.UV.AddRange(FaceUVs());

            _meshdata.AddQuadTriangles();
        }

        return _meshdata;
    }

    /// <summary>
    /// Adds one triangle with top UVs, but only while is_free_up is true. For under faces the
    /// points move one unit down and their order is reversed, mirroring the bottom quad.
    /// </summary>
    private IslandChunkMeshData GenerateTopFace(Vector3 _vertex_0, Vector3 _vertex_1, Vector3 _vertex2, IslandChunkMeshData _meshdata, bool _is_under_face = false)
    {
        if (!is_free_up)
            return _meshdata;

        if (!_is_under_face)
        {
            _meshdata.AddVertex(_vertex_0, VertexColor);
            _meshdata.AddVertex(_vertex_1, VertexColor);
            _meshdata.AddVertex(_vertex2, VertexColor);
        }
        else
        {
            _meshdata.AddVertex(_vertex2 + Vector3.down, VertexColor);
            _meshdata.AddVertex(_vertex_1 + Vector3.down, VertexColor);
            _meshdata.AddVertex(_vertex_0 + Vector3.down, VertexColor);
        }

        // Set after the vertices but before TriangleUVs, which reads it.
        texture_offset = offfset_top;

        _meshdata.AddTrinagleIndex();
        _meshdata.UV.AddRange(TriangleUVs());
        return _meshdata;
    }

    /// <summary>
    /// Adds the wall for one LINK half edge and then the triangle of the corner that half edge
    /// belongs to; the triangle still obeys the corner flags and is_free_up.
    /// </summary>
    private IslandChunkMeshData GenerateLink(LINK _link, IslandChunkMeshData _meshdata, bool _is_under_face = false)
    {
        switch (_link)
        {

            case LINK.UP_LEFT_LEFT:
                GenerateDownFace(vertex_up - new Vector3(0.5f, 0, 0), vertex_left, _meshdata, _is_under_face);
                GenerateTopCorner(0, _meshdata, _is_under_face);
                break;

            case LINK.UP_LEFT_UP:
                GenerateDownFace(vertex_up, vertex_up - new Vector3(0.5f, 0, 0), _meshdata, _is_under_face);
                GenerateTopCorner(0, _meshdata, _is_under_face);
                break;

            case LINK.UP_RIGHT_RIGHT:
                GenerateDownFace(vertex_right, vertex_up + new Vector3(0.5f, 0, 0), _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                break;

            case LINK.UP_RIGHT_UP:
                GenerateDownFace(vertex_up + new Vector3(0.5f, 0, 0), vertex_up, _meshdata, _is_under_face);
                GenerateTopCorner(1, _meshdata, _is_under_face);
                break;

            case LINK.DOWN_LEFT_DOWN:
                GenerateDownFace(vertex_down - new Vector3(0.5f, 0, 0), vertex_down, _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case LINK.DOWN_LEFT_LEFT:
                GenerateDownFace(vertex_left, vertex_left - new Vector3(0, 0, 0.5f), _meshdata, _is_under_face);
                GenerateTopCorner(3, _meshdata, _is_under_face);
                break;

            case LINK.DOWN_RIGHT_DOWN:
                GenerateDownFace(vertex_down, vertex_down + new Vector3(0.5f, 0, 0), _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;

            case LINK.DOWN_RIGHT_RIGHT:
                GenerateDownFace(vertex_down + new Vector3(0.5f, 0, 0), vertex_right, _meshdata, _is_under_face);
                GenerateTopCorner(2, _meshdata, _is_under_face);
                break;
        }

        return _meshdata;
    }

    /// <summary>
    /// Three UVs inside the cell at texture_offset. With offfset_top (0, 4) and tileSize 1/6:
    /// map[0] = (0.1667, 0.7667), map[1] = (0.1667, 0.75), map[2] = (0, 0.7333).
    /// </summary>
    public virtual Vector2[] TriangleUVs()
    {
        Vector2[] map = new Vector2[3];

        {
            map[0] = new Vector2(tileSize * texture_offset.x + tileSize, tileSize * texture_offset.y + 0.1f);
            map[1] = new Vector2(tileSize * texture_offset.x + tileSize, tileSize * texture_offset.y + tileSize / 2);
            map[2] = new Vector2(tileSize * texture_offset.x, tileSize * texture_offset.y + tileSize - 0.1f);

        }
        return map;
    }


    /// <summary>
    /// Four UVs in the cell at texture_offset, in the same order the four vertices are added; v is
    /// moved +0.1 from the cell's lower edge and -0.1 from its upper edge. With offfset_ground (0,
    /// 5): map[0] = (0.1667, 0.9333), map[1] = (0.1667, 0.9), map[2] = (0, 0.9), map[3] = (0,
    /// 0.9333).
    /// </summary>
    public virtual Vector2[] FaceUVs()
    {
        Vector2[] map = new Vector2[4];

        {
            map[0] = new Vector2(tileSize * texture_offset.x + tileSize, tileSize * texture_offset.y + 0.1f);
            map[1] = new Vector2(tileSize * texture_offset.x + tileSize, tileSize * texture_offset.y + tileSize - 0.1f);
            map[2] = new Vector2(tileSize * texture_offset.x, tileSize * texture_offset.y + tileSize - 0.1f);
            map[3] = new Vector2(tileSize * texture_offset.x, tileSize * texture_offset.y + 0.1f);
        }
        return map;
    }

    /// <summary>
    /// Does nothing here; subclasses may override it.
    /// </summary>
    public virtual void OnInteract()
    {

    }

    /// <summary>
    /// Does nothing here; subclasses may override it.
    /// </summary>
    public virtual void OnTileCreated()
    {

    }
}
