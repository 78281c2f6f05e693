/// <summary>
/// Holds one process-wide registry of references to the game's managers, UI controllers and a few
/// global flags, reached through Instance. The private constructor and the lazy getter mean the
/// class itself creates only one object. Each property is a plain get and set with no checks, and
/// each starts as null or false until other code assigns it. A reader such as STriggerSetState,
/// which reads AudioManager, gets null if it runs before the matching component has registered
/// itself, so registration has to happen first.
/// </summary>
public class Singleton {
  /// <summary>
  /// Left null until the first read of Instance creates it.
  /// </summary>
  private static Singleton instance;

  private SGameManager game_manager = null;
	private IslandGenerator world_gen = null;
	private IslandsManager islands_manager = null;
	private PoolInstantiator pool_instantiator = null;
	private UnityEngine.GameObject player = null;
	private InputManager input_manager = null;
	private SBoatManager boat_manager = null;
	private SCameraManager camera_manager = null;
	private SPlayerStateMachine player_state_machine = null;
	private SWorldInteraction world_interaction = null;
	private SWindManager wind_manager = null;
	private Menu.SUIInventoryMenu inventory_menu = null;
	private StateMachine state_machine = null;
	private Inventory.InventoryManager inventory_manager = null;
	private UIManager ui_manager = null;
	private GameEventManager game_event_manager = null;
	private UIObjectEquipped ui_object_equipped = null;
	private UIQuickEquipp ui_quick = null;
	private UIFadeManager fade_manager = null;

