/*
 * Drives a side-mission character that reacts to the player and to its mission with speech-bubble
 * emojis rather than dialogue. Start wires player-detection range events, the mission's complete
 * and failed events, and island-change and teleport events. Each handler reads
 * mission_main.CurrentMissionState to decide which emoji list to show or hide, and showing_emoji
 * records whether a bubble has been requested. Completion and failure also set a Happy or Sad
 * animator trigger, a face value on the model and a timed hide of the bubble. SaveElement and
 * LoadElement carry the mission state through an SAIMissionSaveData record found by the object's
 * SGUID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SAISideMission : MonoBehaviour, SISaveElement
{
    private SAIPlayerDetection player_detection;
    private bool player_in_range;
    private SCharacterController character_controller;
    private Animator animator;
    /// <summary>
    /// Handle to the pending hide coroutine, kept so a newer completion or failure can stop the old
    /// timer before starting another.
    /// </summary>
    private IEnumerator routine_completed_emoji_lifetime;
    [SerializeField]
    private SSideMissionBase mission_main;
    /// <summary>
    /// Set by ShowEmoji and cleared by HideEmoji; the range handlers check it to avoid asking the
    /// speech bubble manager twice.
    /// </summary>
    private bool showing_emoji;
    [SerializeField]
    private SEnumEmoji incomplete_mission_emoji;
    [SerializeField]
    private SEnumEmoji complete_mission_emoji;
    [SerializeField]
    private SEnumEmoji failed_mission_emoji;
    [SerializeField]
    private SEmojiSentence incomplete_mission_emoji_sentence;
    [SerializeField]
    private SEmojiSentence complete_mission_emoji_sentence;
    [SerializeField]
    private SEmojiSentence failed_mission_emoji_sentence;
    /// <summary>
    /// Seconds a bubble stays up after completion or failure before EmojiHideInSeconds hides it.
    /// </summary>
    [SerializeField]
    private float lifetime_emoji_completed_mission = 6f;
    /// <summary>
    /// Strings handed to the speech bubble manager for each state, filled once in InitializeEmojis
    /// from either a single emoji or an emoji sentence.
    /// </summary>
    private List<string> list_emoji_incomplete = new List<string>();
    private List<string> list_emoji_complete = new List<string>();
    private List<string> list_emoji_failed = new List<string>();
    [SerializeField]
    protected SAIMissionSaveData ai_mission_save_data = new SAIMissionSaveData();
    private bool can_be_modified = true;
    private Renderer renderer;

    public SBaseSaveData DataToSave { get => ai_mission_save_data; }
    public bool CanBeModified { get => can_be_modified; set => can_be_modified = value; }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        player_detection = GetComponent<SAIPlayerDetection>();
        player_detection.OnPlayerEntersRange.AddListener(PlayerEntersRange);
        player_detection.OnPlayerExitsRange.AddListener(PlayerExitsRange);
        character_controller = Singleton.Instance.CharacterController;
        // Replaces any inspector value with the first SSideMissionBase on this object or its
        // children; every handler below relies on it being non-null.
        mission_main = transform.GetComponentInChildren<SSideMissionBase>();
        mission_main.mission_complete_event.AddListener(CompleteMission);
        mission_main.mission_failed_event.AddListener(FailedMission);
        // Island changes and teleports back to an island re-check the NOT_STARTED bubble, while
        // teleporting to a cave hides whatever bubble is up.
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(ShowStartEmoji);
        Singleton.Instance.TeleportCavesManager.OnTeleportToCave.AddListener(HideEmoji);
        Singleton.Instance.TeleportCavesManager.OnTeleportToIsland.AddListener(ShowStartEmoji);
        // Starts sad with face value 2, the same pairing used for every state except COMPLETE.
        animator.SetTrigger("Sad");
        ChangePimpolloFace(2);
        InitializeEmojis();
    }

    private void InitializeEmojis()
    {
        // For each state a single emoji takes precedence over a sentence; a list is cleared only
        // when one of its two sources is set, so with neither it stays empty.
        if(incomplete_mission_emoji != null)
        {
            list_emoji_incomplete.Clear();
            list_emoji_incomplete.Add(incomplete_mission_emoji.ID_NAME);
        }
        else if(incomplete_mission_emoji_sentence != null)
        {
            list_emoji_incomplete.Clear();
            list_emoji_incomplete.AddRange(incomplete_mission_emoji_sentence.ListStringSentence);
        }
        if (complete_mission_emoji != null)
        {
            list_emoji_complete.Clear();
            list_emoji_complete.Add(complete_mission_emoji.ID_NAME);
        }
        else if (complete_mission_emoji_sentence != null)
        {
            list_emoji_complete.Clear();
            list_emoji_complete.AddRange(complete_mission_emoji_sentence.ListStringSentence);
        }
        if (failed_mission_emoji != null)
        {
            list_emoji_failed.Clear();
            list_emoji_failed.Add(failed_mission_emoji.ID_NAME);
        }
        else if (failed_mission_emoji_sentence != null)
        {
            list_emoji_failed.Clear();
            list_emoji_failed.AddRange(failed_mission_emoji_sentence.ListStringSentence);
        }
    }
    private void PlayerEntersRange()
    {
        // Past NOT_STARTED the bubble follows the player's range; the NOT_STARTED bubble is
        // instead driven by island membership in ShowStartEmoji.
        if (mission_main.CurrentMissionState != SSideMissionBase.MISSIONSTATE.NOT_STARTED)
        {
            if (!showing_emoji)
            {
                ShowEmoji();
            }
        }
        // Mission logic runs on every entry, whatever the state and whether or not a bubble was
        // shown.
        mission_main.DoMissionLogic();
    }

    private void PlayerExitsRange()
    {
        if (mission_main.CurrentMissionState != SSideMissionBase.MISSIONSTATE.NOT_STARTED)
        {
            if (showing_emoji)
            {
                HideEmoji();
            }
        }
        // The mission gets its exit hook on every exit as well.
        mission_main.DoSomethingOnExitRange();
    }

    public void ShowStartEmoji()
    {
        // Only an unstarted mission is handled here; once started, island changes leave the bubble
        // alone.
        if (mission_main.CurrentMissionState == SSideMissionBase.MISSIONSTATE.NOT_STARTED)
        {
            // A character with no IslandGenerator parent never shows the start bubble and drops
            // any bubble it had.
            if (transform.GetComponentInParent<IslandGenerator>() == null)
            {
                if (showing_emoji)
                {
                    HideEmoji();
                }
            }
            else if (Singleton.Instance.CharacterManager.CurrentIsland == transform.GetComponentInParent<IslandGenerator>().transform)
            {
                // An object inactive in the hierarchy returns before ShowEmoji, so showing_emoji
                // keeps its previous value.
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                ShowEmoji();
            }
            else
            {
                if (showing_emoji)
                {
                    HideEmoji();
                }
            }
        }
    }

    void ShowEmoji()
    {
        // The flag is set before the switch, so a STARTED mission, which has no case, is marked as
        // showing without any bubble being requested.
        showing_emoji = true;
        switch (mission_main.CurrentMissionState)
        {
            case SSideMissionBase.MISSIONSTATE.NOT_STARTED:
                {
                    Singleton.Instance.SpeechBubbleManager.ShowListEmoji(list_emoji_incomplete, this.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE, _is_static: true);
                    break;
                }
            case SSideMissionBase.MISSIONSTATE.COMPLETE:
                {
                    Singleton.Instance.SpeechBubbleManager.ShowListEmoji(list_emoji_complete, this.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE, _is_static: true);
                    break;
                }
            case SSideMissionBase.MISSIONSTATE.FAILED:
                {
                    Singleton.Instance.SpeechBubbleManager.ShowListEmoji(list_emoji_failed, this.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE, _is_static: true);
                    break;
                }
        }     
    }

    void CompleteMission()
    {
        animator.SetTrigger("Happy");
        ChangePimpolloFace(0);
        Singleton.Instance.SpeechBubbleManager.ShowEmoji("Happy", this.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE);
        // HideEmojiRoutine acts only when showing_emoji is already true; the ShowEmoji call on the
        // manager just above does not set that flag.
        HideEmojiRoutine();
    }
    void FailedMission()
    {
        animator.SetTrigger("Sad");
        ChangePimpolloFace(2);
        Singleton.Instance.SpeechBubbleManager.ShowEmoji("Sad", this.gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE);
        HideEmojiRoutine();
    }

    void HideEmoji()
    {
        Singleton.Instance.SpeechBubbleManager.HideEmoji(this.gameObject);
        showing_emoji = false;
    }
    void HideEmojiRoutine()
    {
        if (showing_emoji)
        {
            // Stopping the earlier timer means only the latest completion or failure decides the
            // hide; e.g. with the default 6 s, a failure 4 s after completion hides the bubble 10
            // s after completion.
            if (routine_completed_emoji_lifetime != null)
            {
                StopCoroutine(routine_completed_emoji_lifetime);
                routine_completed_emoji_lifetime = null;
            }

            routine_completed_emoji_lifetime = EmojiHideInSeconds();
            StartCoroutine(routine_completed_emoji_lifetime);
        }
    }

    IEnumerator EmojiHideInSeconds()
    {
        yield return new WaitForSeconds(lifetime_emoji_completed_mission);

        HideEmoji();
    }

    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            // mission_main and animator are assigned in Start, so the first OnEnable, which runs before Start,
            // returns here; later re-enables restore the face for the current state.
            if(mission_main == null || animator == null)
            {
                return;
            }

            // Reapplies the look for the current state: Happy with face 0 when COMPLETE, Sad with
            // face 2 for the other three states.
            switch (mission_main.CurrentMissionState)
            {
                case SSideMissionBase.MISSIONSTATE.NOT_STARTED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.COMPLETE:
                    {
                        animator.SetTrigger("Happy");
                        ChangePimpolloFace(0);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.FAILED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.STARTED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
            }
        }
        
    }

    void ChangePimpolloFace(float _i)
    {
        // The first active child Renderer is found once and cached; it needs a second material,
        // since the face value goes to index 1.
        if(renderer == null)
        {
            renderer = this.GetComponentInChildren<Renderer>(false);
        }
        renderer.materials[1].SetFloat("_FaceNumber", _i);
    }

    public void SaveElement()
    {
        // DataToSave returns ai_mission_save_data, so the state written here is in the record that
        // PrepareToSave then handles with this transform.
        SAIMissionSaveData saidata = (SAIMissionSaveData)DataToSave;
        saidata.mission_state = mission_main.CurrentMissionState;
        saidata.PrepareToSave(transform);
    }
    public void LoadElement()
    {
        if(GetComponent<SGUID>() != null)
        {
            // Without an SGUID nothing loads; when the archipelago returns null for the GUID, the
            // ?? keeps the current record.
            ai_mission_save_data = (SAIMissionSaveData)Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? ai_mission_save_data;

            // Only the animator trigger and face follow the loaded state, and mission_main's state
            // is not changed here; animator must already be assigned by Start.
            switch (ai_mission_save_data.mission_state)
            {
                case SSideMissionBase.MISSIONSTATE.NOT_STARTED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.COMPLETE:
                    {
                        animator.SetTrigger("Happy");
                        ChangePimpolloFace(0);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.FAILED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
                case SSideMissionBase.MISSIONSTATE.STARTED:
                    {
                        animator.SetTrigger("Sad");
                        ChangePimpolloFace(2);
                        break;
                    }
            }
        }
    }
}

/// <summary>
/// Serializable save record that adds the mission state to the base save data.
/// </summary>
[System.Serializable]
public class SAIMissionSaveData : SBaseSaveData
{
    public SSideMissionBase.MISSIONSTATE mission_state;
}
