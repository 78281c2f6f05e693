/*
 * Runs a beat clock at bpm while playing, and plays the chosen chord at the start of each bar of
 * four beats. FixedUpdate adds the frame time to beat, bar and total timers, and pushes bar
 * progress to the UI. It counts a beat when the beat timer is within 0.02 s of the beat length or
 * past it. Every fourth beat, AddCompas starts RutinePlayDelayed, which posts the chord through
 * AkSoundEngine and highlights it in the UI. ChangeChord only stores the index the next bar will
 * use. StartPlaying resets counters and sounds the current chord at once, and StopPlaying halts
 * the clock and the sound event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SGuitarChordsLogic : MonoBehaviour {

    /// <summary>
    /// Example: 120 bpm gives bps 2, so delta_beat is 0.5 s and a bar of four beats lasts 2 s.
    /// </summary>
    [SerializeField] private float bpm;
    private float bps;

    private float actual_time;
    private float beat_counter;
    private float delta_beat;
    public bool IsPlaying {
        get { return is_playing; }
    }
    private bool is_playing;

    private float compas_count;
    private float delta_compas;
    [SerializeField] private List<string> list_chords_name = new List<string>();
    private float total_time;
    private float difference_beat;

    private SGuitarUI guitar_UI;

    /// <summary>
    /// index_next_chord is written by ChangeChord and read only when a bar's chord is played. At
    /// that point it is copied into index_actual_chord_playing.
    /// </summary>
    private int index_actual_chord_playing, index_next_chord;

    /// <summary>
    /// actual_audio alternates between the two sources on every bar in AddCompas.
    /// </summary>
    private AudioSource audiosource_one, audiosource_two;
    private AudioSource actual_audio;

    [SerializeField] private SpriteRenderer sprite_valid_beat;
    [SerializeField] private SpriteRenderer sprite_beat;

    private SGuitarManager guitar_manager;

    private bool can_change_chord_in_time;

    private bool has_failed_changing_chord;

    private float percentage_compass;
    private float compass_time;

    private IEnumerator rutine_play_delayed;
    private IEnumerator rutine_to_white;

    // Use this for initialization
    void Start() {
        bps = bpm / 60;
        // Seconds per beat. Start must run before StartPlaying, or the beat length is 0.
        delta_beat = 1 / bps;

        audiosource_one = gameObject.AddComponent<AudioSource>();
        audiosource_one.playOnAwake = false;

        audiosource_two = gameObject.AddComponent<AudioSource>();
        audiosource_two.playOnAwake = false;

        actual_audio = audiosource_one;

        guitar_UI = Singleton.Instance.GuitarUI;
        guitar_manager = Singleton.Instance.GuitarManager;

    }

    // Update is called once per frame
    void Update () {

    }

    void FixedUpdate() {
        if (is_playing) {

            // Inside FixedUpdate, Time.deltaTime returns the fixed time step.
            compass_time += Time.deltaTime;
            total_time += Time.deltaTime;
            actual_time += Time.deltaTime;
            // Positive means the beat is still ahead, negative means the timer has passed it.
            difference_beat = delta_beat - actual_time ;

            CalculatePrecentage();


            // Example with delta_beat 0.5: actual_time 0.51 gives a difference of -0.01, so
            // actual_time restarts at 0.01. Early at 0.49 gives 0.01, so it restarts at -0.01. The
            // error carries into the next beat instead of accumulating.
            if (Mathf.Abs(difference_beat) <= .02f) {
                beat_counter += 1;
                delta_compas += 1;
                actual_time = -difference_beat;
                // Shifts the bar timer by the same error so bar progress stays aligned with the
                // counted beat.
                compass_time -= difference_beat;
                if (delta_compas == 4) {
                    AddCompas(difference_beat);
                }
               if (rutine_to_white != null) {
                   StopCoroutine(rutine_to_white);
               }
               // Only one flash runs at a time; a new beat stops the previous one before starting
               // its own.
               rutine_to_white = RutineToWhite(difference_beat);
               StartCoroutine(rutine_to_white);
            }
            else if (actual_time >= delta_beat) {
                Debug.Log("Time is greater than delta");
                beat_counter += 1;
                delta_compas += 1;
                actual_time = -difference_beat;
                if (delta_compas == 4) {
                    AddCompas(difference_beat);
                }
            }
        }
    }

    private void CalculatePrecentage() {
        // Fraction of the current bar. For example, 1 s into a 2 s bar gives 0.5.
        percentage_compass = compass_time / (delta_beat * 4);
        guitar_UI.GuitarCompassUI.SetGuideAsCompass(percentage_compass);
    }

    /// <summary>
    /// Resets the bar counters, swaps the audio source and replaces any pending delayed play, so at
    /// most one chord is waiting to sound.
    /// </summary>
    private void AddCompas(float _delay) {
        compas_count++;
        delta_compas = 0;
        compass_time = 0;
        has_failed_changing_chord = false;

        if (actual_audio == audiosource_one) {
            actual_audio = audiosource_two;
        }
        else {
            actual_audio = audiosource_one;
        }
        if (rutine_play_delayed != null) {
            StopCoroutine(rutine_play_delayed);
        }
        rutine_play_delayed = RutinePlayDelayed(index_next_chord, _delay);
        StartCoroutine(rutine_play_delayed);
    }

    /// <summary>
    /// is_playing is checked again after the wait, so a StopPlaying during the delay cancels the
    /// chord.
    /// </summary>
    IEnumerator RutinePlayDelayed(int _index_chord, float _seconds_delay) {
        if (is_playing) {
            yield return new WaitForSeconds(_seconds_delay);
            if (is_playing) {
                PlayChorSound();
                index_actual_chord_playing = index_next_chord;
                Singleton.Instance.GuitarUI.SelectChord(index_next_chord, delta_beat * 4);
            }
        }
    }

    private void PlayChorSound() {
        string state_to_play = string.Empty;
        // Looks up the inspector list by index_next_chord, so the selector's index must be within
        // that list's range. The direction name chooses the "SChords" switch state, which is set
        // on the character object before "EChords" is posted.
        switch (list_chords_name[index_next_chord]) {
            case "Right": state_to_play = "A"; break;
            case "Up": state_to_play = "Em"; break;
            case "Left": state_to_play = "G"; break;
            case "Down": state_to_play = "D"; break;
        }
        // The chord is reported to the manager for song matching before the sound is posted.
        guitar_manager.AddChordPlayed(list_chords_name[index_next_chord]);
        AkSoundEngine.SetSwitch("SChords", state_to_play, Singleton.Instance.CharacterController.gameObject);
        AkSoundEngine.PostEvent("EChords", Singleton.Instance.CharacterController.gameObject);
        guitar_manager.ChordStartsPlaying(list_chords_name[index_next_chord]);
    }

    public void StartPlaying() {

        actual_time = 0;
        // Starts at 1 because the chord played below counts as the first beat.
        beat_counter = 1;
        compas_count = 0;
        delta_compas = 0;

        is_playing = true;
        total_time = 0;

        compass_time = 0;
        PlayChorSound();
        Singleton.Instance.GuitarUI.SelectChord(index_next_chord, delta_beat * 4);

        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.play_guitar_bool, true);
        index_actual_chord_playing = index_next_chord;
    }

    public void StopPlaying() {
        is_playing = false;
        // Stops "EChords" on the character object with a 10 ms exponential fade.
        AkSoundEngine.ExecuteActionOnEvent("EChords", AkActionOnEventType.AkActionOnEventType_Stop, Singleton.Instance.CharacterController.gameObject, 10, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        compass_time = 0;
        guitar_UI.StopPlaying();
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.play_guitar_bool, false);
    }

    public void ChangeChord(int _index_chord) {
        // Takes effect only at the next bar (or the next StartPlaying), not immediately.
        index_next_chord = _index_chord;
    }

    /// <summary>
    /// The coroutine ends once the sprite is back to white, and each beat replaces the previous
    /// flash.
    /// </summary>
    IEnumerator RutineToWhite(float _seconds) {
        // Does nothing when no beat sprite is assigned.
        if (sprite_beat != null) {
            yield return new WaitForSeconds(_seconds);

            sprite_beat.color = Color.red;
            // Unity's Color comparison tolerates tiny differences, so the loop ends once the
            // colour lerp gets close to white.
            while (sprite_beat.color != Color.white) {
                yield return null;
                sprite_beat.color = Color.Lerp(sprite_beat.color, Color.white, 2 * Time.deltaTime);
            }
        }
    }
}
