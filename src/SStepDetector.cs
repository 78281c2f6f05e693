/*
 * Turns foot bone heights into footstep events. Each frame, in a set of walking-like states and
 * only with movement input, each foot's height is compared with the character's root height plus a
 * per-foot offset. A foot passing from at-or-above to below that level counts as one step. A step
 * posts a footstep sound unless OnPlanning is set, and spawns a water particle at the foot when
 * OnWater is set. If a foot transform is missing under Bip001, Update does nothing.
 */
using UnityEngine;

public class SStepDetector : MonoBehaviour {

	public bool OnWater;
	public bool OnPlanning;

    [SerializeField]
    private bool debug;

	float right_offset = 0.015f;
	float left_offset = 0.014f;

	float right_height_dif;
	float leftt_height_dif;

	public Transform left_step_trans;
	public Transform right_step_trans;

	Transform bip001;

	SCharacterController CharacterController;
	SCharacterManager CharacterManager;
	SCameraController CameraController;

	bool init_correctly = true;
	/// <summary>
	/// Per-foot latches: set when a step fires and cleared when the foot rises back to the
	/// threshold. Because they start true, the first step needs the foot to rise first.
	/// </summary>
	bool once1 = true;
	bool once2 = true;

	private UnityEngine.Events.UnityEvent right_step_taken = new UnityEngine.Events.UnityEvent();
	private UnityEngine.Events.UnityEvent left_step_taken = new UnityEngine.Events.UnityEvent();

	/// <summary>
	/// Offsets per state, column 0 left and column 1 right: row 0 for NORMAL, row 1 for
	/// PULL_OBJECTS.
	/// </summary>
	float[,] heights = { {0.014f, 0.015f},
						 {0.05f, 0.05f} };

	void Awake () {
		Singleton.Instance.StepDetector = this;
	}

	// Use this for initialization
	void Start () {
		CharacterController = Singleton.Instance.CharacterController;
		CharacterManager = Singleton.Instance.CharacterManager;
		CameraController = Singleton.Instance.CameraController;
		GetFootTransforms();
		right_step_taken.AddListener(PlayStep);
		left_step_taken.AddListener(PlayStep);
	}

	void GetFootTransforms () {
		// Each lookup runs twice, once to test and once to assign. Any failure logs an error and
		// sets init_correctly to false.
		if ( CharacterController.transform.FindChild("Bip001") != null ) {
			bip001 = CharacterController.transform.FindChild("Bip001");
			if ( TGScriptUtils.GetFirstTransformInChildsByTag (bip001,"RightStepTrans",true) != null ) {
				right_step_trans = TGScriptUtils.GetFirstTransformInChildsByTag (bip001,"RightStepTrans",true);
			}
			else {
				Debug.LogError("RightStepTrans couldnt be found as a child of Bip001");
				init_correctly = false;
				
			}
			if ( TGScriptUtils.GetFirstTransformInChildsByTag (bip001,"LeftStepTrans",true) != null ) {
				left_step_trans = TGScriptUtils.GetFirstTransformInChildsByTag (bip001,"LeftStepTrans",true);
			}
			else {
				Debug.LogError("LeftStepTrans couldnt be found as a child of Bip001");
				init_correctly = false;
			}
		}
		else {
			Debug.LogError("Bip001 couldnt be found as a child of character_base");
			init_correctly = false;
		}

		return;
		
	}

	// Update is called once per frame
	void Update () {

		if ( !init_correctly ) { return; }

		bool is_possible = CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SCRIPT
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PARACHUTE
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.WATER_CAN
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.GUITAR
						|| CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.CARRYING;

        if (!is_possible)
        {
            return;
        }

        Vector3 checkMoveVector = CameraController.GetCameraRelativeDirection(CharacterManager);

		// Below an input magnitude of 0.01 the character counts as standing still, so no steps are
		// detected and the latches stay as they are.
		if ( checkMoveVector.magnitude <= 0.01 ) {
			return;
		}

		// Other allowed states keep whatever offsets were set last.
		switch (CharacterManager.ActualState.MyState) {
			case SCharacterBaseState.CHARACTER_STATE.NORMAL:
				left_offset = heights[0,0]; 
				right_offset = heights[0,1];
				break;
			case SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS:
				left_offset = heights[1,0]; 
				right_offset = heights[1,1];
				break;
		}
		
		IsRightFootInsideOffset(right_step_trans.transform.position.y);
		IsLeftFootInsideOffset(left_step_trans.transform.position.y);

	}

	
	void IsRightFootInsideOffset ( float _foot_y ) {

        if (debug)
        {
            DebugGraph.MultiLog("Right", Color.red, _foot_y);
            DebugGraph.MultiLog("Right", Color.blue, CharacterController.transform.position.y + right_offset);
        }	

		// With root y 0 and offset 0.015, the foot at 0.02 clears once1, then dropping to 0.01
		// fires a step and sets once1, so one contact gives one event.
		if ( _foot_y < CharacterController.transform.position.y + right_offset && !once1 ) {
			once1 = true;
			if (right_step_taken != null) {
                right_step_taken.Invoke();
				if ( OnWater ) {
					Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.WATER_STEP,right_step_trans.position);
				}
			}
		}


		if ( _foot_y >= CharacterController.transform.position.y + right_offset && once1 ) {
			once1 = false;
		}
	}
	
	void IsLeftFootInsideOffset ( float _foot_y ) {

        if (debug)
        {
            DebugGraph.MultiLog("Left", Color.green, _foot_y);
            DebugGraph.MultiLog("Left", Color.cyan, CharacterController.transform.position.y + left_offset);
        }	

		if ( _foot_y < CharacterController.transform.position.y + left_offset && !once2 ) {
			once2 = true;				
			if (left_step_taken != null) {
                left_step_taken.Invoke();
				if ( OnWater ) {
					Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.WATER_STEP,left_step_trans.position);
				}
			}
		}

		if ( _foot_y >= CharacterController.transform.position.y + left_offset && once2 ) {
			once2 = false;
		}

	}

	void PlayStep () {
		if ( !OnPlanning ) {
			AkSoundEngine.PostEvent("EFootStepNeutral", CharacterController.gameObject);
		}
	}

}
