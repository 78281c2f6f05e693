/*
 * Island component that raises OnCorrectSongPlayed when the guitar manager reports a played song
 * that is its song_to_play.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGuitarSongPlayedEvent : MonoBehaviour {

    [SerializeField] private SSong song_to_play;

    public UnityEvent OnCorrectSongPlayed = new UnityEvent();

    public void GuitarSongPlayed(SSong _song_played) {
        // Compares asset references, not song names, so it must be the same SSong asset.
        if (_song_played == song_to_play) {
            if (OnCorrectSongPlayed != null) {
                OnCorrectSongPlayed.Invoke();
            }
        }
    }
}
