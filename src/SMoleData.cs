/*
 * Asset data for the mole: ground particle prefab, wait and speed ranges, waypoint arrival margin,
 * and a hide delay after checkpoints.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "MoleData", menuName = "Solo/MoleData")]
public class SMoleData : SBaseGameData
{
    public GameObject prefab_particles_ground;

    public float minimum_time_wait = 4;
    public float maximum_time_wait = 10;

    public float min_speed_mole = 8f;
    public float max_speed_mole = 14f;

    public float margin_to_checkpoints = 0.2f;
    public float time_hide_after_checkpoint = 1f;
}
