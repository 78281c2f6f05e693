/*
 * Shows the wife ghost in place when the player's interaction collider enters this trigger and
 * hides her when it leaves. On entry the ghost is created once for the selected lover gender, or
 * shown again if it exists, then turned toward the player or along this object's forward, and
 * given its animation. Only the first entry shows an emoji or text bubble over the player, after
 * delay_response seconds, while Update keeps turning her toward the player when has_to_look_player
 * is set.
 */
using System.Collections;
using UnityEngine;

public class SWifeEventInPlace : MonoBehaviour {

    [SerializeField]
	private SEnumEmoji emoji_to_show;
	[SerializeField]
	private string text_to_speechbubble;


	SGhostCharacter wife_ghost;
	[SerializeField]
	private SWifeAnimSO wife_anim;
	[SerializeField]
	private bool has_to_look_player;
	[SerializeField]
	private float delay_response;


	private Vector3 pos_player_y_clamped;
	private Quaternion rot_look;
	/// <summary>
	/// Goes false after the first entry so the response bubble is only shown once.
	/// </summary>
	private bool firt_time = true;

	#region Monobehaviour functions
	void Start(){
		
    }
    void Update()
    {
		// The wait for wife_ghost keeps the turning from running before the first trigger entry
		// has created her.
		if (has_to_look_player && wife_ghost != null){
			pos_player_y_clamped = Singleton.Instance.CharacterController.transform.position;
			pos_player_y_clamped.y = wife_ghost.transform.position.y;
			// Using the ghost's own height for the player position keeps the turn around the
			// vertical axis only.
			rot_look= Quaternion.LookRotation(pos_player_y_clamped - wife_ghost.transform.position,Vector3.up);
			wife_ghost.transform.rotation = Quaternion.Lerp(wife_ghost.transform.rotation, rot_look, Time.deltaTime*2.0f);
		}
	}
	#endregion

	#region Triggers functions
	public virtual void OnTriggerEnter(Collider _object)
	{
		// Only colliders tagged PlayerInteraction react.
		if (_object.transform.tag == "PlayerInteraction")
		{
			if(wife_ghost == null){
                // MALE and FEMALE map to the ghost gender of the same name; any other selection
                // gets the NONBINARY ghost.
                if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE){
                    wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, transform.position);
                }else if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE){
                    wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, transform.position);
                }else{
                    wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, transform.position);
                }
                wife_ghost.Show();
            }else{
                wife_ghost.Show();
            }
			if (has_to_look_player)
			{
				Vector3 look_pos = Singleton.Instance.CharacterController.transform.position;
				Vector3 ghost_pos = this.transform.position;
				look_pos.y = ghost_pos.y;
				// The facing is set at once here; Update then eases it from there while the player
				// moves.
				wife_ghost.transform.rotation = Quaternion.LookRotation((look_pos - transform.position).normalized);
			}
			else {
				wife_ghost.transform.rotation = Quaternion.LookRotation(transform.forward.normalized);
			}
			wife_ghost.OnPlayerTriggerEnter.AddListener(PlayerEnterGhostTrigger);
			wife_ghost.OnPlayerTriggerExit.AddListener(PlayerExitGhostTrigger);

			if (firt_time){
				StartCoroutine(ShowResponseAfterDelay());
				firt_time = false;
			}

			if (wife_anim != null){
				wife_ghost.GhostAnimator.SetBool(wife_anim.anim_clip.name, true);
				wife_ghost.GhostAnimator.applyRootMotion = wife_anim.apply_root_motion;
			}
        }
	}

	public virtual void OnTriggerExit(Collider _object)
	{
		if (_object.transform.tag == "PlayerInteraction")
		{
			if(wife_ghost != null){
                wife_ghost.Hide();
            }

		}
	}

	void PlayerEnterGhostTrigger() {
	}
    void PlayerExitGhostTrigger() {
	}

    #endregion

    IEnumerator ShowResponseAfterDelay(){
		yield return new WaitForSeconds(delay_response);
		// Either bubble can appear alone; the text is skipped when it is null or empty.
		if (emoji_to_show != null){
			Singleton.Instance.SpeechBubbleManager.ShowEmoji(emoji_to_show.ID_NAME, Singleton.Instance.CharacterController.GOCharacterMesh, SSpeechBubble.COLOR_BUBBLE.WHITE, false);

		}
		if (!string.IsNullOrEmpty(text_to_speechbubble)){
			Singleton.Instance.SpeechBubbleManager.ShowText(text_to_speechbubble, Singleton.Instance.CharacterController.GOCharacterMesh, SSpeechBubble.COLOR_BUBBLE.WHITE, true, false);
		}


	}

}
