/*
 * Shows a white emoji bubble chosen by enum_emoji and finishes the action time_wait_after_show
 * seconds later. The bubble goes on go_speaker if one is set; otherwise it goes on the ghost in
 * trailer mode, or on the player character mesh.
 */
using UnityEngine;
public class SWifeSpeechBubbleEmoji : SWifeAction {
  [SerializeField]
  private  GameObject go_speaker;

  [SerializeField]
  public  SEnumEmoji enum_emoji;

  [SerializeField]
  private  bool is_trailer_mode;

  [SerializeField]
  private float time_wait_after_show = 1.0f;
  private  void Start() {
  
  }

  private  void Update() {

  }

  public override  void StartAction() {
    base.StartAction();

    if(is_trailer_mode && go_speaker == null) {
      Singleton.Instance.SpeechBubbleManager.ShowEmoji(enum_emoji.ID_NAME, WifeGhost.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE);
      // Invoke looks up FinishAction by name, so renaming that method would silently stop the
      // delayed finish.
      Invoke("FinishAction", time_wait_after_show);
      return;
    }

    if(go_speaker != null) {
      Singleton.Instance.SpeechBubbleManager.ShowEmoji(enum_emoji.ID_NAME, go_speaker, SSpeechBubble.COLOR_BUBBLE.WHITE);
    } else {
      Singleton.Instance.SpeechBubbleManager.ShowEmoji(enum_emoji.ID_NAME, Singleton.Instance.CharacterController.GOCharacterMesh, SSpeechBubble.COLOR_BUBBLE.WHITE);
    }
    Invoke("FinishAction", time_wait_after_show);
  }

  public override  void FinishAction() {
    base.FinishAction();
	   
  }
}
