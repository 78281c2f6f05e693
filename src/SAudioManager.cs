using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Save payload for the audio manager; it is serialized with JsonUtility, so only these public
/// string fields persist between sessions.
/// </summary>
[System.Serializable]
public class SAuidoManagerData : SBaseSaveData {
    public string state_WIND = string.Empty;
    public string state_BRIDGE = string.Empty;
    public string state_STICKY = string.Empty;
    public string state_INQUISITION = string.Empty;
    /// <summary>
    /// Only BRIDGE and STICKY keep a cave state; other archipelagos fall through the cave getters
    /// and setters.
    /// </summary>
    public string state_cave_BRIDGE = string.Empty;
    public string state_cave_STICKY = string.Empty;

    public SAuidoManagerData() {

    }

    /// <summary>
    /// Guarda el estado de música del archipiélago indicado
    /// </summary>
    public void SetArchState(TYPE_ARCHIPELAGO _arch_type, string _state_to_set) {
        // An archipelago without a case here is ignored silently, so a new enum value needs its
        // own field and case in both the setter and the getter.
        switch (_arch_type) {
            case TYPE_ARCHIPELAGO.WIND:            
                state_WIND = _state_to_set;        
            break;
            case TYPE_ARCHIPELAGO.BRIDGE:
                state_BRIDGE = _state_to_set;
                break;
            case TYPE_ARCHIPELAGO.STICKY:
                state_STICKY = _state_to_set;
                break;
            case TYPE_ARCHIPELAGO.INQUISITION:
                state_INQUISITION = _state_to_set;
                break;
        }
    }       

    /// <summary>
    /// Devuelve el estado de música guardado del archipiélago indicado
    /// </summary>
    /// <returns>The saved state.</returns>
    public string GetArchState(TYPE_ARCHIPELAGO _arch) {
        switch (_arch) {
            case TYPE_ARCHIPELAGO.WIND:
                return state_WIND;
            case TYPE_ARCHIPELAGO.BRIDGE:
                return state_BRIDGE;
            case TYPE_ARCHIPELAGO.STICKY:
                return state_STICKY;
            case TYPE_ARCHIPELAGO.INQUISITION:
                return state_INQUISITION;
        }

        // Reached only for an archipelago with no case above; this string is then passed on as a
        // real state value by callers such as LoadElement.
        return "STATE_NOT_FOUND";
    }

    /// <summary>
    /// Returns the saved cave state, or "STATE_NOT_FOUND" for archipelagos other than BRIDGE and
    /// STICKY.
    /// </summary>
    public string GetCaveState(TYPE_ARCHIPELAGO _arch) {
        switch (_arch) {
            case TYPE_ARCHIPELAGO.BRIDGE:
                return state_cave_BRIDGE;
            case TYPE_ARCHIPELAGO.STICKY:
                return state_cave_STICKY;
        }

        return "STATE_NOT_FOUND";
    }

    /// <summary>
    /// Stores the cave state for BRIDGE or STICKY; any other archipelago is ignored.
    /// </summary>
    public void SetCaveState(TYPE_ARCHIPELAGO _arch_type, string _state_set) {
        switch (_arch_type) {
            case TYPE_ARCHIPELAGO.BRIDGE:
                state_cave_BRIDGE = _state_set;
                break;
            case TYPE_ARCHIPELAGO.STICKY:
                state_cave_STICKY = _state_set;
                break;
        }
    }

}

/// <summary>
/// Registers itself as the audio singleton, loads Wwise banks, sets and logs Wwise states, and
/// saves and loads the per-archipelago music and cave states.
/// </summary>
public class SAudioManager : MonoBehaviour, SISaveElement {
    /// <summary>
    /// Each enum name is passed as a string to AkBankManager, so a renamed entry must match the
    /// Wwise bank name exactly.
    /// </summary>
    public enum Bank {
        GLOBAL_SFX,
        ARCH_1_SOUNDS,
        ARCH_2_SOUNDS,
        ARCH_3_SOUNDS,
        GAME_FINAL_SOUNDS
    }

