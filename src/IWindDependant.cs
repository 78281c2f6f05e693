using UnityEngine;

/// <summary>
/// Something that follows the wind while it is inside a wind area.
/// </summary>
public interface IWindDependant
{
    void SetWindDir(Transform _wind_transform);

    void LoseWind();
}
