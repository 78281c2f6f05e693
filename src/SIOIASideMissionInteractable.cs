/*
 * Runs the dialogue for a side-mission character the player can interact with. InteractWithPlayer
 * blocks the character and UI, then StartConversation and ShowSentences pick a localized sentence
 * list by mission_main.CurrentMissionState and hand it to the conversation UI with a completion
 * callback. MissionAccepted starts the mission from the NOT_STARTED talk, and EndInteraction
 * releases the player, restores the look and fires the finish events. RefreshTexts reloads every
 * list on language change, and the mission state is saved and loaded through IOIASidemissionData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SIOAISideMissionInteractable : IOBasicObject
{
    /// <summary>
    /// Invoked from EndInteraction whenever a talk ends while the mission is STARTED, not only
    /// after the first one.
    /// </summary>
    public UnityEvent OnFinishedSentencesFirstTalkEvent = new UnityEvent();
    /// <summary>
    /// Invoked from EndInteraction whenever a talk ends while the mission is COMPLETE.
    /// </summary>
    public UnityEvent OnFinishedSentencesCompleteEvent = new UnityEvent();
    private SCharacterController character_controller;
    private Animator animator;
    [SerializeField]
    private SSideMissionBase mission_main;
    [SerializeField]
    private List<string> incomplete_sentences;
    [SerializeField]
    private List<string> visited_sentences;
    [SerializeField]
    private List<string> completing_sentences;
    /// <summary>
    /// Lines for a COMPLETE mission whose IsMissionStarted is false; filled only by RefreshTexts.
    /// </summary>
    private List<string> completing_sentences_mission_not_started = new List<string>();
    private IOIASidemissionData io_ia_sidemission_data = new IOIASidemissionData();
    /// <summary>
    /// Set while this character holds the player in the BLOCKED state, so EndInteraction restores
    /// the previous state once per interaction.
    /// </summary>
    private bool talking_to_ia;
    private Renderer renderer;

    public override SBaseSaveData DataToSave
    {
        get
        {
            return io_ia_sidemission_data;
        }
    }
    public override void Start()
    {
        animator = GetComponent<Animator>();
        character_controller = Singleton.Instance.CharacterController;
        // Overrides the serialized reference with the first SSideMissionBase on this object or its
        // children.
        mission_main = transform.GetComponentInChildren<SSideMissionBase>();
        animator.SetTrigger("Sad");
        ChangePimpolloFace(2);
        // Only ForceCompleteMission is subscribed here, and it removes itself when it runs, so the
        // completion look is applied once.
        mission_main.mission_complete_event.AddListener(ForceCompleteMission);
        Singleton.Instance.TextManager.OnLanguageChanged.AddListener(RefreshTexts);
        // Loads the sentences now as well as on every later language change.
        RefreshTexts();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        Interaction();
    }

    private void Interaction()
    {
        // These blocks come before StartConversation, and EndInteraction undoes each of them.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        talking_to_ia = true;
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        Singleton.Instance.CharacterManager.IsInputBlocked = true;
        Singleton.Instance.CharacterManager.ResetInput();
        Singleton.Instance.UI_Manager.DeactivateAllUI();
        StartConversation();
    }

    public void StartConversation()
    {
        if (mission_main.CurrentMissionState == SSideMissionBase.MISSIONSTATE.STARTED)
        {
            // Mission logic runs before the lines are chosen, so ShowSentences reads whatever
            // state it leaves.
            mission_main.DoMissionLogic();
        }

        // The give-object callback is added on every talk until give_object_done, and removed when
        // the talk ends.
        if (mission_main.gives_object && !mission_main.give_object_done)
        {
            Singleton.Instance.UIConversation.OnScentenceHasWord.AddListener(mission_main.GiveObjectCallback);
        }
        ShowSentences();
    }

    public void ShowSentences()
    {
        // Enqueues only when this object is not already the focused receiver, as when
        // MissionAccepted calls StartConversation again mid-interaction; EndInteraction dequeues
        // it once.
        if(Singleton.Instance.InputManager.GetGOFocused() != this.gameObject)
        {
                Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        }
        // FAILED has no lines of its own, so no dialogue opens and the interaction ends at once,
        // releasing the player.
        switch (mission_main.CurrentMissionState)
        {
            case SSideMissionBase.MISSIONSTATE.NOT_STARTED:
                {
                    animator.SetTrigger("Idle");
                    // Accepting closes the NOT_STARTED talk through MissionAccepted rather than
                    // EndInteraction.
                    Singleton.Instance.UIConversation.ShowSentences(incomplete_sentences, MissionAccepted, SUIConversation.TYPE_CONVERSATION.CONVERSATION, this.gameObject, 99);
                    break;
                }         
            case SSideMissionBase.MISSIONSTATE.COMPLETE:
                {
                    // IsMissionStarted chooses between the normal completion lines and the
                    // _COMPLETED_NOT_STARTED lines.
                    if(mission_main.IsMissionStarted)
                    {
                        Singleton.Instance.UIConversation.ShowSentences(completing_sentences, EndInteraction, SUIConversation.TYPE_CONVERSATION.CONVERSATION, this.gameObject, 99);
                    }
                    else
                    {
                        Singleton.Instance.UIConversation.ShowSentences(completing_sentences_mission_not_started, EndInteraction, SUIConversation.TYPE_CONVERSATION.CONVERSATION, this.gameObject, 99);
                    }
                    break;
                }
            case SSideMissionBase.MISSIONSTATE.STARTED:
                {
                    animator.SetTrigger("Idle");
                    Singleton.Instance.UIConversation.ShowSentences(visited_sentences, EndInteraction, SUIConversation.TYPE_CONVERSATION.CONVERSATION, this.gameObject, 99);
                    break;
                }
            case SSideMissionBase.MISSIONSTATE.FAILED:
                {
                    EndInteraction();
                    break;
                }
        }
    }
    
    void EndInteraction()
    {
        // RemoveListener does nothing when the callback was never added, so this runs safely for
        // every state and mission type.
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(mission_main.GiveObjectCallback);
        mission_main.DoSomethingOnExitRange();
        Singleton.Instance.InputManager.DequeReceiver();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        Singleton.Instance.CharacterManager.IsInputBlocked = false;
        // ReturnToPreviousState runs only when Interaction set BLOCKED, and the flag reset stops a
        // second ending from returning again.
        if (talking_to_ia)
        {
            Singleton.Instance.CharacterManager.ReturnToPreviousState();
            talking_to_ia = false;
        }

        // The look follows the state after the talk: NOT_STARTED, FAILED and STARTED go back to
        // Sad with face 2, while COMPLETE only invokes its event and leaves the face unchanged.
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
                    OnFinishedSentencesCompleteEvent.Invoke();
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
                    OnFinishedSentencesFirstTalkEvent.Invoke();
                    break;
                }
        }
    }

    void MissionAccepted()
    {
        // Accepting moves the mission to STARTED and runs its logic at once; if that already
        // completes it, the same interaction continues into the completion lines.
        mission_main.ChangeMissionState(SSideMissionBase.MISSIONSTATE.STARTED);
        mission_main.DoMissionLogic();
        if(mission_main.CurrentMissionState == SSideMissionBase.MISSIONSTATE.COMPLETE)
        {
            StartConversation();
        }
        else
        {
            EndInteraction();
        }
    }
    void CompleteMission()
    {
        animator.SetTrigger("Happy");
        ChangePimpolloFace(0);
        CanInteract = false;
        mission_main.mission_complete_event.RemoveListener(CompleteMission);
    }

    public void ForceCompleteMission()
    {
        animator.SetTrigger("Happy");
        ChangePimpolloFace(0);
        CanInteract = false;
        // Unsubscribing makes this run once per subscription, and CanInteract is set false.
        mission_main.mission_complete_event.RemoveListener(ForceCompleteMission);
    }

    void OnInputUseDown()
    {
        ForceNextSentence();
    }

    void OnInputClickDown()
    {
        ForceNextSentence();
    }
    void OnInputButtonADown()
    {
        ForceNextSentence();
    }
    void ForceNextSentence()
    {
        Singleton.Instance.UIConversation.ForceNextSentence();
    }

    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            // mission_main may still be unset before Start; STARTED leaves the current look as it
            // is.
            if (mission_main != null)
            {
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
                            break;
                        }
                }
            }
        }
    }

    void ChangePimpolloFace(float _i)
    {
        if (renderer == null)
        {
            // Caches the first active child Renderer; its second material must exist, since the
            // face value is written to index 1.
            renderer = this.GetComponentInChildren<Renderer>(false);
        }
        renderer.materials[1].SetFloat("_FaceNumber", _i);
    }

    void RefreshTexts()
    {
        // Each list is refetched from the mission_sentences section using mission_name plus a
        // suffix; e.g. mission_name Crab reads Crab_INCOMPLETE, Crab_VISITED, Crab_COMPLETED and
        // Crab_COMPLETED_NOT_STARTED.
        incomplete_sentences.Clear();
        incomplete_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("mission_sentences", mission_main.mission_name + "_INCOMPLETE");
        visited_sentences.Clear();
        visited_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("mission_sentences", mission_main.mission_name + "_VISITED");
        completing_sentences.Clear();
        completing_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("mission_sentences", mission_main.mission_name + "_COMPLETED");
        completing_sentences_mission_not_started.Clear();
        completing_sentences_mission_not_started = Singleton.Instance.TextManager.GetSubkeyTextList("mission_sentences", mission_main.mission_name + "_COMPLETED_NOT_STARTED");
    }

    public override void SaveElement()
    {
        base.SaveElement();
        // Writes the current mission state into the record that DataToSave returns.
        io_ia_sidemission_data.mission_state = mission_main.CurrentMissionState;
    }
    public override void LoadElement()
    {
        if (GetComponent<SGUID>() != null)
        {
            base.LoadElement();
            // object_data, filled by base.LoadElement, must be an IOIASidemissionData for this
            // cast; only the animator and face are then set from its state.
            io_ia_sidemission_data = (IOIASidemissionData)object_data;

            switch (io_ia_sidemission_data.mission_state)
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
/// Save record that adds the mission state to the base object data.
/// </summary>
[System.Serializable]
public class IOIASidemissionData : SBasicObjectData
{
    public SSideMissionBase.MISSIONSTATE mission_state;
}
