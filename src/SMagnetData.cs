/*
 * Asset holding magnet tuning values, creatable from the Solo/MagnetData menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MagnetData", menuName="Solo/MagnetData")]
[System.Serializable]
public class SMagnetData : SBaseGameData
{

    public float speed_to_turn;

    public float force_magnets;

    public float force_modifier_by_distance;

    public float time_racalculate_faces;

}