    private float soft_char_height;
    private float current_vel;
    private bool water_detected;
    /// <summary>
    /// A relative path, so the log is written in the process working directory and not in
    /// persistentDataPath.
    /// </summary>
    string states_log_file_name = "wwise_states_log.txt";
    string path_audio_data = string.Empty;
    SAuidoManagerData audio_data = new SAuidoManagerData();

    private void Awake() {
        // Set in Awake so that other objects can reach the audio manager in their own Start.
        Singleton.Instance.AudioManager = this;
    }

    // Use this for initialization
    void Start() {
        LoadBank(Bank.GLOBAL_SFX);

        path_audio_data = Application.persistentDataPath + "/SaveData/AudioManager.savegame";
        // Deletes the previous session's log, so each run starts with an empty file holding a
        // fresh date header.
        File.Delete(states_log_file_name);
        System.IO.File.AppendAllText(states_log_file_name, "Date: " + System.DateTime.Now + System.Environment.NewLine);
        System.IO.File.AppendAllText(states_log_file_name, System.Environment.NewLine);

        // These run after the log is reset, so the initial states are the first entries written
        // after the header.
        SetLighthouseState("OUT");
        SetCaveINOUTState("OUT");
    }

    // Update is called once per frame
    void Update() {
        // Runs every frame so the sound engine keeps rendering.
        AkSoundEngine.WakeupFromSuspend();
        AkSoundEngine.RenderAudio();
        CheckFallingWater();    
    }

    #region Bank Loading Unloading

    public void LoadBank(Bank _bank) {
        AkBankManager.LoadBank(_bank.ToString(), false, false);
    }

    public void UnloadBank(Bank _bank) {
        AkBankManager.UnloadBank(_bank.ToString());
    }

    //Switch type archi to bank to load/unload
    private Bank TranslateArchipelagoToBank(TYPE_ARCHIPELAGO _type_arch) {
        switch (_type_arch) { 
            case TYPE_ARCHIPELAGO.WIND:
                return Bank.ARCH_1_SOUNDS;
            case TYPE_ARCHIPELAGO.BRIDGE:
                return Bank.ARCH_2_SOUNDS;
            case TYPE_ARCHIPELAGO.STICKY:
                return Bank.ARCH_3_SOUNDS;
            case TYPE_ARCHIPELAGO.INQUISITION:
                return Bank.GAME_FINAL_SOUNDS;
            default:
                return Bank.GLOBAL_SFX;
        }
    }

