/*
 * Runs the mirror puzzle, in which a second character spawned from a prefab copies the player's
 * movement reflected across a line given by a puzzle transform. SetPuzzleAsInitialState spawns
 * that character and starts a flash whose callbacks place both characters. From then on, Update
 * reflects the player's position each frame, copies the animator parameters and, while the key box
 * is not held, moves the mirrored box to match it. Input strings are forwarded to both characters,
 * the wave and touch animations turn the pair to face each other, and FinishMirror tears
 * everything down. Awake registers this instance as Singleton.Instance.MirrorManager.
 */
using UnityEngine;
using System.Collections;

public class SMirrorManager : MonoBehaviour
{

	#region propierties
	[SerializeField]
	private GameObject prefab_mirror_character = null;
	private GameObject character_mirror_instantiated = null;
	private SCharacterManager mirror_character_manager = null;
	public SCharacterManager MirrorCharacter
	{
		get { return mirror_character_manager; }
	}
	private SMirrorPuzzle actual_puzzle_mirror = null;
	public SMirrorPuzzle ActualMirrorPuzzle
	{
		get { return actual_puzzle_mirror; }
	}
	public bool IsInMirrorMode
	{
		get;
		set;
	}
	private UIManager ui_interact_mirror = null;
	public UIManager UIInteractMirror
	{
		get { return ui_interact_mirror; }
		set { ui_interact_mirror = value; }
	}
	/// <summary>
	/// Set from the active puzzle: its position is a point on the mirror line and its forward is
	/// the line's direction.
	/// </summary>
	private Transform mirror_axis_symmetry_vector = null;
	public Transform MirrorAxisSymmetryVector
	{
		get { return mirror_axis_symmetry_vector; }
	}
	private Vector3 pos_player = Vector3.zero;
	private Vector3 vector_axis_to_player_pos = Vector3.zero;
	private bool can_do_animations = false;
	public bool CanDoCoupleAnimations
	{
		get { return can_do_animations; }
		set { can_do_animations = value; }
	}
	/// <summary>
	/// DoTouchAnimation clears this so the mirror stops following the player during the touch.
	/// </summary>
	private bool has_to_sincronize = true;
	public bool HasToSyncronize
	{
		get { return has_to_sincronize; }
		set { has_to_sincronize = value; }
	}
	private Vector3 distance_offset = Vector3.zero;
	[SerializeField]
	private float distance_to_player_sqrlength = 3.0f;

	private Transform box_to_be_mirrored = null;
	public Transform BoxToBeMirrored
	{
		get { return box_to_be_mirrored; }
		// Setting the box also records its current parent so PlayerUnequippsKeyBox can return it
		// there, so the value must not be null.
		set
		{
			box_to_be_mirrored = value;
			default_parent_box_mirrored = box_to_be_mirrored.parent;
		}
	}
	private Transform default_parent_box_mirrored = null;
	private Transform box_key = null;
	public Transform BoxKey
	{
		get { return box_key; }
		set { box_key = value; }
	}
	/// <summary>
	/// While true, SyncBoxes moves the mirrored box each frame. It starts false and in this class
	/// only PlayerUnequippsKeyBox turns it on.
	/// </summary>
	private bool has_to_sync_boxes = false;

	[SerializeField]
	private IEnumerator animation_routine = null;
	private GameObject debug_point_from = null;
	private GameObject debug_point_to = null;
	#endregion

	public void Awake()
	{
		Singleton.Instance.MirrorManager = this;
		IsInMirrorMode = false;
		if (mirror_axis_symmetry_vector != null)
		{
			mirror_axis_symmetry_vector.position = new Vector3(mirror_axis_symmetry_vector.position.x, 0.0f, mirror_axis_symmetry_vector.position.z);
		}
	}

	public void Start()
	{
		Singleton.Instance.InputManager.OnSendInput.AddListener(ReceiveInputFromINputManagaer);
	}

