// Scene 1, the game: the managers that register themselves in Singleton.Instance and that start-up
// reaches, the in-game UI (fade, loading screen, controls layout, intro sentences, autosave icon, HUD,
// swim hints), the player (PlayerPrefab) and the boat (BoatPrefab). On Awake SLoadScene loads the first
// archipelago (ArchipelagoScene) additively; its islands are built, the loading screen ends, a button
// starts the intro, and the intro gives control back (GAME_STATE NORMAL).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        public const string NAME = "Game";

        public static void Build()
        {
            GameAssets.Register();
            Managers();
            UI();
            // The player waits at the origin (blocked while loading) until the archipelago places
            // it; the boat floats beside the first island.
            PlayerPrefab.Build(Vector3.zero);
            BoatPrefab.Build(new Vector3(30f, 0f, 0f));
            SaveParts();
            PauseParts();
            SoundParts();
            InteractionParts();
            InventoryParts();
            PullParts();
            WorldParts();
            BoxParts();
            EnergyParts();
            PuzzleParts();
            GuardianParts();
            GhostParts();
            GuitarParts();
            AnimalParts();
            MissionParts();
            PlatformParts();
            ToolParts();
            TutorialParts();
            PolaroidParts();
            TrailerParts();
            EndingParts();
            TwitterParts();
            DebugParts();

            // The sea (the water plane that the character and floating objects read by name) and
            // the islands' light, which the environment switches on and off.
            GameObject water = Kit.Go("water_plane");
            water.layer = LayerMask.NameToLayer("MyWater");
            GameObject light = Kit.Go("MainLightIslands");
            light.AddComponent<Light>();
            Kit.Add<SEnviromentChanges>(Kit.Go("EnviromentChanges"),
                "water_plane", water,
                "main_light_islands", light.GetComponent<Light>());
        }

        // The parts that each area of the game adds to the scene, in files of their own (GameScene.*.cs).
        static partial void SaveParts();
        static partial void PauseParts();
        static partial void SoundParts();
        static partial void InteractionParts();
        static partial void InventoryParts();
        static partial void PullParts();
        static partial void WorldParts();
        static partial void BoxParts();
        static partial void EnergyParts();
        static partial void PuzzleParts();
        static partial void GuardianParts();
        static partial void GhostParts();
        static partial void GuitarParts();
        static partial void AnimalParts();
        static partial void MissionParts();
        static partial void PlatformParts();
        static partial void ToolParts();
        static partial void TutorialParts();
        static partial void PolaroidParts();
        static partial void TrailerParts();
        static partial void EndingParts();
        static partial void TwitterParts();
        static partial void DebugParts();

        // ---- managers ----

        static void Managers()
        {
            Kit.Add<STextManager>(Kit.Go("TextManager"),
                "xml_text_asset", null,                 // empty slot: the manager loads Resources "Text/new_file"
                "language_enum", LANGUAGES.ENGLISH);
            InputManager();
            Kit.Add<SCursorManager>(Kit.Go("CursorManager"));
            Kit.Add<EventSystem>(Kit.Go("EventSystem"));

            // The game starts loading: SGameManager enters LOADING on its first physics step, and
            // the loading screen hands on to the intro (SUILoadingScreenManager turns it into NORMAL
            // once the save says the intro was done).
            Kit.Add<SGameManager>(Kit.Go("GameManager"), "initial_game_state", GAME_STATE.LOADING);
            Kit.Add<StateMachine>(Kit.Go("StateMachine"));
            Kit.Add<SCoroutineLauncher>(Kit.Go("CoroutineLauncher"));
            // The event hub's events are serialized fields, which Unity's loader creates.
            Kit.Add<GameEventManager>(Kit.Go("GameEventManager"),
                "player_events", new SPlayerEvent(),
                "ai_events", new SAiEvent(),
                "sound_event", new SSoundEvent(),
                "camera_events", new SCameraEvent());
            Kit.Add<Inventory.InventoryManager>(Kit.Go("InventoryManager"),
                "list_objects_at_intro", new List<ObjectAsset>(),
                "list_objects_at_normal", new List<ObjectAsset>(),
                "parachute_object_asset", Parachute());
            Kit.Add<SSaveManager>(Kit.Go("SaveManager"));
            Kit.Add<SSceneLoaderManager>(Kit.Go("SceneLoader"));
            Kit.Add<SPortalManager>(Kit.Go("PortalManager"));
            // The islands it makes (the island tools): one of SIZE 5 (the defaults make five of SIZE 15,
            // which take minutes), at sea level as the archipelagos' islands stand.
            Kit.Add<IslandsManager>(Kit.Go("IslandsManager"),
                "palettes", Resources.Load<PaletteItems>("Palettes/ListPalettes"),
                "number_of_islands", 1, "initial_size", 6, "height_islands", 0f);
            // The islands' palettes, by name (an archipelago's complete palette) or drawn at random.
            Kit.Add<SIslandPalettesManager>(Kit.Go("PalettesManager"));
            Kit.Add<PoolInstantiator>(Kit.Go("PoolInstantiator"));
            Kit.Add<SPlayerStateMachine>(Kit.Go("PlayerStateMachine"));
            // Managers that the player's states and camera hold on to from their construction.
            // Each ladder puts a copy of the blocker under itself (the volume that keeps boxes off
            // the ladder is level art we don't have: an empty object here).
            Kit.Add<SWaterLadderManager>(Kit.Go("WaterLadderManager"), "blocker_ladders", Host.Asset(() => new GameObject("BlockerLadder")));
            // The splashes of steps in water and of a dive (pooled from Resources "Particles/...").
            foreach (string particle in new[] { "run_water_system", "water_in_system_270916" })
            {
                string name = particle;
                Resources.Register("Particles/" + name, () => Host.Asset(() =>
                {
                    GameObject go = new GameObject(name);
                    go.AddComponent<ParticleSystem>();
                    return go;
                }));
            }
            Kit.Add<SParticlesSpawner>(Kit.Go("ParticlesSpawner"));
            Kit.Add<SWateringCanManager>(Kit.Go("WateringCanManager"));
            Kit.Add<SPullManager>(Kit.Go("PullManager"), "ghost_attract_object", GhostValidPrefab());
            Kit.Add<SMirrorManager>(Kit.Go("MirrorManager"));
            Kit.Add<SGodModeManager>(Kit.Go("GodModeManager"));
            // The islands' mole managers listen to the songs and the guitar from their Start.
            Kit.Add<SSongsManager>(Kit.Go("SongsManager"));
            Kit.Add<SGuitarManager>(Kit.Go("GuitarManager"));
            Kit.Add<SCameraManager>(Kit.Go("CameraManager"));
            Kit.Add<SWindManager>(Kit.Go("WindManager"));
            Kit.Add<SAstarpathManager>(Kit.Go("AstarPathManager"));
            Kit.Add<SIntroManager>(Kit.Go("IntroManager"));
            Kit.Add<SCharacterSelection>(Kit.Go("CharacterSelection"));
            Kit.Add<SQABranchManager>(Kit.Go("QABranchManager"));

            // The managers that the autosave goes through (SSaveManager.SaveGame) and the audio.
            Kit.Add<SNarrativeSaveManager>(Kit.Go("NarrativeSaveManager"));
            Kit.Add<SQAManager>(Kit.Go("QAManager"));
            Kit.Add<SSideMissionPhotoManager>(Kit.Go("SideMissionPhotoManager"));
            Kit.Add<SSteamStatsSaveManager>(Kit.Go("SteamStatsSaveManager"));
            Kit.Add<SAudioManager>(Kit.Go("AudioManager"));
            // The options (the volumes that the loading state restores): the scene's one options
            // manager, which the pause menu's options screens (GameScene.Pause, OptionsMenu.BuildScreens) use.
            Kit.Add<SOptionsManager>(Kit.Go("OptionsManager"));
            Kit.Add<SAnalyticsManager>(Kit.Go("AnalyticsManager"));

            // SLoadScene wakes after the scene loader (its Awake reads Singleton.SceneLoader).
            Kit.Add<SLoadScene>(Kit.Go("LoadScene"), "scene_field", SceneField(ArchipelagoScene.NAME));
        }

        /// <summary>
        /// The input manager with the pad axes that the input configurations read, and beside it the
        /// button events (SInputButtonsEvents) it hands every input to, whose listeners the scene wires.
        /// </summary>
        public static InputManager InputManager()
        {
            List<string> axes = new List<string>();
            for (int i = 1; i <= 10; i++)
            {
                axes.Add("Axis" + i + "InvertTrue");
                axes.Add("Axis" + i + "InvertFalse");
            }
            GameObject go = Kit.Go("InputManager");
            return Kit.Add<InputManager>(go,
                "list_axis", axes,
                "list_button_inputs", new List<string>(),
                "button_events", Kit.Add<SInputButtonsEvents>(go));
        }

        /// <summary>The parachute's key object: the parachute opens only with it in the inventory.</summary>
        public static ObjectAsset Parachute()
        {
            ObjectAsset parachute = ScriptableObject.CreateInstance<ObjectAsset>();
            parachute.name = "Parachute";
            parachute.obj = new Inventory.ObjectInventory();
            parachute.obj.type_object = TYPE_OBJECT_INVENTORY.KEY_OBJECT;
            parachute.obj.name_object = "parachute";
            return parachute;
        }

        /// <summary>The pull staff's marker for a valid target (PullManager pools 30 of them).</summary>
        static GameObject GhostValidPrefab()
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject("ghost_valid");
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                go.AddComponent<Animator>();
                go.AddComponent<SGhostValidPooleable>();
                return go;
            });
        }

        /// <summary>A scene reference as the inspector's scene field stores it (name and loading name).</summary>
        public static SSceneField SceneField(string _scene)
        {
            return Kit.Set(new SSceneField(), "m_sceneName", _scene, "actual_name", _scene);
        }

        // ---- UI ----

        static void UI()
        {
            UIFade();
            LoadingScreen();
            ControllerLayout();
            Intro();
            Autosave();
            HUD();
            // The prompt kind that water ladders hide under (they show none).
            Prompt(TYPE_UI_INTERACT.NONE);
            SwimUI();
            GodModeUI();
        }

        internal static void UIFade()
        {
            // The fade image is the first child of the first child; the canvas group fades.
            GameObject fade = Kit.Go("UIFadeManager");
            Canvas canvas = Kit.Canvas("FadeCanvas", fade.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            canvas.GetComponent<CanvasGroup>().alpha = 0f;
            Kit.Image("FadeImage", canvas.transform);
            Kit.Add<UIFadeManager>(fade);
        }

        static void LoadingScreen()
        {
            GameObject screen = Kit.Go("LoadingScreen");
            Canvas canvas = Kit.Canvas("LoadingCanvas", screen.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Text loading = Kit.Text("TextLoading", canvas.transform, "Loading...");
            Image image = Kit.Image("ImageLoading", canvas.transform);
            Text press = Kit.Text("TextPressButton", canvas.transform, "Press any button");
            press.gameObject.AddComponent<CanvasGroup>();
            press.gameObject.AddComponent<AlphaTweens>().blink = true;
            Kit.Add<SUILoadingScreenManager>(screen,
                "text_loading", loading,
                "image_loading", image,
                "text_press_button", press,
                "game_state_after_loading", GAME_STATE.INTRO);
        }

        static void ControllerLayout()
        {
            GameObject screen = Kit.Go("ControllerLayout");
            Canvas canvas = Kit.Canvas("ControllerLayoutCanvas", screen.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Image bg = Kit.Image("Background", canvas.transform);
            // The controls' picture: the pad's or the keyboard's, by the device in use.
            GameObject controls = Kit.UI("Controls", canvas.transform);
            Kit.Add<SUIChangeBetweenObjectsByInput>(controls,
                "go_gamepad", Kit.Image("ControlsGamepad", controls.transform).gameObject,
                "go_keyboard", Kit.Image("ControlsKeyboard", controls.transform).gameObject);
            Kit.Add<SUIControllerLayout>(screen, "img_bg", bg);
        }

        static void Intro()
        {
            GameObject intro = Kit.Go("UIIntro");
            Canvas canvas = Kit.Canvas("IntroCanvas", intro.transform);
            GameObject panel = Kit.UI("IntroPanel", canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            Kit.Text("Sentence", panel.transform);
            Kit.Add<SUIIntro>(intro, "canvas_go", canvas.gameObject, "panel_intro", panel);
        }

        /// <summary>The interaction prompts' canvas (UIManager): its first child is the prompts' panel.</summary>
        static void HUD()
        {
            Canvas canvas = Kit.Canvas("UIManager");
            Kit.UI("InteractPanel", canvas.transform);
            Kit.Add<UIManager>(canvas.gameObject);
        }

        /// <summary>The god-mode panel, hidden until god mode shows it (shown in the development scene): its command buttons are copies of the template button.</summary>
        static void GodModeUI()
        {
            GameObject god = Kit.Go("GodModeUI");
            Canvas canvas = Kit.Canvas("GodModeCanvas", god.transform, Development);
            Button template = Kit.Button("GodModeButton", canvas.transform, "");
            Text fps = Kit.Text("TextFPS", canvas.transform);
            Text timer = Kit.Text("TextTimer", canvas.transform);
            Kit.Add<SGodModeUI>(god,
                "prefab_button", template.gameObject,
                "text_fps", fps,
                "text_timer", timer);
        }

        /// <summary>The swim hints that follow the player on screen: the swim tutorial, the boost button's
        /// ring, and the nearest ladder's marker and arrow.</summary>
        static void SwimUI()
        {
            Canvas canvas = Kit.Canvas("SwimCanvas");
            GameObject tutorial = Kit.UI("SwimTutorial", canvas.transform);
            tutorial.AddComponent<CanvasGroup>().alpha = 0f;
            Kit.Add<SUIFollowTarget>(tutorial);
            Kit.Image("SwimTutorialIcon", tutorial.transform);
            Kit.Add<SUITutorial>(tutorial, "ui_titorial", SUITutorial.UI_TUTORIAL.SWIM);

            // The ring: the shown images (found by name) and the pad's and the keyboard's versions.
            GameObject ring = Kit.UI("SwimBoostButton", canvas.transform);
            ring.AddComponent<CanvasGroup>();
            Kit.Add<SUIFollowTarget>(ring);
            Kit.Image("BG_black", ring.transform);
            Kit.UI("BG_fill", ring.transform).AddComponent<Image>();
            Kit.Add<SSwimBoostButton>(ring,
                "bg_black_gamepad", Kit.Image("BlackGamepad", ring.transform),
                "bg_black_keyboard", Kit.Image("BlackKeyboard", ring.transform),
                "bg_fill_gamepad", Kit.Image("FillGamepad", ring.transform),
                "bg_fill_keyboard", Kit.Image("FillKeyboard", ring.transform),
                "bg_button_gamepad", Kit.Image("ButtonGamepad", ring.transform),
                "bg_button_keyboard", Kit.Image("ButtonKeyboard", ring.transform));

            // The nearest ladder's marker (it follows the ladder on screen) and, when the ladder is
            // off screen, the arrow on a ring round the player that points to it.
            Canvas ladders = Kit.Canvas("LadderCanvas", null, true, false);
            GameObject marker = Kit.UI("LadderMarker", Kit.UI("NearestLadder", ladders.transform).transform);
            marker.AddComponent<CanvasGroup>();
            Kit.Add<SUIFollowTarget>(marker);
            Kit.Image("LadderMarkerIcon", marker.transform);
            Kit.Add<SUINearestLadder>(marker.transform.parent.gameObject);
            Canvas direction = Kit.Canvas("LadderDirectionCanvas", null, true, false);
            GameObject arrow = Kit.UI("LadderArrow", direction.transform);
            arrow.AddComponent<CanvasGroup>().alpha = 0f;
            Kit.Image("LadderArrowIcon", arrow.transform);
            Kit.Add<SUIDirectionLadder>(direction.gameObject);
        }

        static void Autosave()
        {
            GameObject save = Kit.Go("UISave");
            Canvas canvas = Kit.Canvas("AutosaveCanvas", save.transform);
            Kit.Image("AutosaveIcon", canvas.transform);
            // The canvas's clip (the icon turning for 2 s) ends by turning the canvas off; each save
            // turns it on again, which plays the clip over.
            canvas.gameObject.AddComponent<Animator>();
            Kit.Add<ClipTurnsOff>(canvas.gameObject, "clip_length", 2f);
            Kit.Add<SUISave>(save);
        }
    }
}
