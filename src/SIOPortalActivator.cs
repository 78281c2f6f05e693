/*
 * Drives a temple activator through blocked, unblocked and completed states. It starts blocked,
 * and UnblockActivator opens it for interaction. A completed hold on the fill button marks it
 * completed, walks the character to it and plays the give-energy animation; 0.85 s later
 * ActivateAll animates the glass and particles and calls SetGlassAsCompleted. That reveals the
 * portal and either hands a camera sequence the callbacks that run the emerge puzzle, dock the
 * boat and autosave, or, when loading, runs the emerge and docking directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SIOPortalActivator : IOBasicObject
{
    //adding link of portal gate to multiplate with the switch and open it
    [SerializeField]
    private GameObject portal_to_activate;

    [SerializeField]
    private ParticleSystem particles_glass_unblocked; 
    [SerializeField]
    private ParticleSystem particles_ray_completed;

    [SerializeField]
    private GameObject powerglass;
    private MeshRenderer powerglass_rend;

    [SerializeField]
    private Animator animator_portal_activator;

    [SerializeField]
    private ParticleSystem particles_loop_interact;
    [SerializeField]
    private ParticleSystem particles_interact_action; 

    //end adding multiplate

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.PICK;
        }
    }

    //DOCK DE PORTAL 
    [SerializeField]
    private IODockObject dock_to_place;
    private bool has_to_place_boat;

    public override void Start()
    {
        base.Start();

        CanInteract = false;

        if (portal_to_activate != null)
            portal_to_activate.SetActive(false);

        if (powerglass != null)
        {
            powerglass_rend = powerglass.GetComponent<MeshRenderer>(); 
        }

        object_data.is_blocked_data.is_blocked = true;

        //adding multiplate init
        if (particles_loop_interact != null)
        {
            // The particle helper is added at runtime, so later GetComponent calls for it depend
            // on Start having run.
            particles_loop_interact.gameObject.AddComponent<SObjectParticleSingle>();

            particles_loop_interact.GetComponent<SObjectParticleSingle>().StopParticle(false);
        }

        // Renderer.materials gives this renderer its own material instances, so these shader
        // values affect only this glass; both start at 0.
        for (int i = 0; i < powerglass_rend.materials.Length; i++)
        {
            powerglass_rend.materials[i].SetFloat("_ItsOn", 0f);
            powerglass_rend.materials[i].SetFloat("_VertexAnim", 0f);
        }

        //end adding multiplate
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Also callable from the inspector context menu; clears the blocked flag, enables interaction
    /// and starts the loop particles.
    /// </summary>
    [ContextMenu("Unblock")]
    public void UnblockActivator()
    {        
        object_data.is_blocked_data.is_blocked = false;
        CanInteract = true;

        SetAsUnblocked();
    }

    private void SetAsUnblocked()
    {               
        for (int i = 0; i < powerglass_rend.materials.Length; i++)
        {
        }
        if (particles_loop_interact != null)
        {
            particles_loop_interact.GetComponent<SObjectParticleSingle>().PlayParticle(false, false, false, true);
        }
        //end adding multiplate
    }

    [ContextMenu("Set as Completed")]
    private void SetGlassAsCompleted(bool _from_load = false)
    {
        if (portal_to_activate != null)
        {
            portal_to_activate.SetActive(true);
        }

        if (animator_portal_activator != null)
        {
            animator_portal_activator.SetBool("open", true);
        }


        // Invoked by name after 1 s, so the method name must stay in step with this string.
        Invoke("LaunchParticlesOpen", 1f);
        ShowParticlesInteraction();

        if (_from_load == false)
        {
            // Camera path: frames this activator and the emerge puzzle's affected object, passing
            // AfterOpenActivator and ChangePlayerToNormal as callbacks.
            if (GetComponent<SCameraTemplePuzzleBehaviour>() != null)
            {
                List<GameObject> list_objects_for_camera = new List<GameObject>();
                list_objects_for_camera.Add(this.gameObject);
                list_objects_for_camera.Add(GetComponent<SPuzzleEmerge>().object_affected.gameObject);
                if (GetComponent<SCameraTemplePuzzleBehaviour>() != null)
                {
                    GetComponent<SCameraTemplePuzzleBehaviour>().CalculatePosLighthouse(list_objects_for_camera, animator_portal_activator.gameObject, AfterOpenActivator, ChangePlayerToNormal);
                }
            }
        }
        else
        {
            // On load there is no camera sequence and no autosave; the emerge runs at once, and
            // the boat is docked now and again once all islands have emerged.
            SPuzzleEmerge puzzle_emerge = GetComponent<SPuzzleEmerge>();
            if (puzzle_emerge != null)
            {
                puzzle_emerge.DoPuzzleBehaviour();
            }

            PlaceBoatAtDock();
            Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(PlaceBoatAtDock);
        }

        if (GetComponent<SUnlockAchievementBase>() != null)
            GetComponent<SUnlockAchievementBase>().UnlockAchievement();
    }

    void ShowParticlesInteraction()
    {
        if(portal_to_activate != null)
        {
            portal_to_activate.GetComponentInChildren<ParticleSystem>().Play(true);
        }
    }

    void HideParticlesInteraction()
    {
        if (portal_to_activate != null)
        {
            portal_to_activate.GetComponentInChildren<ParticleSystem>().Stop(true);
        }
    }

    void LaunchParticlesOpen()
    {
        //adding for multiplate, to colorize
        if (particles_ray_completed != null)
        {
            particles_ray_completed.Play(true);
        }
        //end adding multiplate
    }

    /// <summary>
    /// Camera callback: emerges the puzzle, docks the boat, then autosaves so completion is stored.
    /// </summary>
    public void AfterOpenActivator()
    {
        SPuzzleEmerge puzzle_emerge = GetComponent<SPuzzleEmerge>();
        if (puzzle_emerge != null)
        {
            puzzle_emerge.DoPuzzleBehaviour();
        }

        PlaceBoatAtDock();

        Singleton.Instance.SaveManager.Autosave(true);
    }

    void PlaceBoatAtDock()
    {

        if (dock_to_place != null)
        {
            dock_to_place.ForcePlaceBoatAtDockingPoint();
            Singleton.Instance.BoatManager.SetActivePimpollo(false);
        }
    }

    /// <summary>
    /// Runs only while not completed and with nothing equipped. The player is held during the fill
    /// and released if the button is let go, and the analytics event is sent each time the button
    /// is shown, before the fill finishes.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        //Cuando este operativo este activador, se mostrara el boton
        if (!object_data.is_completed_data)
        {
            if (Singleton.Instance.CharacterManager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.NONE)
            {
                BlockPlayerInFilledButton();
                Singleton.Instance.UI_Manager.ShowFilledButton(FillCompleted, ReleasePlayerInFilledButton);
                Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("ArchipelagoCompleted");
            }
        }
    }

    void FillCompleted()
    {
        ReleasePlayerInFilledButton();
        object_data.is_completed_data.is_completed = true;
        CanInteract = false;

        Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI, true, true);

        float distance = TGScriptUtils.DistanceIgnoringYValue(transform.position, Singleton.Instance.CharacterController.transform.position);
        Singleton.Instance.CharacterInstructionSystem.StopExecutions();
        // Moves only when the horizontal distance exceeds radius_move_pos by more than 0.25; e.g.
        // with radius 1, a player 3 units away walks to the point 1 unit from the activator on the
        // player's side, while one 1.2 units away does not move.
        if(distance > radius_move_pos + 0.25f)
        {
            Vector3 go_to_point = transform.position + (Singleton.Instance.CharacterController.transform.position - transform.position).normalized * radius_move_pos;
            Singleton.Instance.CharacterInstructionSystem.MoveTo(go_to_point, 2f, 0);
        }
        Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 0.2f, 0);
        // When the queued move and look finish, DoAnimationAfterInstructions starts the animation.
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(DoAnimationAfterInstructions, 0);

        // World interaction stays stopped until ChangePlayerToNormal restarts it.
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
    }

    /// <summary>
    /// Horizontal distance from the activator at which the character stands to use it.
    /// </summary>
    [SerializeField]
    private float radius_move_pos = 1;
    void DoAnimationAfterInstructions()
    {
        StartAnimationGiveEnergy();

        Invoke("ActivateAll", 0.85f);
    }

    /// <summary>
    /// Virtual so subclasses can replace the animation; sets the use-mechanism flag and gives the
    /// UseMechanism layer full weight.
    /// </summary>
    protected virtual void StartAnimationGiveEnergy()
    {
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(
            Singleton.Instance.AnimatorManager.AnimatorHashId.use_mechanism, true);

        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["UseMechanism"], 1);
    }

    void ActivateAll()
    {
        StartCoroutine(RutineGlassColor());        

        for(int i = 0; i < powerglass_rend.materials.Length; i++)
        {
            powerglass_rend.materials[i].SetFloat("_VertexAnim", 1f);
        }

        if (particles_glass_unblocked != null)
        {
            particles_glass_unblocked.Play(true);
        }

        if (particles_interact_action != null)
        {
            particles_interact_action.Play(true);
        }

        // Loop particles are destroyed 0.2 s after the burst starts.
        Invoke("HideLoopInteractParticles", 0.2f);
        AkSoundEngine.PostEvent("ELighthouseRay", this.gameObject);
        // Music state built from the archipelago type, in the form
        // MusicIsland_<type>_LighthouseRay.
        Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString() + "_LighthouseRay");

        SetGlassAsCompleted(false);
    }

    /// <summary>
    /// Ramps _Desaturate on every glass material from the first frame's delta up to at least 1,
    /// about one second of frames; e.g. at 60 fps about 60 steps.
    /// </summary>
    IEnumerator RutineGlassColor()
    {
        float actual_time = 0;
        while(true)
        {
            actual_time += Time.deltaTime;
            yield return null;

            for (int i = 0; i < powerglass_rend.materials.Length; i++)
            {
                powerglass_rend.materials[i].SetFloat("_Desaturate", actual_time);
            }

            if (actual_time >= 1)
                break;
        }
    }

    void HideLoopInteractParticles()
    {
        if(particles_loop_interact != null)
        {
            Destroy(particles_loop_interact.gameObject);
        }
    }

    /// <summary>
    /// Returns control after the camera sequence: normal state, world interaction restarted and
    /// refreshed, and the UI reset by hiding it all and then showing it all.
    /// </summary>
    protected void ChangePlayerToNormal()
    {
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.WorldInteraction.StartWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        Singleton.Instance.UI_Manager.DeactivateAllUI();
        Singleton.Instance.UI_Manager.ShowAllUI();
    }

    public override void LoadElement()
    {
        base.LoadElement();

        // Completion takes priority over unblocking. A completed activator takes the load path, an
        // unblocked one only restarts its loop particles, and otherwise it stays blocked as Start
        // left it.
        if (object_data.is_completed_data == true)
        {
            SetGlassAsCompleted(true);
        }
        else if (object_data.is_blocked_data.is_blocked == false)
        {
            SetAsUnblocked();
        }
    }


}
