/// <summary>
/// Marks an object that magnets act on.
/// </summary>
public interface SIMagnetAffected
{
}
