/*
 * Controls one mirror puzzle area. The start trigger calls StartLogicPuzzle, which hands this
 * puzzle to the mirror manager, reveals the boxes, docks the boat, registers the box to mirror,
 * and activates the dock cameras and boat lover object that Start hid. Characters entering and
 * leaving the end trigger are tracked, and once two are inside the puzzle is marked complete. The
 * screen then fades to black, and LoadFinalIsland swaps this scene for the configured one and ends
 * mirror mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SMirrorPuzzle : MonoBehaviour
{
	#region propierties
	[SerializeField]
	private Transform pos_character_start = null;
	public Transform PosCharacterStart
	{
		get { return pos_character_start; }
	}
	[SerializeField]
	private Transform pos_character_mirror_start = null;
	public Transform PosCharacterMirrorStart
	{
		get { return pos_character_mirror_start; }
	}
	[SerializeField]
	private Transform mirror_cam_reference = null;
	public Transform MirrorCamPreference
	{
		get { return mirror_cam_reference; }
	}
	[SerializeField]
	private SSceneField scene_field = null;
	[SerializeField]
	GameObject barrier_go = null;

	private GameObject boat_lover_logic = null;
	[SerializeField]
	Transform box_to_mirror = null;

	private List<SCharacterManager> list_characters_in_end_trigger = new List<SCharacterManager>();
	#endregion

	[SerializeField]
	SBasicObjectData data_mirror = new SBasicObjectData();
	private List<SCameraFinalDockLogic> camera_final_dock_logic_list = new List<SCameraFinalDockLogic>();

	/// <summary>
	/// Includes inactive children so the dock cameras and boat lover are found even though Start
	/// deactivates them.
	/// </summary>
	private void Awake()
	{
		camera_final_dock_logic_list.AddRange(GetComponentsInChildren<SCameraFinalDockLogic>(true));
		boat_lover_logic = GetComponentInChildren<SBoatLover>(true).gameObject;
	}

	private void Start()
	{
		// Setting of the dock cameras
		for (int i = 0; i < camera_final_dock_logic_list.Count; i++)
		{
			camera_final_dock_logic_list[i].gameObject.SetActive(false);
		}
		if (boat_lover_logic != null)
		{
			boat_lover_logic.SetActive(false);
		}
	}

	#region MirrorLogic
	/// <summary>
	/// Runs only while the blocked data reports true, and clears is_blocked on it.
	/// SetPuzzleAsInitialState comes first so the manager holds this puzzle and its axis before the
	/// box is handed over.
	/// </summary>
	public void StartLogicPuzzle()
	{
		if (data_mirror.is_blocked_data)
		{
			Singleton.Instance.MirrorManager.SetPuzzleAsInitialState(this);
			data_mirror.is_blocked_data.is_blocked = false;
			ForceBoxesToAppear();
			PlaceBoatInDock();
			if (box_to_mirror != null)
			{
				Singleton.Instance.MirrorManager.BoxToBeMirrored = box_to_mirror;
			}
			for (int i = 0; i < camera_final_dock_logic_list.Count; i++)
			{
				camera_final_dock_logic_list[i].gameObject.SetActive(true);
			}
			if (boat_lover_logic != null)
			{
				boat_lover_logic.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Turns the dock cameras off again and switches the boat lover to its lover mesh.
	/// </summary>
	public void StopCameraDockLogic()
	{
		for (int i = 0; i < camera_final_dock_logic_list.Count; i++)
		{
			camera_final_dock_logic_list[i].gameObject.SetActive(false);
		}
		if (boat_lover_logic != null)
		{
			boat_lover_logic.GetComponentInChildren<SBoatLover>().SetLoverMesh();
		}
	}

	public void PlaceBoatInDock()
	{
		GetComponentInChildren<IODockObject>().ForcePlaceBoatAtDockingPoint();
	}

	/// <summary>
	/// Covers every box under this puzzle, inactive ones included. Each box needs a Collider, since
	/// its enabled flag is set without a null check.
	/// </summary>
	private void ForceBoxesToAppear()
	{
		SBaseBox[] boxes = GetComponentsInChildren<SBaseBox>(true);
		for (int i = 0; i < boxes.Length; i++)
		{
			Destroy(boxes[i].GetComponent<Animator>());
			boxes[i].transform.localScale = Vector3.one;
			boxes[i].GetComponent<Collider>().enabled = true;
		}
	}
	#endregion

	#region EndLogic
	/// <summary>
	/// Duplicates are ignored, so the count is of distinct characters, and completion fires when a
	/// second one arrives, for example the player and the mirror character. Since leaving removes a
	/// character, both must be inside at once.
	/// </summary>
	public void AddCharacterInEndTrigger(SCharacterManager _character)
	{
		if (!list_characters_in_end_trigger.Contains(_character))
		{
			list_characters_in_end_trigger.Add(_character);
		}
		if (list_characters_in_end_trigger.Count == 2)
		{
			PuzzleCompleted();
		}
	}

	public void RemoveCharacterInEndTrigger(SCharacterManager _character)
	{
		if (list_characters_in_end_trigger.Contains(_character))
		{
			list_characters_in_end_trigger.Remove(_character);
		}
	}

	/// <summary>
	/// Only proceeds while is_completed_data reports false. It sets is_completed before the fade to
	/// black, which then runs LoadFinalIsland.
	/// </summary>
	public void PuzzleCompleted()
	{
		if (!data_mirror.is_completed_data)
		{
			data_mirror.is_completed_data.is_completed = true;
			Debug.Log("Puzzle mirror completed");
			Singleton.Instance.UIFadeManager.FadeOut(2.0f, 3.0f, LoadFinalIsland, BASIC_COLORS.BLACK);
		}
	}

	/// <summary>
	/// Rebind resets the barrier's animator, and the Fade trigger is reset before being set, so one
	/// fresh trigger drives the fade.
	/// </summary>
	public void FadeOutBarrier()
	{
		if (barrier_go.GetComponent<Animator>() != null)
		{
			barrier_go.GetComponent<Animator>().Rebind();
			barrier_go.GetComponent<Animator>().ResetTrigger("Fade");
			barrier_go.GetComponent<Animator>().SetTrigger("Fade");
		}
	}

	/// <summary>
	/// Eases the material's _Opacity toward 0 each frame with SmoothDamp and a smooth time of 1.
	/// Reading .material gives this renderer its own material instance.
	/// </summary>
	private IEnumerator FadeOutBarrierRutine()
	{
		Material mat_barrier = barrier_go.GetComponent<Renderer>().material;
		float actual_vel = 0.0f;
		while (true)
		{
			mat_barrier.SetFloat("_Opacity", Mathf.SmoothDamp(mat_barrier.GetFloat("_Opacity"), 0.0f,ref actual_vel, 1.0f));
			yield return null;
		}
	}

	/// <summary>
	/// Unloads the scene this puzzle is in, loads the scene named by scene_field, then ends mirror
	/// mode through the manager.
	/// </summary>
	public void LoadFinalIsland()
	{
		Singleton.Instance.SceneLoader.UnloadScene(this.gameObject.scene.name, null, ThreadPriority.High);
		Singleton.Instance.SceneLoader.LoadScene(scene_field.name, null, ThreadPriority.High);
		Singleton.Instance.MirrorManager.FinishMirror();
	}

	#endregion
}
