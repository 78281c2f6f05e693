/*
 * Plays the final lighthouse cinematic once the base activator calls StartAnimationGiveEnergy,
 * then moves the game to another archipelago. First it collects the player's emissive materials
 * and stores their default emission and saturation. Then StartCinematic runs these steps in order:
 * camera effect and sound, sphere spawn, character block, door trigger, glow to 1, bubble growth
 * with player shrink and desaturation, and a curve-driven move into inside_point.
 * CinematicFinished fades to black, and LoadAfterFade restores the player, unloads this object's
 * scene and, through the unload callback, loads archipelago_to_load. list_materials_player and
 * sphere_instantiated are shared by the steps, so they must be filled before the later steps read
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SIOPortalLastArchipelago : SIOPortalActivator
{
    /// <summary>
    /// Scene passed to PortalManager.LoadArchipelago only after this object's own scene has
    /// finished unloading.
    /// </summary>
    [SerializeField] SSceneField archipelago_to_load;
    /// <summary>
    /// Added to the player's position to place the sphere, once when the bubble starts growing and
    /// again on every frame of the move inside.
    /// </summary>
    [SerializeField] Vector3 offset_sphere;

    /// <summary>
    /// Final scale of the bubble
    /// </summary>
    [SerializeField] float final_birth_size;

    /// <summary>
    /// Point to go with bubble
    /// </summary>
    [SerializeField] Transform inside_point;
    /// <summary>
    /// Instantiated once per cinematic; BubbleGrowth and MovePlayerInsideTotem expect
    /// sphere_instantiated to exist and to have an Animator.
    /// </summary>
    [SerializeField] GameObject prefab_sphere;
    GameObject sphere_instantiated;

    /// <summary>
    /// Curve to animate player inside totem position
    /// </summary>
    public AnimationCurve curveX;

    /// <summary>
    /// animator lighthouse door
    /// </summary>
    [SerializeField] Animator animator_door;
    
    /// <summary>
    /// Distance the lighthouse will walk down
    /// </summary>
    [SerializeField] float distance_to_walk = 2f;

    /// <summary>
    /// Colliders to deactivate because trigger open need to point directly
    /// </summary>
    [SerializeField] List<Collider> list_colliders_deactivate = new List<Collider>();

    /// <summary>
    /// Waiting seconds to trigger emission after door anim
    /// </summary>
    [SerializeField] float seconds_after_door_anim_finished = 1f;

    /// <summary>
    /// Waiting seconds to trigger bubble growth after emission
    /// </summary>
    [SerializeField] float seconds_after_player_emission = 1f;

    /// <summary>
    /// Waiting seconds to go back to normal state after player inside totem
    /// </summary>
    [SerializeField] float seconds_after_player_inside_totem_finished = 1f;

    /// <summary>
    /// Time BubbleGrowth waits at its end; the scaling and colour fades it starts are not awaited,
    /// so this wait is what holds the cinematic before the move.
    /// </summary>
    [SerializeField] float seconds_animation_to_move = 5f;
    [SerializeField] float seconds_door_animation = 1f;
    [SerializeField] float seconds_birth = 1f;
    /// <summary>
    /// Divisor for the move's progress rate: 1 second gives progress 1 after about one second of
    /// frames.
    /// </summary>
    [SerializeField] float seconds_get_inside = 1f;
    /// <summary>
    /// Both defaults are read from the first collected material only, and stay 0 if the player has
    /// no material with _EmissiveIntensity.
    /// </summary>
    float default_saturation;
    float emissive_default;

    //List of the player materials to set emissive
    List<Material> list_materials_player = new List<Material>();

    /// <summary>
    /// Delay, in seconds, before the astonished trigger fires; it overlaps the one-second emission
    /// ramp instead of waiting for it.
    /// </summary>
    [SerializeField] float seconds_to_atonished = .25f;

    /// <summary>
    /// The player is snapped to first_scale, then shrinks to target_scale over seconds_to_scale
    /// after a 2 second delay; LoadAfterFade restores scale 1.
    /// </summary>
    [SerializeField] float first_scale = .75f;
    [SerializeField] float target_scale = .5f;
    [SerializeField] float seconds_to_scale = 2f;

    
    /// <summary>
    /// Materials are gathered before the coroutine starts, so every fade in the sequence finds the
    /// list already filled.
    /// </summary>
    protected override void StartAnimationGiveEnergy()
    {
        base.StartAnimationGiveEnergy();
        SetEmissiveMaterials();
        StartCoroutine(StartCinematic());
    }

    /// <summary>
    /// Walks every Renderer under the character manager and keeps each material slot whose shader
    /// has _EmissiveIntensity.
    /// </summary>
    void SetEmissiveMaterials()
    {
        List<Renderer> list_renderers = new List<Renderer>();
        list_renderers.AddRange(Singleton.Instance.CharacterManager.GetComponentsInChildren<Renderer>());

        for (int i = 0; i < list_renderers.Count; i++)
        {
            for (int j = 0; j < list_renderers[i].sharedMaterials.Length; j++)
            {
                if (list_renderers[i].sharedMaterials[j] != null && list_renderers[i].sharedMaterials[j].HasProperty("_EmissiveIntensity"))
                {
                    // The test reads sharedMaterials, but materials[j] is stored:
                    // Renderer.materials yields this renderer's own instances, so later SetFloat
                    // calls change only the player and not the shared assets.
                    list_materials_player.Add(list_renderers[i].materials[j]);
                }
            }
        }

        // With no matching materials, both fades return at once and the defaults keep 0.
        if (list_materials_player.Count > 0)
        {
            emissive_default = list_materials_player[0].GetFloat("_EmissiveIntensity");
            default_saturation = list_materials_player[0].GetFloat("_Saturation");
        }
    }

    /// <summary>
    /// Each yield on StartCoroutine or on an IEnumerator waits for that step to finish, so the
    /// steps below run strictly one after another.
    /// </summary>
    IEnumerator StartCinematic()
    {
        Singleton.Instance.AudioManager.SetActualArchipelagoState("None");

        Singleton.Instance.CameraController.CreateNewCameraTarget(null);
        Singleton.Instance.CameraController.SetCinematicFX("final_lh_totem_cinematic", true);

        AkSoundEngine.PostEvent("ELastLighthouseCinematicStarts", this.gameObject);
        yield return new WaitForSeconds(1.5f);

        // Spawned at the origin and moved next to the player only when BubbleGrowth starts.
        sphere_instantiated = Instantiate(prefab_sphere);
        sphere_instantiated.transform.position = Vector3.zero;

        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["CinematicLastTotem"], 1f, 1.5f);
 
        // The character is blocked and world interaction stopped before any movement, so player
        // input cannot interrupt the scripted positions.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.WorldInteraction.StopWorldInteraction();

        // Move lighthouse
        yield return StartCoroutine(MoveDoorDown());

        yield return new WaitForSeconds(seconds_after_door_anim_finished);

        // Emission to 1
        yield return StartCoroutine(PlayerEmmisiveToWhite());
        yield return new WaitForSeconds(seconds_after_player_emission);

        //player anim
        yield return StartCoroutine(BubbleGrowth());

        // Unity runs a yielded IEnumerator as a nested coroutine, which has the same effect as
        // wrapping it in StartCoroutine.
        yield return MovePlayerInsideTotem();

        yield return new WaitForSeconds(seconds_after_player_inside_totem_finished);
        
        CinematicFinished();
    }

    /// <summary>
    /// Fires the door trigger if an animator is set, then waits a fixed seconds_door_animation
    /// whether or not the animation has ended.
    /// </summary>
    IEnumerator MoveDoorDown()
    {
        if(animator_door != null)
        {
            // Clearing the trigger first makes sure it is set fresh for this run.
            animator_door.ResetTrigger("OpenDoor");
            animator_door.SetTrigger("OpenDoor");
        }
        Debug.Log("Move door started");

        yield return new WaitForSeconds(seconds_door_animation);
        Debug.Log("Move door finished");
    }

    /// <summary>
    /// Lerps every collected material from the first one's current intensity to _value. Progress
    /// grows by deltaTime/_seconds per frame; for example, _seconds 2 at deltaTime 0.02 adds 0.01
    /// per frame, so it takes 100 frames. Lerp clamps the factor, so the last frame writes exactly
    /// _value.
    /// </summary>
    IEnumerator PlayerEmissiveToValue(float _value, float _seconds = 1f)
    {
        if (list_materials_player.Count == 0)
            yield break;

        float from = list_materials_player[0].GetFloat("_EmissiveIntensity");
        float actual_time = 0f;
        float delta = 1 / _seconds;
        while (true)
        {
            actual_time += Time.deltaTime * delta;
            SetPlayerEmmisive(Mathf.Lerp(from, _value, actual_time));

            // Checked after the write so the final, clamped value is applied before the loop ends.
            if (actual_time >= 1f)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same timing as the emission fade, applied to _Saturation, starting from the first material's
    /// current value.
    /// </summary>
    IEnumerator PlayerSaturationToValue(float _value, float _seconds = 1f)
    {
        if (list_materials_player.Count == 0)
            yield break;

        float from = list_materials_player[0].GetFloat("_Saturation");
        float actual_time = 0f;
        float delta = 1 / _seconds;
        while (true)
        {
            actual_time += Time.deltaTime * delta;
            SetPlayerSaturation(Mathf.Lerp(from, _value, actual_time));

            if (actual_time >= 1f)
            {
                break;
            }
            yield return null;
        }
    }

    void SetPlayerSaturation(float _value)
    {
        for (int i = 0; i < list_materials_player.Count; i++)
        {
            list_materials_player[i].SetFloat("_Saturation", _value);
        }
    }

    void SetPlayerEmmisive(float _value)
    {
        for (int i = 0; i < list_materials_player.Count; i++)
        {
            list_materials_player[i].SetFloat("_EmissiveIntensity", _value);
        }
    }

    /// <summary>
    /// Invoke calls PlayerToAstonished by name after seconds_to_atonished while the one-second ramp
    /// to emission 1 is already running.
    /// </summary>
    IEnumerator PlayerEmmisiveToWhite()
    {
        Invoke("PlayerToAstonished", seconds_to_atonished);

        yield return StartCoroutine(PlayerEmissiveToValue(1f, 1f));
        
        Debug.Log("Player anim finished");
    }

    void PlayerToAstonished()
    {

        Singleton.Instance.AnimatorManager.GetComponent<Animator>().ResetTrigger("AstonishedLastTotem");
        Singleton.Instance.AnimatorManager.GetComponent<Animator>().SetTrigger("AstonishedLastTotem");
    }

    IEnumerator BubbleGrowth()
    {
        Debug.Log("Start bubble growth");

        // Places the sphere at the player plus offset_sphere before its animation trigger, so the
        // bubble grows around the player.
        sphere_instantiated.transform.position = Singleton.Instance.CharacterController.transform.position + offset_sphere;
        sphere_instantiated.GetComponent<Animator>().ResetTrigger("DoAnim");
        sphere_instantiated.GetComponent<Animator>().SetTrigger("DoAnim");

        yield return new WaitForSeconds(.5f);

        // Scale snaps at once; ScalePlayer then waits 2 seconds and shrinks to target_scale,
        // without being awaited.
        Singleton.Instance.CharacterController.transform.localScale = (Vector3.one * first_scale);
        StartCoroutine(ScalePlayer(target_scale, seconds_to_scale, 2f));

        Singleton.Instance.AnimatorManager.GetComponent<Animator>().ResetTrigger("StartBirthPose");
        Singleton.Instance.AnimatorManager.GetComponent<Animator>().SetTrigger("StartBirthPose");
        
        //player saturation
        StartCoroutine(PlayerSaturationToValue(0f, 1f));
        // Saturation to 0 and emission back to emissive_default run in parallel and are not
        // awaited; both finish within the seconds_animation_to_move wait if that is at least 1
        // second.
        StartCoroutine(PlayerEmissiveToValue(emissive_default, 1f));

        yield return new WaitForSeconds(seconds_animation_to_move);

    }

    /// <summary>
    /// Waits _delay, then lerps localScale from its current value to a uniform _value, with
    /// progress growing by deltaTime/_seconds per frame until it reaches 1.
    /// </summary>
    IEnumerator ScalePlayer(float _value, float _seconds, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        Vector3 from = Singleton.Instance.CharacterController.transform.localScale;
        float actual_time = 0f;
        float delta = 1 / _seconds;
        while (true)
        {
            actual_time += Time.deltaTime * delta;
            for (int i = 0; i < list_materials_player.Count; i++)
            {
                Singleton.Instance.CharacterController.transform.localScale = Vector3.Lerp(from, Vector3.one * _value, actual_time);
            }

            if (actual_time >= 1f)
            {
                break;
            }
            yield return null;
        }
    }


    /// <summary>
    /// curveX maps linear progress to the lerp factor, so the curve's shape sets the easing.
    /// Vector3.Lerp clamps the curve's output to 0..1.
    /// </summary>
    IEnumerator MovePlayerInsideTotem()
    {
        Debug.Log("Player inside totem started");

        float actual_time = 0f;
        Vector3 initial_pos = Singleton.Instance.CharacterController.transform.position;
        float delta = 1 / seconds_get_inside;
        while (true)
        {
            actual_time += Time.deltaTime * delta;

            Singleton.Instance.CharacterController.transform.position = Vector3.Lerp(initial_pos, inside_point.position, curveX.Evaluate(actual_time));

            // The sphere is moved with the player on every frame, keeping offset_sphere between
            // them.
            sphere_instantiated.transform.position = Singleton.Instance.CharacterController.transform.position + offset_sphere;

            // The frame is yielded before the check, so one frame passes at full progress before
            // the loop ends.
            yield return null;

            if (actual_time >= 1f)
            {
                break;
            }
        }

        Debug.Log("Player inside totem finished");

    }

    /// <summary>
    /// Called after cinematic is done. Player is inside totem and will change to normal mode
    /// </summary>
    void CinematicFinished()
    {
        Singleton.Instance.CameraController.SetCinematicFX("final_lh_totem_cinematic", false);
        Debug.Log("cinematic finished function");

        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.AnimatorManager.SetSpeedInput(0.01f);

        // LoadAfterFade is passed as the callback, so player restoration and scene unloading
        // happen behind the black screen.
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, LoadAfterFade, BASIC_COLORS.BLACK);
    }

    /// <summary>
    /// Puts the player back to emission 0, the saved saturation, scale 1 and cinematic layer weight
    /// 0, then unloads the scene holding this object.
    /// </summary>
    void LoadAfterFade()
    {
        ChangePlayerToNormal();
        SetPlayerEmmisive(0f);
        SetPlayerSaturation(default_saturation);
        Singleton.Instance.CharacterController.transform.localScale = Vector3.one;

        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["CinematicLastTotem"], 0f);

        
        // Unloads the scene this portal lives in; LogicAfterUnload loads the next archipelago only
        // from the unload callback.
        Singleton.Instance.SceneLoader.UnloadScene(
            gameObject.scene.name,
            LogicAfterUnload,
            ThreadPriority.High);

        Singleton.Instance.CameraController.ChangeTarget(Singleton.Instance.CameraController.CharacterTarget);
        Singleton.Instance.BoxDirectionUI.DeactivatePermanently();
    }
    void LogicAfterUnload()
    {
        Singleton.Instance.PortalManager.LoadArchipelago(archipelago_to_load);       
    }
}
