/*
 * Steering tuning asset, created from the Solo/SteerData menu and read by SSteerLogic. It holds
 * force limits, look-ahead, leader distance, separation radius, wander timing and angle, top speed
 * and mass.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "SteerData", menuName = "Solo/SteerData")]
public class SSteerData : SBaseGameData
{
    [SerializeField]
    public float MAX_FORCE_STEERING = 2;

    [SerializeField]
    public float MAX_FORCE_AVOID = 2;
    [SerializeField]
    public float VISION_AHEAD = 2;

    [SerializeField]
    public float DISTANCE_LEADER = 2;

    [SerializeField]
    public float MAX_FORCE_SEPARATION = 1;
    [SerializeField]
    public float radius_separation = 1.5f;

    [SerializeField]
    public float MAX_FORCE_WANDER = 1f;
    [SerializeField]
    public float TIME_TO_CHANGE_WANDER = 2;
    /// <summary>
    /// Degrees; each wander pick shifts the heading by a random amount within this range either
    /// way.
    /// </summary>
    [SerializeField]
    public float MAX_ANGLE_CHANGE_WANDER = 25;

    [SerializeField]
    public float MAX_SPEED = 1f;
    [SerializeField]
    public float MASS = 50;
}
