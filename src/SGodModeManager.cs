/*
 * Debug toolkit that binds cheat actions to keys and on-screen buttons. Awake registers the
 * manager in Singleton and ensures an FPS counter. Start builds one GodModeCommand per key, wraps
 * each in an SGodModeButton and hands them to SGodModeUI. Update then polls those keys and feeds
 * FPS and elapsed time to the UI. Commands that need a choice, such as a tool, an island or a
 * speed change, ask SGodModeUI for a list of buttons and get the chosen index back through a
 * callback. That index is resolved against a freshly rebuilt copy of the same list. GodModeCommand
 * and VoidObject are defined at the end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class SGodModeManager : MonoBehaviour
{
    /// <summary>
    /// Gates key commands in Update; outside code reads it only through IsGodMode.
    /// </summary>
    bool is_in_god_mode=false;
    /// <summary>
    /// These three GameObjects are created lazily by GetButonsSpeedObjects and reused, so repeated
    /// speed menus do not pile up new objects.
    /// </summary>
    GameObject button_increase;
    GameObject button_decrease;
    GameObject button_default;
    /// <summary>
    /// list_commands and list_buttons are filled together in Start, so index a in one matches index
    /// a in the other.
    /// </summary>
    List<GodModeCommand> list_commands = new List<GodModeCommand>();
    List<SGodModeButton> list_buttons = new List<SGodModeButton>();
    SGodModeUI god_mode_UI;


    public bool IsGodMode
    {
        get
        {
            return is_in_god_mode;
        }
    }

    private SGodModeFPSCounter fps_counter;
    /// <summary>
    /// Seconds added from Time.deltaTime each frame since Start, passed to the UI for display.
    /// </summary>
    [SerializeField]
    private float timer_counter;

    private void Awake()
    {
        Singleton.Instance.GodModeManager = this;
        // Reuses a counter already on the GameObject so that a second one is not added.
        if (GetComponent<SGodModeFPSCounter>() == null)
        {
            fps_counter =  this.gameObject.AddComponent<SGodModeFPSCounter>();
        }
        else
        {
            fps_counter = this.GetComponent<SGodModeFPSCounter>();
        }
    }

    void Start()
    {
        //Asigno Comandos
        list_commands.Add(new GodModeCommand("Complete Actual Island", CompleteActualIsland, KeyCode.F1));
        list_commands.Add(new GodModeCommand("Reset Actual Island", ResetActualIsland, KeyCode.F2));
        list_commands.Add(new GodModeCommand("Give Energy Actual Island", GiveEnergyToAllObjectsInIsland, KeyCode.F3));
        list_commands.Add(new GodModeCommand("Emerge all Islands", EmergeAllIslands, KeyCode.F4));
        list_commands.Add(new GodModeCommand("Submerge all Islands", SubMergeAllIslands, KeyCode.F5));
        list_commands.Add(new GodModeCommand("Add All Objects", AddAllObjectsToInventory, KeyCode.F6));
        list_commands.Add(new GodModeCommand("Create Object", SpawnObjectButton, KeyCode.F7));
        list_commands.Add(new GodModeCommand("Reset Game", ResetGame, KeyCode.F8));
        list_commands.Add(new GodModeCommand("Reset to Menu", ResetGameToMenu, KeyCode.F9));
        list_commands.Add(new GodModeCommand("Refresh interaction", RefreshInteraction, KeyCode.F10));
        list_commands.Add(new GodModeCommand("Go To Boat", GoToBoat, KeyCode.F11));
        list_commands.Add(new GodModeCommand("Go To Nearest Island", GoToNearestIsland, KeyCode.F12));
        list_commands.Add(new GodModeCommand("Go To Island", MovePlayerToIsland, KeyCode.Alpha1));
        list_commands.Add(new GodModeCommand("Generate Totem Answers", GenerateTotemAnswers, KeyCode.Alpha2));
        list_commands.Add(new GodModeCommand("Reset Steam Achievements", ResetSteamAchievementsAndStats, KeyCode.Alpha3));
        list_commands.Add(new GodModeCommand("Rest player Full", ResetPlayerFull, KeyCode.Alpha4));
        list_commands.Add(new GodModeCommand("Skip Inquisition", SkipInquisition, KeyCode.Alpha8));
        list_commands.Add(new GodModeCommand("Change Player Gender", ToggerPlayerGender, KeyCode.Alpha9));
        list_commands.Add(new GodModeCommand("Toggle UI", ToggerUI, KeyCode.Alpha0));
        list_commands.Add(new GodModeCommand("Take Screenshot", TakeScreenshot, KeyCode.Space));
        list_commands.Add(new GodModeCommand("Random color actual island", RandomColorActualIsland, KeyCode.R));
        list_commands.Add(new GodModeCommand("Delete all save data", DeleteAllSavedata, KeyCode.K));
        list_commands.Add(new GodModeCommand("Go to totem", GoToTotemInIsland, KeyCode.T));

        for (int a = 0; a < list_commands.Count; a++)
        {
            // Each command gets its own SGodModeButton component on this GameObject; the UI later
            // copies these into its cloned prefab buttons.
            list_buttons.Add(gameObject.AddComponent<SGodModeButton>());
            list_buttons[a].Initialize(list_commands[a]);
        }
        // SGodModeUI registers itself in its own Awake, so reading it here in Start finds it when
        // both objects are loaded with the scene.
        god_mode_UI = Singleton.Instance.GodModeUI;
        state_machine = Singleton.Instance.StateMachine;

        // Without a UI the keys still work, but no on-screen buttons are created.
        if (god_mode_UI != null)
        {
            god_mode_UI.AddRegularButtons(list_buttons);
        }

        timer_counter = 0;
    }

    private StateMachine state_machine;
    private bool control_pressed;
    bool character_mesh_active = true;

    // Update is called once per frame
    void Update()
    {
        timer_counter += Time.deltaTime;

        // Key commands are polled only in MENU, INVENTORY and INTRO. In those states, with god
        // mode off, the method returns before the UI updates below. In any other state it skips
        // the keys and goes straight to the UI updates.
        if (state_machine.actual_state == GAME_STATE.MENU
            || state_machine.actual_state == GAME_STATE.INVENTORY
            || state_machine.actual_state == GAME_STATE.INTRO)
        {
            if (!IsGodMode)
            {
                return;
            }

            for (int a = 0; a < list_commands.Count; a++)
            {
                // GetKeyUp fires only on the frame the key is released, so holding a key runs its
                // command once.
                if (Input.GetKeyUp(list_commands[a].key))
                {
                    list_commands[a].action();
                }
            }
        }

        god_mode_UI.UpdateFPS(fps_counter.FPS);
        god_mode_UI.UpdateTimeCounter(timer_counter);

    }

    public void ResetActualIsland()
    {
        Debug.Log("Reset actual island");
        // The current island is looked up again before it is read, so the reset applies to where
        // the player is now; the island must carry an SResetIsland component.
        Singleton.Instance.CharacterManager.LookForCurrentIsland();
        if(Singleton.Instance.CharacterManager.CurrentIsland != null)
        {
            Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<SResetIsland>().Reset();
        }
    }

    public void GiveEnergyToAllObjectsInIsland()
    {
        if(Singleton.Instance.CharacterManager.CurrentIsland != null)
        {
            // GetComponentsInChildren without the includeInactive flag skips inactive children, so
            // only active receivers are forced.
            SEnergyReceiverComponent[] list_components = Singleton.Instance.CharacterManager.CurrentIsland.GetComponentsInChildren<SEnergyReceiverComponent>();
            foreach(SEnergyReceiverComponent temp in list_components)
            {
                temp.ForceEnergyReceived();
            }
        }
    }

    public void EmergeAllIslands()
    {
        List<IslandGenerator> list_islands = Singleton.Instance.IslandsManager.IslandsCreated;
        for (int a = 0; a < list_islands.Count; a++)
        {
            // Every emerge puzzle on every created island is forced, not just the current one.
            SPuzzleEmerge[] list_emerges = list_islands[a].GetComponentsInChildren<SPuzzleEmerge>();
            foreach(SPuzzleEmerge temp in list_emerges)
            {
                temp.ForcePuzzle();
            }
        }
    }

    public void SubMergeAllIslands()
    {
        List<IslandGenerator> list_islands = Singleton.Instance.IslandsManager.IslandsCreated;
        for (int a = 0; a < list_islands.Count; a++)
        {
            SPuzzleEmerge[] list_emerges = list_islands[a].GetComponentsInChildren<SPuzzleEmerge>();
            foreach (SPuzzleEmerge temp in list_emerges)
            {
                temp.ReverseForcePuzzle();
            }
        }
    }

    public void CompleteActualIsland()
    {
        // Energy is forced first, then every emerge puzzle on the island, and only then is the
        // island marked complete.
        GiveEnergyToAllObjectsInIsland();
        if (Singleton.Instance.CharacterManager.CurrentIsland != null)
        {
            SPuzzleEmerge[] list_emerges = Singleton.Instance.CharacterManager.CurrentIsland.GetComponentsInChildren<SPuzzleEmerge>();
            foreach (SPuzzleEmerge temp in list_emerges)
            {
                temp.ForcePuzzle();
            }
        }
        Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<SIslandLogic>().CompleteIsland(false);
    }

    public void RandomColorActualIsland()
    {
        // Both the island and its IslandGenerator must exist, or nothing happens.
        if(Singleton.Instance.CharacterManager.CurrentIsland != null && Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<IslandGenerator>() != null)
        {
            Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<IslandGenerator>().RandomColor();
        }
    }

    public void AddAllObjectsToInventory()
    {
        List<ObjectAsset> objects = new List<ObjectAsset>();
        var inventory = Singleton.Instance.InventoryManager;
        // Every ObjectAsset found under the Resources path ObjectAssets is considered.
        objects.AddRange(Resources.LoadAll<ObjectAsset>("ObjectAssets"));
        for (int a = 0; a < objects.Count; a++)
        {
            // Objects already held are skipped, so running the command twice adds no duplicates.
            if(!inventory.HasEspecificObject(objects[a]))
            {
                Singleton.Instance.InventoryManager.AddObjectToInventory(objects[a].obj);
            }

            list_buttons.Add(new SGodModeButton("Emerge all Islands", EmergeAllIslands));
        }
    }

    public void ResetGameToMenu()
    {
        // Loads the scene with build index 0.
        SceneManager.LoadScene(0);
    }

    public void ResetGame()
    {
        // Reloads the active scene by its build index, which restarts it from its initial state.
        Scene escena_actual = SceneManager.GetActiveScene();
        SceneManager.LoadScene(escena_actual.buildIndex);
    }

    public void SpawnObjectButton()
    {
        List<ObjectAsset> objects = new List<ObjectAsset>();
        objects.AddRange(Resources.LoadAll<ObjectAsset>("ObjectAssets/Tools"));

        List<UnityEngine.Object> list_objects = new List<UnityEngine.Object>();
        for(int a = 0; a < objects.Count; a++)
        {
            list_objects.Add(objects[a]);
        }

        // The UI makes one button per asset, labelled with the asset name; a click passes that
        // button's index to CreateObjectAtIndex.
        Singleton.Instance.GodModeUI.CreateButtonsSpawnObjects(list_objects, CreateObjectAtIndex);
    }

    public void CreateObjectAtIndex(int _indexSelected)
    {
        List<ObjectAsset> objects = new List<ObjectAsset>();
        // The index from the UI counts into a list loaded before, so it selects the right tool
        // only when both loads return the same assets in the same order.
        objects.AddRange(Resources.LoadAll<ObjectAsset>("ObjectAssets/Tools"));

        ObjectAsset temp = objects[_indexSelected];
        CreateObjectInFront(temp);
    }

    public void CreateObjectInFront(ObjectAsset _object)
    {
        Debug.Log("Have to cretae " + _object);
        if(_object != null && _object.obj.linked_obj != null)
        {
            GameObject temp_obj;
            // For placeable objects the prefab_to_place is spawned instead of linked_obj itself.
            if(_object.obj.linked_obj.GetComponent<BasicPlaceableObject>() != null)
            {
                temp_obj = Instantiate(_object.obj.linked_obj.GetComponent<BasicPlaceableObject>().prefab_to_place);
            }
            else
            {
                temp_obj = Instantiate(_object.obj.linked_obj);
            }
            Transform player_pos = Singleton.Instance.CharacterManager.PlayerFollow;
            // The object is placed DistancePlaceFront units along the forward axis of
            // PlayerFollow; with forward (0,0,1) and a distance of 2, it lands 2 units ahead on z.
            temp_obj.transform.position = player_pos.position + (player_pos.forward * Singleton.Instance.CharacterManager.EquipManager.DistancePlaceFront);
            Singleton.Instance.CharacterManager.EquipManager.PlaceObjectInIsland(temp_obj);

            if(temp_obj.GetComponent<SBaseBox>() != null)
            {
                // Spawned boxes have their Animator removed.
                Destroy(temp_obj.GetComponent<Animator>());
            }
        }
    }

    public void RefreshInteraction()
    {
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    public void GoToBoat()
    {
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.ONBOAT, false);
    }

    public void MovePlayerToIsland()
    {
        List<SIslandLogic> list_islands = new List<SIslandLogic>();
        // Only active SIslandLogic components under the current archipelago are listed, in
        // hierarchy order; MoveToIslandAtIndex rebuilds this same list to resolve the chosen
        // index.
        list_islands.AddRange(Singleton.Instance.ActualArchipelago.GetComponentsInChildren<SIslandLogic>());
        List<UnityEngine.Object> list_objects = new List<UnityEngine.Object>();
        for (int a = 0; a < list_islands.Count; a++)
        {
            list_objects.Add(list_islands[a]);
        }
        Singleton.Instance.GodModeUI.CreateButtonsSpawnObjects(list_objects, MoveToIslandAtIndex);
    }

    public void MoveToIslandAtIndex(int _index_island)
    {
        List<SIslandLogic> list_islands = new List<SIslandLogic>();
        list_islands.AddRange(Singleton.Instance.ActualArchipelago.GetComponentsInChildren<SIslandLogic>());
        // The index must fall within the rebuilt list, so the archipelago must not have changed
        // since the buttons were made.
        SIslandLogic temp = list_islands[_index_island];

        if (temp != null)
        {
            // A dock is preferred, with the player placed 2 units above it. Otherwise the first
            // custom object is used, with 10 units of height. With neither, the position is left
            // as it is, but the boat focus is still released and the player state is still set to
            // NORMAL.
            IODockObject dock = temp.GetComponentInChildren<IODockObject>();
            if (dock != null)
            {
                Singleton.Instance.CharacterController.SetPosition(dock.transform.position + (Vector3.up * 2));
            }
            else if (temp.GetComponent<IslandGenerator>().parent_custom_objects.transform.childCount > 0)
            {
                Singleton.Instance.CharacterController.SetPosition(temp.GetComponent<IslandGenerator>().parent_custom_objects.transform.GetChild(0).transform.position + (Vector3.up * 10));
            }
            Singleton.Instance.BoatManager.ReleaseFocusGodMode();
            Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL, false);
        }
    }

    public void GoToNearestIsland()
    {
        // Uses the same landing rules as MoveToIslandAtIndex: dock plus 2 units up, else first
        // custom object plus 10 units up.
        IslandGenerator temp = Singleton.Instance.IslandsManager.GetClosestIsland();
        if (temp != null)
        {
            IODockObject dock = temp.GetComponentInChildren<IODockObject>();
            if(dock != null)
            {
                Singleton.Instance.CharacterController.SetPosition(dock.transform.position + (Vector3.up * 2));
            }
            else if(temp.parent_custom_objects.transform.childCount > 0)
            {
                Singleton.Instance.CharacterController.SetPosition(temp.parent_custom_objects.transform.GetChild(0).transform.position + (Vector3.up * 10));
            }
            Singleton.Instance.BoatManager.ReleaseFocusGodMode();
            Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL, false);
        }
    }

    public void GenerateTotemAnswers()
    {
        Singleton.Instance.QAManager.GenerateRandomAnswers();
    }

    
    public void ModifyPlayerSpeed()
    {
        // Passing false keeps the speed buttons open after each click, so the speed can be changed
        // several times; only the exit button closes the menu.
        Singleton.Instance.GodModeUI.CreateButtonsSpawnObjects(GetButonsSpeedObjects(), ModifyPlayerSpeedAtIndex, false);
    }

    public void ResetSteamAchievementsAndStats()
    {
        SAchievementsManager.Instance.ResetAllStatsAndAchievements();
    }

    public void ModifyPlayerSpeedAtIndex(int _index)
    {
        // Indexes follow the order returned by GetButonsSpeedObjects: 0 is increase, 1 decrease, 2
        // default. The exit button's index is handled by the UI and does not reach here.
        if(_index == 0)
        {
            Singleton.Instance.CharacterManager.IncreaseCharacterSpeed();
        }
        else if (_index == 1)
        {
            Singleton.Instance.CharacterManager.DecreaseCharacterSpeed();
        }
        else if (_index == 2)
        {
            Singleton.Instance.CharacterManager.ResetCharacterSpeed();
        }
    }

    public void TakeScreenshot()
    {
        // Every capture uses the same file name, so each new screenshot replaces the last one.
        Application.CaptureScreenshot("Screenshot.png");
    }

    /// <summary>
    /// The three empty child GameObjects exist only so the UI can label buttons with their names;
    /// each is recreated only if it has been destroyed.
    /// </summary>
    private List<UnityEngine.Object> GetButonsSpeedObjects()
    {
        if(button_increase == null)
        {
            button_increase = new GameObject();
            button_increase.transform.SetParent(this.transform);
            button_increase.name = "Increase Speed";
        }
        if(button_decrease == null)
        {
            button_decrease = new GameObject();
            button_decrease.name = "Decrease Speed";
            button_decrease.transform.SetParent(this.transform);
        }
        if(button_default == null)
        {
            button_default = new GameObject();
            button_default.name = "Default Speed";
            button_default.transform.SetParent(this.transform);
        }

        List<UnityEngine.Object> list = new List<UnityEngine.Object>();
        list.Add(button_increase);
        list.Add(button_decrease);
        list.Add(button_default);

        return list;
    }

    public void ResetPlayerFull()
    {
        Debug.Log("Reset player");
        Singleton.Instance.CharacterManager.ResetPlayerFully(true);
    }

    public void LowGraphics()
    {
        // Quality level indexes refer to the project's QualitySettings list. Passing true also
        // applies the changes that are costly to switch.
        QualitySettings.SetQualityLevel(1, true);
    }

    public void HighGraphics()
    {
        QualitySettings.SetQualityLevel(0, true);
    }

    public void ConfigureController()
    {
        Singleton.Instance.InputManager.ConfigureCustomController();
    }

    public void SkipInquisition()
    {
        // The first SIslandLogic under the archipelago, found even when inactive, is activated.
        // The mirror puzzle is then started and all key objects are taken from the inventory.
        Singleton.Instance.ActualArchipelago.GetComponentInChildren<SIslandLogic>(true).gameObject.SetActive(true);
        Singleton.Instance.ActualArchipelago.GetComponentInChildren<SMirrorPuzzle>(true).StartLogicPuzzle();
        Singleton.Instance.InventoryManager.RemoveAllKeyObjects();
    }

    public void ToggerPlayerGender()
    {
        Singleton.Instance.CharacterSelection.TogglePlayerAppearence();
    }

    public void ToggerUI()
    {
        Singleton.Instance.CanvasHack.ToggleCanvasHack();
    }

    public void TogglePlayerMesh()
    {
        SkinnedMeshRenderer[] renderers = Singleton.Instance.CharacterController.GetComponentsInChildren<SkinnedMeshRenderer>();
        // The shared flag starts true, so the first call hides every skinned mesh on the character
        // and the next call shows them again.
        character_mesh_active = !character_mesh_active;
        for (int a = 0; a < renderers.Length; a++)
        {
            renderers[a].enabled = character_mesh_active;
        }
    }

    public void DeleteAllSavedata()
    {
        // Both folders are deleted recursively and then recreated empty, so they exist afterwards
        // even if they were missing before.
        if (System.IO.Directory.Exists(Application.persistentDataPath + "/SaveData"))
        {
            System.IO.Directory.Delete(Application.persistentDataPath + "/SaveData", true);
        }
        if (System.IO.Directory.Exists(Application.persistentDataPath + "/PolaroidData"))
        {
            System.IO.Directory.Delete(Application.persistentDataPath + "/PolaroidData", true);
        }

        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/SaveData");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/PolaroidData");
    }

    public void GoToTotemInIsland()
    {
        Transform island = Singleton.Instance.CharacterManager.CurrentIsland;
        if(island != null)
        {
            SIOTotem totem = island.GetComponentInChildren<SIOTotem>(true);
            if(totem != null)
            {
                // The search includes inactive totems, and the player is set 1.5 units along the
                // totem's right axis.
                Singleton.Instance.CharacterController.SetPosition(totem.transform.position + (totem.transform.right * 1.5f));
            }
        }
    }
}

/// <summary>
/// Pairs a display name and a callback with the key that triggers it; SGodModeManager builds these
/// with new and invokes action on key release.
/// </summary>
public class GodModeCommand : UnityEngine.Object
{
    public UnityEngine.Events.UnityAction action;
    public string name_command;
    public KeyCode key;

    public GodModeCommand(string _name, UnityEngine.Events.UnityAction _action, KeyCode _key)
    {
        action = _action;
        name_command = _name;
        key = _key;
    }
}

/// <summary>
/// Holds a single name string set through its constructor.
/// </summary>
public class VoidObject : MonoBehaviour
{
    public string name_obj;

    public VoidObject(string _name)
    {
        name_obj = _name;
    }
}
