/*
 * Finishes the action when an object tagged PlayerInteraction enters or leaves this trigger,
 * depending on trigger_action. StartAction waits one frame, refreshes the ghost's triggers and
 * toggles the collider's object off and on, so the overlaps are checked again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SWifeTriggerAction : SWifeAction {
  private  enum TYPE_TRIGGER {
    ENTER,
    EXIT
  }

  [SerializeField]
  private  Collider collider_trigger;

  [SerializeField]
  private  TYPE_TRIGGER trigger_action;

  private  void Start() {
    // The serialized collider is replaced by this object's own Collider.
    collider_trigger = GetComponent<Collider>();
  }

  private  void Update() {

  }

  private  void OnTriggerEnter(Collider _object) {
    if(_object.transform.tag == "PlayerInteraction" && trigger_action == TYPE_TRIGGER.ENTER) {
      FinishAction();
    }
  }

  private  void OnTriggerExit(Collider _object) {
    if(_object.transform.tag == "PlayerInteraction" && trigger_action == TYPE_TRIGGER.EXIT) {
      FinishAction();
    }
  }

  public override  void StartAction() {
    StartCoroutine(WaitOneFrameToRefresh());

    base.StartAction();
  }

  public override  void FinishAction() {
    base.FinishAction();
  }

  // COROUTINES
  private  IEnumerator WaitOneFrameToRefresh() {
    yield return null;
    WifeGhost.RefreshTriggers();

    // Turning the object off and on makes the collider's overlaps be checked again, so a player
    // already inside can produce a fresh enter event.
    collider_trigger.gameObject.SetActive(false);
    collider_trigger.gameObject.SetActive(true);
  }
}
