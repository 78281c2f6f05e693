/*
 * Completes a guitar side mission and, when this object has a camera puzzle behaviour and has a
 * side-mission interactable above it, blocks the character, moves the camera to this object and
 * has the interactable show its sentences. The handlers added to the interactable's
 * sentences-complete event are removed through RemoveListener, so they run once per completion.
 * GiveObjectCallback hands over the guitar once a conversation sentence raises its word event.
 */
using UnityEngine;
using System.Collections.Generic;

public class SSideMissionGuitar : SSideMissionBase
{

    [SerializeField]
    private GameObject guitar_go;

    [SerializeField]
    private ObjectAsset guitar_asset;

    [SerializeField]
    private SSong song_asset;

    public SSong SongAsset
    {
        get { return song_asset; }
    }

    void Start()
    {
    }

    public override void DoMissionLogic()
    {
    }

    public override void CompleteMission()
    {
        if (current_mission_state == MISSIONSTATE.COMPLETE)
            return;

        // Only logs when the song is not yet unlocked; the mission completes either way.
        if (!Singleton.Instance.SongsManager.IsSongUnblocked(song_asset))
        {
            Debug.Log("El adivino, el listillo");
        }

        base.CompleteMission();

        SCameraTemplePuzzleBehaviour camera_temple_puzzle_behaviour = GetComponent<SCameraTemplePuzzleBehaviour>();

        SIOAISideMissionInteractable interactable = transform.GetComponentInParent<SIOAISideMissionInteractable>();
        if (camera_temple_puzzle_behaviour != null && interactable != null)
        {
            // BackToNormal undoes this block by returning the character to the state it had
            // before.
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
            interactable.OnFinishedSentencesCompleteEvent.AddListener(camera_temple_puzzle_behaviour.SetSpecialConditionTrue);
            // RemoveListener detaches both handlers, so a later sentences-complete event does not
            // set the special condition again.
            interactable.OnFinishedSentencesCompleteEvent.AddListener(RemoveListener);
            camera_temple_puzzle_behaviour.CalculateCameraPosSimpleAndReturn(gameObject,
                                                                            interactable.ShowSentences, true, BackToNormal);
        }

        Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("SideMissionCompleted", transform, new Dictionary<string, object>()
					{ { "TypeMission",  "Guitar"} });
        
    }

    public void RemoveListener()
    {
        SCameraTemplePuzzleBehaviour camera_temple_puzzle_behaviour = GetComponent<SCameraTemplePuzzleBehaviour>();

        SIOAISideMissionInteractable interactable = transform.GetComponentInParent<SIOAISideMissionInteractable>();
        if (camera_temple_puzzle_behaviour != null && interactable != null)
        {
            interactable.OnFinishedSentencesCompleteEvent.RemoveListener(camera_temple_puzzle_behaviour.SetSpecialConditionTrue);
            interactable.OnFinishedSentencesCompleteEvent.RemoveListener(RemoveListener);
        }
    }

    private void BackToNormal()
    {
        Singleton.Instance.CharacterManager.ReturnToPreviousState();

    }

    public override void GiveObjectCallback()
    {
        // Unsubscribes before giving, so the guitar is handed over once even if more sentences
        // raise the word event.
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(GiveObjectCallback);
        base.GiveObject(guitar_go, guitar_asset, true);

        give_object_done = true;
    }
}
