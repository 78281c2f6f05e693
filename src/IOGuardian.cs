/*
 * Runs a guardian NPC who holds a conversation and can hand the player an item. At Awake it finds
 * the IslandGenerator above it and the first dock under that island's custom objects. Talking
 * loads the sentences for sentence_key, shows them, and makes this object the input receiver so A,
 * Use and Click advance the text. Listeners on the conversation's word event run the give
 * animation and the flying item. When the sentences end, the boat is snapped to the dock. After
 * 2.5 s the character and camera return to normal and the guardian stops accepting interaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IOGuardian : IOBasicObject {
    #region properties
    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.QUESTIONS;
        }
    }
    #endregion
    #region public vars
    public List<string> list_sentences = new List<string>();

    public GameObject cam_shot;
    public Transform init_anim_position;
    public string key_word = string.Empty;
    /// <summary>
    /// Optional; every use is null-checked, and without it the give animation listener is never
    /// added.
    /// </summary>
    private SGuardianAnimatorManager anim_manager;
    public ObjectAsset reward_asset;
	public GameObject object_to_give;
    public CONVERSATION_TYPE guardian_conversation;
    public string sentence_key;
    public UnityEvent OnFinishedSentencesEvent;

	/// <summary>
	/// May stay null when the island has no dock; OnFinishedSentences then skips placing the boat.
	/// </summary>
	private IODockObject dock_object;
	public bool force_give_object = false;
	#endregion
	#region private vars

	IEnumerator give_object_routine;
	#endregion
	#region public methods
	public void Awake()
	{
		FindDock ();
        anim_manager = GetComponentInChildren<SGuardianAnimatorManager>();
    }

	void FindDock(){
		// The guardian must sit below an IslandGenerator, since the result's custom-object parent
		// is read straight away.
		var island = GetParentIslandGeneratorRecursively (transform);
		GetDockInChildsRecursively (island.parent_custom_objects.transform, out dock_object);
	}

	/// <summary>
	/// Walks up the hierarchy from the given transform and returns the first IslandGenerator found,
	/// or null at the root.
	/// </summary>
	IslandGenerator GetParentIslandGeneratorRecursively(Transform _go){
		if (_go.GetComponent<IslandGenerator>() != null)
			return _go.GetComponent<IslandGenerator> ();
		
		if (_go.transform.parent != null)
			return GetParentIslandGeneratorRecursively (_go.transform.parent);

		return null;

	}

	/// <summary>
	/// Depth-first search that checks the node itself before its children and stops at the first
	/// dock. It sets the out value to null when the subtree has none.
	/// </summary>
	void GetDockInChildsRecursively(Transform _go, out IODockObject _returned_dock){
		
		if (_go.GetComponent<IODockObject> () != null) {
			_returned_dock = _go.GetComponent<IODockObject> ();
			return;
		}

		for (int i = 0; i < _go.transform.childCount; i++) {
			GetDockInChildsRecursively (_go.transform.GetChild (i), out _returned_dock);
			if (_returned_dock != null)
				return;
		}

		_returned_dock = null;
	}

    protected override bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }
    public override void InteractWithPlayer(SCharacterManager _character)
    {

        // Sentences come from the conversations text by sentence_key, replacing any inspector
        // list.
        list_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("conversations", sentence_key);


        // With no sentences nothing is blocked or queued, so the guardian stays interactable.
        if (list_sentences.Count == 0)
        {
            Debug.LogError("Conversation not found");
            return;
        }

        if (anim_manager != null)
        {
            // Each word listener removes itself when it fires, so the give animation and item
            // happen once per conversation.
            Singleton.Instance.UIConversation.OnScentenceHasWord.AddListener(GiveAnimation);
            anim_manager.EnterHeadState();
        }
		if (force_give_object) {
			Singleton.Instance.UIConversation.OnScentenceHasWord.AddListener (ShowGivenItem);
		}
        Singleton.Instance.UIConversation.ShowSentences(list_sentences, OnFinishedSentences, SUIConversation.TYPE_CONVERSATION.CONVERSATION, this.gameObject, 99);
		AkSoundEngine.PostEvent("EGuardianTalk", this.gameObject);

		Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 1, 0);
		// The talking state is entered only after the look-at instruction finishes.
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(ChangeToTalkingGuardians);

		// Makes this object the input receiver so the private OnInput handlers below advance the
		// conversation; AfterStandUp removes it.
		Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        BlockInteract();
        base.InteractWithPlayer(_character);
    }

	void ChangeToTalkingGuardians(){
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.TALKING_GUARDIANS);
	}
	Transform CalculateBackPosition(){
		// Builds a point 17 units past the player, away from the guardian, and 17 units up, facing
		// the guardian. For a guardian at (0,5,0) and player at (10,0,0), the direction is (1,0,0)
		// and the point is (27,17,0). The created GameObject is left for the caller to destroy.
		int distance = 17; // the distance we want to mantain
		int height = 17; // the height we want to mantain
		Vector3 t_guardian = transform.position; // t_guardian es la transform del guardin que queremos pillar como referencia
		Vector3 t_player = Singleton.Instance.CharacterController.transform.position;

		float height_dif = t_guardian.y - t_player.y;
		// Raises the player to the guardian's height so the direction is horizontal.
		Vector3 updated_player_pos = t_player + new Vector3(0, height_dif, 0);

		Vector3 direction = Vector3.Normalize(updated_player_pos - t_guardian);

		direction = t_player + (direction * distance) + new Vector3( 0, height, 0);

		Transform back_pos_transform = new GameObject("aux_calculate_pos").transform;
		back_pos_transform.position = direction;
		back_pos_transform.LookAt(t_guardian);

		return back_pos_transform;
	}
	public void LongDistanceEnter(){
		SCameraEventActions camera_event = new SCameraEventActions(this.gameObject, SCameraEventActions.CAM_ACTION.STICKY_IN);
		Singleton.Instance.GameEventManager.camera_events.Invoke (camera_event);
	}

    private void EnterSpot()
    {
        Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
    }

    private void OnFinishedSentences()
    {
        // Removed again here in case the trigger word never appeared.
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(GiveAnimation);
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(ShowGivenItem);
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        if (anim_manager != null)
            anim_manager.BacktoNormalState();

        if (OnFinishedSentencesEvent != null)
            OnFinishedSentencesEvent.Invoke();

		if (dock_object != null) {
			// The boat is placed at the dock's nearest slot when the talk ends, ready for the
			// player to board.
			dock_object.ForcePlaceBoatAtDockingPoint ();
		}
		StartCoroutine (WaitStandUp ());

		Singleton.Instance.CharacterController.AnimatorManager.SetBool (Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.talking_guardians, false);
		// Stops the talk sound with a 500 ms fade on an exponential curve.
		AkSoundEngine.ExecuteActionOnEvent("EGuardianTalk", AkActionOnEventType.AkActionOnEventType_Stop, this.gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);

	}
	IEnumerator WaitStandUp(){
		yield return new WaitForSeconds (2.5f);
		AfterStandUp ();
	}
	void AfterStandUp(){
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.InputManager.DequeReceiver();
        // Clearing CanInteract after the stand-up keeps the guardian from being talked to again.
        CanInteract = false;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
	}

    private void GiveAnimation()
    {
        if (anim_manager != null)
        {
            anim_manager.DoGiveItem();
        }
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(GiveAnimation);
    }

    private void OnInputButtonADown()
    {
        ForceNextSentence();
    }
    private void OnInputUseDown()
    {
        ForceNextSentence();
    }

    private void OnInputClickDown()
    {
        ForceNextSentence();
    }

    private void ForceNextSentence()
    {
        Singleton.Instance.UIConversation.ForceNextSentence();
    }

    public void ShowGivenItem(){
		if (object_to_give != null) {
			// The item spawns at the guardian, and any earlier flight is stopped so only one
			// coroutine moves an item.
			GameObject go = Instantiate (object_to_give, this.transform.position, Quaternion.identity);
			Debug.Log ("" + go.name);
			if (give_object_routine != null)
				StopCoroutine (give_object_routine);
			give_object_routine = null;
			give_object_routine = MoveObjectGiven (go);
			StartCoroutine (give_object_routine);
		} else {
			// With no item to show, the listener just unsubscribes; the receive sound still plays.
			Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(ShowGivenItem);
		}
		AkSoundEngine.PostEvent("EReceiveObject", Singleton.Instance.CharacterController.gameObject);
	}

	IEnumerator MoveObjectGiven(GameObject _go){
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(ShowGivenItem);

        if (reward_asset != null)
        {
            Singleton.Instance.InventoryManager.AddObjectToInventory(reward_asset.obj);
        }
        Vector3 start_pos = _go.transform.position + this.transform.forward;
		Vector3 target_pos = Singleton.Instance.CharacterController.transform.position + (Vector3.up * 1.5f);
		float time_passed = 0;
		ParticleSystem[] particle_list = _go.GetComponentsInChildren<ParticleSystem> ();
		while (true) {
			target_pos = Singleton.Instance.CharacterController.transform.position + (Vector3.up * 1.5f);
			// Progress grows by a third of the frame time. Lerp clamps at 1, so the item reaches
			// the player about 3 s in and then follows them. It starts disappearing after about 9
			// s and is destroyed after about 10.5 s.
			time_passed += Time.deltaTime / 3;
			// In forced mode the item snaps to the player every frame instead of flying in.
			if (force_give_object)
				_go.transform.position = target_pos;
			else
				_go.transform.position = Vector3.Lerp (start_pos, target_pos, time_passed);

			yield return null;
			if (time_passed > 3) {
				// Past 3, the Disappear trigger and particle shutdown repeat every frame until the
				// object is destroyed at 3.5.
				if (!force_give_object && _go.GetComponent<Animator>() != null)
					_go.GetComponent<Animator> ().SetTrigger ("Disappear");
				for (int i = 0; i < particle_list.Length; i++)
					particle_list [i].gameObject.SetActive (false);
				if (time_passed > 3.5f) {
					Destroy (_go);
					break;
				}
			}
		}
	}
	#endregion
}