	public void Update()
	{
		// Synchronizing stops once MirrorReachedFinal has run or HasToSyncronize has been cleared.
		if (IsInMirrorMode && HasToSyncronize && !mirror_is_finished)
		{
			SyncronizeMirrorToPlayer();
		}
	}


	/// <summary>
	/// Reflects the player's ground position across the mirror line and moves the mirror character
	/// there at the player's height. Example: with the axis at the origin facing +Z and the player
	/// at (2, 1, 5), the flattened offset (2, 0, 5) projects to (0, 0, 5). The mirror then lands at
	/// (0,0,5) + ((0,0,5) − (2,0,5)) = (−2, 0, 5), and y is set back to 1.
	/// </summary>
	private void SyncronizeMirrorToPlayer()
	{
		// Change mirrored position
		pos_player = Singleton.Instance.CharacterController.transform.position;
		pos_player.y = 0.0f;
		vector_axis_to_player_pos = pos_player - mirror_axis_symmetry_vector.position;
		Vector3 proyected_vector = Vector3.Project(vector_axis_to_player_pos, MirrorAxisSymmetryVector.forward);
		Vector3 mirrored_position = mirror_axis_symmetry_vector.position + proyected_vector + ((mirror_axis_symmetry_vector.position + proyected_vector) - pos_player);
		mirrored_position.y = Singleton.Instance.CharacterController.transform.position.y;
		MirrorCharacter.CharacterController.SetPosition(mirrored_position);

		// Change Mirror Anim
		SyncAnimator();

		// Sync Box
		if (has_to_sync_boxes)
		{
			SyncBoxes();
		}
	}

	/// <summary>
	/// While the player holds the key box, the mirror character gets the mirrored box at its
	/// HEAVY_FRONT_BOTH bone. Box syncing is turned off so SyncBoxes stops setting the box's
	/// position.
	/// </summary>
	public void PlayerEquippsKeyBox()
	{
		has_to_sync_boxes = false;
		MirrorCharacter.EquipManager.PlaceObjectAtBone(TYPE_BONE_OBJECT.HEAVY_FRONT_BOTH, BoxToBeMirrored.gameObject);
	}

	/// <summary>
	/// Returns the mirrored box to the parent recorded when BoxToBeMirrored was set, and turns
	/// per-frame box syncing back on.
	/// </summary>
	public void PlayerUnequippsKeyBox()
	{
		has_to_sync_boxes = true;
		BoxToBeMirrored.transform.SetParent(default_parent_box_mirrored);
	}

	private void SyncAnimator()
	{
		// Copying the player's Animator parameters every frame makes the mirror character play the
		// same animation states.
		MirrorCharacter.CharacterController.AnimatorManager.CopyParametersFromAnimator(Singleton.Instance.CharacterController.AnimatorManager.GetComponent<Animator>());
	}

	/// <summary>
	/// Mirrors BoxKey's pose onto BoxToBeMirrored: the position is reflected across the line at the
	/// key's own height, the forward is reflected as a direction, and BoxKey.up is kept as the up
	/// vector. Nothing happens if either box is unset.
	/// </summary>
	private void SyncBoxes()
	{
		// Sync boxes
		if (BoxKey != null && BoxToBeMirrored != null)
		{
			Vector3 new_position = TransformPointToMirroredPoint(BoxKey.position);
			new_position.y = BoxKey.position.y;
			BoxToBeMirrored.position = new_position;
			Vector3 new_forward = TransformDirectionToMirroredDirection(BoxKey.position, BoxKey.position + BoxKey.forward);
			Vector3 new_up = TransformDirectionToMirroredDirection(BoxKey.position, BoxKey.position + BoxKey.up);
			BoxToBeMirrored.rotation = Quaternion.LookRotation(new_forward, BoxKey.up);
		}
	}

