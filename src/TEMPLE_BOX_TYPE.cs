/// <summary>
/// Shape of a lighthouse (temple) puzzle box.
/// </summary>
public enum TEMPLE_BOX_TYPE
{
    LINE,
    L,
    END
}
