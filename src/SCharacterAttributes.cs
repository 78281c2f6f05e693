/*
 * Holds shared movement, animation and camera tuning values as static fields, so all code reads
 * and can change a single copy without making an instance of the struct.
 */
using UnityEngine;



public struct SCharacterAttributes
{
    public static float cooldown = 0.5f;
    public static float regular_speed = 4f;
    public static float top_speed = 7f;
    public static float speed_animation_multiplier = 1.15f;
    public static float rotation_speed = 16f;
    public static float topspeed_countdown_time = 6f;
    public static float idle_countdown_time = 9.8f;
    public static float crouch_speed_reduction = 0.66f;
    public static float smooth_rotation_look_reduction = 0.25f;
    public static float camera_offset_degrees = -12;
}
