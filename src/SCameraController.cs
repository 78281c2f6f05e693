using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SCameraController : MonoBehaviour {

	[SerializeField]
	private float backseeking_speed=0.8f;
	[SerializeField]
	private float backseeking_wait_time=2f;

	[SerializeField]
	private bool debug=true;

	[SerializeField]
	private float rot_lerp_speed=50f;

    private float left_stick_deadzone = 0.15f;
	private float right_stick_deadzone = 0.15f;

	bool block_orbit;
	bool block_vertical_orbit;
    bool block_horizontal_orbit;
    bool block_char_movement;
	
	bool orbiting;
	bool moving;
	
	float horizontal_leftstick;
	float vertical_leftstick;
	float horizontal_rightstick;
	float vertical_rightstick;
	Vector3 cam_forward;
	Vector3 cam_right;
	Vector3 cam_forward_in;
	Vector3 cam_right_in;
	Vector3 cam_rel_dir;
	bool override_cam_rel_dir;

	Vector3 cam_rel_dir_mirror;

	public SCameraTarget ActualTarget;
	public SCameraTarget CharacterTarget;

	Vector3 look_target;
	Vector3 initial_look_target;

	InputManager input_manager;
	SCharacterController character_controller;
	Vector3 final_position;
	SCameraShake cam_shake;
	
	List<VectorOffsetModule> vector_pos_offset_list = new List<VectorOffsetModule>();
	List<VectorOffsetModule> vector_pos_offset_collision_list = new List<VectorOffsetModule>();
	public List<VectorLookDirOffsetModule> vector_lookdir_list = new List<VectorLookDirOffsetModule>();
	List<QuaternionOffsetModule> quaternion_offset_list = new List<QuaternionOffsetModule>();

	QuaternionOffsetModule qom_test;

	Transform mirror_transform;

    IEnumerator rutine_behind;
	
	bool doing_cam_movement_behaviour = false;

	bool inverted=false;

	float time_passed_backseeking=0f;
	float backseeking_strength=0;
	public bool KeyboardWalking=false;

    //Different camera states
	/******************************************************************
	To make the camera more modulat a state machine was implemented
	These states will get a reference to the camera controller, so that
	they can then decide what whe change in the controller itself or the 
	target. This way the camera controller remains mainly as a manager of
	the camera, so processes like position and rotation.

	To add any type of different behaviour the first thing to do is to create
	a new .cs class. It should extend SCameraState and to that one the state
	type needs to be add in the base class. Then create its temporal coass of it
	in the dictionary and rund the associated functions like OnEnterState when
	entering the state.

	Things to taking account:
	-The rotation and position is calculated at the moment updating the input
	values wich is in the update function. State can either block of change
	this values. Since rotation and position updates use this "contaminated"
	variables there could be posible problems. For example if a state needs
	to reset the camera completely to a given position a temptation would be to
	just change my position and rotation. This should be done like this in LateUpdate,
	after the orbital calculations are done and update the final values. Otherwise
	they will change and the position and rotation wont be the desired. Should need other
	type of priority in this is to be done.

	-Mixing different states can be difficult since a lot of it will depend on 
	how the CameraController works itself.
	******************************************************************/

	private bool lerp_dif_reached;

	private bool has_to_return_to_aim;

	[SerializeField]
	private bool static_cam_aiming;

	[SerializeField]
	private bool remove_cam_aim_rotation;

	GameObject temp_transform;

	RuntimeAnimatorController cam_effects_anim_controller;

	Dictionary<CAMERA_STATE, SCameraState> dic_cam_states = new Dictionary<CAMERA_STATE, SCameraState>();

    [SerializeField]
	private float camera_movement_min_dist_limit_while_aiming=5f;
    [SerializeField]
	private float camera_movement_max_dist_limit_while_aiming=15f;
    [SerializeField]
	private float camera_min_angle_while_aiming=9f;
    [SerializeField]
	private float camera_max_angle_while_aiming=50f;

    [SerializeField]
    private bool back_seeking_enabled = true;

    public SCameraState ActualState { get; set; }

	public SCameraShake CamShake
	{
		get { return cam_shake; }
	}

	public Transform MirrorTransform
	{
		get { return mirror_transform; }
		set { mirror_transform = value; }
	}

	public bool DoingCamMovementBehaviour
	{
		get { return doing_cam_movement_behaviour; }
		set { doing_cam_movement_behaviour = value; }
	}

    void Awake()
    {
    }

	// Use this for initialization
	void Start () {
		input_manager=Singleton.Instance.InputManager;
		character_controller=Singleton.Instance.CharacterController;
		cam_shake=GetComponentInChildren<SCameraShake>();

		dic_cam_states.Add(CAMERA_STATE.NORMAL,new SCameraStateNormal());
		dic_cam_states.Add(CAMERA_STATE.BLOCKED,new SCameraStateBlocked());
		dic_cam_states.Add(CAMERA_STATE.SCRIPT,new SCameraStateScript());
		dic_cam_states.Add(CAMERA_STATE.BOAT,new SCameraStateBoat());
		dic_cam_states.Add(CAMERA_STATE.ALIGN,new SCameraStateAlign());
		dic_cam_states.Add(CAMERA_STATE.AIM,new SCameraStateAim());
		dic_cam_states.Add(CAMERA_STATE.INTRO,new SCameraStateIntro());
		dic_cam_states.Add(CAMERA_STATE.FINAL,new SCameraStateFinal());
		dic_cam_states.Add(CAMERA_STATE.POLAROID,new SCameraStatePolaroid());
		dic_cam_states.Add(CAMERA_STATE.LH_SCENE,new SCameraStateLighthouseScene());
		ChangeState(CAMERA_STATE.NORMAL);	

		Singleton.Instance.PullManager.OnAttract.AddListener(PullMechanicCameraHelp);	

		cam_effects_anim_controller=Resources.Load<RuntimeAnimatorController>("AnimControllers/SACCameraEffectsController");
	}

	public void SetCamera(bool _value)
	{
		this.GetComponent<Camera>().enabled=_value;
	}

	public void CustomCameraAngleAfterFramEnd(float _angle)
	{
		StartCoroutine(WaitOneFrame(_angle));
	}

	IEnumerator WaitOneFrame(float _angle=60f)
	{
		AlignCameraBehindInstantly();
		// Waiting for end of frame lets the instant alignment finish before the vertical angle is
		// applied, then the camera is snapped straight to the result.
		yield return new WaitForEndOfFrame();
		Vector3 temp_axis=-ActualTarget.GetCamOffset().normalized;
		// The tilt axis is horizontal and perpendicular to the camera offset, so rotating around
		// it changes only pitch.
		ActualTarget.SetVerticalDegrees(_angle,Vector3.Cross(Vector3.up,temp_axis));
		UpdateCameraPosition();
		transform.position=FinalPosition;
	}

	public void PullMechanicCameraHelp()
	{
		//check del ángulo de la cámara para ver si necesitamos la ayuda
		if(Singleton.Instance.OptionsManager.OptionsData.GameOptions.CameraAsistance && ActualTarget.GetVerticalDegrees()>70f)
		{
			// With camera assistance on, a pull while looking down steeper than 70 degrees eases
			// the camera back to 55.
			ActualTarget.ProgressiveRotateTo(55f,60f);
		}
	}

	public void SetVerticalDegrees(float _degrees)
	{
		Vector3 temp_axis=-ActualTarget.GetCamOffset().normalized;
		ActualTarget.SetVerticalDegrees(_degrees,Vector3.Cross(Vector3.up,temp_axis));
	}

	public void ChangeState(CAMERA_STATE _state)
	{
		if(ActualState!=null)
		{
			ActualState.OnExitState();
		}
		// The new state remembers the one it replaces; entering the same state twice makes it its
		// own previous state.
		dic_cam_states[_state].PreviousState=ActualState;
		ActualState=dic_cam_states[_state];
		ActualState.OnEnterState();
	}

    public bool BackSeekingEnabled
    {
        get { return back_seeking_enabled; }
        set { back_seeking_enabled = value; }
    }

    // Update is called once per frame
    void Update()
    {
        // Update order matters: BackSeeking reads last frame's stick state and cam_rel_dir,
        // AxisInputControll then refreshes the sticks, CameraOrbit consumes them, UpdateCamRelDir
        // rebuilds the move direction, and only then does the active state run, so a state sees
        // this frame's input and direction.
        if (back_seeking_enabled)
            BackSeeking();
        UpdateTest();
        AxisInputControll();
        CameraOrbit();
        UpdateCamRelDir();
        ActualState.StateUpdate();
    }
	
	void LateUpdate()
	{
		ActualState.StateLateUpdate();
	}

	void FixedUpdate()
	{
		ActualState.StateFixedUpdate();
	}
	
	void UpdateTest()
	{
	}
	
	private void AxisInputControll()
	{
		if(!block_char_movement)
		{
			Vector3 left_thumb_value=new Vector3(input_manager.GetAxisValue("HorizontalLeft"),0,input_manager.GetAxisValue("VerticalLeft"));
            if (left_thumb_value.magnitude >= left_stick_deadzone)
			{
				horizontal_leftstick	=left_thumb_value.x;
                vertical_leftstick		=left_thumb_value.z;
				moving=true;
			}
			else
			{
				horizontal_leftstick 	=0;
		        vertical_leftstick		=0;
				moving=false;
				time_passed_backseeking=0f;
				backseeking_strength=0;
			}
		}
		if(!block_orbit)
		{
			Vector3 right_thumb_value=new Vector3(input_manager.GetAxisValue("HorizontalRight"),0,input_manager.GetAxisValue("VerticalRight"));
			if (right_thumb_value.magnitude >= right_stick_deadzone)
			{
				horizontal_rightstick	=right_thumb_value.x;
		        vertical_rightstick		=right_thumb_value.z;
				orbiting=true;
				time_passed_backseeking=0f;
				backseeking_strength=0;
			}
			else
			{
				horizontal_rightstick=0;
		        vertical_rightstick	=0;
				orbiting=false;
			}
		}
	}

	public bool Inverted
	{
		get { return inverted; }
		set { inverted = value; }
	}
	
	private void CameraOrbit()
	{
		if(!block_orbit)
		{
			if(!block_vertical_orbit)
			{
				if(!inverted)
				{
					ActualTarget.VerticalOrbit(vertical_rightstick,cam_right);
				}
				else
				{
					ActualTarget.VerticalOrbit(vertical_rightstick*(-1),cam_right);
				}
				
			}
			if(!block_horizontal_orbit)
			{
				ActualTarget.HorizontalOrbit(horizontal_rightstick);
			}
		}
	}
	
	public void BackSeeking()
	{
		// Any active look-direction offset disables back-seeking entirely so the two do not fight
		// over the camera's heading.
		if(vector_lookdir_list.Count>0) return;
		//The camera will try to look backwards, but will be progressive. It will wait a few frames until it starts
		//and its strenght will increase progressively
		if(!orbiting && moving && ActualTarget.gameObject.Equals(character_controller.gameObject))
		{
			float angle;
			//First we check what lateral side the camera has to go, using the world to target profuct
			Vector3 side_cross=Vector3.Cross(ActualTarget.GetOffsetToTarget(),cam_rel_dir);
			// The sign of the cross product's y tells which side the move direction lies on,
			// turning Vector3.Angle's unsigned 0..180 result into a signed angle.
			int side_sign=(side_cross.y<0)?-1:1;
			
			//Now we calculate how much does the caracter has to be moving to start
			//We use the angle betwwen the target vector and our world-used vector
			angle=Vector3.Angle(cam_rel_dir,ActualTarget.GetOffsetToTarget())*side_sign;
			
			//Now that we know the angle of that cross we calculate the vertical angle
			//We put the vertex to the world vector 
			float vertical_angle=Vector3.Angle(Vector3.up,ActualTarget.GetCamOffset());
			
			//Now we take the value of that rotation
			if(angle>-150 && angle<150)
			{
				if(time_passed_backseeking>=backseeking_wait_time)
				{
					// Below 10 degrees of difference the camera is considered already behind,
					// avoiding constant tiny corrections.
					if(Mathf.Abs(angle)>10)
					{
						// Strength eases toward 1 at a rate of deltaTime/2 per frame, so the pull
						// starts weak and grows over a few seconds of sustained movement.
						backseeking_strength=Mathf.Lerp(backseeking_strength,1,Time.deltaTime/2);
						ActualTarget.HorizontalBackSeeking(angle*(backseeking_speed*backseeking_strength));
						// Pitch is pushed back into a band: above 45 degrees from world up it is
						// pulled down toward 45, below 40 it is pulled up toward 40.
						if(vertical_angle>45)
						{
							Vector3 original_up_sphere=Quaternion.AngleAxis(-45,cam_right)*Vector3.up;
							float vertical_original_angle=Vector3.Angle(original_up_sphere,ActualTarget.GetCamOffset());
							ActualTarget.VerticalBackSeeking(vertical_original_angle*(backseeking_speed*backseeking_strength),cam_right);
							
						}
						if(vertical_angle<40)
						{
							Vector3 original_up_sphere=Quaternion.AngleAxis(-40,cam_right)*Vector3.up;
							float vertical_original_angle=Vector3.Angle(original_up_sphere,ActualTarget.GetCamOffset());
							ActualTarget.VerticalBackSeeking(vertical_original_angle*(backseeking_speed*backseeking_strength),-cam_right);
						}
					}
				}
				else
				{
					time_passed_backseeking+=Time.deltaTime;
				}
			}
		}
	}
	
	public void AlignCamLookDirToAimPos(Vector3 _aim_pos)
	{
		transform.LookAt(_aim_pos);
	}
	
	public void UpdateCamRelDir()
	{
		// While overridden, cam_rel_dir keeps whatever the CamRelDir setter wrote, and forward,
		// right and the mirrored direction are not refreshed either.
		if(override_cam_rel_dir)
		{
			return;
		}
		
		// Forward is the flattened direction from camera to followed target: the target is lifted
		// to the camera's height, so the vector has no vertical part and the move direction stays
		// on the ground plane regardless of camera pitch.
		cam_forward=Vector3.Normalize(ActualTarget.TargetFollow.position+new Vector3(0,transform.position.y-ActualTarget.TargetFollow.position.y,0)-transform.position);
		// Rotating forward 90 degrees around world up gives the right vector, so forward and right
		// are always horizontal and perpendicular.
		cam_right=Quaternion.AngleAxis(90f,Vector3.up)*cam_forward;
		cam_forward_in=cam_forward*vertical_leftstick;
		cam_right_in=cam_right*horizontal_leftstick;
		//This var shows the vector the character has to go accoring to the imput values
		if(!Singleton.Instance.CharacterManager.KeyboardWalking)
		{
			// Diagonal stick input can exceed length 1 (for example 0.8 forward plus 0.8 right is
			// about 1.13); truncating keeps the move speed bounded. Keyboard walking caps it at
			// 0.4 instead.
			cam_rel_dir=TGScriptUtils.TruncateVector(cam_forward_in+cam_right_in,1f);
		}
		else
		{
			cam_rel_dir=TGScriptUtils.TruncateVector(cam_forward_in+cam_right_in,0.4f);
		}

		// Forward and right are computed again after cam_rel_dir is built, which leaves CamForward
		// and CamRight holding the same values as before.
		cam_forward=Vector3.Normalize(ActualTarget.TargetFollow.position+new Vector3(0,transform.position.y-ActualTarget.TargetFollow.position.y,0)-transform.position);
		cam_right=Quaternion.AngleAxis(90f,Vector3.up)*cam_forward;

		if(Singleton.Instance.MirrorManager.IsInMirrorMode)
		{
			// Mirroring reflects the direction across the mirror's symmetry axis: with p the
			// projection onto that axis, p + (p - d) keeps the component along the axis and flips
			// the perpendicular one.
			Vector3 cam_rel_dir_proj=Vector3.Project(cam_rel_dir,Singleton.Instance.MirrorManager.MirrorAxisSymmetryVector.forward);
			Vector3 cam_rel_dir_mirror_temp=cam_rel_dir_proj+(cam_rel_dir_proj-cam_rel_dir);
			cam_rel_dir_mirror=TGScriptUtils.TruncateVector(cam_rel_dir_mirror_temp,1f);
		}
	}
	
	public Vector3 GetCameraRelativeDirection(SCharacterManager _character)
	{
		if(_character.IsMainCharacter)
		{
			return cam_rel_dir;
		}
		else{
			return GetCameraRelativeDirecionMirror();
		}
	}

	public Vector3 GetCameraRelativeDirecionMirror()
	{
		return cam_rel_dir_mirror;
	}
	
	public bool Aiming {	get; set; }
	
	public bool LerpDifReached
	{
		set { lerp_dif_reached = value; }
	}
	
	public bool HasToReturnToPreciseAim
	{
		get { return has_to_return_to_aim; }
		set { has_to_return_to_aim = value; }
	}

	public bool StaticCamAiming
	{
		get { return static_cam_aiming; }
		set { static_cam_aiming = value; }
	}
	
	public bool RemoveCameraAimRotation
	{
		get { return remove_cam_aim_rotation; }
		set { remove_cam_aim_rotation = value; }
	}
	
	public float CameraMovementMinDistLimitWhileAiming
	{
		get { return camera_movement_min_dist_limit_while_aiming; }
		set { camera_movement_min_dist_limit_while_aiming = value; }
	}
	
	public float CameraMovementMaxDistLimitWhileAiming
	{
		get { return camera_movement_max_dist_limit_while_aiming; }
		set { camera_movement_max_dist_limit_while_aiming = value; }
	}
	
	public float CameraMinAngleWhileAiming
	{
		get { return camera_min_angle_while_aiming; }
		set { camera_min_angle_while_aiming = value; }
	}
	
	public float CameraMaxAngleWhileAiming
	{
		get { return camera_max_angle_while_aiming; }
		set { camera_max_angle_while_aiming = value; }
	}
	
	public bool AcceptCamLookDirOffset
	{
		get { return accept_cam_look_dir_offset; }
		set { accept_cam_look_dir_offset = value; }
	}
	
	Vector3 vel =Vector3.zero;
	public float speed_pos=5f;
	
	[SerializeField]
	private bool precise_aim=true;

	private bool accept_cam_look_dir_offset=true;

	public void UpdateCameraPosition()
	{
		UpdateCameraPositionDirty();

		//Apply collision and other module offsets at last
		Vector3 final_position_with_modules=final_position;
		if(vector_pos_offset_collision_list.Count>0)
		{
			for(int i=0;i<vector_pos_offset_collision_list.Count;i++)
			{
				//It's important to keep the "+=". If not we wont calculate the final 
				//position correctly
				final_position_with_modules+=vector_pos_offset_collision_list[i].GetOutputVector();
				// Debug drawing starts at final_position, not at the accumulated position, so
				// every arrow is drawn from the same base point.
				if(debug) vector_pos_offset_collision_list[i].DrawOffsetVector(final_position,Color.white);
			}
		}

		//The precise aim makes the lerp between the diference of the last position and the new one
		//as soon as the lerp reaches a limit of 0.05 the lerp is disabled until
		//the aim is let go so that the lerp can start again.
		if(precise_aim)
		{		
			if(Aiming && !lerp_dif_reached)
			{
				lerp_dif_reached=((transform.position-(final_position_with_modules)).magnitude<=0.05f)?true:false;
			}
			else if(has_to_return_to_aim)
			{
				lerp_dif_reached=((transform.position-(final_position_with_modules)).magnitude<=0.05f)?true:false;
			}
			
			if(!lerp_dif_reached)
			{
				transform.position = Vector3.SmoothDamp (transform.position, final_position_with_modules, ref vel, speed_pos);
			}
			else
			{
				transform.position=final_position_with_modules;
				
				// When returning to precise aim, reaching the goal turns Aiming back on and clears
				// the return request.
				if(has_to_return_to_aim)
				{
					Aiming=true;
					has_to_return_to_aim=false;
				}
			}
			
			if(!Aiming)
			{
				lerp_dif_reached=false;
			}
		}
		else
		{
			transform.position = Vector3.SmoothDamp (transform.position, final_position_with_modules, ref vel, speed_pos);
		}
	}

	public void ForceToPosition(Vector3 _p)
	{
		transform.position=_p;
	}
	
	public void UpdateCameraPositionDirty(){
		final_position=ActualTarget.TargetFollow.position;
		final_position+=ActualTarget.GetCamOffset();
		
		for(int i=0;i<vector_pos_offset_list.Count;i++)
		{
			if(debug) vector_pos_offset_list[i].DrawOffsetVector(final_position,Color.black);
			//Converting it to a relative vector proyection to camera forward is a bad idea, since we would lose precision if the camera
			//isnt straight behind the player (which generally is the case)
			final_position+=ConvertVectorWorldToCamera(vector_pos_offset_list[i].GetOutputVector());
		}
	}

	public void UpdateCameraRotation()
	{
		UpdateCameraRotationDirty();
		
		Quaternion idealCameraRotation = Quaternion.LookRotation(LookTarget);
		if(precise_aim)
		{
			// Rotation is slerped until the position lerp has settled; once settled and aiming, it
			// snaps to the ideal rotation. If settled but not aiming, the rotation is left
			// unchanged this call.
			if(!lerp_dif_reached)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, idealCameraRotation, rot_lerp_speed*Time.deltaTime);
			}
			else if(Aiming && (lerp_dif_reached))
			{
				transform.rotation=idealCameraRotation;
			}
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, idealCameraRotation, rot_lerp_speed*Time.deltaTime);
		}
	}

	//Preciso para situaciones que necesitemos que actualize la rotación el update antes del late
	public void UpdateCameraRotationDirty()
	{
		// The look vector is the direction from camera to the target's look point; both LookTarget
		// and InitialLookTarget are reset to it each call.
		Vector3 temp=ActualTarget.GetTargetLookScreen()-transform.position;
		
		//This section decides the rotation of the camera. It takes the Look target and substracts it to the current camera 
		//position so that we get the diference. This diference its normalized and added to the camera position to get the 
		//target screen position which the camera has to look at.
		InitialLookTarget=temp;
		LookTarget=temp;
		
		SDebugDraw.Vector(transform.position,LookTarget,Color.green);
	}

	public VectorOffsetModule AddVectorOffset(SReferenceTemplate<Vector3> _input)
	{
		VectorOffsetModule temp_vector_offset_module=new VectorOffsetModule(_input);
		vector_pos_offset_list.Add(temp_vector_offset_module);
		return temp_vector_offset_module;
	}

	public VectorOffsetModule AddVectorOffsetCollision(SReferenceTemplate<Vector3> _input)
	{
		VectorOffsetModule temp_vector_offset_module=new VectorOffsetModule(_input);
		vector_pos_offset_collision_list.Add(temp_vector_offset_module);
		return temp_vector_offset_module;
	}

	public VectorLookDirOffsetModule AddVectorLookDirOffset(SReferenceTemplate<Vector3> _input,float _t,float _speed,GameObject _go)
	{
		VectorLookDirOffsetModule temp_vector_offset_module=new VectorLookDirOffsetModule(_input,_t,_speed,_go);
		vector_lookdir_list.Add(temp_vector_offset_module);
		return temp_vector_offset_module;
	}

	public 	QuaternionOffsetModule AddQuaternionOffset(SReferenceTemplate<Quaternion> _input)
	{
		QuaternionOffsetModule temp=new QuaternionOffsetModule(_input,2f);
		quaternion_offset_list.Add(temp);
		return temp;
	}

	public void RemoveVectorOffset(VectorOffsetModule _vom)
	{
		vector_pos_offset_list.Remove(_vom);
		vector_pos_offset_collision_list.Remove(_vom);
	}

	public void RemoveVectorLookdirOffset(VectorLookDirOffsetModule _vom)
	{
		vector_lookdir_list.Remove(_vom);
	}

	public void RemoveQuaternionOffset(QuaternionOffsetModule _qom)
	{
		quaternion_offset_list.Remove(_qom);
	}

	public List<QuaternionOffsetModule> QuaternionOffsetList
	{
		get { return quaternion_offset_list; }
	}

	public Vector3 ConvertVectorWorldToCamera(Vector3 _world_vec)
	{
		Vector3 vec_temp_result=Vector3.zero;
		
		// Each component of the input is scaled onto the target's local right, up and forward
		// axes, so (0,1,0) becomes exactly the target's local up vector.
		Vector3 local_x=ActualTarget.local_right*_world_vec.x;
		Vector3 local_y=ActualTarget.local_up*_world_vec.y;
		Vector3 local_z=ActualTarget.local_forward*_world_vec.z;
		
		vec_temp_result=local_x+local_y+local_z;

		return vec_temp_result;
	}

	public Vector3 FinalPosition
	{
		get { return final_position; }
	}

	public void AlignCamera()
	{
		ActualTarget.ResetCamOffsetToForwardSmooth();
	}

	public void AlignCameraBehindInstantly()
	{
		// Switching to BLOCKED freezes the normal state while the camera is placed; the FINAL
		// state is kept so an ending sequence is not interrupted.
		if(ActualState.MyState!=CAMERA_STATE.FINAL)
		{
			ChangeState(CAMERA_STATE.BLOCKED);
		}
		Vector3 temp_pos=ActualTarget.TargetFollow.position+ActualTarget.ResetCamOffset();
		transform.position=temp_pos;
		Vector3 temp_look=ActualTarget.ResetTargetLookScreen()-transform.position;
		LookTarget=temp_look;
		InitialLookTarget=temp_look;
		transform.rotation = Quaternion.LookRotation(LookTarget);
		// The position is set directly, then updated once, then forced to FinalPosition so no
		// smoothing is left over and the camera appears already in place.
		UpdateCameraPosition();
		UpdateCameraRotation();
		transform.position=FinalPosition;
		// The routine is stored so ForceStopAlignCameraBehind can cancel the return to NORMAL or
		// BOAT; the front and side variants do not store theirs.
		rutine_behind=SetCamBehindRoutine();
		StartCoroutine(rutine_behind);
	}

	public void AlignCameraInFrontInstantly()
	{
		ChangeState(CAMERA_STATE.BLOCKED);
		Vector3 temp_pos=ActualTarget.TargetFollow.position-ActualTarget.ResetCamOffsetInverted();
		transform.position=temp_pos;
		Vector3 temp_look=ActualTarget.ResetTargetLookScreen()-transform.position;
		LookTarget=temp_look;
		InitialLookTarget=temp_look;

		transform.rotation = Quaternion.LookRotation(LookTarget);
		UpdateCameraPosition();
		UpdateCameraRotation();
		transform.position=FinalPosition;
		StartCoroutine(SetCamBehindRoutine());
	}

	public void AlignCameraSideInstantly()
	{
		ChangeState(CAMERA_STATE.BLOCKED);
		Vector3 temp_pos=ActualTarget.TargetFollow.position+Quaternion.AngleAxis(-90,ActualTarget.TargetFollow.up)*ActualTarget.ResetCamOffset();

		ActualTarget.AdaptCamOffsetGivenPoint(temp_pos);

		transform.position=temp_pos;
		Vector3 temp_look=ActualTarget.ResetTargetLookScreen()-transform.position;
		LookTarget=temp_look;
		InitialLookTarget=temp_look;


		transform.rotation = Quaternion.LookRotation(LookTarget);
		UpdateCameraPosition();
		UpdateCameraRotation();
		transform.position=FinalPosition;
		StartCoroutine(SetCamBehindRoutine());
	}

	IEnumerator SetCamBehindRoutine()
	{
		// Waiting one frame lets the instant placement be rendered under the BLOCKED state before
		// the normal or boat state resumes control.
		yield return null;
		if(ActualState.MyState!=CAMERA_STATE.FINAL)
		{
			if(Singleton.Instance.PlayerStateMachine.PlayerState==SPlayerStateMachine.PLAYERSTATE.NORMAL)
			{
				ChangeState(CAMERA_STATE.NORMAL);
			}
			else
			{
				ChangeState(CAMERA_STATE.BOAT);
			}
		}
	}

	public void ForceStopAlignCameraBehind()
	{
		if(rutine_behind!=null)
			StopCoroutine(rutine_behind);
	}

	public void ChangeTarget(SCameraTarget _new_target)
	{
		ActualTarget=_new_target;
	}

	public SCameraTarget CreateNewCameraTarget(GameObject _go_to_copy=null)
	{
		// Values are read from the current target before ChangeTarget swaps it, then written back
		// so the new target starts exactly where the old one was.
		Vector3 temp_camoffset=new Vector3(Singleton.Instance.CameraController.ActualTarget.CamOffset.x,Singleton.Instance.CameraController.ActualTarget.CamOffset.y,Singleton.Instance.CameraController.ActualTarget.CamOffset.z);
		Vector3 temp_targetlook=Singleton.Instance.CameraController.ActualTarget.TargetLook;

		GameObject new_cameratarget_go;
		if(_go_to_copy==null){
			new_cameratarget_go=new GameObject();
		}
		else
		{
			new_cameratarget_go=_go_to_copy;
		}
		new_cameratarget_go.transform.position=Singleton.Instance.CharacterController.transform.position;
		new_cameratarget_go.transform.rotation=Singleton.Instance.CharacterController.transform.rotation;
		// If a GameObject is passed, it is moved to the character's pose and gets another
		// SCameraTarget added to it.
		SCameraTarget temp=new_cameratarget_go.AddComponent<SCameraTarget>();
		temp.RuntimeCreated=true;
		temp.OrbitSpeed=Singleton.Instance.CameraController.ActualTarget.OrbitSpeed;

		//Copy current values	
		temp.distance_up                =Singleton.Instance.CameraController.ActualTarget.distance_up;
		temp.distance_back              =Singleton.Instance.CameraController.ActualTarget.distance_back;
		temp.top_degrees                =Singleton.Instance.CameraController.ActualTarget.top_degrees;
		temp.bottom_degrees             =Singleton.Instance.CameraController.ActualTarget.bottom_degrees;
		temp.look_at_player_up_min      =Singleton.Instance.CameraController.ActualTarget.look_at_player_up_min;
		temp.look_at_player_up_max      =Singleton.Instance.CameraController.ActualTarget.look_at_player_up_max;
		temp.max_far_distance           =Singleton.Instance.CameraController.ActualTarget.max_far_distance;
		temp.min_close_distance         =Singleton.Instance.CameraController.ActualTarget.min_close_distance;
		temp.FinalTargetFollowPos       =Singleton.Instance.CameraController.ActualTarget.FinalTargetFollowPos;
		temp.FinalLookAtPlayerUp        =Singleton.Instance.CameraController.ActualTarget.FinalLookAtPlayerUp;
		//-->Set test camera target
		Singleton.Instance.CameraController.ChangeTarget(temp);
		//<--Set test camera target


		//<--New setup
		Singleton.Instance.CameraController.ActualTarget.CamOffset=temp_camoffset;
		Singleton.Instance.CameraController.ActualTarget.TargetLook=temp_targetlook;
		//-->New setup

		return temp;
	}
	
	public void SetHorizontalLeftInput(float _hlinput)
	{
		horizontal_leftstick=_hlinput;
	}

	public void SetVerticalLeftInput(float _vlinput)
	{
		vertical_leftstick=_vlinput;
	}

	public void SetHorizontalRightInput(float _hrinput)
	{
		horizontal_rightstick=_hrinput;
	}

	public void SetVerticalRightInput(float _vrinput)
	{
		vertical_rightstick=_vrinput;
	}

	public void ResetLeftInput()
	{
		horizontal_leftstick=0;
		vertical_leftstick=0;
		cam_rel_dir=Vector3.zero;
		moving=false;
	}

	public void ResetRightInput()
	{
		horizontal_rightstick=0;
		vertical_rightstick=0;
	}

	public void RawMove(Vector3 _raw_pos)
	{
		transform.position=_raw_pos;
	}

	public void RawLook(Quaternion _raw_rot)
	{
		transform.rotation=_raw_rot;
	}

	public SCameraState GetCameraState(CAMERA_STATE _state)
	{
		SCameraState state;
		dic_cam_states.TryGetValue(_state,out state);
		return state;
	}

	public void SetCinematicFX(string _name,bool _b)
	{
		Animator animator=GetComponent<Animator>();
		// The effects controller is swapped in only when it differs, so repeated calls do not
		// reset the Animator's state.
		if(animator.runtimeAnimatorController!=cam_effects_anim_controller)
		{
			animator.runtimeAnimatorController=cam_effects_anim_controller;
		}
		animator.SetBool(_name,_b);
	}

	//GET
	public bool BlockOrbit
	{
		get {return block_orbit;}
		set {
			block_orbit=value;
			// Blocking clears the stored stick values so the camera does not keep orbiting on the
			// last input while blocked.
			if(value)
			{
				 ResetRightInput();
			}
		}
    }

    public bool BlockVerticalOrbit
    {
        get { return block_vertical_orbit; }
        set
        {
            block_vertical_orbit = value;
            if (value)
            {
                vertical_rightstick = 0;
            }
        }
    }

    public bool BlockHorizontalOrbit
    {
        get { return block_horizontal_orbit; }
        set
        {
            block_horizontal_orbit = value;
            if (value)
            {
                horizontal_rightstick = 0;
            }
        }
    }

    public bool BlockCharMovement
	{
		get {return block_char_movement;}
		set {
			block_char_movement=value;
			if(value)
			{
				 ResetLeftInput();
			}
		}
	}
	
	public bool Orbiting
	{
		get {return orbiting;}
	}
	
	public bool Moving
	{
		get {return moving;}
		set {moving=value;}
	}

	public Vector3 CamForward
	{
		get {return cam_forward;}
	}

	public Vector3 CamRight
	{
		get {return cam_right;}
	}

	public Vector3 CamRelDir
	{
		// Assigning a direction also turns on the override, so it stays in effect until
		// OverrideCamRelDir is cleared.
		set {
			override_cam_rel_dir=true;
			cam_rel_dir=value;
		}
	}
	
	public bool OverrideCamRelDir
	{
		get {return override_cam_rel_dir;}
		set {override_cam_rel_dir=value;}
	}

	public Vector3 LookTarget
	{
		get { return look_target; }
		set { look_target = value; }
	}
	
	public Vector3 InitialLookTarget
	{
		get { return initial_look_target; }
		set { initial_look_target = value; }
	}
}



public class VectorOffsetModule{
	
	SReferenceTemplate<Vector3> ref_input_vector;
	
	public VectorOffsetModule(SReferenceTemplate<Vector3> _input)
	{
		ref_input_vector=_input;
	}
	
	/// <summary>
	/// The vector is read through the reference on every call, so changes made by the owner show up
	/// without re-registering.
	/// </summary>
	public Vector3 GetOutputVector()
	{
		return ref_input_vector.MyReference;
	}
	
	public void FinishOffset()
	{
		Singleton.Instance.CameraController.RemoveVectorOffset(this);
	}

	public void DrawOffsetVector(Vector3 _last_pos,Color _color)
	{
		SDebugDraw.Vector(_last_pos,ref_input_vector.MyReference,_color);
		SDebugDraw.Point(_last_pos+ref_input_vector.MyReference,Color.red);
	}
}
