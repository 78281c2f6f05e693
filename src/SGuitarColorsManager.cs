/*
 * Blends the character and polaroid cameras' colour grading toward a preset linked to whichever
 * song was just played. Start collects both cameras and subscribes SongPlayed to
 * SongsManager.OnSongPlayed. It loads every SGuitarSongColorsData under the Resources
 * "SongsColors" folder as runtime copies. SongPlayed matches entries by song name and hands them
 * to SetColor, which blends each camera's AmplifyColorEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGuitarColorsManager : MonoBehaviour {

    private GameObject main_camera;
    private GameObject polaroid_camera;
    private List<GameObject> list_cameras = new List<GameObject>();
    private SGuitarSongColorsData actual_color_set;

    private List<SGuitarSongColorsData> list_colors_data = new List<SGuitarSongColorsData>();

    private void Awake() {
        Singleton.Instance.GuitarColorsCamera = this;
    }

    // Use this for initialization
    void Start () {

        main_camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).gameObject;
        list_cameras.Add(main_camera);

        polaroid_camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM).gameObject;
        list_cameras.Add(polaroid_camera);

        Singleton.Instance.SongsManager.OnSongPlayed.AddListener(SongPlayed);

        SGuitarSongColorsData[] list = Resources.LoadAll<SGuitarSongColorsData>("SongsColors");

        foreach (SGuitarSongColorsData g in list) {
            // Instantiate gives a runtime copy, so the loaded assets themselves are not held in
            // the list.
            SGuitarSongColorsData _data = Instantiate(g);
            list_colors_data.Add(_data);
        }
    }
   
    private void SongPlayed(SSong _song_played) {
        // All entries with a matching name are applied in list order, so with duplicates the last
        // one is the one left blending.
        for (int i = 0; i < list_colors_data.Count; i++) {
            if (string.Equals(_song_played.name_song, list_colors_data[i].song.name_song)) {
                SetColor(list_colors_data[i]);
            }
        }
    }

    private void SetColor(SGuitarSongColorsData _song_color) {
        actual_color_set = _song_color;
        int i = 0;
        while (i < list_cameras.Count) {
            // Each camera must carry an AmplifyColorEffect. The blend to the preset texture takes
            // 1 second and has no completion callback.
            list_cameras[i].GetComponent<AmplifyColorEffect>().BlendTo(_song_color.preset_linked, 1, null);
            i++;
        }
    }
}
