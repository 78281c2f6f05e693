/*
 * A lighthouse gem socket. With nothing equipped, interaction opens the gem door, blocks the
 * character and shows the filled button. Completing it plays the window and ray particles, waits 2
 * s, opens the ray emitter and waits the length of its lighthouse_rayemitter_open clip. It then
 * raises start_ray_event, activates each SLighthouseRay child and blocks further interaction.
 * Releasing early runs HideGem, which closes the door and returns the player to normal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SIOMechanismLighthouse : IOBasicObject
{
    [SerializeField]
    private SLighthouseAnimationManager lh_animation_manager;

    [SerializeField]
    private ParticleSystem window_system;

    [SerializeField]
    private ParticleSystem ray_system;

    [SerializeField]
    private ParticleSystem linerenderer_system;

    private List<SLighthouseRay> lighthouse_ray_list = new List<SLighthouseRay>();  
    private float clip_length;

    public UnityEvent start_ray_event =new UnityEvent();



    #region GETTERS
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.GEM; } }
    #endregion



    public override void Start()
    {
        // Rays are collected once here; rays added under this object later are not activated.
        lighthouse_ray_list.AddRange(GetComponentsInChildren<SLighthouseRay>());
        if(linerenderer_system != null)
        {
            linerenderer_system.gameObject.SetActive(false);
        }
        base.Start();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        if (Singleton.Instance.CharacterManager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.NONE)
        {
            lh_animation_manager.OpenGemDoor();

            {
                BlockPlayerInFilledButton();
                Singleton.Instance.UI_Manager.ShowFilledButton(StartParticleAnimation, HideGem);
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
                ShowGem();
            }
        }
   
    }


    private void StartParticleAnimation()
    {
        ReleasePlayerInFilledButton();
        StartCoroutine(ParticleCoroutine());
    }

    IEnumerator ParticleCoroutine()
    {
        window_system.Simulate(0.0f, true, true);
        window_system.Play();
        ray_system.Simulate(0.0f, true, true);
        ray_system.Play();
        yield return new WaitForSeconds(2.0f);
        StartAnimationCoroutine();

    }

    private void StartAnimationCoroutine()
    {
        lh_animation_manager.OpenRayEmitter();

        // If no clip has that name, clip_length keeps its earlier value (0 at first), so
        // activation follows with almost no delay.
        AnimationClip[] clipStates = lh_animation_manager.RayEmmiterAnim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clipStates.Length; i++)
        {
            if(clipStates[i].name == "lighthouse_rayemitter_open")
            {
                clip_length = clipStates[i].length;
            }
        }

        StartCoroutine(WaitForAnimationToFinish());
    }

    IEnumerator WaitForAnimationToFinish()
    {
        yield return new WaitForSeconds(clip_length);
        ActivateMechanism();
        if(linerenderer_system != null)
        {
            linerenderer_system.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("LineRenderer particle system not set on SIOMechanismLighthouse.");
        }
    }

    private void ActivateMechanism()
    {
        start_ray_event.Invoke();
        foreach (SLighthouseRay item in lighthouse_ray_list)
        {
            item.ActivateRay();
            Debug.Log("Lighthouse turned on");
        }
        // Closes the gem door and returns the character to normal once the rays are lit.
        HideGem();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        BlockInteract();

    }

    private void ShowGem()
    {
    }

    private void HideGem()
    {
        ReleasePlayerInFilledButton();
        lh_animation_manager.CloseGemDoor();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
}
