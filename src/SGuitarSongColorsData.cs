/*
 * Asset pairing a song with the colour-grading texture that SGuitarColorsManager blends to when
 * that song is played.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ColorSong", menuName = "Solo/Color Song")]
[System.Serializable]
public class SGuitarSongColorsData : ScriptableObject {
    public string name_color_preset;
    public SSong song;
    public Texture preset_linked;
}
