/*
 * Asset describing a song by a name, which other components use to match songs, and an ordered
 * list of chord names.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "GuitarSong", menuName = "Solo/Guitar Song")]
[System.Serializable]
public class SSong : ScriptableObject {
    public string name_song;
    public List<string> list_chords = new List<string>();
}
