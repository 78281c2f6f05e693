/*
 * Runs guitar mode. It reads the left stick each frame, turns it into a chord index through a
 * four-sector SGuitarChordSelector, and drives SGuitarChordsLogic, the guitar UI, a particle
 * effect and objects on the current island. EnterGuitarMode activates it and starts polling island
 * objects every 0.25 s. Holding the right trigger blocks character movement and, after 0.2 s, lets
 * stick moves pick chords; the first pick starts playback. Releasing the trigger, or leaving the
 * stick centred for time_to_stop_play seconds, stops playback. Played chord names come back from
 * SGuitarChordsLogic and are matched against songs, completing side missions and firing song
 * events on the island.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SGuitarManager : MonoBehaviour {

    private SGuitarChordsLogic guitar_chords_logic;
    private float input_horizontal_left;
    private float input_vertical_left;
    /// <summary>
    /// -1 means no chord. It is kept apart from chord_selector.ChordSelected so that a change of
    /// selection can be detected.
    /// </summary>
    private int chord_selected = -1;
    private SGuitarChordSelector chord_selector = new SGuitarChordSelector();
    private bool is_active;
    public bool is_playing;
    /// <summary>
    /// Seconds the stick may stay without a chord before playback stops.
    /// </summary>
    [SerializeField] private float time_to_stop_play = 1;
    private float dead_zone = 0.4f;
    private SCharacterManager CharacterManager;
    private SCameraController CameraController;
    private float time_in_no_chord;
    private bool trigger_pressed;
    /// <summary>
    /// Becomes true 0.2 s after the trigger is pressed. Chord picks are ignored until then.
    /// </summary>
    private bool can_play_delay;
    private IEnumerator rutine_delay;
    private SSongsManager songs_manager;

    [SerializeField] private GameObject prefab_music_particles;
    [SerializeField, Range(-5, 5)] private float offset_particles_forward;
    [SerializeField, Range(-5, 5)] private float offset_particles_right;
    [SerializeField, Range(-5, 5)] private float offset_particles_up;
    private GameObject particles_instantiated;
    private ParticleSystem particles_music_component;

    /// <summary>
    /// Every chord played since the last StopPlaying, in order. The whole history is matched
    /// against songs on each new chord.
    /// </summary>
    private List<string> list_chords_played = new List<string>();
    private List<SIAffectedByGuitar> list_objects_affected = new List<SIAffectedByGuitar>();
    [SerializeField] private float radius_affected = 5;
    private IEnumerator check_objects_range_rutine;

    public UnityEvent OnGuitarShowed = new UnityEvent();
    public UnityEvent OnGuitarModePlay = new UnityEvent();
    public UnityEvent OnGuitarChordSelected = new UnityEvent();
    public UnityEvent OnGuitarDifferentChordSelected = new UnityEvent();
    public ChordEvent OnChordPlayed = new ChordEvent();

    public UnityEvent OnStartPlay = new UnityEvent();
    public UnityEvent OnStopPlay = new UnityEvent();

    private void Awake() {
        Singleton.Instance.GuitarManager = this;
    }

    // Use this for initialization
    void Start() {
        guitar_chords_logic = GetComponent<SGuitarChordsLogic>();
        CharacterManager = Singleton.Instance.CharacterManager;
        CameraController = Singleton.Instance.CameraController;
        // Setting this property is what builds the selector's sectors, so it must happen before
        // the first input update.
        chord_selector.ActualTypeChordSelector = SGuitarChordSelector.TYPE_CHORDS_SELECTOR.FOUR;

        songs_manager = Singleton.Instance.SongsManager;

        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(PlayerIslandChanged);

        if (prefab_music_particles != null) {
            particles_instantiated = Instantiate(prefab_music_particles);
            particles_instantiated.transform.SetParent(transform);
            particles_instantiated.SetActive(true);
            // This start position is temporary; Update repositions the particles every frame while
            // guitar mode is active.
            particles_instantiated.transform.position = Vector3.zero;
            particles_music_component = particles_instantiated.GetComponent<ParticleSystem>();
            particles_music_component.Stop();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!is_active)
            return;
        // The offsets are applied along the character's own forward, right and up axes.
        particles_instantiated.transform.position = CharacterManager.CharacterController.transform.position + (CharacterManager.CharacterController.transform.forward * offset_particles_forward) + (CharacterManager.CharacterController.transform.right * offset_particles_right) + (CharacterManager.CharacterController.transform.up * offset_particles_up);


        UpdateInputs();
        // The UI cursor follows the stick only while the trigger is held and a chord is selected;
        // otherwise it is centred.
        if (trigger_pressed) {
            if (chord_selected != -1) {
                Singleton.Instance.GuitarUI.SetChordSelectorPosition(input_horizontal_left, input_vertical_left);
            }
            else {
                Singleton.Instance.GuitarUI.SetChordSelectorPosition(0, 0);
            }
        }
        else {
            Singleton.Instance.GuitarUI.SetChordSelectorPosition(0, 0);
        }
    }

    private void UpdateInputs() {

        input_horizontal_left = Singleton.Instance.InputManager.GetAxisValue("HorizontalLeft");
        input_vertical_left = Singleton.Instance.InputManager.GetAxisValue("VerticalLeft");
        float _angle_input = Mathf.Atan2(input_vertical_left, input_horizontal_left);
        float _angle_corrected = _angle_input;
        if (_angle_input < 0) {
            _angle_corrected = Mathf.PI + Mathf.Abs(Mathf.PI - Mathf.Abs(_angle_input));
        }
        // Pushed every frame, so changes to dead_zone take effect immediately.
        chord_selector.DeadZone = dead_zone;
        chord_selector.UpdateChordSelected(input_horizontal_left, input_vertical_left);
        // Chords change only while the trigger is held and the 0.2 s delay has passed.
        if (trigger_pressed && can_play_delay) {
            if (chord_selector.ChordSelected != -1) {
                // Re-selecting the same chord sends nothing. For example, pushing right from no
                // chord yields index 0: ChangeChord(0) is sent, and playback starts if it was not
                // running.
                if (chord_selected != chord_selector.ChordSelected) {
                    guitar_chords_logic.ChangeChord(chord_selector.ChordSelected);
                    chord_selected = chord_selector.ChordSelected;
                    // Only the first pick starts playback; later picks are just queued for the
                    // next bar by ChangeChord.
                    if (!guitar_chords_logic.IsPlaying) {
                        StartPlaying();
                    }
                    time_in_no_chord = 0;
                }
            }
            else {
                // The stick returned to the dead zone, so the selection is cleared and the
                // no-chord timer below starts counting.
                if (chord_selected != -1) {
                    chord_selected = -1;
                    ReleaseChords();
                }
            }
        }
        if (chord_selected == -1) {
            // Reset to 0 on each new chord and on trigger press. With time_to_stop_play 1, one
            // second of centred stick stops playback.
            time_in_no_chord += Time.deltaTime;
            if (time_in_no_chord >= time_to_stop_play) {
                if (is_playing) {
                    StopPlaying();
                }
            }
        }
    }

    private void PlayerIslandChanged() {
        if (is_active) {
            RefreshObjectsAffected();
        }
    }

    /// <summary>
    /// Candidates are every SIAffectedByGuitar under the current island's transform. Objects no
    /// longer present get OutsideOfGuitarRange and new ones get InsideOfGuitarRange, then the new
    /// list replaces the old. With no current island, every previous object is told it is outside.
    /// </summary>
    private void RefreshObjectsAffected() {
        List<SIAffectedByGuitar> _list_temp = new List<SIAffectedByGuitar>();
        if (Singleton.Instance.CharacterManager.CurrentIsland != null) {
            _list_temp.AddRange(Singleton.Instance.CharacterManager.CurrentIsland.transform.GetComponentsInChildren<SIAffectedByGuitar>());
        }
        for (int i = 0; i < list_objects_affected.Count; i++) {
            if (!_list_temp.Contains(list_objects_affected[i])) {
                list_objects_affected[i].OutsideOfGuitarRange();
            }
        }
        for (int i = 0; i < _list_temp.Count; i++) {
            if (!list_objects_affected.Contains(_list_temp[i])) {
                _list_temp[i].InsideOfGuitarRange();
            }
        }
        list_objects_affected = _list_temp;
    }

    IEnumerator RutineCheckObjectsRange() {
        // The same WaitForSeconds instance is reused on every pass. The loop only ends when
        // EnterGuitarMode or ExitGuitarMode stops the coroutine.
        YieldInstruction yield_seconds = new WaitForSeconds(.25f);
        while (true) {
            yield return yield_seconds;
            RefreshObjectsAffected();
            yield return null;
        }
    }

    // Start and stop affected
    private void StartAffected() {
        SetAffected(true);
    }

    private void StopAffected() {
        SetAffected(false);
    }

    /// <summary>
    /// true calls StartBeingAffected and false calls StopBeingAffected on every object in the
    /// current list.
    /// </summary>
    private void SetAffected(bool _value) {
        for (int i = 0; i < list_objects_affected.Count; i++) {
            if (_value) {
                list_objects_affected[i].StartBeingAffected();
            }
            else {
                list_objects_affected[i].StopBeingAffected();
            }
        }
    }

    public void EnterGuitarMode() {

        is_active = true;
        chord_selected = -1;
        Singleton.Instance.GuitarUI.ResetAllChords();
        if (check_objects_range_rutine != null) {
            StopCoroutine(check_objects_range_rutine);
        }

        // Clearing first makes the first refresh report every island object as newly inside range.
        list_objects_affected.Clear();
        check_objects_range_rutine = RutineCheckObjectsRange();
        StartCoroutine(check_objects_range_rutine);
        if (OnGuitarShowed != null) {
            OnGuitarShowed.Invoke();
        }

        AkSoundEngine.PostEvent("SEnterGuitarMode", gameObject);
    }

    public void ExitGuitarMode() {
        // StopPlaying runs before is_active is cleared. After that, the trigger-release call below
        // only releases input blocks and hides the UI, without stopping playback a second time.
        StopPlaying();
        is_active = false;
        OnInputTriggerRightUp();
        if (check_objects_range_rutine != null) {
            StopCoroutine(check_objects_range_rutine);
        }

        // Every tracked object is told it is out of range before the list is dropped.
        for (int i = 0; i < list_objects_affected.Count; i++) {
            list_objects_affected[i].OutsideOfGuitarRange();
        }

        list_objects_affected.Clear();


        AkSoundEngine.PostEvent("SExitGuitarMode", gameObject);
    }

    /// <summary>
    /// Raises the events, then starts the chord clock, which sounds the first chord at once and
    /// reports it back through AddChordPlayed. It then refreshes the affected objects before
    /// marking them affected.
    /// </summary>
    private void StartPlaying() {

        if (OnGuitarChordSelected != null) {
            OnGuitarChordSelected.Invoke();
        }
        if (OnStartPlay != null) {
            OnStartPlay.Invoke();
        }
        is_playing = true;

        guitar_chords_logic.StartPlaying();


        RefreshObjectsAffected();
        StartAffected();


        particles_music_component.Play(true);
    }

    private void StopPlaying() {
        // Guarded, so repeated calls do nothing. Clearing the chord history makes song detection
        // start fresh on the next play.
        if (is_playing) {
            is_playing = false;
            list_chords_played.Clear();
            guitar_chords_logic.StopPlaying();
            StopAffected();

            if (OnStopPlay != null) {
                OnStopPlay.Invoke();
            }
           
            particles_music_component.Stop();
        }
    }

    /// <summary>
    /// Called by SGuitarChordsLogic right after a chord's sound is posted.
    /// </summary>
    public void ChordStartsPlaying(string _chord_name) {
        if (OnChordPlayed != null) {
            OnChordPlayed.Invoke(_chord_name);
        }
    }

    public void AddChordPlayed(string _chord_name) {
        list_chords_played.Add(_chord_name);
        // A null result means no song matched the history.
        List<SSong> _list_temp = songs_manager.CheckIfSongPlayed(list_chords_played);
        if (_list_temp != null) {
            LookForPimpolloAsSongPlayed(_list_temp);
        }
        // Fires only when the two latest chords differ. For example, [Up, Up] stays silent, while
        // [Up, Left] raises OnGuitarDifferentChordSelected.
        if (list_chords_played.Count >= 2) {
            if (!list_chords_played[list_chords_played.Count - 1].Equals(list_chords_played[list_chords_played.Count - 2])) {
                if (OnGuitarDifferentChordSelected != null) {
                    OnGuitarDifferentChordSelected.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// For each matched song, any SSideMissionGuitar under the current island with the same song
    /// name that is not yet complete is completed, and the chord clock is stopped. Every
    /// SGuitarSongPlayedEvent on the island then receives the song.
    /// </summary>
    public void LookForPimpolloAsSongPlayed(List<SSong> _list_song_played) {
        Transform _current_island = Singleton.Instance.CharacterManager.CurrentIsland;
        if (_current_island != null) {
            for (int i = 0; i < _list_song_played.Count; i++) {
                SSideMissionGuitar[] _list_missions = _current_island.GetComponentsInChildren<SSideMissionGuitar>();
                for (int y = 0; y < _list_missions.Length; y++) {
                    if (string.Equals(_list_song_played[i].name_song, _list_missions[y].SongAsset.name_song)) {
                        if (_list_missions[y].CurrentMissionState != SSideMissionBase.MISSIONSTATE.COMPLETE) {
                            _list_missions[y].CompleteMission();
                            guitar_chords_logic.StopPlaying();
                        }
                    }
                }
                SGuitarSongPlayedEvent[] _list_song_event = _current_island.GetComponentsInChildren<SGuitarSongPlayedEvent>();
                foreach (SGuitarSongPlayedEvent g in _list_song_event) {
                    g.GuitarSongPlayed(_list_song_played[i]);
                }
            }
       }
    }

    public void OnInputTriggerRightDown() {
        InputGuitarDown();
    }

    public void OnInputTriggerRightUp() {
        InputGuitarUp();
    }

    /// <summary>
    /// can_play_delay drops to false and is raised by DelayToCanPlay after 0.2 s. A repeated press
    /// restarts that delay.
    /// </summary>
    private void InputGuitarDown() {
        trigger_pressed = true;
        can_play_delay = false;
        Singleton.Instance.GuitarUI.Show();
        if (OnGuitarModePlay != null) {
            OnGuitarModePlay.Invoke();
        }
        if (is_active) {            
            if (chord_selected != -1) {
                StartPlaying();
            }
        }

        time_in_no_chord = 0;
        // Character movement, other input and camera-driven movement stay blocked until the
        // trigger is released.
        CharacterManager.IsMovementBlocked = true;
        CharacterManager.IsInputBlocked = true;
        CameraController.BlockCharMovement = true;

        if (rutine_delay != null) {
            StopCoroutine(rutine_delay);            
        }
        rutine_delay = DelayToCanPlay();
        StartCoroutine(rutine_delay);
    }

    private void InputGuitarUp() {
        trigger_pressed = false;
        Singleton.Instance.GuitarUI.Hide();

        if (is_active) {
            StopPlaying();
        }

        CharacterManager.IsMovementBlocked = false;
        CameraController.BlockCharMovement = false;
        CharacterManager.IsInputBlocked = false;

        // Both this selection and the selector's own are reset, so the next press starts from no
        // chord.
        chord_selected = -1;
        chord_selector.ResetChordSelected();
    }

    public void ReleaseChords() {

    }

    /// <summary>
    /// The down pad, the guitar button and the B button all leave guitar mode the same way.
    /// </summary>
    public void OnInputDownPadDown() {
        ExitGuitarMode();
    }

    public void OnInputGuitarDown() {
        ExitGuitarMode();
    }

    public void OnInputButtonBDown() {
        ExitGuitarMode();
    }

    IEnumerator DelayToCanPlay() {
        yield return new WaitForSeconds(.2f);
        can_play_delay = true;
    }
}

/// <summary>
/// A concrete subclass of UnityEvent&lt;string&gt;, so chord-name events can be used and subscribed
/// like other Unity events.
/// </summary>
public class ChordEvent : UnityEvent<string> { }
