/*
 * Data asset, creatable from the editor's Create menu, that holds culling distances for each
 * object category; distance_default has no initializer, so it is 0 unless set in the asset.
 */
using UnityEngine;
using System.Xml.Serialization;

[CreateAssetMenu(fileName = "DistanceCullingOptions", menuName = "Solo/DefaultDistanceCulling")]
[System.Serializable]
public class SDistanceCullingOption : SBaseGameData
{
    [SerializeField]
    public float distance_default;

    [SerializeField]
    public float distance_islands = 600;

    [SerializeField]
    public float distance_small_objects = 75;

    [SerializeField]
    public float distance_medium_objects = 200;

    [SerializeField]
    public float distance_large_objects = 600;

    [SerializeField]
    public float distance_particles = 30;
}