	/// <summary>
	/// Reflects a point in the XZ plane as 2·foot − point, where foot is the axis position plus the
	/// flattened offset projected onto the axis forward. Callers in this class replace the returned
	/// y.
	/// </summary>
	public Vector3 TransformPointToMirroredPoint(Vector3 _point)
	{
		_point.y = 0.0f;
		Vector3 vector_axis_to_box_pos = _point - mirror_axis_symmetry_vector.position;
		Vector3 proyected_vector = Vector3.Project(vector_axis_to_box_pos, MirrorAxisSymmetryVector.forward);
		Vector3 mirrored_position = mirror_axis_symmetry_vector.position + proyected_vector + ((mirror_axis_symmetry_vector.position + proyected_vector) - _point);
		return mirrored_position;
	}

	/// <summary>
	/// Mirrors a direction by reflecting both endpoints, restoring each one's original height and
	/// normalizing the difference. Example: with the axis along +Z through the origin, +X becomes
	/// −X, while a direction along +Z is unchanged.
	/// </summary>
	public Vector3 TransformDirectionToMirroredDirection(
		Vector3 _pos_from, Vector3 _pos_to)
	{
		Vector3 pos_from = TransformPointToMirroredPoint(_pos_from);
		pos_from.y = _pos_from.y;
		Vector3 pos_to = TransformPointToMirroredPoint(_pos_to);
		pos_to.y = _pos_to.y;
		Vector3 new_direction = pos_to - pos_from;
		return new_direction.normalized;
	}

	private bool animation_finished = true;
	public bool AnimationFinished
	{
		get { return animation_finished; }
		set { animation_finished = value; }
	}

	[SerializeField]
	private float close_distance = 3.0f;
	private bool doing_animation = false;
	/// <summary>
	/// The wave only starts when the player is grounded. The player is put in BLOCKED state, both
	/// instruction systems turn their character toward the other with 0.3, and ActualWaveAnimation
	/// is passed to the player's StartExecutions.
	/// </summary>
	public void DoWaveAnimation()
	{
		if (!Singleton.Instance.CharacterController.IsOnGround())
		{
			return;
		}
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
		Singleton.Instance.MirrorInstructionSystem.LookAt(Singleton.Instance.CharacterController.transform.position, 0.3f);
		Singleton.Instance.MirrorInstructionSystem.StartExecutions(null);
		Singleton.Instance.CharacterInstructionSystem.LookAt(MirrorCharacter.CharacterController.transform.position, 0.3f);
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(ActualWaveAnimation);
	}

