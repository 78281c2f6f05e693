using UnityEngine;

/// <summary>
/// Something a light ray can hit.
/// </summary>
public interface SIRayReceiver
{
    void ReceiveRay(SIRayEmitter _ray_emitter, Vector3 _dir, Vector3 _col_point);

    void LostRay(SIRayEmitter _ray_emitter);

    void SetActive(bool _value);

    void LogicEnergyLost();
}
