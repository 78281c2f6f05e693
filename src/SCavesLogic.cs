/*
 * Drives one cave scene. When the teleport manager fires OnTeleportToCave, it numbers the cave's
 * puzzles, registers itself as the current cave, places the player at the matching teleport, fades
 * in, loads saved state and starts cave audio. Saving gathers each child save element's data into
 * one SCaveData and writes it with BinaryFormatter to a file per scene and per archipelago.
 * Loading reads that file through SCaveSaveBinder, hands the records back to the children, then
 * repositions boxes. LoadElement sets first_time_in_cave and LaunchSoundsCaves reads it, so
 * loading must come first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

public class SCavesLogic : MonoBehaviour, SISaveElement
{
  SPuzzleShadows active_puzzle;

  public STeleportGroup teleport_group;

  /// <summary>
  /// Holds the save records of the child elements; LoadElement replaces it wholesale and
  /// SaveElement rebuilds it.
  /// </summary>
  SCaveData cave_data = new SCaveData();
  bool can_be_modified = true;

  string path;
  /// <summary>
  /// Set only by LoadElement: true when no save file existed for this cave.
  /// </summary>
  bool first_time_in_cave = false;

  List<SISaveElement> list_save_elements = new List<SISaveElement>();

  #region PROPERTIES
  public SPuzzleShadows ActivePuzzleShadow
  {
    get{return active_puzzle;}
    set{active_puzzle = value;}
  }
  #endregion



  #region ISAVEELEMENT
  public SBaseSaveData DataToSave
  {
    get
    {
      return cave_data;
    }
  }

  public bool CanBeModified
  {
    get{return can_be_modified;}
    set{can_be_modified = value;}
  }
  #endregion

  #region UNITY CALLS
  void Awake()
  {
    // STeleportBase fires this event after making the cave scene active and waiting 0.3 s.
    Singleton.Instance.TeleportCavesManager.OnTeleportToCave.AddListener(LogicAfterTeleport);
    // The name combines scene and archipelago type, so scene CaveA with type X gives SavedataPath
    // + "CaveA_X.savegame", and one cave scene keeps a separate save per archipelago.
    path            = Singleton.Instance.SaveManager.SavedataPath + gameObject.scene.name + "_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString() + ".savegame";
  }

  // The cave scene is unloaded when the player leaves; its listener goes with it, so the next
  // visit reaches only the cave that is loaded then.
  void OnDestroy()
  {
    Singleton.Instance.TeleportCavesManager.OnTeleportToCave.RemoveListener(LogicAfterTeleport);
  }
  #endregion

  private void LogicAfterTeleport()
  {
    SetIndexInPuzzles();
    Singleton.Instance.CavesManager.ActualCave = this;
    // The island teleport stored its ID in LastTeleportUsedIndex; the player appears at this
    // cave's teleport with the same ID, and is not moved if none matches.
    teleport_group.PlacePlayerInFrontTeleportAsID(Singleton.Instance.TeleportCavesManager.TeleportUsed.LastTeleportUsedIndex);
    Singleton.Instance.WorldInteraction.ForceRefresh(true);
    Singleton.Instance.CharacterManager.CurrentIsland = transform;
    DoFadeIn();
    // Must run before LaunchSoundsCaves, which reads the first_time_in_cave flag that this call
    // sets.
    LoadElement();
    if(Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.CAVES)
    {
      LaunchSoundsCaves();
    }

  }

  private void PlaceBoxesAsLoaded()
  {
    // Runs only while the environment is CAVES; otherwise no box is repositioned and the waiting
    // flag is never raised.
    if(Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.CAVES){
    SBaseBox[] boxes_is_caves = GetComponentsInChildren<SBaseBox>(true);
    // Two passes: every modifiable box, inactive ones included, is placed before any box runs its
    // after-placement logic, so none of that logic runs while another box still sits at its
    // unloaded position.
    for (int i = 0; i < boxes_is_caves.Length; i++) {
      if(boxes_is_caves[i].CanBeModified){
      // Passing false is what makes SWindBox.PlaceAsLoaded call its base; with the default
      // argument that override does nothing.
      boxes_is_caves [i].PlaceAsLoaded (false);
      boxes_is_caves[i].BoxIsWaitingDelayFallInCaves = true;
      }
    }

    for (int i = 0; i < boxes_is_caves.Length; i++) {
      if(boxes_is_caves[i].CanBeModified)
      {
        boxes_is_caves [i].CustomLogicAfterLoadAndBoxPlaced();
      }
    }
    // The waiting flag set above is cleared one second later.
    StartCoroutine(WaitDelayLetBoxesUpdate());
    }
  }

  /// <summary>
  /// Re-queries the children after 1 s and clears BoxIsWaitingDelayFallInCaves on every modifiable
  /// one.
  /// </summary>
  System.Collections.IEnumerator WaitDelayLetBoxesUpdate()
  {
    yield return new WaitForSeconds(1f);
    SBaseBox[] all_boxes = GetComponentsInChildren<SBaseBox>(true);
    for(int i = 0; i < all_boxes.Length; i++)
    {
      if(all_boxes[i].CanBeModified)
      {
        all_boxes[i].BoxIsWaitingDelayFallInCaves = false;
      }
    }
  }

  private void LaunchSoundsCaves()
  {
    List<SPuzzleShadows> list_puzzles = new List<SPuzzleShadows>();
    list_puzzles.AddRange(GetComponentsInChildren<SPuzzleShadows>(true));
    int num_solved = 0;
    for(int i = 0; i < list_puzzles.Count; i++)
    {
      if(list_puzzles[i].IsCompleted)
      {
        num_solved++;
      }
    }

    // Only a first visit (no save file yet) posts the cave enter music event and starts the puzzle
    // state at PUZZLE_1; the IN state below is set on every entry.
    if(first_time_in_cave)
    {
      string enter_event_name = "EMusic_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString() + "_Cave_Enter";
      Debug.Log("sending event in caves " + enter_event_name);
      AkSoundEngine.PostEvent(enter_event_name, gameObject);
      Singleton.Instance.AudioManager.SetCavePuzzleState("PUZZLE_1");
    }
    {
      string start_play = "EMusic_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString() + "_Cave_StartPlayingMusic";
      Singleton.Instance.AudioManager.SetCaveINOUTState("IN");
    }
  }

  /// <summary>
  /// Numbers the puzzles 1..n in hierarchy order, inactive ones included. With three puzzles they
  /// get 1, 2 and 3, and only the third is flagged IsLastPuzzle; with none, nothing changes.
  /// </summary>
  private void SetIndexInPuzzles()
  {
    List<SPuzzleShadows> list_puzzles = new List<SPuzzleShadows>();
    list_puzzles.AddRange(GetComponentsInChildren<SPuzzleShadows>(true));
    for(int i = 0; i < list_puzzles.Count; i++)
    {
      list_puzzles[i].IndexPuzzleOrder = i+1;
      if(i == list_puzzles.Count-1)
      {
        list_puzzles[i].IsLastPuzzle = true;
      }
    }
  }

  private void DoFadeIn()
  {
    StartCoroutine(FadeAfterDelay());
    // Makes the cave the active scene if it is not already.
    if(SceneManager.GetActiveScene() != gameObject.scene)
    {
      SceneManager.SetActiveScene(gameObject.scene);
    }
  }

  /// <summary>
  /// After 1 s it fades in from black and lifts the input, movement and camera blocks, returning
  /// the character to NORMAL after STeleportBase.LoadAfterFade left it BLOCKED.
  /// </summary>
  private System.Collections.IEnumerator FadeAfterDelay()
  {
    yield return new WaitForSeconds(1f);
    Singleton.Instance.UIFadeManager.FadeIn(0,1,null,BASIC_COLORS.BLACK);
    Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    Singleton.Instance.InputManager.BlockInput = false;
    Singleton.Instance.CharacterManager.IsMovementBlocked = false;
    Singleton.Instance.CharacterManager.IsInputBlocked = false;
    Singleton.Instance.CameraController.BlockOrbit = false;
    Singleton.Instance.CameraController.BlockCharMovement = false;
  }


  /// <summary>
  /// GetComponentsInChildren also returns this GameObject's own components first, so entry 0 is the
  /// cave root's save element; removing it keeps the cave from saving or loading itself inside its
  /// own list.
  /// </summary>
  private void RefreshSaveElements()
  {
    list_save_elements.Clear();
    list_save_elements.AddRange(GetComponentsInChildren<SISaveElement>(true));
    list_save_elements.RemoveAt(0);
  }

  /// <summary>
  /// Linear search by GUID that returns the first match, or null when nothing matches or nothing
  /// has been loaded.
  /// </summary>
  public SBaseSaveData GetSaveDataFromGUID(string _guid)
  {
    for(int i = 0; i < cave_data.list_data_saved.Count; i++)
    {
      if(cave_data.list_data_saved[i].GUID_data == _guid)
      {
        return cave_data.list_data_saved[i];
      }
    }
    return null;
  }

  #region ISAVEELEMENT IMPLEMENTATION
  /// <summary>
  /// Each child saves first and its DataToSave is then appended; the whole SCaveData is written
  /// afterwards, replacing any existing file.
  /// </summary>
  public void SaveElement()
  {
    cave_data.list_data_saved.Clear();
    RefreshSaveElements();
    for(int i= 0; i < list_save_elements.Count; i++)
    {
      if(list_save_elements[i] != null){
        list_save_elements[i].SaveElement();
        cave_data.list_data_saved.Add(list_save_elements[i].DataToSave);
      }
    }
    BinaryFormatter bf = new BinaryFormatter();
    if(File.Exists(path))
    {
      File.Delete(path);
    }
    FileStream file = File.Create(path);
    // DataToSave returns cave_data, so the freshly gathered list is what gets written.
    bf.Serialize(file, DataToSave);
    file.Close();

  }

  public void LoadElement()
  {
    if(File.Exists(path))
    {
      first_time_in_cave = false;
      BinaryFormatter bf = new BinaryFormatter();
      // The binder limits which types the file may create; any other type makes Deserialize throw
      // SerializationException out of this method.
      bf.Binder = new SCaveSaveBinder();
      FileStream file = File.Open(path,FileMode.Open);
      SBaseSaveData data = (SBaseSaveData) bf.Deserialize(file);
      file.Close();
      // A file holding anything other than an SCaveData fails this cast.
      cave_data = (SCaveData) data;

      // cave_data is replaced before the children load, so GetSaveDataFromGUID answers from the
      // file's records while they do.
      RefreshSaveElements();
      for(int i= 0; i < list_save_elements.Count; i++)
      {
        if(list_save_elements[i] != null){
          list_save_elements[i].LoadElement();
        }
      }
      PlaceBoxesAsLoaded();
    }
    else
    {
      // No save yet, so the children keep their scene state and no box is repositioned.
      first_time_in_cave = true;
    }
  }
  #endregion

}

/// <summary>
/// Allow-list for cave save files: it resolves each type name and throws unless IsAllowedType
/// accepts it, which also covers names that do not resolve.
/// </summary>
sealed class SCaveSaveBinder : SerializationBinder
{
  public override Type BindToType(string assemblyName, string typeName)
  {
    Type type = Type.GetType(typeName + ", " + assemblyName);
    if(type == null || !IsAllowedType(type))
    {
      throw new SerializationException("Type not allowed in cave save data: " + typeName);
    }
    return type;
  }

  /// <summary>
  /// Arrays are judged by their element type. A generic type needs every argument to pass and is
  /// then judged by its own definition: List&lt;SBaseSaveData&gt; passes because SBaseSaveData is
  /// in the game's assembly and List is in System.Collections.Generic, while Dictionary&lt;string,
  /// Type&gt; fails on Type.
  /// </summary>
  private static bool IsAllowedType(Type _type)
  {
    if(_type.IsArray)
    {
      return IsAllowedType(_type.GetElementType());
    }
    if(_type.IsGenericType)
    {
      foreach(Type argument in _type.GetGenericArguments())
      {
        if(!IsAllowedType(argument))
        {
          return false;
        }
      }
    }
    if(_type.IsPrimitive || _type.IsEnum || _type == typeof(string))
    {
      return true;
    }
    if(_type.Assembly == typeof(SCaveData).Assembly)
    {
      return true;
    }
    if(_type.Namespace == "System.Collections.Generic")
    {
      return true;
    }
    // Only UnityEngine value types such as Vector3 are accepted; UnityEngine classes are rejected.
    return _type.Namespace == "UnityEngine" && _type.IsValueType;
  }
}

[Serializable]
public class SCaveData : SBaseSaveData
{
  /// <summary>
  /// Each entry is one child's save record, found again by its GUID_data.
  /// </summary>
  public List<SBaseSaveData> list_data_saved = new List<SBaseSaveData>();
}
