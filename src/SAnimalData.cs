/*
 * Serializable ScriptableObject asset that holds tuning for one kind of animal: a type tag, three
 * sound event names, and distance, speed, time and probability values.
 */
using UnityEngine;

[System.Serializable]
public class SAnimalData : SBaseGameData, ISerializationCallbackReceiver {
    public enum ANIMALTYPE { DEFAULT, SHITTER, OWL, TURTLE, MOLE, ELEPHANT };
    public ANIMALTYPE animal_type;
    public string sound_love_event;
    public string sound_voice_event;
    public string sound_fear_event;
    public float player_speed_to_flee = 3.0f;
    public float max_distance_follow_player = 5.0f;
    public float max_distance_to_feed = 1.5f;
    public float distance_to_keep_flee = 7.0f;
    public float distance_to_pet = 1.5f;
    public float close_range = 1.5f;
    public float max_range = 3.0f;
    public float time_waiting_in_platform = 10.0f;
    public float time_pet = 8.0f;
    public float speed_patrol = 5.0f;
    public float speed_flee = 5.0f;
    public float probability_patrol_after_idle = 30.0f;
    public float time_eating = 1.5f;

    /// <summary>
    /// Both serialization hooks are empty, so they add no step before or after Unity serializes
    /// these fields.
    /// </summary>
    public void OnBeforeSerialize()
    {

    }
    public void OnAfterDeserialize()
    {

    }


}
