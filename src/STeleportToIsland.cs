/*
 * Teleports the player from a cave back to the island scene. PlayerFillA fades out the cave
 * ambience before running the base teleport. LoadAfterFade resets the player, starts loading the
 * island scene with SceneLoaded as its callback, switches the environment, saves the current cave
 * and applies any custom audio components. ActiveYielding then places the player, completes the
 * cave group for the DOORS_COMPLETED teleport type, activates the island scene and unloads the
 * cave scene. It finishes with an event, a fade, an island refresh and an autosave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class STeleportToIsland : STeleportBase
{
    private SBasicTrigger trigger_to_islands;

    [SerializeField]
    private TYPE_TELEPORT_CAVE type_teleport;

    private void Awake()
    {
        trigger_to_islands = GetComponent<SBasicTrigger>();
    }

    /// <summary>
    /// The empty override keeps STeleportBase.Start from running for this teleporter.
    /// </summary>
    public override void Start()
    {
    }

    public override void PlayerFillA()
    {
        // Wwise call that stops the EEnviroCave event on the player object over a 2000 ms
        // exponential fade.
        AkSoundEngine.ExecuteActionOnEvent("EEnviroCave",
                                           AkActionOnEventType.AkActionOnEventType_Stop,
                                           Singleton.Instance.CharacterController.gameObject,
                                           2000,
                                           AkCurveInterpolation.AkCurveInterpolation_Exp3
                                          );

        base.PlayerFillA();
    }

    protected override void LoadAfterFade()
    {
        ReleasePlayerInFilledButton();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        // The island scene name comes from TeleportCavesManager. Loading continues in SceneLoaded.
        Singleton.Instance.SceneLoader.LoadScene(Singleton.Instance.TeleportCavesManager.SceneFromIsland.name, SceneLoaded, ThreadPriority.High);

        Singleton.Instance.EnviroChanges.ChangeToEnviro(TYPE_ENVIRO.ISLANDS);

        SCavesLogic t_cave = Singleton.Instance.CavesManager.ActualCave;

        // The cave is saved here because ActiveYielding clears ActualCave later.
        if (t_cave != null)
        {
            //Saving Cave
            t_cave.SaveElement();

            Singleton.Instance.SaveManager.DoAutosaveUI();
        }

        // The custom music event and audio state are optional and apply only when those components
        // are on this object.
        if (GetComponent<SCustomEventName>() != null)
        {
            AkSoundEngine.PostEvent(GetComponent<SCustomEventName>().CustomNameEvent, this.gameObject);
            Debug.Log("Custom Event music " + GetComponent<SCustomEventName>().CustomNameEvent);
        }

        if (GetComponent<SCustomSetState>() != null)
        {
            Singleton.Instance.AudioManager.SetState(GetComponent<SCustomSetState>().StateGroupName, GetComponent<SCustomSetState>().StateValue);
        }
    }

    protected override void SceneLoaded()
    {
        StartCoroutine(ActiveYielding());
    }

    protected override IEnumerator ActiveYielding()
    {
        // Waits one frame after the load callback before looking up and using the loaded scene.
        yield return null;

        Scene scene_load = SceneManager.GetSceneByName(Singleton.Instance.TeleportCavesManager.SceneFromIsland.name);

        SceneManager.SetActiveScene(Singleton.Instance.SceneLoader.SceneManagers);

        // Both branches place the player at the teleport whose id is the enum cast to int. Only
        // DOORS_COMPLETED also completes the cave group, and only when the teleport used is an
        // STeleportGroupCaves.
        if (type_teleport == TYPE_TELEPORT_CAVE.DOORS_COMPLETED)
        {
            Singleton.Instance.TeleportCavesManager.TeleportUsed.PlacePlayerInFrontTeleportAsID((int)type_teleport);

            if (Singleton.Instance.TeleportCavesManager.TeleportUsed is STeleportGroupCaves)
            {
                STeleportGroupCaves s_group_comp = (STeleportGroupCaves)Singleton.Instance.TeleportCavesManager.TeleportUsed;
                s_group_comp.CompleteCaveLogic();
            }
        }
        else
        {
            Singleton.Instance.TeleportCavesManager.TeleportUsed.PlacePlayerInFrontTeleportAsID((int)type_teleport);
        }

        yield return null;

        TGScriptUtils.ActivateScene(scene_load);

        // Unloads the cave scene holding this teleporter only after the island scene has been
        // activated.
        SceneManager.UnloadScene(gameObject.scene.name);

        // Clears ActualCave now that the player has left the cave; LoadAfterFade already saved it.
        Singleton.Instance.CavesManager.ActualCave = null;

        // OnTeleportToIsland listeners fire after the player is placed and the cave scene is
        // unloaded.
        if (Singleton.Instance.TeleportCavesManager.OnTeleportToIsland != null)
        {
            Singleton.Instance.TeleportCavesManager.OnTeleportToIsland.Invoke();
        }

        // The fade, island refresh, interaction refresh and autosave run last, once the player is
        // in the island scene.
        Singleton.Instance.UIFadeManager.FadeIn(0, 1, null, BASIC_COLORS.BLACK);
        Singleton.Instance.CharacterManager.UpdateCurrentIsland();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        Singleton.Instance.SaveManager.Autosave(true);
    }
}
