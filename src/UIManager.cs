/*
 * Manages a set of interaction prompts, each a SoloFilledButton keyed by its TYPE_UI_INTERACT, and
 * keeps the shown prompt positioned over the character or boat. Awake collects every
 * SInteractButton child into dic_ui_types and hides them. SetVisibleInteract shows or hides one
 * prompt, picks its follow target from the player state, and plays a Blob animation limited by a
 * cooldown. When a filled button completes, the Complete animation plays and a coroutine fades
 * that prompt out before clearing current_ui. A mirror instance registers with MirrorManager,
 * follows the mirror character and returns early from show requests.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    public Vector3 height_offset_player = new Vector3(0f, 1f, 0f);
    public Vector3 height_offset_boat = new Vector3(0f, 1f, 0f);

    /// <summary>
    /// Selects where the instance registers and which character prompts follow in NORMAL state.
    /// </summary>
    [SerializeField]
    bool is_mirror_UI = false;

    Vector3 height_offset = new Vector3(0f, 1f, 0f);
    /// <summary>
    /// One prompt per interact type. Add throws if two children share a type.
    /// </summary>
    Dictionary<TYPE_UI_INTERACT, SoloFilledButton> dic_ui_types = new Dictionary<TYPE_UI_INTERACT, SoloFilledButton>();

    /// <summary>
    /// Compared with each new show request, so a different type blobs even during the cooldown.
    /// </summary>
    TYPE_UI_INTERACT last_ui_showed = TYPE_UI_INTERACT.NONE;

    /// <summary>
    /// The prompt being shown, which LateUpdate positions. It is null when nothing is shown.
    /// </summary>
    SoloFilledButton current_ui;
    GameObject follow_object;
    Transform follow_transform;
    public Sprite empty;
    GameObject panel_child;
    Vector2 follow_pos;
    bool has_to_follow = false;
    Canvas canvas_ui;

    [SerializeField]
    float time_between_blob = 2f;

    bool can_do_blob = true;

    /// <summary>
    /// The prompt playing its completion fade. ClearAllUI and hide requests leave its alpha alone
    /// so the fade can finish.
    /// </summary>
    SoloFilledButton ui_doing_completed;

    System.Collections.IEnumerator rutine_allow_blob;
    System.Collections.IEnumerator rutine_completed_anim;

    [SerializeField]
    float time_to_start_fade = 0.015f;
    [SerializeField]
    float time_to_alpha_0 = 0.01f;

    #region Initialize

    void Awake()
    {
        if(is_mirror_UI == false)
        {
            Singleton.Instance.UI_Manager = this;
        }
        // Its position is reset to zero by RefreshUI.
        panel_child = transform.GetChild(0).gameObject;

        
        SInteractButton[] interacts = GetComponentsInChildren<SInteractButton>(true);
        for(int i = 0; i < interacts.Length; i++)
        {

            dic_ui_types.Add(interacts[i].my_type_interact, interacts[i].GetComponent<SoloFilledButton>());
            // Prompts stay active and are hidden by alpha only.
            interacts[i].gameObject.SetActive(true);
        }

        canvas_ui = GetComponent<Canvas>();
        
        // ui_doing_completed is still null here, so every prompt ends at alpha 0.
        ClearAllUI();
    }

    void Start()
    {
        // Re-targets the shown prompt when the player switches between walking and the boat.
        Singleton.Instance.PlayerStateMachine.OnChangePlayerState.AddListener(delegate {OnChangePlayer();});

        if(is_mirror_UI)
        {
            Singleton.Instance.MirrorManager.UIInteractMirror = this;
        }
    }

    #endregion

    #region Update

    void Update()
    {
    }

    public void OnChangePlayer()
    {
        if(current_ui != null)
        {
            RefreshUI();
        }
    }

    void LateUpdate()
    {
        // Positions only when there is a follow target and a current prompt, and following is
        // enabled.
        if(follow_object == null)
        {
            return;
        }

        if(current_ui == null)
        {
            return;
        }

        if(has_to_follow == false)
        {
            return;
        }

        Vector3 pos_viewport = Singleton.Instance.CameraManager.GetCurrentCamera().WorldToViewportPoint(follow_transform.transform.position + height_offset);

        // No half size is subtracted here. On a 1920x1080 canvas, viewport (0.5, 0.5) gives (960,
        // 540) and (0, 0) gives (0, 0).
        Vector2 normalized_vector2 = new Vector2(pos_viewport.x * canvas_ui.GetComponent<RectTransform>().sizeDelta.x,
                                    pos_viewport.y * canvas_ui.GetComponent<RectTransform>().sizeDelta.y);

        current_ui.transform.GetComponent<RectTransform>().anchoredPosition = normalized_vector2;
    }
    #endregion

    public void ClearAllUI()
    {
        // Every prompt except the one playing its completion fade is hidden via alpha.
        foreach(KeyValuePair<TYPE_UI_INTERACT, SoloFilledButton> pair in dic_ui_types)
        {
            //Prevent canceling buttons
            if(pair.Value != ui_doing_completed)
            {
                pair.Value.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    /// <summary>
    /// To call the UIs
    /// </summary>
    public void SetVisibleInteract(bool _value, TYPE_UI_INTERACT _ui_type = TYPE_UI_INTERACT.NORMAL, bool has_to_follow_player = true, bool _clear_only_if_same = true)
    {
        // The mirror instance ignores show requests but still handles hides.
        if(_value == true)
        {
            if(is_mirror_UI)
            {
                return;
            }
        }
        
        // With _clear_only_if_same false, all prompts are hidden first. Otherwise, when the
        // requested type is not the current prompt, a hide only hides that prompt (closing it if
        // it is being filled) and returns with current_ui unchanged, while a show hides all other
        // prompts first.
        if(_clear_only_if_same == false)
        {
            ClearAllUI();

        }
        else
        {
            if(dic_ui_types[_ui_type] != current_ui)
            {   
                if(_value == false)
                {
                    dic_ui_types[_ui_type].GetComponent<CanvasGroup>().alpha = 0f;


                    SoloFilledButton ui_filled = dic_ui_types[_ui_type];

                    if(ui_filled != null && ui_filled.IsBeingFilled)
                    {
                        ui_filled.Close();
                        Debug.Log("Filled button closed " + _ui_type);
                    }

                    return;
                }
                else
                {
                    ClearAllUI();
                }
                
            }
            
        }

        // A new show cuts short a running completion fade: the completed prompt is hidden and
        // current_ui cleared before the new prompt is set.
        if(rutine_completed_anim != null)
        {
            if(_value == true)
            {
                StopCoroutine(rutine_completed_anim);
                EndAnimCompleted();
            }
        }

        //Checks where to follow
        if(Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL)
        {
            // In player states other than NORMAL and ONBOAT, the previous follow target and height
            // offset are kept.
            if(is_mirror_UI == false)
            {
                follow_object = Singleton.Instance.CharacterController.gameObject;
                follow_transform = Singleton.Instance.CharacterController.transform;
            }
            else
            {
                follow_object = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.gameObject;
                follow_transform = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform;
            }

            height_offset = height_offset_player;
        }

        else if(Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT)
        {
            follow_object = Singleton.Instance.BoatManager.gameObject;
            follow_transform = Singleton.Instance.BoatManager.transform;
            height_offset = height_offset_boat;
        }
        has_to_follow = has_to_follow_player;

        // Set for both show and hide. The dictionary indexer throws for a type with no child
        // button.
        current_ui = dic_ui_types[_ui_type];

        if(_value == true)
        {

            // A new type always blobs. The same type blobs only if time_between_blob has passed
            // since the last hide, so hiding and showing the same prompt within 2 s gives no blob.
            if(_ui_type != last_ui_showed)
            {
               StartCoroutine(RutineBlobAfterFrame(true, _ui_type));

            }
            else
            {
                if(can_do_blob == true)
                {
                    StartCoroutine(RutineBlobAfterFrame(true, _ui_type));
                }
            }

            last_ui_showed = _ui_type;

            // Stopping the cooldown mid-wait leaves can_do_blob false until the next hide restarts
            // it.
            if(rutine_allow_blob != null)
            {
                StopCoroutine(rutine_allow_blob);
            }

            current_ui.GetComponent<CanvasGroup>().alpha = 0.8f;

            // Clears any Complete state left from a previous completion.
            current_ui.transform.GetComponent<Animator>().SetBool("Complete", false);

        }
        else
        {
            //When this is called, the script SoloFilledButton calls the method DoCompleteAnimationOnActualUI
            //This prevents the fadeout of the completed UI animation

            if(ui_doing_completed != current_ui)
            {
                current_ui.GetComponent<CanvasGroup>().alpha = 0f;
                current_ui.Clear();

                //Safety to close the thing again
                SoloFilledButton ui_filled = dic_ui_types[_ui_type];

                if(ui_filled != null && ui_filled.IsBeingFilled)
                {
                    ui_filled.Close();
                    Debug.Log("Filled button closed " + _ui_type);
                }

                // A null follow_object stops LateUpdate from moving the hidden prompt.
                current_ui = null;
                follow_object = null;
            }
            
            if(rutine_allow_blob != null)
            {
                StopCoroutine(rutine_allow_blob);
            }

            // Each hide restarts the cooldown, so it counts from the latest hide.
            rutine_allow_blob = RutineAllowBlob();
            StartCoroutine(rutine_allow_blob);
        }       
    }

    IEnumerator RutineBlobAfterFrame(bool _value_blob, TYPE_UI_INTERACT _ui_to_set)
    {
        // Sets the Blob parameter after the end of the current frame, plus one more frame when
        // enabling. Prompts without an Animator are skipped.
        yield return new WaitForEndOfFrame();
        SoloFilledButton filled_set = dic_ui_types[_ui_to_set];

        if(filled_set.transform.GetComponent<Animator>() != null)
        {
            if(_value_blob == true)
            {
                yield return null;
                filled_set.transform.GetComponent<Animator>().SetBool("Blob", true);
            }
            else
            {
                filled_set.transform.GetComponent<Animator>().SetBool("Blob", false);
            }
        }
    }

    /// <summary>
    /// Re-targets the follow object, recentres panel_child and turns following back on, even if the
    /// prompt was shown with has_to_follow_player false.
    /// </summary>
    public void RefreshUI()
    {
        if(Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL)
        {
            
            if(is_mirror_UI == false)
            {
                follow_object = Singleton.Instance.CharacterController.gameObject;
                follow_transform = Singleton.Instance.CharacterController.transform;
            }
            else
            {
                follow_object = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.gameObject;
                follow_transform = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform;
            }

            height_offset = height_offset_player;

        }
        else if(Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT)
        {
            follow_object = Singleton.Instance.BoatManager.gameObject;
            follow_transform = Singleton.Instance.BoatManager.transform;
            height_offset = height_offset_boat;
        }

        panel_child.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        has_to_follow = true;

        if(current_ui != null)
        {
            current_ui.gameObject.SetActive(true);
        }
        
    }

    public void ModifyOffset(Vector2 _custom_offset)
    {

    }

    public void DeactivateAllUI()
    {
        ClearAllUI();
    }

    public void HideAllUI()
    {
        // Disabling only the Canvas component hides everything while the objects stay active.
        // ForceShowUI instead toggles the whole GameObject.
        canvas_ui.enabled = false;
    }


    public void ShowAllUI()
    {
        canvas_ui.enabled = true;
    }

    #region UI Button Circular Filled

    //Callbacks are optional
    public void ShowFilledButton(UnityAction _callback_positive, UnityAction _callback_negative)
    {
        // Expects a prompt already selected by SetVisibleInteract. Mouse input fills with a click,
        // and any other input type uses the A button.
        current_ui.gameObject.SetActive(true);

        if(Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
        {
            current_ui.StartLogic(_callback_positive, _callback_negative, BUTTONS.BUTTON_CLICK);
        }
        else
        {
            current_ui.StartLogic(_callback_positive, _callback_negative, BUTTONS.BUTTON_A);
        }
    }

    public void ForceStopFilledButton()
    {
        if(current_ui != null)
        {
            current_ui.Close();
        }
    }

    public void ForceShowUI(bool _value)
    {
        canvas_ui.gameObject.SetActive(_value);
    }

    #endregion

    #region Rutine Presevere Blob
    IEnumerator RutineAllowBlob()
    {
        // Blocks a same-type blob for time_between_blob seconds.
        can_do_blob = false;
        yield return new WaitForSeconds(time_between_blob);
        can_do_blob = true;
    }

    #endregion

    #region Rutine Completed Canvas
    
    public void DoCompleteAnimationOnActualUI()
    {
        // Unlike FilledIsCompleted, this completes whatever prompt is current without checking
        // which button finished.
        if(current_ui != null)
        {
            ui_doing_completed = current_ui;
            current_ui.transform.GetComponent<Animator>().SetBool("Complete", true);

            DoRutineCompleted();
        }

        
    }

    //SoloFilledButton sends the message that is completed the circular filled
    public void FilledIsCompleted(SoloFilledButton _filled_completed)
    {
        // Ignores completions from a button that is no longer the current prompt.
        if(_filled_completed == current_ui)
        {
            ui_doing_completed = current_ui;
            current_ui.transform.GetComponent<Animator>().SetBool("Complete", true);

            DoRutineCompleted();
        }
    }

    #endregion

    #region Fade Out

    void DoRutineCompleted()
    {
        // Restarting replaces any fade in progress, so only one completion fade runs.
        if(rutine_completed_anim != null)
        {
            StopCoroutine(rutine_completed_anim);
        }

        rutine_completed_anim = RutineCompletedAnim();
        StartCoroutine(rutine_completed_anim);
    }

    /// <summary>
    /// Waits time_to_start_fade seconds of summed frame time, then lerps alpha from its start value
    /// toward 0 at 1/time_to_alpha_0 per second. With the defaults at 60 fps, the first frame
    /// passes 0.015 s and sets alpha at parameter 0. The parameter then jumps to about 1.67, the
    /// loop ends, and EndAnimCompleted zeroes alpha.
    /// </summary>
    IEnumerator RutineCompletedAnim()
    {
        if(ui_doing_completed != null)
        {
            CanvasGroup cgroup_alpha = ui_doing_completed.GetComponent<CanvasGroup>();
            float alpha_start = cgroup_alpha.alpha;
            float actual_time = 0f;

            float time_fade_alpha = 0f;
            float delta_time_fade = 1f / time_to_alpha_0;

            while(true)
            {
                actual_time += Time.deltaTime;

                if(actual_time >= time_to_start_fade)
                {
                    cgroup_alpha.alpha = Mathf.Lerp(alpha_start, 0f, time_fade_alpha);
                    time_fade_alpha += Time.deltaTime * delta_time_fade;

                    if(time_fade_alpha > 1f)
                    {
                        break;
                    }
                }
                
                yield return null;
            }
            // Cleared first so SetVisibleInteract does not try to stop a finished coroutine.
            rutine_completed_anim = null;
            EndAnimCompleted();
        }
    }

    void EndAnimCompleted()
    {
        // Hides the completed prompt and also clears current_ui and follow_object, leaving nothing
        // shown.
        if(ui_doing_completed != null)
        {
            ui_doing_completed.GetComponent<CanvasGroup>().alpha = 0f;
            ui_doing_completed = null;
        }

        

        if(current_ui != null)
        {
            current_ui.Clear();

            current_ui = null;
            follow_object = null;
        }

    }

    #endregion



}