	[SerializeField]
	private float wave_animation_time = 4.5f;
	/// <summary>
	/// Sets the wave bool on both characters and blends their MirrorInteraction layer to weight 1
	/// over 0.2. StopWaveAnimation clears the bools after wave_animation_time seconds (4.5 by
	/// default) and leaves the layer weight as it is.
	/// </summary>
	private void ActualWaveAnimation()
	{
		animation_finished = false;
		Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.wave_bool, true);
		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["MirrorInteraction"], 1.0f, 0.2f);
		MirrorCharacter.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.wave_bool, true);
		MirrorCharacter.CharacterController.AnimatorManager.SetLayerWeight(MirrorCharacter.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["MirrorInteraction"], 1.0f, 0.2f);
		StartCoroutine(StopWaveAnimation());
	}

	private IEnumerator StopWaveAnimation()
	{
		yield return new WaitForSeconds(wave_animation_time);
		Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.wave_bool, false);
		MirrorCharacter.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.wave_bool, false);
	}

	private bool timer_started = false;
	/// <summary>
	/// Same setup as the wave, except that it blocks the given character rather than the player. It
	/// also clears HasToSyncronize first, so Update stops moving the mirror while the two face each
	/// other.
	/// </summary>
	public void DoTouchAnimation(SCharacterManager _character_manager)
	{
		if (!Singleton.Instance.CharacterController.IsOnGround())
		{
			return;
		}
		HasToSyncronize = false;
		_character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
		Singleton.Instance.MirrorInstructionSystem.LookAt(Singleton.Instance.CharacterController.transform.position, 0.3f);
		Singleton.Instance.MirrorInstructionSystem.StartExecutions(null);
		Singleton.Instance.CharacterInstructionSystem.LookAt(MirrorCharacter.CharacterController.transform.position, 0.3f);
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(ActualCharacterTouchAnimation);
	}

	/// <summary>
	/// Looks for IslandTerrain from 0.2 above the last synced player position down to 0.5 below it.
	/// </summary>
	private bool CheckIfICanDoAnimation()
	{
		RaycastHit hit = new RaycastHit();
		Debug.DrawLine(pos_player + (Vector3.up * 0.2f), pos_player + (Vector3.up * 0.2f) + Vector3.down * 0.7f, Color.black);
		if (Physics.Raycast(pos_player + (Vector3.up * 0.2f), Vector3.down, out hit, 0.7f, 1 << LayerMask.NameToLayer("IslandTerrain")))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The player's animator gets touch and the mirror's gets touch_mirror, so each side plays its
	/// own half. Nothing in this method clears either bool.
	/// </summary>
	private void ActualCharacterTouchAnimation()
	{
		animation_finished = false;
		// Set animation to character
		Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.touch, true);
		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["MirrorInteraction"], 1.0f, 0.2f);
		MirrorCharacter.CharacterController.AnimatorManager.SetBool(MirrorCharacter.CharacterController.AnimatorManager.AnimatorHashId.touch_mirror, true);
		MirrorCharacter.CharacterController.AnimatorManager.SetLayerWeight(MirrorCharacter.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["MirrorInteraction"], 1.0f, 0.2f);
	}

	/// <summary>
	/// Flash callback that frees only the mirror character's input and movement; the player's flags
	/// set in DoLogicAfterFadeOut are left unchanged.
	/// </summary>
	private void DoLogicAfterFadeIn()
	{
		mirror_character_manager.IsInputBlocked = false;
		mirror_character_manager.IsMovementBlocked = false;
	}
	public void MirrorReachedFinal()
	{
		// Update checks this flag to stop synchronizing, and nothing in this class clears it.
		mirror_is_finished = true;
	}

	/// <summary>
	/// Forwards each input string as a SendMessage method name to both the player and the mirror
	/// character, so one press drives both. This only happens in mirror mode while this object
	/// holds input focus, which SetPuzzleAsInitialState requests by enqueuing it.
	/// DontRequireReceiver makes names with no matching method do nothing.
	/// </summary>
	public void ReceiveInputFromINputManagaer(string _input)
	{
		if (IsInMirrorMode && Singleton.Instance.InputManager.DoIHaveInputFocus(this.gameObject))
		{
			Singleton.Instance.CharacterManager.SendMessage(_input, SendMessageOptions.DontRequireReceiver);
			mirror_character_manager.SendMessage(_input, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetMirrorAnimatorToCopy(bool _value)
	{
	}
	/// <summary>
	/// Sets up a puzzle run. Any previous mirror character is destroyed first, and the axis is
	/// assigned before IsInMirrorMode turns on because Update reads it from then on. The new
	/// character is parented beside this manager, registered on the player's character manager and
	/// given the lover gender and material. A listener that FinishMirror removes keeps it in step
	/// with later gender changes.
	/// </summary>
	public void SetPuzzleAsInitialState(SMirrorPuzzle _puzzle)
	{
		actual_puzzle_mirror = _puzzle;

		if (character_mirror_instantiated != null)
		{
			Destroy(character_mirror_instantiated);
		}
		CanDoCoupleAnimations = true;
		mirror_axis_symmetry_vector = _puzzle.MirrorCamPreference;
		character_mirror_instantiated = GameObject.Instantiate(prefab_mirror_character);
		character_mirror_instantiated.transform.SetParent(this.transform.parent);
		mirror_character_manager = character_mirror_instantiated.GetComponent<SCharacterManager>();
		Singleton.Instance.CharacterManager.MirrorCharacter = mirror_character_manager;
		Singleton.Instance.CharacterSelection.SetGender(mirror_character_manager, Singleton.Instance.CharacterSelection.LoverGender);

		ChangeMirrorMaterialListener();
		Singleton.Instance.CharacterSelection.SetShaderSilhouetteColor(mirror_character_manager, false);
		Singleton.Instance.CharacterSelection.OnGenderChanged.AddListener(ChangeMirrorMaterialListener);

		// Character placement and unblocking happen in the two flash callbacks, not in this
		// method.
		Singleton.Instance.FlashManager.DoFlash(1.0f, 3.0f, 1.0f, DoLogicAfterFadeIn, DoLogicAfterFadeOut);
		IsInMirrorMode = true;
		Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
		AkSoundEngine.PostEvent("EWhiteFlash", this.gameObject);
		AkSoundEngine.PostEvent("EEnterFinalDoor", this.gameObject);
		Singleton.Instance.AudioManager.SetState("TOTEMS_INQUISITION", "AFTER_DOOR");
	}

	private void ChangeMirrorMaterialListener()
	{
		// Reapplies the mirror's material for the lover gender; the last argument is false when
		// the player's appearance equals the lover gender and true otherwise.
		if (Singleton.Instance.CharacterSelection.PlayerAppearence == Singleton.Instance.CharacterSelection.LoverGender)
		{
			Singleton.Instance.CharacterSelection.ChangeMaterial(mirror_character_manager, Singleton.Instance.CharacterSelection.LoverGender, false);
		}
		else
		{
			Singleton.Instance.CharacterSelection.ChangeMaterial(mirror_character_manager, Singleton.Instance.CharacterSelection.LoverGender, true);
		}
	}

	/// <summary>
	/// Undoes SetPuzzleAsInitialState. Coroutines such as StopWaveAnimation are stopped, the mirror
	/// character is destroyed and input focus is released. The gender listener is removed so it no
	/// longer targets the destroyed character.
	/// </summary>
	public void FinishMirror()
	{
		this.StopAllCoroutines();
		IsInMirrorMode = false;
		Destroy(MirrorCharacter.gameObject);
		Singleton.Instance.InputManager.DequeReceiver();
		Singleton.Instance.CharacterManager.MirrorCharacter = null;
		Singleton.Instance.CharacterSelection.OnGenderChanged.RemoveListener(ChangeMirrorMaterialListener);
	}

	private bool mirror_is_finished = false;

	/// <summary>
	/// Flash callback that stages the scene. Both characters move to the puzzle's start transforms,
	/// get input and movement blocked and are fully reset. The player's InquisitionAstonished layer
	/// is set to weight 1 at once and its trigger fired, the camera angle is set to 78, and the
	/// inquisition manager, if present, is deactivated.
	/// </summary>
	private void DoLogicAfterFadeOut()
	{
		Singleton.Instance.CharacterController.SetPosition(actual_puzzle_mirror.PosCharacterStart.position);
		Singleton.Instance.CharacterController.SetRotation(actual_puzzle_mirror.PosCharacterStart.rotation);
		MirrorCharacter.CharacterController.transform.position = actual_puzzle_mirror.PosCharacterMirrorStart.position;
		MirrorCharacter.CharacterController.transform.rotation = actual_puzzle_mirror.PosCharacterMirrorStart.rotation;

		Singleton.Instance.CharacterManager.IsInputBlocked = true;
		Singleton.Instance.CharacterManager.IsMovementBlocked = true;
		Singleton.Instance.CharacterManager.ResetPlayerFully(false);
		mirror_character_manager.IsInputBlocked = true;
		mirror_character_manager.IsMovementBlocked = true;
		mirror_character_manager.ResetPlayerFully(false);

		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["InquisitionAstonished"], 1.0f, 0.0f);
		Singleton.Instance.CharacterController.AnimatorManager.SetSpecificTrigger(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.inquisition_astonished);
		Singleton.Instance.CharacterManager.IsMovementBlocked = true;
		Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78.0f);
		if (Singleton.Instance.InquisitionManager != null)
		{
			Singleton.Instance.InquisitionManager.gameObject.SetActive(false);
		}
		AkSoundEngine.PostEvent("EEnterFinalStage", this.gameObject);
	}

}
