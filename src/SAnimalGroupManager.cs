/*
 * Registers itself in the singleton and loads two songs from Resources. Whenever the get-around
 * song plays, it lays out slots in a ring around the player, one per creature on the current
 * island, keyed by position with the slot holder as value. GetRandomPointAround gives a caller the
 * first free slot, and ReleaseAllAnimals sends every holder back to IDLE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SAnimalGroupManager : MonoBehaviour
{
    [SerializeField]
    private float get_around_song_distance_to_player = 3f;

    public SSong GetAroundSong { get { return get_around_song; } }
    public SSong DancingSong { get { return dancing_song; } }
    [SerializeField]
    private SSong get_around_song;
    [SerializeField]
    private SSong dancing_song;

    private Transform current_island;
    public List<SAIBasicAnimal> animal_queue = new List<SAIBasicAnimal>();

    public Dictionary<Vector3, GameObject> positions_around_player = new Dictionary<Vector3, GameObject>();

    // Use this for initialization
    void Awake()
    {
        Singleton.Instance.AnimalGroupManager = this;
        dancing_song = Resources.Load<SSong>("Songs/DancingSong");
        get_around_song = Resources.Load<SSong>("Songs/GetAroundMeSong");
    }

    private void Start()
    {
        Singleton.Instance.SongsManager.OnSongPlayed.AddListener(CalculatePositionsAroundPlayer);
    }

    public void CalculatePositionsAroundPlayer(SSong _song = null)
    {
        // Compared by name_song, so only the get-around song triggers a layout; other songs leave
        // the current slots untouched.
        if (!string.Equals(_song.name_song, get_around_song.name_song))
        {
            return;
        }

        positions_around_player.Clear();
        current_island = Singleton.Instance.CharacterManager.CurrentIsland;
        SAIBaseLogic[] creatures_around = current_island.GetComponentsInChildren<SAIBaseLogic>();
        Transform my_tr = Singleton.Instance.CharacterController.transform;

        if (creatures_around.Length > 0)
        {
            int total_creatures = creatures_around.Length;
            // With 4 creatures the step is 90 degrees, giving points 3 units from the player at 0,
            // 90, 180 and 270 degrees from its forward.
            float angle_step = 360f / total_creatures;


            for (int i = 0; i < total_creatures; i++)
            {
                Vector3 pos = my_tr.position + Quaternion.AngleAxis(angle_step * i, Vector3.up) * (my_tr.forward * get_around_song_distance_to_player);
                positions_around_player.Add(pos, null);
            }
        }
    }

    public Vector3 GetRandomPointAround(GameObject _go)
    {
        // Returned unchanged when no slot is free, so this value marks a failed lookup.
        Vector3 selected_point = new Vector3(999f, -999f, 999f);

        // The loop breaks right after the write, so enumeration does not go on over a dictionary
        // that was just modified.
        foreach(Vector3 key in positions_around_player.Keys)
        {
            if(positions_around_player[key] == null)
            {
                positions_around_player[key] = _go;
                selected_point = key;
                break;
            }
        }

        return selected_point;
    }

    /// <summary>
    /// The slots are not cleared here; holders stay recorded until the next layout clears the
    /// dictionary.
    /// </summary>
    public void ReleaseAllAnimals()
    {
        foreach(GameObject go in positions_around_player.Values)
        {
            if(go != null)
            {
                go.GetComponentInChildren<SAIBasicAnimal>().ChangeAiState(SAiBaseState.AI_STATE.IDLE);
            }
        }
    }
}
