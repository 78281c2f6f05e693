using System.Collections.Generic;

/// <summary>
/// Gives extra positions that a placed object may clamp to (gathered by SCustomClampedPosManager).
/// </summary>
public interface SICustomClampedPositions
{
    List<SClampedPosition> ReturnCustomClampedPositions();
}
