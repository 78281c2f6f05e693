/// <summary>
/// Marks the source of a light ray that SIRayReceivers record.
/// </summary>
public interface SIRayEmitter
{
}
