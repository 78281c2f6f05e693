using UnityEngine;

/// <summary>
/// An object kept by a PoolManager: IsFree tells whether it can be handed out again, Restart puts
/// it back in the world.
/// </summary>
public interface IPooleableObject
{
    bool IsFree { get; set; }

    void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale);
}
