/*
 * Shows a white speech bubble with the configured text above the chosen speaker, or above the
 * player character mesh if none is set. The action then finishes after 0.1 seconds, so the
 * sequence goes on while the bubble is still shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SWifeSpeechBubble : SWifeAction {
  [SerializeField]
  private  GameObject go_speaker;

  [SerializeField]
  private  string text_to_show;

  private  void Start() {

  }

  private  void Update() {

  }

  public override  void StartAction() {
    base.StartAction();

    if(go_speaker != null) {
      Singleton.Instance.SpeechBubbleManager.ShowText(text_to_show, go_speaker, SSpeechBubble.COLOR_BUBBLE.WHITE);
    } else {
      Singleton.Instance.SpeechBubbleManager.ShowText(text_to_show, Singleton.Instance.CharacterController.GOCharacterMesh, SSpeechBubble.COLOR_BUBBLE.WHITE, true);
    }

    StartCoroutine(WaitFrames());
  }

  public override  void FinishAction() {
    base.FinishAction();
  }

  // COROUTINES
  private  IEnumerator WaitFrames() {
    yield return new WaitForSeconds(0.1f);

    FinishAction();
  }
}
