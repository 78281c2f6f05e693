/*
 * Shows the wife ghost next to an interactable object while the player is on the same island and
 * hides it elsewhere. Awake caches the parent IslandGenerator, Start subscribes OnEnterIsland to
 * the character manager's island change event, and InteractWithPlayer runs the base interaction
 * and then the DoEventLogic hook. Once event_done is true, island changes are ignored.
 */
using UnityEngine;

/* 
    The basic object interacts with players. But we have also custum logic.. because 
		of this we recive info of the player
*/
public class SWifeEventInteractable : IOBasicObject {

	private IslandGenerator my_island;
	protected SGhostCharacter wife_ghost;
	[SerializeField]
	protected SWifeAnimSO wife_anim;

	protected SCharacterManager player_manager;

	/// <summary>
	/// After this becomes true OnEnterIsland returns at once, leaving the ghost as it was.
	/// </summary>
	protected bool event_done;

    private void Awake() {
		// Cached in Awake so OnEnterIsland can compare it with the character's current island.
		my_island = GetComponentInParent<IslandGenerator>();

	}
    public override void Start(){
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(OnEnterIsland);
        player_manager = Singleton.Instance.CharacterManager;
    }

    public override void InteractWithPlayer(SCharacterManager _character) {
    
        base.InteractWithPlayer(_character);

		DoEventLogic();

	 }

	 /// <summary>
	 /// Empty here; subclasses put the event's own behaviour in this hook.
	 /// </summary>
	 protected virtual void DoEventLogic() { 

	 }

    void OnEnterIsland(){
		if (event_done) {
			return;
		}
        if (Singleton.Instance.CharacterManager.CurrentIsland == my_island.transform){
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
			// Faces the ghost along this object's forward each time the player arrives on the
			// island.
			wife_ghost.transform.rotation = Quaternion.LookRotation(transform.forward.normalized);
			if (wife_anim != null){
				wife_ghost.GhostAnimator.SetBool(wife_anim.anim_clip.name, true);
				wife_ghost.GhostAnimator.applyRootMotion = wife_anim.apply_root_motion;
			}
        }else{
            if (wife_ghost != null){
                wife_ghost.Hide();
            }
        }

    }
}
