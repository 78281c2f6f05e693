/*
 * Drives a guardian's Animator, and an optional second neon Animator, by setting bool parameters
 * through hashes cached when the instance is created. Update counts elapsed time and, once per
 * time_between_idle seconds, rolls a chance to switch the idle variant. The public methods set the
 * head, give-item and reset parameters for other components to call. Start must run before any of
 * these, since it fetches the main Animator they all use. A trigger fires the birth parameter on
 * first contact with a collider tagged PlayerInteraction, and an animation event starts or stops a
 * particle system under the parent.
 */
using UnityEngine;
using System;

public class SGuardianAnimatorManager : MonoBehaviour
{
    private Animator anim_manager;

    [SerializeField]
    private Animator anim_manager_neon;

    [SerializeField]
    private float time_between_idle = 5.0f;
    private float current_timer_idle = 0.0f;
    [SerializeField]
    private float chance_to_show_different_idle = 20.0f; //Entre 0 (0%) y 100(100%)

    /// <summary>
    /// Parameter hashes must match the names in the Animator controller; an unknown hash is not a
    /// parameter of that controller.
    /// </summary>
    private int idle_01_hash = Animator.StringToHash("idle_01");
    private int idle_02_hash = Animator.StringToHash("idle_02");
    private int idle_03_hash = Animator.StringToHash("idle_03");

    private int head_out_hash = Animator.StringToHash("head_out");
    private int head_in_hash = Animator.StringToHash("head_in");
    private int give_item_hash = Animator.StringToHash("give_item");
    /// <summary>
    /// These two include the layer path, so they identify states by full path rather than naming
    /// parameters.
    /// </summary>
    private int give_state_hash = Animator.StringToHash("Base Layer.thinker_01_give");
    private int head_in_state_hash = Animator.StringToHash("Base Layer.thinker_01_head_in");
    private int birth= Animator.StringToHash("birth");

    private Collider animation_birth_trigger;
    private bool isHeadState = false;
    private bool is_birth_done = false;

    #region GETTERS
    public int GiveStateHash { get { return give_state_hash; } }
    public int HeadInStateHash { get { return head_in_state_hash; } }

    #endregion

    // Use this for initialization
    void Start()
    {
        anim_manager = GetComponent<Animator>();

        if (GetComponent<SphereCollider>())
        {
            animation_birth_trigger = GetComponent<SphereCollider>();
        }
        else {
            Debug.LogError(gameObject.name+" has no sphere collider");
        }

        // Needs an SAnimationEventLinker on the same object, or this line throws when Start runs.
        GetComponent<SAnimationEventLinker>().MyEvent.AddListener(GuardianVibration);
    }

    // Update is called once per frame
    void Update()
    {
        IdleUpdateLogic();
    }

    private void IdleUpdateLogic()
    {
        // The frame that reaches the threshold resets the timer without adding deltaTime, so each
        // interval runs one frame longer than time_between_idle.
        if (current_timer_idle >= time_between_idle)
        {
            current_timer_idle = 0.0f;

            if (UnityEngine.Random.Range(0f, 100f) < chance_to_show_different_idle)
            {
                RandIdle();
            }

        }
        else {
            current_timer_idle += Time.deltaTime;
        }
    }

    private void RandIdle()
    {
        // The int overload of Random.Range excludes the upper bound, so the result is 0 or 1. Each
        // case leaves exactly one idle bool true.
        switch (UnityEngine.Random.Range(0, 2))
        {

            case 0:
                SetBool(idle_01_hash, false);
                SetBool(idle_02_hash, true);
                SetBool(idle_03_hash, false);
                break;

            case 1:
                SetBool(idle_01_hash, false);
                SetBool(idle_02_hash, false);
                SetBool(idle_03_hash, true);
                break;

            default:
                SetBool(idle_01_hash, true);
                SetBool(idle_02_hash, false);
                SetBool(idle_03_hash, false);
                break;
        }

    }

    /// <summary>
    /// Writes the main Animator first and mirrors to the neon one only when it is assigned.
    /// </summary>
    private void SetBool(int _hash_id, bool _b) {

        anim_manager.SetBool(_hash_id, _b);
        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(_hash_id, _b);
    
    }

    public void EnterHeadState()
    {
        isHeadState = true;

        anim_manager.SetBool(head_in_hash, false);
        anim_manager.SetBool(head_out_hash, true);
        // The early return only skips the neon copy; the main Animator is already updated.
        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(head_in_hash, false);
        anim_manager_neon.SetBool(head_out_hash, true);
    }

    public void BacktoNormalState()
    {

        isHeadState = false;

        anim_manager.SetBool(head_in_hash, true);
        anim_manager.SetBool(head_out_hash, false);

        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(head_in_hash, true);
        anim_manager_neon.SetBool(head_out_hash, false);
    }

    public void DoGiveItem()
    {
        anim_manager.SetBool(idle_01_hash, false);
        anim_manager.SetBool(idle_02_hash, false);
        anim_manager.SetBool(idle_03_hash, false);
        anim_manager.SetBool(give_item_hash, true);
        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(idle_01_hash, false);
        anim_manager_neon.SetBool(idle_02_hash, false);
        anim_manager_neon.SetBool(idle_03_hash, false);
        anim_manager_neon.SetBool(give_item_hash, true);
    }

    /// <summary>
    /// Clears every idle variant, so no idle bool is true until RandIdle runs again.
    /// </summary>
    public void ResettingToIdle()
    {
        anim_manager.SetBool(idle_01_hash, false);
        anim_manager.SetBool(idle_02_hash, false);
        anim_manager.SetBool(idle_03_hash, false);

        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(idle_01_hash, false);
        anim_manager_neon.SetBool(idle_02_hash, false);
        anim_manager_neon.SetBool(idle_03_hash, false);
    }

    public void ResettingGive()
    {
        anim_manager.SetBool(give_item_hash, false);
        if (anim_manager_neon != null)
        {
            anim_manager_neon.SetBool(give_item_hash, false);
        }
        // Chains the end of the give animation straight into the head-out state.
        EnterHeadState();
    }

    public void ResettingHead()
    {
   
        isHeadState = false;
        anim_manager.SetBool(head_out_hash, false);
        anim_manager.SetBool(head_in_hash, false);
        if (anim_manager_neon == null) return;
        anim_manager_neon.SetBool(head_out_hash, false);
        anim_manager_neon.SetBool(head_in_hash, false);
    }

    public void GiveObjectEvent()
    {
        // GetComponentInParent also checks this object, then its ancestors; an IOGuardian must
        // exist on one of them.
        GetComponentInParent<IOGuardian>().ShowGivenItem();
    }

  

    public void ForceIdle()
    {
        RandIdle();
    }

    /// <summary>
    /// Event value 0 plays and 1 stops the first ParticleSystem found under the parent, which
    /// includes this object and its siblings; other values do nothing.
    /// </summary>
    private void GuardianVibration(int _num) {

        if (_num == 0)
        {
            transform.parent.GetComponentInChildren<ParticleSystem>().Play();
        }
        else if (_num== 1) {
            transform.parent.GetComponentInChildren<ParticleSystem>().Stop();
          
        }
    }

    private void OnTriggerEnter(Collider _object)
    {
        // is_birth_done limits the birth animation and sound to the first qualifying contact for
        // this instance.
        if (_object.tag.Equals("PlayerInteraction") && is_birth_done == false)
        {
            SetBool(birth, true);
            AkSoundEngine.PostEvent("EGuardianBirth",gameObject);
            is_birth_done = true;

        }
    }
}
