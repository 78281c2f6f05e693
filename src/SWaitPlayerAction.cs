/*
 * Keeps the wife ghost waiting until the player either enters or leaves her close range, playing a
 * chosen animation or waving in the meantime. StartAction starts the animation and, when set, a
 * routine that keeps turning her toward the player; FinishAction undoes the animation, stops every
 * running routine and then fires the base OnActionFinished event.
 */
using System.Collections;
using UnityEngine;

public class SWaitPlayerAction : SWifeAction{

    /// <summary>
    /// ENTER finishes the wait when the player comes into close range, EXIT when the player leaves
    /// it.
    /// </summary>
    private enum TYPE_WAIT { ENTER, EXIT }

	[SerializeField]
	private TYPE_WAIT type_wait;
	[Tooltip("If not selected the wife will Wave")]
	[SerializeField]
	private SWifeAnimSO anim_to_play;
	[SerializeField]
	private bool has_to_look_player;

	private Quaternion rot_look;
	private Vector3 pos_player_y_clamped;

	#region Monobehaviour functions
	void Start(){
		
    }
    void Update(){
		
	}
	#endregion

	#region Wife Action functions
	public override void FinishAction(){
		// The animator bool shares its name with the asset's clip, so the clip name must also be a
		// bool parameter on the ghost's animator.
		if (anim_to_play != null){
			WifeGhost.GhostAnimator.SetBool(anim_to_play.anim_clip.name, false);
			WifeGhost.GhostAnimator.applyRootMotion = anim_to_play.apply_root_motion;
		}
		else{
			WifeGhost.SetWaving(false);
		}
		// Stops LookRutine, whose loop never ends by itself, and any refresh still waiting for its
		// frame.
		StopAllCoroutines();
		base.FinishAction();
    }
    public override void StartAction(){
		// Second update for refreshing the interctuable icon
		StartCoroutine(WaitOneFrameToRefresh());
		if (anim_to_play != null){
			WifeGhost.GhostAnimator.SetBool(anim_to_play.anim_clip.name, true);
			WifeGhost.GhostAnimator.applyRootMotion = anim_to_play.apply_root_motion;
		}
		else{
			WifeGhost.SetWaving(true);
		}
		if (has_to_look_player){
			StartCoroutine(LookRutine());
		}
        base.StartAction();
    }
	public override void PlayerEnterCloseRange(){
        base.PlayerEnterCloseRange();

        if (type_wait == TYPE_WAIT.ENTER)
		{
			FinishAction();
		}
		base.PlayerEnterCloseRange();
	}
	public override void PlayerExitCloseRange(){
		if(type_wait == TYPE_WAIT.EXIT)
		{
			FinishAction();
		}
		base.PlayerExitCloseRange();
	}
    #endregion

    /// <summary>
    /// Triggers are refreshed one frame after the action starts.
    /// </summary>
    IEnumerator WaitOneFrameToRefresh(){
		yield return null;
		WifeGhost.RefreshTriggers();
	}

	IEnumerator LookRutine(){
		while (true){
			if (has_to_look_player){
				pos_player_y_clamped = Singleton.Instance.CharacterController.transform.position;
				pos_player_y_clamped.y = WifeGhost.transform.position.y;
				// The player's height is replaced with the ghost's so the look rotation only turns
				// her around the vertical axis.
				rot_look = Quaternion.LookRotation(pos_player_y_clamped - WifeGhost.transform.position, Vector3.up);
				// Each frame moves the rotation a fraction deltaTime*2 of the way to the target;
				// at 60 fps that is about 3% of the remaining angle, so the turn eases out.
				WifeGhost.transform.rotation = Quaternion.Lerp(WifeGhost.transform.rotation, rot_look, Time.deltaTime * 2.0f);
			}
			yield return null;
		}
	}
}
