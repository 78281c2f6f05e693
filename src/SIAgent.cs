using UnityEngine;

/// <summary>
/// A steering agent moved by SSteerLogic.
/// </summary>
public interface SIAgent
{
    Vector3 Position { get; set; }

    Vector3 ActualVelocity { get; set; }
}
