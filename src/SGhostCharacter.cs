/*
 * Controls a ghost character through two Animators. The root one takes pose and walking
 * parameters, and a child one takes the appear and disappear triggers. It also runs a particle
 * aura, raises player proximity events, walks the ghost to a point, and swaps the first material
 * of "Character" renderers when the player's appearance equals the lover gender. Awake caches the
 * components, and Start subscribes ChangeMaterial to the gender-change event on the singleton's
 * character selection. While Waving is true, Update turns the ghost toward the player every frame.
 * Show and Hide each clear the opposite trigger before setting their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SGhostCharacter : MonoBehaviour
{
    /// <summary>
    /// Backing field for Waving. Update reads it to decide whether to face the player.
    /// </summary>
    private bool waving;
    private SGhostAnimatorManager animator_manager;
    private Animator animator;
    /// <summary>
    /// Child Animator that plays the appear, disappear and ghost_birth triggers. It is kept apart
    /// from the root animator.
    /// </summary>
    private Animator scale_animator;

    private GameObject backpack_mat_go;
    private Material backpack_mat;

    [SerializeField]
    private GameObject character_mat_go;

    private Material character_mat;

    private Quaternion default_rotation;

    private IEnumerator actual_routine;

    // Avoids the ghost talking when the event is not played
    public bool IgnoreGhostInEventSpeechBubble { get; set; }

    private SLevelDetector level_detector;

    [SerializeField]
    private float default_opacity = 0.715f;

    private float fade_time = 2;

    private ParticleSystem aura;

    /// <summary>
    /// The ghost's own gender enum. SGhostGenerator uses it to pick a prefab; it is a separate type
    /// from SCharacterSelection.GENDER.
    /// </summary>
    public enum GENDER { MALE, FEMALE, NONBINARY }

    public UnityEvent OnPlayerTriggerEnter = new UnityEvent();
    public UnityEvent OnPlayerTriggerExit = new UnityEvent();

    /// <summary>
    /// These close-range events are raised only by PlayerEnterCloseRange and PlayerExitCloseRange,
    /// not by the trigger callbacks. Outside code reaches them through read-only properties.
    /// </summary>
    private UnityEvent OnPlayerEnterCloseRange = new UnityEvent();
    private UnityEvent OnPlayerExitCloseRange = new UnityEvent();

    public UnityEvent OnGhostHide = new UnityEvent();

    public UnityEvent OnGhostHideForever = new UnityEvent();

    public UnityEvent OnGhostShow = new UnityEvent();

    /// <summary>
    /// The setter pushes the value to the SWaving animator bool before storing it, so the field and
    /// the animator stay in step.
    /// </summary>
    public bool Waving
    {
        get { return waving; }
        set
        {
            if (value)
            {
                SetWaving(true);
            }
            else
            {
                SetWaving(false);
            }
            waving = value;
        }
    }

    public Animator GhostAnimator { get { return animator; } }

    public GameObject GhostMatGameobject { get { return character_mat_go; } }

    public UnityEvent PlayerEnterCloseRangeEvent { get { return OnPlayerEnterCloseRange; } }

    public UnityEvent PlayerExitCloseRangeEvent { get { return OnPlayerExitCloseRange; } }

    public SLevelDetector LevelDetector { get { return level_detector; } }

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // GetComponentsInChildren also returns the root Animator, hence the comparison. If several
        // child Animators exist, the last one found becomes scale_animator.
        Animator[] animators = GetComponentsInChildren<Animator>();
        for (int i = 0; i < animators.Length; i++)
        {
            if (animators[i] != animator)
            {
                scale_animator = animators[i];
            }
        }

        level_detector = GetComponentInChildren<SLevelDetector>();

        // The aura is found by child transform name, so that child must keep this exact name.
        aura = TGScriptUtils.GetFirstTransformInChildsByName(transform, "woman_fade_system").GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        default_rotation = transform.rotation;
        // From here on, every gender change reruns ChangeMaterial on this ghost.
        Singleton.Instance.CharacterSelection.OnGenderChanged.AddListener(ChangeMaterial);
    }

    private void Update()
    {
        if (waving)
        {
            // Example: ghost at y=2 and player at y=0.5 give heightDiff 1.5. The look target
            // becomes the player's position raised to y=2, the ghost's own height, so the ghost
            // only turns sideways and never tilts.
            float heightDiff = transform.position.y - Singleton.Instance.CharacterController.transform.position.y;
            transform.LookAt(Singleton.Instance.CharacterController.transform.position + new Vector3(0, heightDiff, 0));
        }
    }

    /// <summary>
    /// Depth-first search that checks _current itself before its children. It returns the first
    /// transform whose name matches, or null when none does.
    /// </summary>
    private Transform SearchBackpack(Transform _current, string _name)
    {
        if (_current.name == _name)
        {
            return _current;
        }
        for (int i = 0; i < _current.childCount; i++)
        {
            Transform result = SearchBackpack(_current.GetChild(i), _name);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    public void Rotate(bool _value)
    {
        animator.SetBool("RotateRudder", _value);
    }

    public void SetWaving(bool _value)
    {
        animator.SetBool("SWaving", _value);
    }

    public void SetEmergeLogic(bool _value)
    {
        animator.SetBool("EmergeLogic", _value);
    }

    public void SetWaiting(bool _value)
    {
        animator.SetBool("Waiting", _value);
    }

    public void SetWalking(bool _value)
    {
        animator.SetBool("Walking", _value);
    }

    public void SetWalkSpeed(float _value)
    {
        animator.SetFloat("SpeedWalk", _value);
    }

    public void SetClimbHigh(bool _value)
    {
        animator.SetBool("ClimbHigh", _value);
    }

    public void Show()
    {
        // 启动粒子特效
        aura.Play();

        // Clearing a pending disappear stops both triggers from being queued at once, which could
        // make the ghost vanish right after appearing.
        scale_animator.ResetTrigger("disappear");
        scale_animator.SetTrigger("appear");

        if (OnGhostShow != null)
        {
            OnGhostShow.Invoke();
        }
    }

    /// <summary>
    /// Unlike Show, this does not reset the disappear trigger and does not raise OnGhostShow.
    /// </summary>
    public void GhostBirthShow()
    {
        aura.Play();
        scale_animator.SetTrigger("ghost_birth");
    }

    public void HideForever()
    {
        // Hide runs first, so listeners get OnGhostHide before OnGhostHideForever.
        Hide();
        if (OnGhostHideForever != null)
        {
            OnGhostHideForever.Invoke();
        }
    }

    public void Hide()
    {
        aura.Stop();

        scale_animator.ResetTrigger("appear");
        scale_animator.SetTrigger("disappear");

        if (OnGhostHide != null)
        {
            OnGhostHide.Invoke();
        }
    }

    /// <summary>
    /// Sets the same triggers as Hide, but leaves the aura running and raises no OnGhostHide.
    /// </summary>
    public void InstantHide()
    {
        scale_animator.ResetTrigger("appear");
        scale_animator.SetTrigger("disappear");
    }

    public virtual void OnTriggerEnter(Collider _object)
    {
        // Only colliders tagged PlayerInteraction raise the events. The events are public fields,
        // so the null checks guard against outside code clearing them.
        if (_object.transform.tag == "PlayerInteraction")
        {
            if (OnPlayerTriggerEnter != null)
            {
                OnPlayerTriggerEnter.Invoke();
            }
        }
    }

    public virtual void OnTriggerExit(Collider _object)
    {
        if (_object.transform.tag == "PlayerInteraction")
        {
            if (OnPlayerTriggerExit != null)
            {
                OnPlayerTriggerExit.Invoke();
            }
        }
    }

    public void PlayerEnterCloseRange()
    {
        if (OnPlayerEnterCloseRange != null)
        {
            OnPlayerEnterCloseRange.Invoke();
        }
    }

    public void PlayerExitCloseRange()
    {
        if (OnPlayerExitCloseRange != null)
        {
            OnPlayerExitCloseRange.Invoke();
        }
    }

    public void SetMirror(bool _value)
    {
        animator.SetBool("Mirror", _value);
    }

    // 确保所有子对象上的 SBasicTrigger 状态正确。
    public void RefreshTriggers()
    {
        // Passing true includes inactive children, so triggers on disabled objects are refreshed
        // too.
        SBasicTrigger[] all_children_triggers = GetComponentsInChildren<SBasicTrigger>(true);

        foreach (SBasicTrigger t_trigger in all_children_triggers)
        {
            t_trigger.Refresh();
        }
    }

    /// <summary>
    /// Eases _Opacity from its current value to the target over _lerp_time seconds using the
    /// smootherstep curve 6t^5 - 15t^4 + 10t^3. Both materials lerp from the character material's
    /// start value.
    /// </summary>
    private IEnumerator OpacityFadeIn(float _target_opacity, float _lerp_time)
    {
        float start_opacity = character_mat.GetFloat("_Opacity");

        float current_time = 0;

        while (true)
        {
            current_time += Time.deltaTime;
            float t = current_time / (_lerp_time);

            // Example: t=0.25 gives 0.1035 and t=0.5 gives 0.5. On the last frame t can pass 1,
            // for example 1.1 gives about 1.012, but Mathf.Lerp clamps t, so the final value is
            // exactly the target.
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            character_mat.SetFloat("_Opacity", Mathf.Lerp(start_opacity, _target_opacity, t));
            backpack_mat.SetFloat("_Opacity", Mathf.Lerp(start_opacity, _target_opacity, t));

            if (current_time >= _lerp_time)
            {
                if (character_mat.GetFloat("_Opacity") == 0)
                {
                }
                break;
            }

            yield return null;
        }
    }

    // Moves the ghost to another position
    public void MoveGhostToPos(Vector3 _pos, float _ghost_speed, UnityAction _callback = null)
    {
        // The callback runs only after the ghost has arrived.
        StartCoroutine(MoveGhost(_pos, _ghost_speed, _callback));
    }

    /// <summary>
    /// Walks the ghost in a straight line at a constant speed, then switches the animator to the
    /// waiting pose.
    /// </summary>
    private IEnumerator MoveGhost(Vector3 _pos, float _speed, UnityAction _callback)
    {
        Vector3 initial_pos = transform.position;
        Vector3 target_pos = _pos;

        float actual_speed = _speed;

        SetWalking(true);

        while (true)
        {
            SetWalkSpeed(actual_speed);
            // Each frame the ghost steps speed*deltaTime toward the target, clamped so it never
            // passes the target.
            transform.position = Vector3.MoveTowards(transform.position, target_pos, Time.deltaTime * actual_speed);
            yield return null;

            // The distance is checked after the yield, so the move always lasts at least one
            // frame. It ends within 0.01 units of the target.
            if (Vector3.Distance(transform.position, target_pos) < 0.01f)
            {
                break;
            }
        }

        // On arrival the walk flag and speed are cleared, Waiting and EmergeLogic are set, and
        // waving stops, which also clears SWaving.
        SetWalking(false);
        SetWalkSpeed(0);
        SetWaiting(true);
        SetEmergeLogic(true);
        Waving = false;

        if (_callback != null)
        {
            _callback.Invoke();
        }
    }

    /// <summary>
    /// The material that ChangeMaterial or SGhostGenerator swapped out. ChangeMaterial puts it back
    /// when the appearances stop matching.
    /// </summary>
    private Material original_mat;

    public Material OriginalMat
    {
        get { return original_mat; }
        set { original_mat = value; }
    }

    /// <summary>
    /// When the player's appearance equals LoverGender, this loads that gender's shade_02 material
    /// into slot 0 of every SkinnedMeshRenderer named "Character" and keeps the replaced material.
    /// Otherwise it restores the kept material.
    /// </summary>
    public void ChangeMaterial()
    {
        // Firstly, change self Material

        if (Singleton.Instance.CharacterSelection.PlayerAppearence == Singleton.Instance.CharacterSelection.LoverGender)
        {
            Material new_mat = null;

            switch (Singleton.Instance.CharacterSelection.LoverGender)
            {
                case SCharacterSelection.GENDER.MALE:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_male_shade_02");

                    break;
                case SCharacterSelection.GENDER.FEMALE:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_female_shade_02");

                    break;
                case SCharacterSelection.GENDER.NONBINARY:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_nonbinary_shade_02");

                    break;
            }

            if (new_mat != null)
            {
                SkinnedMeshRenderer[] all_skinned = GetComponentsInChildren<SkinnedMeshRenderer>();

                for (int i = 0; i < all_skinned.Length; i++)
                {
                    if (all_skinned[i].name.Equals("Character"))
                    {
                        // Renderer.materials returns a copied array, so the edited array must be
                        // assigned back for the change to take effect.
                        Material[] new_materials = all_skinned[i].materials;

                        original_mat = new_materials[0];
                        new_materials[0] = new_mat;
                        all_skinned[i].materials = new_materials;
                    }
                }
            }
        }
        else
        {
            // If no material was ever swapped, there is nothing to restore and the renderers are
            // left as they are.
            if (original_mat != null)
            {
                SkinnedMeshRenderer[] all_skinned = GetComponentsInChildren<SkinnedMeshRenderer>();

                for (int i = 0; i < all_skinned.Length; i++)
                {
                    if (all_skinned[i].name.Equals("Character"))
                    {
                        Material[] new_materials = all_skinned[i].materials;

                        new_materials[0] = original_mat;

                        all_skinned[i].materials = new_materials;
                    }
                }
            }
        }
    }
}
