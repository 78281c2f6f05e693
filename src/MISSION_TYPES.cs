/// <summary>
/// Kind of a side mission part; a mission only counts parts of its own kind.
/// </summary>
public enum MISSION_TYPES
{
    PHOTO_OBJECT
}
