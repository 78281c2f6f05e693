/*
 * Turns the wife ghost over seconds_to_rotate seconds, either to this action object's forward or
 * toward the player, and then finishes the action. StartAction fixes the target, LookToTarget
 * blends from the starting rotation, and FinishAction runs once the blend reaches the end.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 
/// Makes the wife look its old position
/// or the player
/// 
/// </summary>

public class SWifeLookToPos : SWifeAction{

    private enum TYPE_LOOK {
        OWN_ROTATION,
        LOOK_PLAYER
    }

    [SerializeField]
	private TYPE_LOOK type_look;
	[SerializeField]
	private float seconds_to_rotate=1.0f;
    private Quaternion rot_look;
    private Vector3 pos_player_y_clamped;

	#region Monobehaviour functions
	void Start(){
		
    }
    void Update(){
		
	}
	#endregion

	#region Wife Action functions
	
	public override void StartAction(){
		switch (type_look) {
			case TYPE_LOOK.OWN_ROTATION:
			// OWN_ROTATION uses the forward of this action's object, not the ghost's.
			rot_look = Quaternion.LookRotation(transform.forward, Vector3.up);
			break;

			case TYPE_LOOK.LOOK_PLAYER:
			pos_player_y_clamped = Singleton.Instance.CharacterController.transform.position;
			pos_player_y_clamped.y = WifeGhost.transform.position.y;
			// The player's height is replaced with the ghost's so she only turns around the
			// vertical axis.
			rot_look = Quaternion.LookRotation(pos_player_y_clamped - WifeGhost.transform.position, Vector3.up);
			break;
        }
		StartCoroutine(LookToTarget());
		base.StartAction();
    }
	#endregion


	IEnumerator LookToTarget(){
		float current_time = 0.0f;
		// Converts seconds into a per-second step on a 0 to 1 scale: 2 seconds gives 0.5, so at 60
		// fps each frame adds about 0.0083 and the turn takes about 120 frames.
		float delta = 1.0f / seconds_to_rotate;
		Quaternion initial_rotation = WifeGhost.transform.rotation;

        while (true){
			if (type_look == TYPE_LOOK.LOOK_PLAYER) {
				// For LOOK_PLAYER the target is recomputed each frame, so she follows a moving
				// player during the turn.
				pos_player_y_clamped = Singleton.Instance.CharacterController.transform.position;
				pos_player_y_clamped.y = WifeGhost.transform.position.y;
				rot_look = Quaternion.LookRotation(pos_player_y_clamped - WifeGhost.transform.position, Vector3.up);
			}
	
			// Blends from the rotation at the start, not the current one, so the progress in
			// current_time controls the motion directly.
			WifeGhost.transform.rotation = Quaternion.Lerp(initial_rotation, rot_look, current_time);
			current_time += Time.deltaTime * delta;
			if (current_time >= 1.0f){
				// Snaps to the exact target, since the last step can go past 1.0, and then
				// finishes the action and leaves the loop.
				WifeGhost.transform.rotation = rot_look;
				FinishAction();
				break;
			}
			yield return null;
        }
    }
}
