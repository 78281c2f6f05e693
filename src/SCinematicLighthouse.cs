/*
 * Stores tuning values for a lighthouse cinematic as an asset, created from Unity's Create menu
 * under Solo/Cinematic Lighthouse. These are plain fields with no logic to read them.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Solo/Cinematic Lighthouse", fileName = "CinematicLighthouse")]
[System.Serializable]
public class SCinematicLighthouse : ScriptableObject
{
    public float time_wait_anim_beam;
    public float time_wait_trails;
    public float delay_before_start_placing_boxes = 2f;
    public float time_grow_particle = 0.85f;
    public float delay_give_energy_box = 0.5f;
    public float time_between_boxes_creation = 1f;
    public float delay_after_all_placed = 1f;
    public float time_to_deactivate_beam = 0.2f;
    public float time_backpack_effect = 1f;
    public float time_backpack_anim = 5f;
}
