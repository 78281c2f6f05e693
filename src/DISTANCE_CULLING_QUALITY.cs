/// <summary>
/// Culling distance preset of SCameraCullingDistance.
/// </summary>
public enum DISTANCE_CULLING_QUALITY
{
    LOW,
    MEDIUM,
    HIGH
}
