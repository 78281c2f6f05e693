/*
 * Plays an animation for seconds_to_wait seconds and then finishes the action. With anim_to_play
 * set, the animator bool named after its clip is raised and root motion is taken from the asset;
 * without it, the ghost waves. FinishAction reverses whichever of the two was chosen before
 * calling the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SWifeWaitSecondsAction : SWifeAction {
  [Tooltip("If not selected the wife will Wave")]
  [SerializeField]
  private  SWifeAnimSO anim_to_play;

  [SerializeField]
  private  float seconds_to_wait = 1f;

  private  void Start() {

  }

  private  void Update() {

  }

  public override  void FinishAction() {
    if(anim_to_play != null) {
      WifeGhost.GhostAnimator.SetBool(anim_to_play.anim_clip.name, false);
      WifeGhost.GhostAnimator.applyRootMotion = anim_to_play.apply_root_motion;
    } else {
      WifeGhost.SetWaving(false);
    }

    base.FinishAction();
  }

  public override  void StartAction() {
    if(anim_to_play != null) {
      WifeGhost.GhostAnimator.SetBool(anim_to_play.anim_clip.name, true);
      WifeGhost.GhostAnimator.applyRootMotion = anim_to_play.apply_root_motion;
    } else {
      WifeGhost.SetWaving(true);
    }
    StartCoroutine(WaitTime());

    base.StartAction();
  }

  // COROUTINES
  private  IEnumerator WaitTime() {
    yield return new WaitForSeconds(seconds_to_wait);
    FinishAction();
  }
}
