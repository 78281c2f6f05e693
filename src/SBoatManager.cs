/*
 * Controls the player's boat: Awake registers it on the Singleton and builds one object per boat
 * state, and the button handlers forward input to whichever state object ChangeState last
 * installed. Each frame the wake particles follow the speed reported by SBoatNavigation. While
 * sailing, the camera's field of view widens with speed; while docking, the docking state is
 * ticked; during the first sail, the distance to EndPoint first slows the boat and then ends the
 * trip. It also chooses the on-board character model and material, and saves or loads the boat's
 * local position in its own binary file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.Events;

public class SBoatManager : MonoBehaviour, SISaveElement
{
	public GameObject PlayerAtBoat, MaleGo, FemaleGo, NonBinary;
		
	#region PRIVATE_VARS
	/// <summary>
	/// Update switches on this enum, which is separate from current_state: ChangeState leaves it
	/// alone, so the two are set independently through Boat_State and ChangeState.
	/// </summary>
	private SBoatState.BOATSTATE boat_state;

	private SBoatState current_state;
	private SDocking docking_state;
	private SDocked docked_state;
	private SSailing sailing_state;
	private STrailerBoatState trailer_state;
	private SAutoSail auto_sail_state;
	
	private SFirstSail first_sailt_state;

	[SerializeField]
	public TextMesh boat_name_textMesh;
	/// <summary>
	/// When the name is empty, this object is shown in place of the name text. Every use checks it
	/// for null, so it may be left unassigned.
	/// </summary>
	[SerializeField]
	GameObject	boat_solo_name;

	SphereCollider radius_collider;

	SBoatNavigation boat_navigation;

	public GameObject boat_particles;
	ParticleSystem b_particles;
	ParticleSystem.EmissionModule boat_particles_emission;

	IEnumerator particle_routine;

	GameObject pimpollo_boat;

	/// <summary>
	/// StartFirstSailLogic sets this, and it is cleared once the boat is within 8.3 units of
	/// EndPoint. While it is set, Update calls CheckDistanceToEndPoint every frame.
	/// </summary>
	bool is_doing_first_sail;

	[SerializeField]
	private float speed_needed_to_activate_particles = 3f;

	[SerializeField]
	private float max_fov = 60f;

	private float orig_fov = 40f;
	private float current_fov = 40f;

	[SerializeField]
	Transform EndPoint;

	public UnityEvent OnFinishAutosail = new UnityEvent();

	[SerializeField]
	private float total_time_boat_end = 200f;

	[SerializeField]
	private float time_until_boat_turns = 4f;

	[SerializeField][Range(0,1)]
	private float turn_amount = 0.4f;
	[SerializeField]
	private float time_turning = 1f;
	[SerializeField]
	private float time_until_barrier_fade = 7f;

	[SerializeField]
	private float max_speed_first_sail = 20f;
	[SerializeField]
	private float max_speed_end_sail = 20f;
	
	STransformData boat_data = new STransformData();
	
	string path_save;
	
	float dist_to;

	/// <summary>
	/// Set at the 104-unit mark and not cleared anywhere in this class, so after the first time it
	/// also gates the 8.3-unit check.
	/// </summary>
	bool slowing_down;

	[SerializeField]
	Material lover_mat;
	[SerializeField]
	MeshRenderer boat_mesh_renderer;
	
	/// <summary>
	/// Filled once in Awake with the trails on active children only; ResetBoatTrail restarts just
	/// these.
	/// </summary>
	List<STrail> boat_trail_list = new List<STrail>();

	#region SPROPERTIES

	#endregion


	#endregion
	#region PROPERTIES
	public SBoatState.BOATSTATE Boat_State { get {return boat_state;} set {boat_state = value;} }
	public SSailing SailingState {get{return sailing_state;}}
	public SDocked DockedState{get{return docked_state;}}
	public STrailerBoatState Trailer_Boat_State{get{return trailer_state;}}
	public SAutoSail AutoSailState{get{return auto_sail_state;}}
	public SFirstSail FirstSailState{get{return first_sailt_state;}}
	public SphereCollider RadiusCollider{get{return radius_collider;}}
	public float MaxFov{ get {return max_fov;}set {max_fov = value;} }
	public float OrigFov { get {return orig_fov;} set{orig_fov = value; } }

	public float TotalTimeBoatEnd{ get {return total_time_boat_end;} }
	public float TimeUntilBoatTurns{ get {return time_until_boat_turns;} }
	public float TurnAmount{ get {return turn_amount;} }
	public float TimeTurning{ get {return time_turning;} }
	public float TimeUntilBarrierFade{ get {return time_until_barrier_fade;} }

	public float MaxSpeedFirstSail{ get {return max_speed_first_sail;} }
	public float MaxSpeedEndSail{ get {return max_speed_end_sail;} }
	#endregion
	#region SISAVEELEMENT

	/// <summary>
	/// The boat stores its data in its own file through SaveElement and LoadElement, and hands back
	/// null here.
	/// </summary>
	public SBaseSaveData DataToSave {get {return null;}}

		public bool CanBeModified {get{return true;} set { }}	

	#endregion SISAVEELEMENT
	
	void Awake()
	{
		Singleton.Instance.BoatManager = this;

		boat_navigation = GetComponent<SBoatNavigation>();

		boat_state = SBoatState.BOATSTATE.DOCKED;
		
		docked_state = new SDocked();
		sailing_state = new SSailing();
		docking_state = new SDocking();
		trailer_state = new STrailerBoatState();
		auto_sail_state = new SAutoSail();
		
		first_sailt_state = new SFirstSail();

		radius_collider = GetComponentInChildren<SphereCollider>();

		boat_trail_list.AddRange(GetComponentsInChildren<STrail>());
	}

	void Start()
	{

		//Set Boat Name text mesh and or push name to go to solo, and set it solo if necesary.
		if(Singleton.Instance.BoatName != null)
		{
			// Only null and empty count as no name, so a name made only of spaces still hides the
			// solo object.
			string boat_name = Singleton.Instance.BoatName.GetBoatname();
			if(boat_name == string.Empty || string.IsNullOrEmpty(boat_name))
			{
				if(boat_solo_name != null)
				{
					boat_solo_name.SetActive(true);
				}
			}
			else
			{
				if(boat_solo_name != null)
					boat_solo_name.SetActive(false);
			}
			
			boat_name_textMesh.text = Singleton.Instance.BoatName.GetBoatname();
		}
		else
		{
			//if name is empty in the textmesh, set name in the go solo.
			string boat_name = boat_name_textMesh.text;
			if(boat_name == string.Empty || string.IsNullOrEmpty(boat_name))
			{
				if(boat_solo_name != null)
				{
					boat_solo_name.SetActive(true);
				}
			}
			else
			{
				if(boat_solo_name != null)
					boat_solo_name.SetActive(false);
			}
		}

		// Skipped when no particle object is assigned; ManageBoatParticles then leaves the wake alone.
		if(boat_particles != null)
		{
			b_particles = boat_particles.GetComponent<ParticleSystem>();
			boat_particles_emission = b_particles.emission;
		}


		
		// The button handlers dereference current_state, so they work only from here on, unless
		// ChangeState ran first.
		current_state = docked_state;


		if(GetComponent<SBoatAnimatorManager>() != null)
		{
			GetComponent<SBoatAnimatorManager>().PlayBoatIdle(true);
		}

		// Without a particle object only the stop is skipped; path_save and pimpollo_boat are
		// still set below.
		if(boat_particles != null)
			b_particles.Stop();

		
		// Plain concatenation, so SavedataPath must already end with a separator for the file to
		// land inside that folder.
		path_save = Singleton.Instance.SaveManager.SavedataPath + "BoatData.savegame";


		pimpollo_boat = TGScriptUtils.GetFirstTransformInChildsByTag(transform,"PimpolloBoat",true).gameObject;
	}

	public void SetBoatNameAfterLoad()
	{
		//Set Boat Name text mesh and or push name to go to solo, and set it solo if necesary.
			string boat_name = boat_name_textMesh.text;
			if(boat_name == string.Empty || string.IsNullOrEmpty(boat_name))
			{
				if(boat_solo_name != null)
				{
					boat_solo_name.SetActive(true);
				}
			}
			else
			{
				if(boat_solo_name != null)
					boat_solo_name.SetActive(false);
			}
	}


	
	/// <summary>
	/// Particles are handled in every state. States without a case here, FIRSTSAIL among them, get
	/// no per-frame work from this switch.
	/// </summary>
	void Update()
	{
		ManageBoatParticles();
		
		switch(boat_state)
		{
			case SBoatState.BOATSTATE.SAILING:
					// LinearFormula gets the points (15, orig_fov) and (ForwardMaxSpeed, max_fov)
					// plus the current speed. The clamp then keeps the target between orig_fov and
					// max_fov (40 and 60 with the defaults) whatever speed comes in.
					current_fov = TGScriptUtils.LinearFormula(15,orig_fov,boat_navigation.ForwardMaxSpeed,max_fov,boat_navigation.CurrentBoatSpeed);
					current_fov = Mathf.Clamp(current_fov,orig_fov,max_fov);
					ManageFOV(current_fov);
				break;
			case SBoatState.BOATSTATE.DOCKING:
					docking_state.DockingUpdate();	
				break;
			case SBoatState.BOATSTATE.DOCKED:
					
				break;
		}

		if(is_doing_first_sail)
		{
			CheckDistanceToEndPoint();
		}
	}

	/// <summary>
	/// Each call moves the current camera a fraction Time.deltaTime of the way to _f. At 60 frames
	/// per second, about a sixtieth of the remaining gap closes per frame, so the change eases in
	/// rather than snapping.
	/// </summary>
	public void ManageFOV(float _f)
	{
		Singleton.Instance.CameraManager.GetCurrentCamera().fieldOfView = Mathf.Lerp(Singleton.Instance.CameraManager.GetCurrentCamera().fieldOfView,_f,Time.deltaTime);
	}


	/// <summary>
	/// At or above speed_needed_to_activate_particles (3 by default) the wake plays; below it, the
	/// wake stops. In the trailer state neither happens, and the wake keeps whatever state it had.
	/// </summary>
	void ManageBoatParticles()
	{
		if(boat_particles == null)
			return;

		if(current_state as STrailerBoatState != null)
			return;
	

		if(boat_navigation.CurrentBoatSpeed >= speed_needed_to_activate_particles)
		{
			PlayBoatParticles();
		}
		else
		{
			StopBoatParticles();
		}
	}

	public void PlayBoatParticles()
	{
		if(b_particles == null)
			return;
		if(!b_particles.isPlaying)
		{
			// Runs only on the change from stopped to playing. Restarting the simulation at time
			// zero clears old particles before emission is switched on and playback begins.
			b_particles.Simulate(0,true,true);
			boat_particles_emission.enabled = true;
			b_particles.Play();
		}
	}

	public void StopBoatParticles()
	{
		if(b_particles == null)
			return;
		if(b_particles.isPlaying)
		{
			boat_particles_emission.enabled = false;
		}
		
		// Emission is switched off only while playing, but Stop runs on every call. Through
		// ManageBoatParticles, that means every frame the boat is below the speed threshold.
		b_particles.Stop();
	}
	
	/// <summary>
	/// The model that matches the chosen appearance becomes the only active one even when _value is
	/// false. Any appearance other than MALE or FEMALE shows the non-binary model, and _value only
	/// toggles PlayerAtBoat.
	/// </summary>
	public void ActivatePlayer(bool _value)
	{
		if(Singleton.Instance.CharacterSelection.PlayerAppearence == SCharacterSelection.GENDER.MALE)
		{
			NonBinary.SetActive(false);
			FemaleGo.SetActive(false);
			MaleGo.SetActive(true);
		}
		else if(Singleton.Instance.CharacterSelection.PlayerAppearence == SCharacterSelection.GENDER.FEMALE)
		{
			NonBinary.SetActive(false);
			MaleGo.SetActive(false);
			FemaleGo.SetActive(true);
		}
		else
		{
			MaleGo.SetActive(false);
			FemaleGo.SetActive(false);
			NonBinary.SetActive(true);
		}
		PlayerAtBoat.SetActive(_value);
	}
	
	public void GetFocus()
	{
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);
	}
	
	/// <summary>
	/// Zeroes both the rigidbody's velocity and the speed SBoatNavigation integrates before input
	/// is handed back, so the next BoatSpeed call starts from 0.
	/// </summary>
	public void ReleaseFocus()
	{
		boat_navigation.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Rigidbody val = boat_navigation.GetComponent<Rigidbody>();
		val.velocity = Vector3.zero;
		boat_navigation.CurrentBoatSpeed = 0;

		Singleton.Instance.InputManager.DequeReceiver();
	}
	
	public void ReleaseFocusGodMode()
	{
		if(Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT)
		{
			Boat_State = SBoatState.BOATSTATE.DOCKED;
			boat_navigation.BoatControl(false);
			Singleton.Instance.BoatManager.ReleaseFocus();
		}
	}
	
	/// <summary>
	/// Runs OnChangeState on the new object immediately. Passing null throws on that call, and
	/// boat_state is not updated here.
	/// </summary>
	public void ChangeState(SBoatState _state)
	{
		current_state = _state;
		current_state.OnChangeState();
	}
	
	public SBoatNavigation GetBoatNavigation()
	{
		return boat_navigation;
	}
	
	public GameObject GetBoatGO()
	{
		return gameObject;
	}
	
	public SBoatState GetBoatState()
	{
		return current_state;
	}
	
	public void OnInputButtonBDown()
	{
		current_state.OnBoatBButton();
	}

	public void OnInputSelectDown()
	{
		Debug.Log("Pressed Select on boat" );
		current_state.OnInputSelectDown();
	}

	public void OnInputStartDown()
	{
	}
	
	/// <summary>
	/// The cap drops by 5 only while it is above 5: 10 becomes 5 and stays there, while 7 becomes 2
	/// and then stops changing.
	/// </summary>
	public void DecreaseMaxBoatSpeed()
	{
		if(boat_navigation.ForwardMaxSpeed > 5f)
			boat_navigation.ForwardMaxSpeed -= 5f;
	}
	
	/// <summary>
	/// The cap rises by 5 only while it is below 40: 35 becomes 40, but 38 becomes 43 before the
	/// check stops it.
	/// </summary>
	public void IncreaseMaxBoatSpeed()
	{
		if(boat_navigation.ForwardMaxSpeed < 40f)
		boat_navigation.ForwardMaxSpeed += 5f;
	}

	public void DefaultMaxBoatSpeed()
	{
		boat_navigation.ForwardMaxSpeed = boat_navigation.InitialForwardSpeed;

	}

	public void ResetBoatTrail()
	{

		for(int i = 0; i < boat_trail_list.Count; i++)
		{
			boat_trail_list[i].RestartTrail();
		}
	}

	public void SetActivePimpollo(bool _value)
	{
		pimpollo_boat.SetActive(_value);
	}

	/// <summary>
	/// Also runnable from the component's context menu. The boat is put back in the dock first and
	/// the camera controller's Animator is rebound; only then is the dock's camera animation
	/// replayed and the autosail state reset.
	/// </summary>
	[ContextMenu("RestartBoatEndCinematic")]
	public void ResetBoatEndCinematic()
	{
		Singleton.Instance.MirrorManager.ActualMirrorPuzzle.PlaceBoatInDock();
    	Singleton.Instance.CameraController.GetComponent<Animator>().Rebind();
    	Singleton.Instance.MirrorManager.ActualMirrorPuzzle.GetComponentInChildren<IODockObjectFinalDecision>().DoAnimCameraBoat();
    	AutoSailState.ResetState();
	}

	public void StartFirstSailLogic()
	{
		if(EndPoint == null)
		{
			Debug.LogError("Couldnt Not Start First Sail Logic because end point transform has not been assigned in BoatManager.");
			return;
		}

		boat_navigation.ForwardMaxSpeed = max_speed_first_sail;
		is_doing_first_sail = true;
		Singleton.Instance.UIBoatIntro.StartTextAnimation();
	}
	

	/// <summary>
	/// Two distance bands toward EndPoint. Inside 104 units (once), the speed cap and left trigger
	/// drop to 0, so BoatSpeed starts shedding speed by friction. Inside 8.3 units, the world
	/// interaction runs, the first sail ends and the cap returns to max_speed_first_sail. For
	/// example, at 100 units the boat slows; at 8 it arrives.
	/// </summary>
	public void CheckDistanceToEndPoint()
	{
		dist_to = Vector3.Distance(transform.position,EndPoint.position);
		
		if(dist_to < 104.0f  && !slowing_down)
		{
			slowing_down = true;
			boat_navigation.ForwardMaxSpeed = 0;
			boat_navigation.CustomInputLeftTrigger = 0;
		}

		if(dist_to < 8.3f && slowing_down)
		{
			Debug.Log("EUndock_Intro"); //No se por que passara.
			Singleton.Instance.WorldInteraction.Interact();

			is_doing_first_sail = false;
			
			boat_navigation.ForwardMaxSpeed = max_speed_first_sail;
		}

	}

	/// <summary>
	/// The "You" label is written only when the solo name object exists and is not active in the
	/// hierarchy; an inactive parent counts as inactive.
	/// </summary>
	public void ChangeBoatMatToLover()
	{
		if(boat_mesh_renderer != null)
		{
			boat_mesh_renderer.material = lover_mat;
		}

		if(boat_solo_name == null)
		{
			return;
		}

		if(!boat_solo_name.activeInHierarchy)
		{
			boat_name_textMesh.text = "You";
		}
	}

	/// <summary>
	/// Needs path_save from Start. The old file is deleted first; File.Delete does not throw when
	/// the file is missing, so the very first save works too.
	/// </summary>
	public void SaveElement()
	{
		boat_data.SetAsTransform(transform);
		
		BinaryFormatter bf = new BinaryFormatter();
        File.Delete(path_save);
        FileStream fs = File.Create(path_save);
        bf.Serialize(fs,boat_data);
        fs.Close();
	}
	
	/// <summary>
	/// Does nothing when the file is missing. The binder limits which types Deserialize may create,
	/// and a root object that is not STransformData throws at the cast, before boat_data is
	/// replaced.
	/// </summary>
	public void LoadElement()
	{
		if (File.Exists(path_save))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream fs = File.Open(path_save, FileMode.Open);
            STransformData loaded_data = (STransformData)bf.Deserialize(fs);
            fs.Close();

            boat_data = loaded_data;

            SetAsLoadedData();
         }
	}
	
	/// <summary>
	/// Only the stored local position is applied; nothing else in boat_data reaches the transform
	/// here.
	/// </summary>
	public void SetAsLoadedData()
	{
		transform.localPosition = boat_data.local_pos_element;
	}

	public void CheckCharacterMatForBoat()
	{
		if(Singleton.Instance.CharacterSelection.PlayerAppearence == Singleton.Instance.CharacterSelection.LoverGender)
		{
			Material my_mat = null;
			switch (Singleton.Instance.CharacterSelection.LoverGender) {
			case SCharacterSelection.GENDER.MALE:
				my_mat = Resources.Load<Material>("CharacterMaterials/character_male_noshade_variant_01"); 
				break;
			case SCharacterSelection.GENDER.FEMALE:
				my_mat = Resources.Load<Material>("CharacterMaterials/character_female_noshade_variant_01"); 
				break;
			case SCharacterSelection.GENDER.NONBINARY:
				my_mat = Resources.Load<Material>("CharacterMaterials/character_nonbinary_noshade_variant_01"); 
				break;
			}
			
			
			if(my_mat != null)
			{
				//Change Material //

				SkinnedMeshRenderer[] my_char_renderers = null;
				switch (Singleton.Instance.CharacterSelection.LoverGender) {
				case SCharacterSelection.GENDER.MALE:
					my_char_renderers = MaleGo.GetComponentsInChildren<SkinnedMeshRenderer>(); 
					break;
				case SCharacterSelection.GENDER.FEMALE:
					my_char_renderers = FemaleGo.GetComponentsInChildren<SkinnedMeshRenderer>(); 
					break;
				case SCharacterSelection.GENDER.NONBINARY:
					my_char_renderers = NonBinary.GetComponentsInChildren<SkinnedMeshRenderer>(); 
					break;
				}

				for (int i = 0; i < my_char_renderers.Length; i++) 
				{
					// Renderer.materials returns a copy of the array, so the edited array has to
					// be assigned back for the new first material to show.
					Material[] tempMaterialArr = my_char_renderers[i].materials;
					tempMaterialArr[0] = my_mat;
					my_char_renderers[i].materials = tempMaterialArr;
				}

			}
		}
	}

	/// <summary>
	/// Restricts BinaryFormatter to primitives, strings and types from the assembly that defines
	/// STransformData; arrays are judged by their element type, recursively.
	/// </summary>
	sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			// With false, GetType returns null instead of throwing for an unknown name; that null
			// then reaches the exception below and aborts Deserialize.
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName, false);
			if(type != null && IsAllowed(type))
				return type;

			throw new SerializationException("Type not allowed in boat save data: " + typeName);
		}

		static bool IsAllowed(System.Type type)
		{
			if(type.IsArray)
				return IsAllowed(type.GetElementType());

			return type.Assembly == typeof(STransformData).Assembly || type.IsPrimitive || type == typeof(string);
		}
	}

}
