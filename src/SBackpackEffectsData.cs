/*
 * Holds the three delays, in seconds, that the backpack effect sequence waits between its
 * pre-trail, trail and explosion stages.
 */
using UnityEngine;
using System;

/// <summary>
/// Data for BackPack Effect class
/// </summary>

[Serializable]
[CreateAssetMenu(fileName = "BackpackEffectsData", menuName = "Solo/BackpackEffects Data")]
public class SBackpackEffectsData : ScriptableObject {

    public float time_backpack_pre_trail = 2.5f;

    public float time_trail_particle_go_up = 3.85f;

    public float time_explosion = 2f;

}
