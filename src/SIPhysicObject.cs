/// <summary>
/// Marks an object moved by physics.
/// </summary>
public interface SIPhysicObject
{
}
