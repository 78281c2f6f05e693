/*
 * Controls the photo camera while it is active. Update reads both sticks through a deadzone into
 * fields. LateUpdate then uses them to orbit the camera around a point above the character or, in
 * selfie mode, to slide it along a path on the character, and afterwards adjusts gamma exposure
 * and depth of field and moves the matching UI handles. OnEnable shows the polaroid canvas and
 * places the camera, OnDisable hides the canvas, and ToggleSelfieMode swaps between the two
 * placements. Left-stick use also fires alternating tutorial events.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class SPolaroidCameraBehaviour : MonoBehaviour
{
	#region selfie_stuff

	private Transform	selfie_transform;
    private Transform	selfie_transform_2;
    private Transform	selfie_transform_3;
    /// <summary>
    /// Path the selfie camera slides along, in order; selfie_segments_length holds the distance
    /// between consecutive points and total_length their sum.
    /// </summary>
    private Transform[]	selfie_key_points;
	private float[]		selfie_segments_length;
	private float		total_length;
    #endregion selfie_stuff

    private float horizontal_leftstick;
    private float vertical_leftstick;
    private float horizontal_rightstick;
    private float vertical_rightstick;

    [SerializeField]
    private float camera_rotate_speed = 5.0f;

    private Transform character_controller_transform;

    /// <summary>
    /// Distance from pivot_point to the camera in normal mode, applied when OnEnable rebuilds
    /// normal_polaroid_offset.
    /// </summary>
    private float cam_radius = 1.0f;

    private float min_fov_range;
    private float max_fov_range;
    private float current_camera_rotate_speed;

    private float selfie_input_modifier = 0.2f;

    // Pivot point of the rotation and orbiting. Set at player position X and Z
    // but with Y raised
    private Vector3 pivot_point = Vector3.zero;

    [SerializeField]
    private float selfie_offset_z = 1.0f, selfie_offset_x = 1.0f, selfie_offset_y = 1.0f;
    /// <summary>
    /// Vector from pivot_point to the camera in normal mode; its direction is also the camera's
    /// forward, so the camera looks away from the pivot.
    /// </summary>
    private Vector3 normal_polaroid_offset = Vector3.zero;
    /// <summary>
    /// Orbit speeds in degrees per second at full stick, since NormalCameraControl multiplies them
    /// by Time.deltaTime.
    /// </summary>
    private int horizontal_rot_speed = 80;
    private int vertical_rot_speed = 60;

    [SerializeField]
    private float cam_height = 2.0f;

    [SerializeField]
    private float vert_rot_limit = 30.0f;
    [SerializeField]
    private float selfie_vert_rot_limit = 30.0f;
    [SerializeField]
    private float selfie_horz_rot_limit = 30.0f;

    /// <summary>
    /// Limits vertical orbit so the offset stays roughly between 60 and 120 degrees from straight
    /// up.
    /// </summary>
    private float vertical_rot_limit_degrees = 60.0f;

    [SerializeField]
    private float character_rotation_speed = 2.0f;

    private float speed_modifier;

    [SerializeField]
    private bool selfie_mode;

    private float deadzone = 0.3f;

    #region CanvasPolaroid
    private GameObject polaroid_canvas;
    #endregion CanvasPolaroid

    #region Input
    private InputManager input_manager;
    #endregion Input

    #region Efectos

    // EFECTOS
    // Color
    private AmplifyColorEffect amplify_color_effect;
    // Exposición
    private GammaCorrectionEffect gamma_exposure;
    /// <summary>
    /// Selfie path travel per frame at full stick, as a fraction of the whole path.
    /// </summary>
    private float vertical_rstick_reduction = 0.05f;
    [SerializeField]
    private float min_exposure = 0.2f;
    [SerializeField]
    private float max_exposure = 3.0f;
    [SerializeField]
    private float exposure_handle_speed = 0.1f;

    // Profundidad de foco
    private DepthOfFieldScatter depth_of_field_effect;
    private float min_focal_length = 2.5f;
    private float max_focal_length = 10.0f;
    private float slider_speed = 0.01f;
    private float trigger_focal_size = 7.0f;

    #endregion Efectos

    #region TutorialEvents

    /// <summary>
    /// Tutorial flags: each is set when its event fires and cleared when the other event fires, so
    /// the two events alternate instead of repeating.
    /// </summary>
    private bool light_change;
    private bool focus_change;

    public UnityEngine.Events.UnityEvent  OnLightChange = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent  OnFocusChange = new UnityEngine.Events.UnityEvent();

    public bool TutorialActive { get; set; }
    #endregion TutorialEvents

    private bool prueba_logica_roma = false;

    private float vertical_degrees_input;

    private Ray auto_focus_ray = new Ray();
    private RaycastHit rch;
    private float ray_dist = 900.0f;

    #region SelfieStuff

    public bool SelfieMode
    {
        get { return selfie_mode; }
        set { selfie_mode = value; }
    }

	private bool lolaso = false;
	/// <summary>
	/// Selfie camera position along the path, from 0 at the first key point to 1 at the last.
	/// </summary>
	private float percentage = 0F;
	#endregion SelfieStuff


	/// <summary>
	/// Per-frame steps that keep growing while the left stick is held and reset to zero on release,
	/// so exposure and focus change faster the longer the stick is held.
	/// </summary>
	private float modifier_exposure;
    private float multiplier;
    private float focus__value = 0;

	/// <summary>
	/// When true, both Update and LateUpdate return at once, freezing the camera, its effects and
	/// the stored stick values.
	/// </summary>
	public bool BlockInput
	{
		get;
		set;
	}

    // Use this for initialization
    void Start()
    {
        input_manager = Singleton.Instance.InputManager;

        polaroid_canvas = Singleton.Instance.UIPolaroidManager.Canvas;

        amplify_color_effect = GetComponent<AmplifyColorEffect>();
        depth_of_field_effect = GetComponent<DepthOfFieldScatter>();
        gamma_exposure = GetComponent<GammaCorrectionEffect>();

		SelfieInitialization();
    }

	/// <summary>
	/// Inicia los puntos para el modo selfie 
	/// </summary>
    private void SelfieInitialization()
    {
        selfie_transform = TGScriptUtils.GetFirstTransformInChildsByName( Singleton.Instance.CharacterController.transform, "SelfieTransform1");
        selfie_transform_2 = TGScriptUtils.GetFirstTransformInChildsByName( Singleton.Instance.CharacterController.transform, "SelfieTransform2");
        selfie_transform_3 = TGScriptUtils.GetFirstTransformInChildsByName(Singleton.Instance.CharacterController.transform, "SelfieTransform3");

		// The path runs from the first selfie point to the third, giving a single segment whose
		// length becomes total_length.
		selfie_key_points = new Transform[] { selfie_transform, selfie_transform_3 };

		// One length per pair of consecutive points, so this array is one shorter than
		// selfie_key_points.
		selfie_segments_length = new float[selfie_key_points.Length-1];
		for (int i = 0; i < selfie_segments_length.Length; i++) 
		{
			selfie_segments_length[i] = (selfie_key_points[i + 1].position - selfie_key_points[i].position).magnitude;

			total_length += selfie_segments_length[i];
		}
		Debug.Log (total_length);
    }

    // Update is called once per frame
    void Update()
    {
		if (BlockInput) return;

        // Input types other than mouse and gamepad keep the previous deadzone.
        switch (Singleton.Instance.InputManager.GetActualType())
        {
            case InputManager.INPUT_TYPE.MOUSE:

                deadzone = 0.07f;
                break;

            case InputManager.INPUT_TYPE.GAMEPAD:

                deadzone = 0.3f;

                break;
        }


        // Below the deadzone the stored value is forced to zero, which ExposureControl and
        // DepthOfFieldControl treat as no input and use to reset their steps.
        if (Mathf.Abs(input_manager.GetAxisValue("HorizontalLeft")) > deadzone)
        {
            horizontal_leftstick = input_manager.GetAxisValue("HorizontalLeft");

            // Despues de cambiar la intensidad luz , activa el evento de tutorial correspondiente
            if (!focus_change && TutorialActive)
            {
                light_change = false;
                OnFocusChange.Invoke();
                focus_change = true;

            }
        }
        else { horizontal_leftstick = 0f; }


        if (Mathf.Abs(input_manager.GetAxisValue("VerticalLeft")) > deadzone)
        {
            vertical_leftstick = input_manager.GetAxisValue("VerticalLeft");

            // Despues de cambiar el foco, activa el evento de tutorial correspondiente.
            if (!light_change && TutorialActive)
            {
                focus_change = false;
                OnLightChange.Invoke();
                light_change = true;
            }

        }
        else { vertical_leftstick = 0f; }


        if (Mathf.Abs(input_manager.GetAxisValue("HorizontalRight")) > deadzone)
        {
            // Right-stick values are scaled by the sensitivity option only after the deadzone
            // test, so sensitivity doesn't move the deadzone.
            horizontal_rightstick = input_manager.GetAxisValue("HorizontalRight") * Singleton.Instance.OptionsManager.OptionsData.GameOptions.PolaroidSensitivity;
        }
        else { horizontal_rightstick = 0f; }


        if (Mathf.Abs(input_manager.GetAxisValue("VerticalRight")) > deadzone)
        {
            vertical_rightstick = input_manager.GetAxisValue("VerticalRight") * Singleton.Instance.OptionsManager.OptionsData.GameOptions.PolaroidSensitivity;
        }
        else { vertical_rightstick = 0f; }
    }

    void LateUpdate()
    {
		if (BlockInput) return;

        if (!selfie_mode)
        {
            NormalCameraControl();
        }
        else
        {
            SelfieCameraControl();
        }

        ExposureControl();
        DepthOfFieldControl();

        SDebugDraw.Point(transform.position, Color.black);
        SDebugDraw.Point(pivot_point, Color.blue);
        Debug.DrawLine(pivot_point, pivot_point + normal_polaroid_offset, Color.yellow);

    }

    void OnEnable()
    {

        if (Application.isPlaying)
        {

            if (character_controller_transform == null)
            {
                character_controller_transform = Singleton.Instance.CharacterController.transform;
            }

            //Activa el UIController cuando la polaroid se active
            if (polaroid_canvas == null)
            {
                polaroid_canvas = Singleton.Instance.UIPolaroidManager.Canvas;
            }

            polaroid_canvas.SetActive(true);

            // The orbit starts from the camera controller's forward with Y removed, so the photo
            // camera first faces where the view was facing, cam_radius from the pivot.
            normal_polaroid_offset = TGScriptUtils.DirVectorIgnoringYValue(Singleton.Instance.CameraController.transform.forward) * cam_radius;  

            // Al activar el script, posiciona la cámara detrás del personaje.
            SetDefaultCameraPositionAndRotation();
        }
    }

    void OnDisable()
    {
		if (Application.isPlaying) 
		{
			// Desactiva el UIController al desactivar el script.
			polaroid_canvas.SetActive(false);
		}

        // Leaving while in selfie mode drops the Selfie animator layer back to zero; selfie_mode
        // itself stays set for the next enable.
        if(selfie_mode)
        {
            Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Selfie"], 0);
        }
    }

    void NormalCameraControl()
    {
        // Horizontal orbit turns the offset around world up by speed × stick × deltaTime degrees,
        // e.g. 80 × 1 × 0.02 = 1.6 degrees in a 50 fps frame.
        normal_polaroid_offset = Quaternion.AngleAxis(
           horizontal_rot_speed * horizontal_rightstick * Time.deltaTime, Vector3.up) * normal_polaroid_offset;


        vertical_degrees_input = (-1) * vertical_rot_speed * vertical_rightstick * Time.deltaTime;

        // Vertical camera orbiting.
        if (vertical_degrees_input < 0)
        {
            // The limit is checked before the step, so the angle can pass it by at most one
            // frame's rotation.
            if (Vector3.Angle(normal_polaroid_offset, Vector3.up) > vertical_rot_limit_degrees)
            {

                // The axis Cross(up, offset) is horizontal and perpendicular to the offset, so the
                // offset tilts up or down without turning sideways.
                normal_polaroid_offset = Quaternion.AngleAxis(vertical_degrees_input,
                     Vector3.Cross(Vector3.up, normal_polaroid_offset)) * normal_polaroid_offset;
            }
        }

        if (vertical_degrees_input > 0)
        {
            if (Vector3.Angle(normal_polaroid_offset, Vector3.up) < 180.0f - vertical_rot_limit_degrees)
            {
                normal_polaroid_offset = Quaternion.AngleAxis(vertical_degrees_input,
                    Vector3.Cross(Vector3.up, normal_polaroid_offset)) * normal_polaroid_offset;
            }
        }


        transform.position = pivot_point
            + normal_polaroid_offset;

        transform.rotation = Quaternion.LookRotation(normal_polaroid_offset);
    }

	void SelfieCameraControl()
	{
		// Path position and character turning are skipped entirely while lolaso is true.
		if (!lolaso) 
		{
			if (Mathf.Abs( vertical_rightstick) >= 0)
			{
				// At full stick this adds 0.05 per frame, so crossing the whole path takes 20
				// frames.
				percentage += vertical_rightstick * vertical_rstick_reduction;
				percentage = ( percentage > 1)? 1 : percentage;
				percentage = ( percentage < 0)? 0 : percentage;
			}

			float point_distance = total_length * percentage;
			// Capping 0.05 short of the end keeps point_distance strictly below the last running
			// total, so the loop below always finds a segment; e.g. total_length 2 and percentage
			// 1 give 1.95.
			point_distance = (point_distance > total_length - 0.05f) ? total_length - 0.05f : point_distance;

			int first_point_idx = 0;
			int second_point_idx = 1;

			float total = 0;

			float past_distance = 0;
			float point_modded_percentage;

			float lerp_value= 0;

			// Finds the segment that contains point_distance and the fraction along it: with
			// segments [2] and point_distance 1.5, segment 0 is picked and lerp_value is 1.5 / 2 =
			// 0.75.
			for (int i = 0; i < selfie_segments_length.Length; i++) 
			{
				total += selfie_segments_length[i];

				if (point_distance < total) 
				{

					first_point_idx = i;
					second_point_idx = i + 1;
					point_modded_percentage = (point_distance - past_distance);

					lerp_value = point_modded_percentage / selfie_segments_length [i];
					break;
				} 
				else 
				{
					past_distance += selfie_segments_length [i];
				}
			}


			transform.position = Vector3.Lerp(selfie_key_points[first_point_idx].position, 
				selfie_key_points[second_point_idx].position, lerp_value);

			transform.rotation = Quaternion.Lerp(selfie_key_points[first_point_idx].rotation, 
				selfie_key_points[second_point_idx].rotation, lerp_value);


			// The stick turns the character, and the same rotation is applied to
			// normal_polaroid_offset so normal mode later faces the matching direction.
			character_controller_transform.Rotate(new Vector3(0f, (horizontal_rightstick * character_rotation_speed), 0f));

			normal_polaroid_offset = Quaternion.AngleAxis(horizontal_rightstick * character_rotation_speed,
				Vector3.up) * normal_polaroid_offset;
			
		}
    }

	/// <summary>
	/// Modifica la exposición de la cámara 
	/// </summary>
    void ExposureControl()
    {
        // Solo aplica las modificaciones en brillo cuando se esta aplicando un input en ello
        if (vertical_leftstick == 0f)
        {
            // Releasing the stick resets the step. While the stick is held, the step grows each
            // frame by (10 / 945) × stick × 0.1, about 0.00106 at full stick, and gamma moves by
            // the running step before being clamped to min_exposure..max_exposure.
            modifier_exposure = 0f;
        }
        else
        {
            // Los valores se aneaden poco a poco para que sean progresivos
            modifier_exposure += ((max_focal_length / 945) * vertical_leftstick) * exposure_handle_speed;
        }

        // Se aplica el valor leido a la exposición
        gamma_exposure.gamma += modifier_exposure;
        // Se cambia el valor para que no lo supere el mínimo límite, como tampoco el máximo 
        gamma_exposure.gamma = Mathf.Clamp(gamma_exposure.gamma, min_exposure,  max_exposure);

        // Una vez la exposción se realiza el cambio sobre la UI, es decir se actualiza el
        // diagrama lineal
        Vector3 new_brightness_handle_position = Singleton.Instance.UIPolaroidManager.BrightnessHandle.GetComponent<RectTransform>().anchoredPosition;
        // The handle's y comes from LinearFormula given the points (min_exposure, -100) and
        // (max_exposure, 110) and the clamped gamma.
        new_brightness_handle_position.y = TGScriptUtils.LinearFormula(new Vector2(min_exposure, -100), new Vector2(max_exposure, 110), gamma_exposure.gamma);
        Singleton.Instance.UIPolaroidManager.BrightnessHandle.GetComponent<RectTransform>().anchoredPosition = new_brightness_handle_position;
    }

	/// <summary>
	/// Modifica la profundidad de foco
	/// </summary>
    void DepthOfFieldControl()
    {
        // Selfie mode disables the depth-of-field effect, so focus input is ignored there and
        // focus__value keeps its value.
        if(selfie_mode)
        {
            return;
        }

        // Solo aplica las modificaciones en profundidad  de foco cuando se esta aplicando un input en ello
        if (horizontal_leftstick == 0f)
        {
            // As with exposure, the step resets on release and otherwise grows by
            // horizontal_leftstick × 0.01 each frame before being added to focus__value.
            multiplier = 0f;
        }
        else
        {
            // Los valores se aneaden poco a poco para que sean progresivos
            multiplier += horizontal_leftstick * slider_speed;

        }

        // Se cambia el valor del slider con el valor leido
        focus__value += multiplier;
        // The 0..10 range matches the points (0, min_focal_length) and (10, max_focal_length) that
        // LinearFormula receives below.
        focus__value = Mathf.Clamp(focus__value, 0, 10);

        // Se cambia todo el valor de foco segun el valor del Slider
        depth_of_field_effect.focalLength = TGScriptUtils.LinearFormula(new Vector2(0, min_focal_length), new Vector2(10, max_focal_length), focus__value);

        // Si la distancia del foco es superior a 7, se realiza el efecto de emborronado en la imagen
        if (focus__value >= trigger_focal_size)
        {
            // Below trigger_focal_size, focalSize is left as it last was; from 7 to 10 it comes
            // from the points (7, 0.11) and (10, 2).
            depth_of_field_effect.focalSize = TGScriptUtils.LinearFormula(new Vector2(trigger_focal_size, 0.11f), new Vector2(10f, 2f), focus__value);
        }

        // Una vez el enfoque se realiza el cambio sobre la UI, es decir se actualiza el
        // diagrama lineal
        Vector3 new_dof_handle_position = Singleton.Instance.UIPolaroidManager.DOFHandle.GetComponent<RectTransform>().anchoredPosition;
        // The handle's x comes from the points (min_focal_length, 0) and (max_focal_length, 945)
        // applied to the focal length.
        new_dof_handle_position.x = TGScriptUtils.LinearFormula(new Vector2(min_focal_length, 0), new Vector2(max_focal_length, 945), depth_of_field_effect.focalLength);
        Singleton.Instance.UIPolaroidManager.DOFHandle.GetComponent<RectTransform>().anchoredPosition = new_dof_handle_position;

    }

    public void ToggleSelfieMode()
    {
        selfie_mode = !selfie_mode;
        // Pivot, character facing, player renderers, the Selfie layer weight and the
        // depth-of-field switch are set only by this method, so a toggle must re-run it.
        SetDefaultCameraPositionAndRotation();
    }

    void SetDefaultCameraPositionAndRotation()
    {
        // Needs character_controller_transform, which OnEnable caches before its own call.
        if (selfie_mode)
        {
            // Pon la rotación de la cámara en consonancia con la del personaje
            character_controller_transform.LookAt(character_controller_transform.position + TGScriptUtils.DirVectorIgnoringYValue(-normal_polaroid_offset));
            character_controller_transform.Rotate(0f, -70f, 0f); //Si, es raro y magico que de esto bien

            // Selfie mode shows the player's renderers and gives the Selfie animator layer full
            // weight; the normal branch below reverses both.
            Singleton.Instance.CharacterManager.ShowPlayerRenderers(true);
            Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Selfie"], 1);

            //Colocarla en la mano del player
            transform.position = Singleton.Instance.CharacterManager.EquipManager.HandBoneRight.transform.position;
            // The camera starts at the right hand bone, and pivot_point moves there too.
            pivot_point = transform.position;
            Vector3 euler_angles = character_controller_transform.rotation.eulerAngles;
            // Adding 180 degrees to the character's yaw points the camera back toward the
            // character.
            euler_angles.y += 180.0f;

            //Rotar la cámara acorde a la rotación del personaje
            transform.rotation = Quaternion.Euler(euler_angles);

            // OnEnable runs before Start, so the effect may not be cached yet when this method is
            // first reached.
            if (depth_of_field_effect == null)
            {
                depth_of_field_effect = GetComponent<DepthOfFieldScatter>();
            }

            depth_of_field_effect.enabled = false;

        }
        else
        {
            Singleton.Instance.CharacterManager.ShowPlayerRenderers(false);
            // The orbit pivot sits cam_height above the character and stays fixed until this
            // method runs again.
            pivot_point = new Vector3(character_controller_transform.position.x, character_controller_transform.position.y + cam_height, character_controller_transform.position.z);

            transform.position = pivot_point + normal_polaroid_offset;
            transform.rotation = Quaternion.LookRotation(normal_polaroid_offset);

            if (depth_of_field_effect == null)
            {
                depth_of_field_effect = GetComponent<DepthOfFieldScatter>();
            }

            depth_of_field_effect.enabled = true;

            Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Selfie"], 0);
        }
    }

    void AutoFocus()
    {
        // Casts up to ray_dist along the camera's forward and, on a hit, makes the struck object
        // the depth-of-field focal target.
        auto_focus_ray.origin = transform.position;
        auto_focus_ray.direction = transform.forward;

        if (Physics.Raycast(auto_focus_ray, out rch, ray_dist))
        {
            depth_of_field_effect.focalTransform = rch.transform;

            Debug.Log(rch.transform.name);

            Debug.DrawRay(auto_focus_ray.origin, auto_focus_ray.direction, Color.red, 5.0f);
        }
    }

}
