/*
 * Plays the child run particles while the character moves at 4.5 or more in the NORMAL state, and
 * stops them otherwise. Update handles speed crossings; OnChangeState, hooked to
 * CharacterManager's state-change event, handles state changes.
 */
using UnityEngine;

public class SParticlesRun : MonoBehaviour {
    
    /// <summary>
    /// Set once Update has stopped the effect for low speed. It gives one Stop per drop below 4.5
    /// and one Play when speed returns, not a call every frame.
    /// </summary>
    bool once = false;
    ParticleSystem run_particle_system;
    SCameraController CameraController;
    SCharacterManager CharacterManager;

    // Use this for initialization
    void Start () 
    {
        if (GetComponentInChildren<ParticleSystem>() != null)
        {
            run_particle_system = GetComponentInChildren<ParticleSystem>();
        }
        else
        {
            Debug.LogError("Particle system not found");
        }
        if (run_particle_system != null)
        {
            run_particle_system.Stop();
            // Kept stopped at first so it plays only once the speed and state conditions hold.
            run_particle_system.playOnAwake = false;
        }

        CameraController = Singleton.Instance.CameraController;
        CharacterManager = Singleton.Instance.CharacterManager;
        CharacterManager.CharacterStateChange.AddListener(OnChangeState);
    }

    // Update is called once per frame
    void Update () 
    {
        if (run_particle_system == null)
        {
            return;
        }

        if (Singleton.Instance.CharacterController.InitRigiVel < 4.5f && once == false)
        {
            run_particle_system.Stop();
            once = true;
        }

        if (Singleton.Instance.CharacterController.InitRigiVel >= 4.5f  && CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL 
            && once == true)
        {
            run_particle_system.Play();
            once = false;
        }
    }

    void OnChangeState()
    {
        // Leaving NORMAL stops the effect without changing once. A replay then comes from this
        // handler on a return to NORMAL at speed, or from Update after a dip below 4.5.
        if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.NORMAL && run_particle_system!=null)
        {
            run_particle_system.Stop();
        }

        if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL &&
            Singleton.Instance.CharacterController.InitRigiVel >= 4.5f && run_particle_system != null)
        {
            run_particle_system.Play();
            once = false;
        }
    }
}