    public void LoadBank(TYPE_ARCHIPELAGO _type_arch) {
        LoadBank(TranslateArchipelagoToBank(_type_arch));
    }
    public void UnloadBank(TYPE_ARCHIPELAGO _type_arch) {
        UnloadBank(TranslateArchipelagoToBank(_type_arch));
    }
    #endregion
    #region State
    /// <summary>
    /// Método que llama a SetState en relación al archipelago actual seteandole un estado
    /// </summary>
    /// <param name="_state_to_set"></param>
    public void SetActualArchipelagoState(string _state_to_set) {
        // The state group is "ARCH_" followed by the enum name, for example "ARCH_WIND", and must
        // match a Wwise state group.
        SetState("ARCH_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString(), _state_to_set);
        // The state is also kept in the save data so that LoadElement can restore it.
        audio_data.SetArchState(Singleton.Instance.ActualArchipelago.TypeArchipelago, _state_to_set);
    }

    /// <summary>
    /// Devuelve el estado guardado del archipelago actual
    /// </summary>
    public string GetActualArchipelagoState() {
        return audio_data.GetArchState(Singleton.Instance.ActualArchipelago.TypeArchipelago);
    }

    /// <summary>
    /// Estado del faro
    /// </summary>
    /// <param name="_state_to_set"></param>
    public void SetLighthouseState(string _state_to_set) {
        SetState("IN_OUT_LIGHTHOUSE", _state_to_set);
    }

    /// <summary>
    /// Puzzle de cave
    /// </summary>
    /// <param name="_state_to_set"></param>
    public void SetCavePuzzleState(string _state_to_set) {
        // The state group is "CAVE_" followed by the archipelago name; only BRIDGE and STICKY keep
        // the value in the save data.
        SetState("CAVE_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString(), _state_to_set);
        audio_data.SetCaveState(Singleton.Instance.ActualArchipelago.TypeArchipelago, _state_to_set);
    }

    /// <summary>
    /// Estado del ambiente interno externo para poder drenar el agua fuera de la cueva
    /// </summary>
    /// <param name="_state_to_set"></param> 
    public void SetCaveINOUTState(string _state_to_set) {
        SetState("IN_OUT_CAVE", _state_to_set);
    }

    /// <summary>
    /// Método que llama a wwise SetState
    /// </summary>
    public void SetState(string _state_group, string _state_to_set) {
        // Every state change is also appended to the log file and the console, so this does file
        // I/O on each call.
        AkSoundEngine.SetState(_state_group, _state_to_set);
        
        System.IO.File.AppendAllText(states_log_file_name, " - " + Time.timeSinceLevelLoad + " | " + _state_group + " set to " + _state_to_set + System.Environment.NewLine);
        System.IO.File.AppendAllText(states_log_file_name, "------------------------------------------------------------------------" + System.Environment.NewLine);

        Debug.Log("State group == " + _state_group + " State to set " + _state_to_set);
    }
    #endregion
    #region Volume

    public void SetSFXVolume(float _volumen) {
        AkSoundEngine.SetRTPCValue("SFX_Vol_Slide", _volumen);
    }

    public void SetMusicVolume(float _volumen) {       
        AkSoundEngine.SetRTPCValue("Music_Vol_Slide", _volumen);        
    }

    public void SetMasterVolume(float _volumen) {
        AkSoundEngine.SetRTPCValue("Master_Vol_Slide", _volumen);
    }

    #endregion

    #region Wwise Custom
    /// <summary>
    /// Método para llamar a que pare todo sonido.
    /// </summary>
    public void StopAllSounds() {
        AkSoundEngine.StopAll();
    }
    #region Islands Sound Launching
    /// <summary>
    /// SCustomNameIsland takes priority; an island with neither component sends nothing.
    /// </summary>
    public void SendIslandSoundEvent(Transform _transform_launching_event) {
        // Si dentro de la isla hay un componente SCustomIslandName todo va de una manera...        
        if (_transform_launching_event.GetComponent<SCustomNameIsland>() != null) {
            FilterStateToSet(_transform_launching_event.GetComponent<SCustomNameIsland>().CustomNameIsland);
        }
        // Sino hay un componente SNameIslandByOrder todo va de otra manera..
        else if (_transform_launching_event.GetComponent<SNameIslandByOrder>() != null) {
            FilterStateToSet(_transform_launching_event.GetComponent<SNameIslandByOrder>().NameForSound);
        }
    }

    /// <summary>
    /// Hace un filtro de que state recibe y de que archipielago es para ver si el estado es valido o no y poder hacer el perform play.
    /// El orden de la fase de viento para los eventos del dock si van en orden es por esto:
    /// El de la intro no lo utilizamos, 
    /// el segundo si (InitialForest), 
    /// el tercero (IslandStudio) no lo utilizamos,
    /// el cuarto si (IslandLighthouse) aunque en este caso en pretenece a la maquina de 1er estado, 
    /// el quinto si (Ondule) 
    /// y los últimos 3 (Everything, Sheep, Storm) si pertenecen a la música de 2o estado.
    /// </summary>
    /// <param name="_state_name"></param>
    private void FilterStateToSet(string _state_name) {        
        // Each archipelago accepts only its own whitelist of names; anything else returns without
        // changing the state.
        switch (Singleton.Instance.ActualArchipelago.TypeArchipelago) {
            //Wind Pierdo Intro
            case TYPE_ARCHIPELAGO.WIND:
                if (_state_name == "MusicIsland_INTRO_02" || _state_name == "MusicIsland_WIND_04" || _state_name == "MusicIsland_WIND_06" || _state_name == "MusicIsland_WIND_07" || _state_name == "MusicIsland_WIND_08") {
                    Debug.Log("State name IS valid " + _state_name);
                }
                else {
                    Debug.Log("State name NOT valid " + _state_name);
                    return;
                }
                break;
            //Bridge Pierdo Split
            case TYPE_ARCHIPELAGO.BRIDGE:
                if (_state_name == "MusicIsland_BRIDGE_03" || _state_name == "MusicIsland_BRIDGE_05" || _state_name == "MusicIsland_BRIDGE_07" || _state_name == "MusicIsland_BRIDGE_08" || _state_name == "MusicIsland_BRIDGE_09") {
                    Debug.Log("State name IS valid " + _state_name);
                }
                else {
                    Debug.Log("State name NOT valid " + _state_name);
                    return;
                }
                break;
            //Sticky Pierdo Otto Music
            case TYPE_ARCHIPELAGO.STICKY:
                if (_state_name == "MusicIsland_STICKY_03" || _state_name == "MusicIsland_STICKY_04" || _state_name == "MusicIsland_STICKY_06" || _state_name == "MusicIsland_STICKY_07" || _state_name == "MusicIsland_STICKY_08" || _state_name == "MusicIsland_STICKY_10" || _state_name == "MusicIsland_STICKY_12") {
                    Debug.Log("State name IS valid " + _state_name);
                }
                else {
                    Debug.Log("State name NOT valid " + _state_name);
                    return;
                }
                break;

            // Do nothing en el caso de que estemos en final island
            case TYPE_ARCHIPELAGO.INQUISITION:
                // INQUISITION never changes the music state from island events.
                return;

        } 
        // Reached only for WIND, BRIDGE or STICKY with a listed name, or for an archipelago with
        // no case in the switch.
        Singleton.Instance.AudioManager.SetActualArchipelagoState(_state_name);
    }
    #endregion

    #endregion     

    public SBaseSaveData DataToSave {
        get {
            return audio_data;
        }
    }

    public bool CanBeModified {
        get {
            // Always reports true, and the setter discards any value.
            return true;
        }
        set {}
    }

    #region Custom Sound Check
    /// <summary>
    /// Posts the splash once each time the smoothed height crosses below zero; the flag re-arms
    /// once the height is back at zero or above.
    /// </summary>
    private void CheckFallingWater() {
        if (!Singleton.Instance.IsInMainMenu && Singleton.Instance.CharacterController != null) {
            // Smoothing over 0.25 seconds keeps small bobbing near the waterline from firing
            // repeated splashes.
            soft_char_height = Mathf.SmoothDamp(soft_char_height, Singleton.Instance.CharacterController.transform.position.y, ref current_vel, 0.25f);
            if (soft_char_height < 0.0f) {
                if (!water_detected) {
                    AkSoundEngine.PostEvent("EWaterSplash", Singleton.Instance.CharacterController.gameObject);
                    water_detected = true;                    
                }
            }
            else {
                water_detected = false;
            }
        }
    }

    public static void CheckIfCharacterIsNearEnough(string _event_name, GameObject _go) {
        // The event is posted only within 20 units of the character.
        if ((Singleton.Instance.CharacterController.transform.position - _go.transform.position).magnitude < 20f) {
            AkSoundEngine.PostEvent(_event_name, _go);
        }
    }
    #endregion
    #region Managers Save Functions Interface

    public void SaveElement() {
        // The old save is deleted first so that the file holds only the new JSON.
        if (File.Exists(path_audio_data)) { File.Delete(path_audio_data); }
        File.WriteAllText(path_audio_data, JsonUtility.ToJson(audio_data));
    }

    /// <summary>
    /// The bank and the states are reapplied only for the archipelago active at load time.
    /// </summary>
    public void LoadElement() {
        if (File.Exists(path_audio_data)) {
            audio_data = JsonUtility.FromJson<SAuidoManagerData>(File.ReadAllText(path_audio_data));
        }

        // Without a save file, the default empty states are applied.
        if (audio_data != null) {
            LoadBank(Singleton.Instance.ActualArchipelago.TypeArchipelago);
            // This goes through SetActualArchipelagoState, so the loaded state is written back
            // into audio_data and logged again.
            SetActualArchipelagoState(audio_data.GetArchState(Singleton.Instance.ActualArchipelago.TypeArchipelago));

            //El de cave no tiene comprobaciones cada vez que carga, carga el savefile directamente, SetCavePuzzleState solo llama al SetState.
            SetCavePuzzleState(audio_data.GetCaveState(Singleton.Instance.ActualArchipelago.TypeArchipelago));
        }
    }
    #endregion
}
