/*
 * Shows the most recent chords as a row of up to eight arrow icons. Start makes eight copies of a
 * template arrow under parent_chords and destroys the template. It subscribes ReceiveChord to
 * OnChordPlayed and ClearDisplay to OnStartPlay. Each chord lights the next slot, rotated to its
 * direction, and a ninth chord clears the row and starts again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGuitarSongDisplay : MonoBehaviour {
    [SerializeField] private GameObject sprite_chord_arrow;
    private List<GameObject> list_chords = new List<GameObject>();
    private int number_of_chords_added;
    [SerializeField] private Transform parent_chords;

    // Use this for initialization
    void Start () {

        Singleton.Instance.GuitarManager.OnChordPlayed.AddListener(ReceiveChord);
        Singleton.Instance.GuitarManager.OnStartPlay.AddListener(ClearDisplay);

        for (int i = 0; i < 8; i++) {
            GameObject _go = Instantiate(sprite_chord_arrow);
            _go.transform.SetParent(parent_chords);
            _go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            _go.GetComponent<RectTransform>().localRotation = Quaternion.identity;
            list_chords.Add(_go);
        }
        // The template is destroyed once it has been cloned, so only the eight copies remain.
        Destroy(sprite_chord_arrow);
        ClearDisplay();
	}
	
    public void ClearDisplay() {
        for (int i = 0; i < list_chords.Count; i++) {
            list_chords[i].SetActive(false);
        }
        number_of_chords_added = 0;
    }

	public void ReceiveChord(string _chord_name) {
        // Example: with eight arrows shown, the ninth chord clears the row and lands in slot 0.
        if (number_of_chords_added < 8) {
            AddChordToDisplay(_chord_name);
        }
        else {
            ClearDisplay();
            AddChordToDisplay(_chord_name);
        }
    }

    private void AddChordToDisplay(string _chord_name) {
        list_chords[number_of_chords_added].SetActive(true);
        // Left is unrotated; Up, Right and Down turn the arrow -90, -180 and -270 degrees around
        // z. Any other name leaves the slot's previous rotation.
        if (_chord_name == "Up") {
            list_chords[number_of_chords_added].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -90);
        }
        else if (_chord_name == "Down") {
            list_chords[number_of_chords_added].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -270);
        }
        else if (_chord_name == "Left") {
            list_chords[number_of_chords_added].GetComponent<RectTransform>().localRotation = Quaternion.identity; 
        }
        else if (_chord_name == "Right") {
            list_chords[number_of_chords_added].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, -180); ;
        }
        number_of_chords_added++;
    }
}