	// ---------------------------------------------------------------- Getters && Setters
	public SGameManager GameManager { get { return game_manager; } set { game_manager = value; } }
	public IslandGenerator WorldGenerator { get { return world_gen; } set { world_gen = value; } }
	public IslandsManager IslandsManager { get { return islands_manager; } set { islands_manager = value; } }
	public PoolInstantiator PoolInstantiator { get { return pool_instantiator; } set { pool_instantiator = value; } }
	public UnityEngine.GameObject Player { get { return player; } set { player = value; } }
	public InputManager InputManager { get { return input_manager; } set { input_manager = value; } }
	public SBoatManager BoatManager { get { return boat_manager; } set { boat_manager = value; } }
	public SCameraManager CameraManager { get { return camera_manager; } set { camera_manager = value; } }
	public SPlayerStateMachine PlayerStateMachine { get { return player_state_machine; } set { player_state_machine = value; } }
	public SWorldInteraction WorldInteraction { get { return world_interaction; } set { world_interaction = value; } }
	public SWindManager WindManager { get { return wind_manager; } set { wind_manager = value; } }
	public Menu.SUIInventoryMenu InventoryMenu { get { return inventory_menu; } set { inventory_menu = value; } }
	public StateMachine StateMachine { get { return state_machine; } set { state_machine = value; } }
	public Inventory.InventoryManager InventoryManager { get { return inventory_manager; } set { inventory_manager = value; } }
	public UIManager UI_Manager {get {return ui_manager;} set {ui_manager = value;}}
	/// <summary>
	/// Auto-properties start as null and hold whatever was last assigned.
	/// </summary>
	public STextManager TextManager {get; set;}
	public SSpreadsheetParser XMLParser {get; set;}
	public SAudioManager AudioManager {get; set;}
	public SCharacterManager CharacterManager {get; set;}
	public SCharacterController CharacterController {get; set;}
	public SCameraController CameraController {get; set;}
	public SAnimatorManager AnimatorManager {get; set;}
	public SQAManager QAManager {get; set;}
	public SQAUIManager QAUIManager {get; set;}
	public SCoroutineLauncher CoroutineLauncher {get; set;}
	public SGhostAnimatorManager GhostAnimatorManager {get; set;}
	public SGhostGenerator GhostGenerator {get; set;}
	public SBowAnimatorManager BowAnimatorManager {get; set;}
	public SCharDebuggerUIManager CharDebuggerUIManager {get; set;}
	public SCharacterInstructionSystem CharacterInstructionSystem {get; set;}
	public SMirrorInstructionSystem MirrorInstructionSystem {get; set;}
	public SCameraInsertInstructions CameraInsertInstructions {get; set;}
	public SStepDetector StepDetector {get; set;}
	public SParticlesSpawner ParticleSpawner {get; set;}
	public SSwimBoost SwimBoost {get; set;}
	public SWaterLadderManager WaterLadderManager {get; set;}
	public SSwingTutorial SwingTutorial {get; set;}
	/// <summary>
	/// The swim tutorial slot has the type SUITutorial.
	/// </summary>
	public SUITutorial SwimTutorial {get; set;}
	public SBoxDirectionUI BoxDirectionUI {get; set;}
	public SBoatTutorial BoatTutorialUI {get; set;}
	public SPolaroidUseTutorial PolaroidUseTutorialUI {get; set;}
	public SIslandMusicLayers IslandMusicLayers {get; set;} 
	public SCameraRail CameraRail {get; set;}
	public SInquisitionManager InquisitionManager {get; set;}
	public SCreditsManager CreditsManager { get; set; }
	public SSteamStatsSaveManager SteamStatsSaveManager { get; set; }
	public GameEventManager GameEventManager {get {return game_event_manager;} set {game_event_manager = value;}}
	public UIObjectEquipped UI_Object_Equipped {get {return ui_object_equipped;} set {ui_object_equipped = value;}}
	public UIQuickEquipp UI_Quick {get {return ui_quick;} set {ui_quick = value;}}
	public UIFadeManager UIFadeManager {get {return fade_manager;} set {fade_manager = value;}}
	public SUIConversation UIConversation {get; set;}
	public SIntroManager IntroManager {get; set;}
	public SUIDocumentsObjects UIDocuments {get; set;}
	/// <summary>
	/// UIDocuments and UIPolaroids have the same type but are separate slots, so each has to be
	/// assigned on its own.
	/// </summary>
	public SUIDocumentsObjects UIPolaroids {get; set;}
	public SMaterialsManager MaterialsManager {get; set;}
	public SBoatThoughtsManager BoatThoughtsManager {get; set;}
	public SUIBoatThoughtsManager UIBoatThoughtsManager {get; set;}
	public SUICustomizeBoatManager UICustomizeBoat {get; set;}
	public SIslandPalettesManager PalettesManager {get; set;}
	public SimpleTweet SimpleTweetManager { get; set; }
	public STweet TweetManager {get; set;}
	public SUIObjectReceived UIObjectReceived {get; set;}
	public SUIIntro UIIntro {get; set;}
	public SDecisionManager DecisionManager {get; set;}
	public SGodModeManager GodModeManager { get; set; }
	public SGodModeUI GodModeUI { get; set; }
	public SRelocateBoxManager RelocateBoxManager { get; set; }
	public SUITutorialText UITutorialText { get; set; }
	public SUIControllerLayout UIControllerLayout { get; set; }
	public SSpecialEventManager SpecialEventManager {get; set;}
    public SSpeechBubbleManager SpeechBubbleManager {get; set;}
    public SEmojiManager EmojiManager {get; set;}
    public SAstarpathManager AstarPathManager { get; set; }
    public SUIPolaroid UIPolaroidManager {get; set; }
    public STrailerManager TrailerManager { get; set; }
    public SUITrailer UITrailer { get; set; }
    public SBoatTrailerModeManager BoatTrailerManager { get; set; }
    public SUILoadingScreenManager LoadingScreenManager { get; set; }
    public SPullManager PullManager { get; set; }
    public SUIControllerConfigurator UIControllerConfigurator {get; set;}
    public SSetBoatName BoatName{ get; set; }
	public SPauseMenuManager PauseMenuManager{ get; set; }
	public SOptionsManager OptionsManager { get; set; }
	public SQABranchManager QABranchManager { get; set; }
	public SCampManager CampManager { get; set; }
	public SLookForClosestBorderPoint LookForClosestBorderPoint { get; set; }
	public SCharacterSelection CharacterSelection { get; set; }
	public SClampedRayPositionsManager ClampedWaterPositions { get; set; }
	public SLighthousePuzzle TempleLogic { get; set; }
	public SLighthouseBoxCreator TempleBoxCreator { get; set; }
	public SSceneLoaderManager SceneLoader{ get; set; }
	public SCustomClampedPosManager CustomClampedPositions { get; set; }
	public SWateringCanManager WateringCanManager { get; set; }
	public SEnviromentChanges EnviroChanges { get; set; }
	public STeleportCavesManager TeleportCavesManager {get; set;}
	public SSideMissionPhotoManager SideMissionPhotoManager {get; set;}
	public SUIBasicQuestion UIBenchQuestions {get; set;}
	public SUIFinalDecision UIFinalDecisionBench { get; set; }
	/// <summary>
	/// Like UIFinalDecisionBench, this slot has the type SUIFinalDecision, but the two are assigned
	/// separately.
	/// </summary>
	public SUIFinalDecision UIFinalDecisionBoat { get; set; }
	public SUIFinalArchipelagoDock UIEndOfArchipelago { get; set; }
	public SGuitarManager GuitarManager { get; set; }
	public SGuitarColorsManager GuitarColorsCamera { get; set; }
	public SSaveManager SaveManager {get; set;}
	public SUISave UISave { get; set;}
	public SArchipelago ActualArchipelago {get; set;}
	public SCavesManager CavesManager {get; set;}
	public SGuitarUI GuitarUI { get; set; }
	public SNarrativeSaveManager NarrativeSaveManager { get; set; }
	public SPortalManager PortalManager { get; set; }
	/// <summary>
	/// The bool flags here and below start as false until some code sets them.
	/// </summary>
	public bool IsInMainMenu { get; set; }
	public SSongsManager SongsManager {get; set;}
	public SRewardObjectManager RewardObjectManager { get; set; }
	public SEnergyStickTutorial EnergyStickTutorialManager { get; set; }
	public SPolaroidTutorial PolaroidTutorialManager { get; set; }
	public SGuitarTutorial GuitarTutorialManager { get; set; }
	public bool HasToLoad { get; set; }
	public SUIBetweenArchipelagos UIBetweenArchipelagos { get; set; }
	public SAnimalGroupManager AnimalGroupManager { get; set; }
	public SUIFlashManager FlashManager { get; set; }
	public SStickBoxesManager StickyBoxManager { get; set; }
	public SUIAFKScreen UI_AFKScreen { get; set; }
	public SUIStarfallBench UIStarFallBench { get; set; }
	public SUITwitterManager UITwitterManager { get; set; }
	public SWeatherManager WeatherManager { get; set; }
	public SMirrorManager MirrorManager { get; set; }
	public SBackpackEffects BackpackEffects { get; set; }
	public SUIBoatIntro UIBoatIntro { get; set; }
	public SCompletedIslandsOptimization CompletedIslandsOptimization { get; set; }
	public SIslandFinal FinalIsland { get; set; }
	public bool IsInFinalIsland { get; set; }
	public SUIWaveTutorial UIWaveTutorial { get; set; }
	public SUIConfirmationScreen UIConfirmationScreen { get; set; }
	public SCursorManager CursorManager { get; set; }
	public SDisableCanvasHack CanvasHack { get; set; }
	public bool HasChangeArchipelago { get; set; }
	public bool SoundIsMutedWhileLoading { get; set; }
	public bool IsShowingPauseMenuUI { get; set; }
	public SAnalyticsManager AnalyticsManager { get; set; }

	/// <summary>
	/// Being private, the constructor can only be called from inside the class, which leaves the
	/// getter below as the only place that creates an instance.
	/// </summary>
	private Singleton(){} // Hide the constructor

	public static Singleton Instance
	{
		get
		{
			// Creates the instance on the first read; every later read returns that same object.
			if (instance == null) {
				instance = new Singleton();
			}

			return instance;
		}
	}
}
