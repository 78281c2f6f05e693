/*
 * Runs the ghost actions found under this object, one after another, with delays in between. A
 * player-interaction trigger or a ForceStart call spawns or reuses the ghost, hooks its range
 * events, hands the ghost to every action and starts the chain. The first list entry is always the
 * current action: range events go to it, and its finish event waits delay_end, removes it and
 * waits the next action's delay_start before starting that one. Only one delay coroutine is
 * tracked at a time. When the list is empty the ghost is hidden and unhooked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SWifeSequence : MonoBehaviour {
  [SerializeField]
  private  SGhostCharacter.GENDER gender;

  private  SGhostCharacter wife_ghost;

  private  bool sequence_running;

  private  List<SWifeAction> list_wife_actions = new List<SWifeAction>();

  [SerializeField]
  private  bool debug_gizmos = true;

  private  IEnumerator delay_rutine;

#region GETTERS AND SETTERS
  // Getters & Setters
  public  SGhostCharacter WifeGhostSequence {
    get { return wife_ghost; }
  }

  public  bool DebugGizmos {
    get { return debug_gizmos; }
    set {
      debug_gizmos = value;
      AllowGizmos(debug_gizmos);
    }
  }
#endregion

  private  void Awake() {
    // GetComponentsInChildren returns actions in hierarchy order, and that order is the order they
    // run in.
    ClearListWife();
  }

  private  void ClearListWife() {
    list_wife_actions.Clear();
    SWifeAction[] wife_child = GetComponentsInChildren<SWifeAction>();

    for(int i = 0; i < wife_child.Length; i++) {
      list_wife_actions.Add(wife_child[i]);
    }
  }

  private  void Update() {

  }
  public virtual void OnTriggerEnter(Collider _object) {
    // Entries are ignored while a sequence runs, so re-entering the trigger does not restart it.
    if(_object.transform.tag == "PlayerInteraction" && !sequence_running) {
      if(wife_ghost == null) {
        // The ghost's gender follows the character selection's lover gender; any value other than
        // MALE or FEMALE gives NONBINARY.
        if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE) {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, transform.position);
        } else if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE) {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, transform.position);
        } else {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, transform.position);
        }

        wife_ghost.Show();
      } else {
        // A reused ghost appears wherever it was left; ForceStart also moves it back to this
        // object.
        wife_ghost.Show();
      }

      wife_ghost.OnPlayerTriggerEnter.AddListener(PlayerEnterGhostTrigger);
      wife_ghost.OnPlayerTriggerExit.AddListener(PlayerExitGhostTrigger);

      wife_ghost.PlayerEnterCloseRangeEvent.AddListener(PlayerEnterCloseRange);
      wife_ghost.PlayerExitCloseRangeEvent.AddListener(PlayerExitCloseRange);

      InitializeGhostInActions();

      StartSequence();
    }
  }

  public  void ReStart() {
    // The running flag is cleared first so ForceStart goes ahead. Each action's Restart still
    // comes before any StartAction, because StartSequence only schedules a delay.
    sequence_running = false;

    ForceStart(gender);

    for(int i = 0; i < list_wife_actions.Count; i++) {
      list_wife_actions[i].Restart();
    }
  }

  public  void ForceStartMale() {
    ForceStart(SGhostCharacter.GENDER.MALE);
  }

  public  void ForceFemale() {
    ForceStart(SGhostCharacter.GENDER.FEMALE);
  }

  public  void ForceStart() {
    ForceStart(gender);
  }

  public  void ForceStart(SGhostCharacter.GENDER _gender) {
    if(!sequence_running) {
      // The list is rebuilt because earlier runs removed the finished entries from it.
      ClearListWife();

      if(wife_ghost == null) {
        if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE) {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, transform.position);
        } else if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE) {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, transform.position);
        } else {
          wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, transform.position);
        }

        wife_ghost.Show();
      } else {
        wife_ghost.Show();
        wife_ghost.transform.position = transform.position;
      }

      wife_ghost.OnPlayerTriggerEnter.AddListener(PlayerEnterGhostTrigger);
      wife_ghost.OnPlayerTriggerExit.AddListener(PlayerExitGhostTrigger);

      wife_ghost.PlayerEnterCloseRangeEvent.AddListener(PlayerEnterCloseRange);
      wife_ghost.PlayerExitCloseRangeEvent.AddListener(PlayerExitCloseRange);

      InitializeGhostInActions();

      StartSequence();
    }
  }

  public  void ForceStop() {
    ResetRutine();

    // Only the current action's finish listener and the ghost's events are unhooked; the ghost
    // stays visible.
    if(list_wife_actions.Count > 0) {
      list_wife_actions[0].OnActionFinished.RemoveListener(ActualActionFinished);
    }

    if(wife_ghost != null) {
      wife_ghost.OnPlayerTriggerEnter.RemoveListener(PlayerEnterGhostTrigger);
      wife_ghost.OnPlayerTriggerExit.RemoveListener(PlayerExitGhostTrigger);

      wife_ghost.PlayerEnterCloseRangeEvent.RemoveListener(PlayerEnterCloseRange);
      wife_ghost.PlayerExitCloseRangeEvent.RemoveListener(PlayerExitCloseRange);
    }
  }

  private  void InitializeGhostInActions() {
    for(int i = 0; i < list_wife_actions.Count; i++) {
      list_wife_actions[i].Initialize(wife_ghost);
    }
  }

  private  void PlayerEnterGhostTrigger() {
    // For multiple actions
    if(sequence_running) {
      list_wife_actions[0].PlayerEntersRange();
    }
  }

  private  void PlayerExitGhostTrigger() {
    // For multiple actions
    if(sequence_running) {
      list_wife_actions[0].PlayerExitsRange();
    }
  }

  private  void PlayerEnterCloseRange() {
    if(sequence_running) {
      list_wife_actions[0].PlayerEnterCloseRange();
    }
  }

  private  void PlayerExitCloseRange() {
    if(sequence_running) {
      list_wife_actions[0].PlayerExitCloseRange();
    }
  }

  private  void ActualActionFinished() {
    ResetRutine();
    // The finished action stays at index 0 until its delay_end has passed.
    delay_rutine = DoDelay(list_wife_actions[0].delay_end, AfterDelayAction);
    StartCoroutine(delay_rutine);
  }

  private  void AfterDelayAction() {
    // Listeners are cleared before removal so the action can be started again later without double
    // callbacks.
    list_wife_actions[0].OnActionFinished.RemoveAllListeners();

    list_wife_actions.RemoveAt(0);

    SetNextAction();
  }

  private  void SetNextAction() {
    if(list_wife_actions.Count > 0) {
      ResetRutine();
      delay_rutine = DoDelay(list_wife_actions[0].delay_start, LaunchNextAction);
      StartCoroutine(delay_rutine);
    } else {
      FinishSequence();
    }
  }

  private  void LaunchNextAction() {
    list_wife_actions[0].StartAction();
    list_wife_actions[0].OnActionFinished.AddListener(ActualActionFinished);
  }

  private  void StartSequence() {
    sequence_running = true;

    ResetRutine();
    // The first action's delay_start is waited here and again in SetNextAction, so a delay_start
    // of 1 second gives 2 seconds before it starts. An empty list cannot be started.
    delay_rutine = DoDelay(list_wife_actions[0].delay_start, SetNextAction);
    StartCoroutine(delay_rutine);
  }

  private  void FinishSequence() {
    if(wife_ghost != null) {
      wife_ghost.Hide();
      wife_ghost.OnPlayerTriggerEnter.RemoveListener(PlayerEnterGhostTrigger);
      wife_ghost.OnPlayerTriggerExit.RemoveListener(PlayerExitGhostTrigger);

      wife_ghost.PlayerEnterCloseRangeEvent.RemoveListener(PlayerEnterCloseRange);
      wife_ghost.PlayerExitCloseRangeEvent.RemoveListener(PlayerExitCloseRange);
    }
  }

  private  void ResetRutine() {
    if(delay_rutine != null) {
      // StopCoroutine is given the stored enumerator, which stops that exact delay before a new
      // one replaces it.
      StopCoroutine(delay_rutine);
      delay_rutine = null;
    }
  }

  public  void AllowGizmos(bool _value) {
    // The true argument includes inactive children.
    ISWifeActionGizmo[] childs_array = GetComponentsInChildren<ISWifeActionGizmo>(true);

    for(int i = 0; i < childs_array.Length; i++) {
      childs_array[i].CanShowGizmos = _value;
    }
  }

  /// <summary>
  /// Lays out actions for editing. Each movement action moves to its first marker with gizmo height
  /// 2. Actions that follow it move to its last marker with heights 2, 1.5, 1 and so on, so their
  /// gizmos stack instead of overlapping.
  /// </summary>
  public  void CheckLogic() {
    SWifeMovementAction move_act = null;

    float offset_height = 2f;

    for(int i = 0; i < transform.childCount; i++) {
      // Si es de movimiento, la guardo para editar los gizmos
      if(transform.GetChild(i).GetComponent<SWifeMovementAction>()) {
        move_act = transform.GetChild(i).GetComponent<SWifeMovementAction>();
        offset_height = 2f;

        transform.GetChild(i).GetComponent<SWifeAction>().offset_gizmo_height = offset_height;

        if(transform.GetChild(i).childCount > 0) {
          transform.GetChild(i).transform.position = transform.GetChild(i).GetChild(0).position;
        }
      } else {
        // Si la accion es despues de una de movimiento, ejecuto cosas...
        if(move_act != null) {
          transform.GetChild(i).transform.position = move_act.transform.GetChild(move_act.transform.childCount - 1).transform.position;
          transform.GetChild(i).GetComponent<SWifeAction>().offset_gizmo_height = offset_height;

          offset_height -= 0.5f;
        }
      }
    }
  }

  // COROUTINES
  public  IEnumerator DoDelay(float _seconds, UnityEngine.Events.UnityAction _callback) {
    yield return new WaitForSeconds(_seconds);

    // A null callback just ends the wait.
    if(_callback != null) {
      _callback.Invoke();
    }
  }
}
