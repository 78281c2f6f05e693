/*
 * Holds the tunable values of one camera behaviour as a ScriptableObject asset; the code only
 * stores numbers with defaults, and other code reads these public fields.
 */
using UnityEngine;

/// <summary>
/// Adds an entry under Solo/Camera Settings in Unity's Create menu; new assets start with the name
/// CameraBehaviourSetting.
/// </summary>
[CreateAssetMenu(fileName = "CameraBehaviourSetting", menuName = "Solo/Camera Settings/Camera Behaviour Settings")]
[System.Serializable]
public class SCamBehaviourSettings : ScriptableObject {
    //Many Behaviour choosers
    [Tooltip("Where the camera looks over this gameobject before looking to the final point.")]
    [SerializeField]
    public float initial_height_look_point_over_gameobject = 0;

    [Tooltip("Time looking at target object.")]
    [SerializeField]
    public float time_looking_at_object = 3f;

    /// <summary>
    /// It lacks SerializeField, but public fields are serialized by Unity anyway, so it still
    /// appears and saves like the others.
    /// </summary>
    [Tooltip("Duration of movement from the initial offset position to the final position.")]
    public float duration = 3.0f;


    /// <summary>
    /// Header and Space only change the Inspector layout; they do not affect stored values.
    /// </summary>
    [Header("Special offset behaviour variables:")]
    [Space]
    [Tooltip("Duration of movement of the initial offset position.")]
    public float initial_offset_movement_duration = 2.0f;

    [Tooltip("Degrees to rotate vector of initial gameobject to final gameobject. Final gameobject is pivot.")]
    [SerializeField]
    public float degrees_offset = 10;

    [Tooltip("Distance back of final position.")]
    [SerializeField]
    public float dist_back = 20;

    [Tooltip("Distance offset on perpendicular axis of initial gameobject to final gameobject vector.")]
    [SerializeField]
    public float initial_offset = 15;

    [Tooltip("height offset when the camera moves to the inital offset position.")]
    [SerializeField]
    public float initial_offset_height = 10f;

    [Tooltip("Time looking over initial gameobject during initial offset.")]
    [SerializeField]
    public float time_looking_over_initial_gameobject = 0.5f;
}
