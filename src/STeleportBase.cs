/*
 * Door-like teleport that takes the player from an island into a cave scene. Interacting shows a
 * fill button; when it fills and the teleport is not blocked, the doors open, the screen fades
 * out, and LoadAfterFade records this teleport's group and ID, loads the target scene and switches
 * environment. Once the scene is loaded, ActiveYielding makes it active, fires OnTeleportToCave
 * for the cave logic and deactivates the island scene. Each teleport also listens for
 * OnTeleportToIsland and closes its doors a second after the player returns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;

public class STeleportBase : IOBasicObject
{
  STeleportGroup teleport_group_linked;

  #region FIELDS
  [SerializeField] TYPE_ENVIRO type_enviro_to_teleport;
  [SerializeField] SSceneField scene_field;
  [SerializeField] Transform in_front_position;

  /// <summary>
  /// Pairs this teleport with its counterpart: the cave places the player at its own teleport whose
  /// ID equals the ID of the one used here.
  /// </summary>
  [SerializeField] int id_teleport;

  protected bool has_to_call_teleport_from_cave_delayed = false;
  #endregion

  List<Animator> list_animators = new List<Animator>();

  public UnityEvent OnEnterCave = new UnityEvent();

  #region PROPERTIES
  public UnityEngine.Transform InFrontTeleport
  {
    get{return in_front_position;}
  }

  public int IDTeleport
  {
    get{return id_teleport;}
    set{id_teleport = value;}
  }
  #endregion

  #region IOBASICOBJECT OVERRDIE
  protected override bool IsHeightDependant
  {
    get { return false; }
  }

  /// <summary>
  /// Kept in object_data's blocked record rather than in a field of this class.
  /// </summary>
  public bool IsBlocked
  {
    get{return object_data.is_blocked_data.is_blocked;}
    set{object_data.is_blocked_data.is_blocked = value;}
  }

  public override TYPE_UI_INTERACT TypeInteractUI
  {
    get
    {
      return TYPE_UI_INTERACT.ENTER_PLACE;
    }
  }
  #endregion



  #region UNITY CALLS
  private void Awake()
  {
    list_animators.AddRange(GetComponentsInChildren<Animator>());
  }
  public override void Start()
  {
  // Every teleport subscribes, so every door closes when the player comes back from a cave.
  Singleton.Instance.TeleportCavesManager.OnTeleportToIsland.AddListener(PlayerTeleportsFromCave);
  base.Start();
  }

  public override void Update()
  {
    base.Update();
  }
  #endregion

  public void SetTeleportLinked(STeleportGroup _teleport_group)
  {
    teleport_group_linked = _teleport_group;
  }

  #region IOBASIOBJECT OVERRIDE
  public override void InteractWithPlayer(SCharacterManager _character)
  {
    BlockPlayerInFilledButton();
    Singleton.Instance.UI_Manager.ShowFilledButton(PlayerFillA,ReleasePlayerInFilledButton);
  }

  public virtual void PlayerFillA()
  {
    // Entry is refused while the camera is doing a scripted move, and the button is released.
    if(Singleton.Instance.CameraController.DoingCamMovementBehaviour)
    {
      ReleasePlayerInFilledButton();
      return;
    }
    Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
    if(list_animators != null)
    {
      if(!IsBlocked)
      {
        SetTriggerOnAnimators("Open");
        Singleton.Instance.UIFadeManager.FadeOut(0,1,LoadAfterFade,BASIC_COLORS.BLACK);
        AkSoundEngine.PostEvent("ECaveEnterDoor",gameObject);
      }
      else
      {
        SetTriggerOnAnimators("IsClosed");
      }
    }
    else
    {
      if(!IsBlocked)
      {
      Singleton.Instance.UIFadeManager.FadeOut(0,1,LoadAfterFade,BASIC_COLORS.BLACK);
      }
    }
  }

  private void PlayerTeleportsFromCave()
  {
    StartCoroutine(LogicAfterTeleportFromCave());
  }

  private System.Collections.IEnumerator LogicAfterTeleportFromCave()
  {
    yield return new WaitForSeconds(1f);
    CloseDoors();
  }

  private void CloseDoors()
  {
    if(list_animators != null)
    {
      SetTriggerOnAnimators("Close");
    }
  }

  /// <summary>
  /// Clears all three triggers before setting the new one, so a trigger still pending from an
  /// earlier call cannot fire afterwards.
  /// </summary>
  private void SetTriggerOnAnimators(string _trigger_name)
  {
    for(int i = 0; i < list_animators.Count; i++)
    {
      list_animators[i].ResetTrigger("Open");
      list_animators[i].ResetTrigger("Close");
      list_animators[i].ResetTrigger("IsClosed");
      list_animators[i].SetTrigger(_trigger_name);
    }
  }

  private void PlayerEnters()
  {

  }
  #endregion

  /// <summary>
  /// Runs as the fade-out callback. The group and ID must be stored before loading, because the
  /// cave reads TeleportUsed.LastTeleportUsedIndex when OnTeleportToCave fires; setting
  /// TeleportUsed also records this island scene as SceneFromIsland.
  /// </summary>
  protected virtual void LoadAfterFade()
{
  ReleasePlayerInFilledButton();
  Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
  Singleton.Instance.TeleportCavesManager.TeleportUsed = teleport_group_linked;
  teleport_group_linked.LastTeleportUsedIndex = IDTeleport;
  // The character stays BLOCKED until the cave's delayed fade-in sets it back to NORMAL.
  Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
  Singleton.Instance.SceneLoader.LoadScene(scene_field.ActualName,SceneLoaded);
  Singleton.Instance.EnviroChanges.ChangeToEnviro (type_enviro_to_teleport);
  OnEnterCave.Invoke();
  // Optional components add a custom sound event and an audio state on entry.
  if(GetComponent<SCustomEventName>() != null)
  {
    Debug.Log("Custom event name" + GetComponent<SCustomEventName>().CustomNameEvent);
    AkSoundEngine.PostEvent(GetComponent<SCustomEventName>().CustomNameEvent, gameObject);
  }
  if(GetComponent<SCustomSetState>() != null)
  {
    Singleton.Instance.AudioManager.SetState(GetComponent<SCustomSetState>().StateGroupName,GetComponent<SCustomSetState>().StateValue);
  }

}


protected virtual void SceneLoaded()
{
  StartCoroutine(ActiveYielding());
}

/// <summary>
/// Waits one frame so the loaded scene can be made active, then 0.3 s more before notifying the
/// cave, and deactivates the island scene last.
/// </summary>
protected virtual System.Collections.IEnumerator ActiveYielding()
{
  yield return null;
  SceneManager.SetActiveScene(SceneManager.GetSceneByName(scene_field.ActualName));
  yield return new WaitForSeconds(0.3f);
  if(Singleton.Instance.TeleportCavesManager.OnTeleportToCave != null)
  {
    Singleton.Instance.TeleportCavesManager.OnTeleportToCave.Invoke();
  }
  TGScriptUtils.DeactivateScene(gameObject.scene);
}


  /// <summary>
  /// Called by STeleportGroup on the teleport that matches the stored ID.
  /// </summary>
  public void PlacePlayerInFront()
  {
    Singleton.Instance.CharacterController.SetPosition(in_front_position.transform.position);
    Singleton.Instance.CharacterController.SetRotation(in_front_position.transform.rotation);
    Singleton.Instance.CameraController.AlignCameraSideInstantly();
  }
}
