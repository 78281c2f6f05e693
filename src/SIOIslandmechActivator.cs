/*
 * A gem socket. When the player, with nothing equipped, completes the filled button, it walks them
 * into place, plays the give-energy animation and powers the laser emitter, mechanism launcher and
 * energy receiver found nearby. Completion is kept in object_data.is_completed_data and autosaved,
 * and LoadElement replays the activation without saving. As an IResetObject, Reset restarts the
 * ray of a completed socket. Timed steps are chained with Invoke by method name, so renaming
 * ActivateAll or ChangePlayerToNormal breaks them without a compile error.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SIOIslandmechActivator : IOBasicObject, IResetObject
{
    #region SERIALIZABLE VARIABLES
    [SerializeField]
    private ParticleSystem particle_system;

    [SerializeField]
    private float radius_move_pos = 1.25f;
    #endregion

    
    #region PRIVATE VARIABLES
    private SPuzzleLaserEmitter laser_emitter;
    private IOBasicMechanicLauncher puzzle_mechanism;
    private SEnergyReceiverComponent energy_receiver;
    private SObjectParticleSingle new_particle;
    #endregion

    #region GETTERS
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.GEM; } }
    #endregion

    // Use this for initialization
    void Awake()
    {
        
            // Searches under the parent, so the particle can sit on a sibling; when found, its
            // ParticleSystem replaces the serialized one.
            new_particle = transform.parent.GetComponentInChildren<SObjectParticleSingle>();
            if (new_particle != null)
            {
                particle_system = new_particle.GetComponent<ParticleSystem>();
            }
            else
            {
                Debug.LogError("particle inside ray emmiter not found");
            }
  

    }

    public override void Start()
    {

        if (laser_emitter == null)
        {
            InitializeLaserEmitter();
        }

        if (puzzle_mechanism == null)
        {
            InitializeMechanism();
        }

        energy_receiver = GetComponentInChildren<SEnergyReceiverComponent>();

    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        // Both this and OnTriggerEnter do nothing unless the needed object is equipped.
        if(!IsObjectNeededEquipped()) { return; }
        if (object_data.is_completed_data == false)
        {
            // The filled button only appears when the character has nothing equipped.
            if (Singleton.Instance.CharacterManager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.NONE)
            {
                BlockPlayerInFilledButton();
                Singleton.Instance.UI_Manager.ShowFilledButton(FillCompleted,ReleasePlayerInFilledButton);
            }
          
        }

    }

    public override void OnTriggerEnter(Collider _object)
    {
        if (!IsObjectNeededEquipped()) { return; }
        base.OnTriggerEnter(_object);
    }

    private void StartAnimationGiveEnergy()
    {
        // Sets the use_mechanism bool and raises the UseMechanism layer weight to 1 for the
        // give-energy pose.
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.use_mechanism, true);
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["UseMechanism"], 1.0f);
    }

    private void CancelAnimation()
    {
        Singleton.Instance.CharacterInstructionSystem.StopExecutions();
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.use_mechanism, false);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        if (object_data.is_completed_data == false)
        {
            particle_system.Simulate(0.0f, true, true);
            particle_system.gameObject.SetActive(false);
            particle_system.gameObject.SetActive(true);
            particle_system.Stop();
        }
        

    }

    private void FillCompleted()
    {
        ReleasePlayerInFilledButton();

        // Distance ignores Y. With radius_move_pos 1.25 the threshold is 1.5: a player 3 m away
        // walks to a point 1.25 m from the socket on the line toward them, while a player 1.4 m
        // away stays put.
        float distnace = TGScriptUtils.DistanceIgnoringYValue(this.transform.position, Singleton.Instance.CharacterController.transform.position);
        // Clears any earlier instructions so the queue holds only the move, the look-at and the
        // animation callback.
        Singleton.Instance.CharacterInstructionSystem.StopExecutions();

        if (distnace > (radius_move_pos + 0.25f))
        {
            Vector3 pos = this.transform.position + ((Singleton.Instance.CharacterController.transform.position - this.transform.position).normalized * radius_move_pos);
            Singleton.Instance.CharacterInstructionSystem.MoveTo(pos, 2.0f, 0.0f);
        }

        Singleton.Instance.CharacterInstructionSystem.LookAt(this.transform.position, 0.2f, 0.0f);
    
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(DoAnmationAfterInstructions, 0.0f);

        // World interaction stays off until ChangePlayerToNormal restarts it.
        Singleton.Instance.WorldInteraction.StopWorldInteraction();

        // Sockets with a camera puzzle behaviour frame both themselves and the island's totem,
        // falling back to an SIOTotemBranch. ChangePlayerToNormal is then passed as a callback
        // instead of being scheduled by Invoke.
        if (GetComponent<SCameraTemplePuzzleBehaviour>() != null)
        {
            List<GameObject> list_G = new List<GameObject>();
            list_G.Add(transform.gameObject);
            SIOTotem new_totem = GetComponentInParent<SIslandLogic>().GetComponentInChildren<SIOTotem>();
            GameObject totem_item;
            if (new_totem == null)
            {
                totem_item = GetComponentInParent<SIslandLogic>().GetComponentInChildren<SIOTotemBranch>().gameObject;
            }
            else           
            {
                totem_item = new_totem.gameObject;
            }
            list_G.Add(totem_item);
            GetComponent<SCameraTemplePuzzleBehaviour>().CalculatePosSpecialBehaviour(list_G,null,null, ChangePlayerToNormal,false, true);
        }

        Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("RayMechanismActivated", transform);

    }

    private void DoAnmationAfterInstructions()
    {
        StartAnimationGiveEnergy();
        // The mechanism activates 0.85 s after the animation starts; without the camera behaviour
        // the player is released at 2.25 s.
        Invoke("ActivateAll", 0.85f);
        if (GetComponent<SCameraTemplePuzzleBehaviour>() == null)
        {
            Invoke("ChangePlayerToNormal", 2.25f);
        }
    }

    private void ActivateAll()
    {
        AkSoundEngine.PostEvent("EGem", this.gameObject);
        ActivateParticles();
        ActivateMechanism();
    }

    private void ActivateMechanism(bool _from_load = false)
    {
    

        object_data.is_completed_data.is_completed = true;

        if (laser_emitter != null)
        {
            laser_emitter.DoPuzzleBehaviour();

        }

        if (puzzle_mechanism != null)
        {
            puzzle_mechanism.CanInteract = true;
        }

        if (energy_receiver != null)
        {
            energy_receiver.ForceEnergyReceived();
        }


        // Interaction is blocked here for live activations and loaded ones alike.
        BlockInteract();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        // A load only restores state: it skips the autosave and starts the particles itself,
        // because ActivateAll did not run.
        if (_from_load == false)
        {
            Singleton.Instance.SaveManager.Autosave(true);
        }
        else {
            ActivateParticles();
        }
    }

    private void ActivateParticles()
    {
        // Simulate(0, true, true) resets the system and its children to time zero. A stopped or
        // idle system then simply plays; a running one is restarted by toggling its GameObject.
        if (particle_system.isPlaying == false || particle_system.isStopped)
        {
            particle_system.Simulate(0.0f, true, true);
            particle_system.Play();
        }
        else {

            particle_system.Simulate(0.0f, true, true);
            particle_system.gameObject.SetActive(false);
            particle_system.gameObject.SetActive(true);
        }
    }

    private void ChangePlayerToNormal()
    {
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.WorldInteraction.StartWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        Singleton.Instance.UI_Manager.DeactivateAllUI();
        Singleton.Instance.UI_Manager.ShowAllUI();
    }

    private void InitializeLaserEmitter()
    {
        if (transform.parent)
        {
            laser_emitter = transform.parent.GetComponentInChildren<SPuzzleLaserEmitter>();
        }

        //Si esta conectado el pozo al totem el padre sera el contendor de arbol.
        if (laser_emitter == null && transform.parent.parent != null)
        {
            laser_emitter = transform.parent.parent.GetComponentInChildren<SPuzzleLaserEmitter>();
        }
    }

    private void InitializeMechanism()
    {
        if (transform.parent)
        {
            puzzle_mechanism = transform.parent.GetComponentInChildren<IOBasicMechanicLauncher>();
        }

        if (puzzle_mechanism == null && transform.parent.parent != null)
        {
            puzzle_mechanism = transform.parent.parent.GetComponentInChildren<IOBasicMechanicLauncher>();
        }
    }

    public void PreReset()
    {
        
    }

    public void Reset()
    {
        Debug.Log("Reset Totem");

        // Only a completed socket with an emitter restarts its ray; the emitter needs an SRay child.
        if (object_data.is_completed_data && laser_emitter != null)
        {
            laser_emitter.GetComponentInChildren<SRay>().DeactivateLaser();
            laser_emitter.GetComponentInChildren<SRay>().StartRay();
        }
    }

    public void PostReset()
    {
       
    }

    public override void LoadElement()
    {
        base.LoadElement();
        // Runs after the base load, so restored completion data decides whether the mechanism is
        // reactivated.
        if (object_data.is_completed_data )
        {
            ActivateMechanism(true);
        }
    }
}
