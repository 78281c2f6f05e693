// Scene 0, the main menu: the managers it holds, the logo, the menu screen and its entries, the
// confirmation screen, the new-game flow with its modules and their panels (questions, appearance,
// boat name, disclaimer, intro), the intro's camera and characters, and the options (OptionsMenu).
// Panels that the game fades hold a CanvasGroup and an AlphaTweens; labels read their text from
// STextManager (STextListenerLocalizator, type "ui").
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class MainMenuScene
    {
        public const string NAME = "MainMenu";

        /// <summary>
        /// Builds the whole scene as code, in a fixed order. The text and input managers come first
        /// because later labels depend on them. The screens and the new-game flow follow, and
        /// SMainMenuManager is added last, once every object it references exists. Every field name
        /// passed to Kit must match a field on the component or one of its base types. Otherwise
        /// Kit.SetField throws MissingFieldException, so renaming a serialized field in a game
        /// class breaks this builder.
        /// </summary>
        public static void Build()
        {
            // Managers first: labels read STextManager in their Awake.
            Kit.Add<STextManager>(Kit.Go("TextManager"),
                "xml_text_asset", null,                 // empty slot: the manager loads Resources "Text/new_file"
                "language_enum", LANGUAGES.ENGLISH);
            // The pad axes that the input configurations read (Axis<n>Invert<True|False>), which the
            // controller configurator samples.
            List<string> axes = new List<string>();
            // Ten axes with two names each make 20 entries, in the order Axis1InvertTrue,
            // Axis1InvertFalse, Axis2InvertTrue, up to Axis10InvertFalse.
            for (int i = 1; i <= 10; i++)
            {
                axes.Add("Axis" + i + "InvertTrue");
                axes.Add("Axis" + i + "InvertFalse");
            }
            // The button list is passed empty rather than left unset. Kit's Convert hands a
            // List<string> through unchanged when the field has that type, and otherwise copies it
            // element by element into a new list of the field's type.
            Kit.Add<InputManager>(Kit.Go("InputManager"),
                "list_axis", axes,
                "list_button_inputs", new List<string>());
            // These managers get no field pairs, so Kit.Add only adds each component to its own
            // root object and keeps the component's defaults.
            Kit.Add<SCursorManager>(Kit.Go("CursorManager"));
            Kit.Add<SAudioManager>(Kit.Go("AudioManager"));
            Kit.Add<SAnalyticsManager>(Kit.Go("AnalyticsManager"));
            Kit.Add<SCharacterSelection>(Kit.Go("CharacterSelection"));
            Kit.Add<SQABranchManager>(Kit.Go("QABranchManager"));
            Kit.Add<EventSystem>(Kit.Go("EventSystem"));

            GameScene.UIFade();
            // The logo and the flow are kept in locals because SMainMenuManager receives them at
            // the end. The main menu and confirmation screens are only built here and referenced
            // nowhere else in this method.
            SMainMenuLogoLogic logo = Logo();
            MainMenuScreen();
            Confirmation();
            SMainMenuNewGameFlow flow = NewGameFlow();

            // The options builder returns a GameObject that may be null. GetComponentInChildren
            // with true also searches inactive children. A null result leaves main_menu_options
            // null instead of throwing.
            GameObject options = OptionsMenu.Build(Kit.Canvas("OptionsCanvas").transform);
            // Kit's Convert takes a GameObject or Component passed for a component-typed field and
            // resolves it with GetComponent for the field's declared type. Passing the logic and
            // flow components directly therefore works, whatever component type those fields
            // declare.
            Kit.Add<SMainMenuManager>(Kit.Go("MainMenuManager"),
                "logic_logo", logo,
                "new_game_flow", flow,
                "main_menu_options", options == null ? null : options.GetComponentInChildren<SMainMenuOptions>(true));
        }

        // ---- screens ----

        static SMainMenuLogoLogic Logo()
        {
            // The logo canvas is active and keeps the default CanvasGroup of its own.
            Canvas canvas = Kit.Canvas("LogoCanvas");
            // This is the only panel built at alpha 1, so the logo is visible from the start,
            // while every other faded panel starts at 0.
            GameObject panel = Panel("LogoPanel", canvas.transform, 1f);
            Kit.Image("Logo", panel.transform);
            // The logic sits on the canvas object. panel_logo receives the panel's GameObject,
            // which Kit converts to a component only if the field's type is a component.
            return Kit.Add<SMainMenuLogoLogic>(canvas.gameObject, "panel_logo", panel);
        }

        static void MainMenuScreen()
        {
            // The screen root stays active, so the two screen components on it run even though the
            // canvas below them starts inactive.
            GameObject screen = Kit.Go("MainMenuScreen");
            // Inactive in the scene: SUIMainMenuScreen turns it on and off once so the entries wake.
            Canvas canvas = Kit.Canvas("MainMenuCanvas", screen.transform, false);
            GameObject panel = Panel("MainMenuPanel", canvas.transform, 0f);
            // Each entry pairs a menu state with its "ui" text key. The four entries are created
            // in this order under the panel.
            Entry("Continue", panel.transform, SMainMenuManager.MAIN_MENU_STATE.CONTINUE, "continue");
            Entry("NewGame", panel.transform, SMainMenuManager.MAIN_MENU_STATE.NEW_GAME, "new_game");
            Entry("Options", panel.transform, SMainMenuManager.MAIN_MENU_STATE.OPTIONS, "options");
            Entry("Exit", panel.transform, SMainMenuManager.MAIN_MENU_STATE.EXIT, "exit");
            Kit.Add<SMainMenuScreen>(screen);
            Kit.Add<SUIMainMenuScreen>(screen, "panel_alpha", panel);
        }

        /// <summary>
        /// The button is created without a label so that the localized label below is its only
        /// Text. The selector is added on the button's own object, and its OnClickSelector is
        /// registered after Kit.Add returns that instance.
        /// </summary>
        static void Entry(string _name, Transform _parent, SMainMenuManager.MAIN_MENU_STATE _type, string _key)
        {
            Button button = Kit.Button(_name, _parent);
            Label("Text", button.transform, _key);
            SMainMenuScreenSelector selector = Kit.Add<SMainMenuScreenSelector>(button.gameObject, "my_type", _type);
            button.onClick.AddListener(selector.OnClickSelector);
        }

        /// <summary>
        /// The canvas is inactive, which makes its children inactive too. The true argument to
        /// GetComponentInChildren is therefore needed to find the yes and no Texts that Solo
        /// creates.
        /// </summary>
        internal static void Confirmation()
        {
            GameObject screen = Kit.Go("ConfirmationScreen");
            Canvas canvas = Kit.Canvas("ConfirmationCanvas", screen.transform, false);
            Text question = Kit.Text("Question", canvas.transform);
            SoloButton yes = Solo("Yes", canvas.transform);
            SoloButton no = Solo("No", canvas.transform);
            SUIConfirmationScreen confirmation = Kit.Add<SUIConfirmationScreen>(screen,
                "text_question", question,
                "affirmative_answer", yes,
                "text_affirmative", yes.GetComponentInChildren<Text>(true),
                "negative_answer", no,
                "text_negative", no.GetComponentInChildren<Text>(true));
            // The button callbacks are bound to the SUIConfirmationScreen instance added just
            // above, so that component must exist before the listeners are attached.
            yes.onClick.AddListener(confirmation.LaunchAffirmativeCallback);
            no.onClick.AddListener(confirmation.LaunchNegativeCallback);
        }

        // ---- new game ----

        static SMainMenuNewGameFlow NewGameFlow()
        {
            // Each module's UI is built before the flow, because the module components below
            // receive these references when they are added.
            SUIQuestionsMainMenu questions_ui = QuestionsUI();
            SUIMainMenuBackButton back = BackButton();
            SUISelectCharacterModule select_ui = SelectCharacterUI();
            SSetBoatName boat_name = BoatNameUI();
            SUIDisclaimerController disclaimer_ui = DisclaimerUI();
            SMainMenuIntroManager intro_manager = IntroManager();
            GameObject skip = SkipPanel();

            // The flow runs its child modules in hierarchy order.
            GameObject flow = Kit.Go("NewGameFlow");
            // The three question modules differ only in my_type. Their object names fix their
            // position among the flow's children.
            Kit.Add<SMainMenuQuestionsModule>(Kit.Go("QuestionGender", flow.transform), "my_type", SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER);
            Kit.Add<SMainMenuQuestionsModule>(Kit.Go("QuestionLover", flow.transform), "my_type", SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER);
            Kit.Add<SMainMenuQuestionsModule>(Kit.Go("QuestionBranch", flow.transform), "my_type", SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_BRANCH);
            Kit.Add<SMainMenuSelectCharacterModule>(Kit.Go("Appearance", flow.transform),
                "my_type", SMainMenuNewGameFlow.MAIN_MENU_STATE.APPEARENCE,
                "module_ui", select_ui);
            // The boat-name module receives only its setter and no my_type.
            Kit.Add<SBoatNameModule>(Kit.Go("BoatName", flow.transform), "boat_name_setter", boat_name);
            // Besides its controller, the disclaimer module is given a showing time of 5.
            Kit.Add<SMainMenuDisclaimerModule>(Kit.Go("Disclaimer", flow.transform),
                "my_type", SMainMenuNewGameFlow.MAIN_MENU_STATE.DISCLAIMER,
                "ui_disclaimer_controller", disclaimer_ui,
                "time_showing_disclamer", 5f);
            Kit.Add<SMainMenuIntroSequence>(Kit.Go("Intro", flow.transform),
                "intro_manager", intro_manager,
                "panel_skip_button", skip);
            // The flow component is added to the parent after all seven children exist.
            return Kit.Add<SMainMenuNewGameFlow>(flow, "back_button", back);
        }

        static SUIQuestionsMainMenu QuestionsUI()
        {
            GameObject ui = Kit.Go("QuestionsUI");
            Canvas canvas = Kit.Canvas("QuestionsCanvas", ui.transform, false);
            GameObject panel = Panel("QuestionsPanel", canvas.transform, 0f);
            Text question = Kit.Text("Question", panel.transform);
            // Each answer button is its own label (the panel reads the Text on the button object).
            // The fourth answer (partner question only) stands for index 2, as the pad sends it.
            int[] indexes = { 0, 1, 2, 2 };
            List<Button> buttons = new List<Button>();
            // Four buttons are made, named Answer1 to Answer4. They carry the answer indexes 0, 1,
            // 2 and 2.
            for (int i = 0; i < indexes.Length; i++)
            {
                // The Text is added on the button object itself before the Button, so the object
                // is both label and button.
                GameObject go = Kit.UI("Answer" + (i + 1), panel.transform);
                go.AddComponent<Text>();
                buttons.Add(AnswerButton(go, indexes[i]));
            }
            return Kit.Add<SUIQuestionsMainMenu>(ui,
                "text_question", question,
                "panel_group", panel,
                "list_buttons", buttons);
        }

        static SUIMainMenuBackButton BackButton()
        {
            GameObject ui = Kit.Go("BackButtonUI");
            // No group on the canvas: the modules read the first CanvasGroup under it, BackPanel's.
            Canvas canvas = Kit.Canvas("BackCanvas", ui.transform, false, false);
            GameObject panel = Panel("BackPanel", canvas.transform, 0f);
            Button button = Kit.Button("Back", panel.transform);
            Label("Text", button.transform, "back");
            // The back component sits on the UI root. The Back button's click calls its GoBack.
            SUIMainMenuBackButton back = Kit.Add<SUIMainMenuBackButton>(ui, "panel_group", panel);
            button.onClick.AddListener(back.GoBack);
            return back;
        }

        static SUISelectCharacterModule SelectCharacterUI()
        {
            GameObject ui = Kit.Go("SelectCharacterUI");
            Canvas canvas = Kit.Canvas("SelectCharacterCanvas", ui.transform, false);
            GameObject panel = Panel("SelectCharacterPanel", canvas.transform, 0f);
            Text question = Kit.Text("Question", panel.transform);
            // Answer order as the module reads it: 0 female, 1 male, 2 non-binary. Each option shows
            // a character whose Animator plays "select" while it is chosen.
            string[] names = { "AppearanceFemale", "AppearanceMale", "AppearanceNonBinary" };
            List<Button> buttons = new List<Button>();
            for (int i = 0; i < names.Length; i++)
            {
                // Here each button's answer index is its loop position, so the names array order
                // is the index order.
                GameObject go = Kit.UI(names[i], panel.transform);
                go.AddComponent<Image>();
                // The character is a child of the option, so its Animator and controller are
                // separate from the Button added to the option object.
                GameObject character = Kit.UI("Character", go.transform);
                character.AddComponent<Animator>();
                character.AddComponent<SUICharacterSelectAnimController>();
                buttons.Add(AnswerButton(go, i));
            }
            return Kit.Add<SUISelectCharacterModule>(ui,
                "text_question", question,
                "panel_group", panel,
                "list_buttons", buttons);
        }

        /// <summary>
        /// SMainMenuAnswer lives on the same object as the Button, and OnClickAnswer is bound to
        /// that instance. Callers must not already have a Button on _go, because AddComponent is
        /// called directly here.
        /// </summary>
        static Button AnswerButton(GameObject _go, int _index)
        {
            Button button = _go.AddComponent<Button>();
            SMainMenuAnswer answer = Kit.Add<SMainMenuAnswer>(_go, "index_answer", _index);
            button.onClick.AddListener(answer.OnClickAnswer);
            return button;
        }

        static SSetBoatName BoatNameUI()
        {
            GameObject ui = Kit.Go("CustomizeBoatUI");
            Canvas canvas = Kit.Canvas("BoatNameCanvas", ui.transform, false);
            GameObject panel = Panel("BoatNamePanel", canvas.transform, 0f);
            Label("Title", panel.transform, "boat_name");
            GameObject field = Kit.UI("BoatNameField", panel.transform);
            field.AddComponent<Image>();
            // The placeholder is localized under the same key as the title, while the typed Text
            // stays plain.
            Text placeholder = Label("Placeholder", field.transform, "boat_name");
            Text typed = Kit.Text("Text", field.transform);
            // m_TextComponent is set by name through Kit, whose lookup walks the type's base
            // classes and includes non-public fields. The placeholder goes through the public
            // property instead.
            InputField input = Kit.Add<InputField>(field, "m_TextComponent", typed);
            input.placeholder = placeholder;
            // The custom sail is an empty UI object under the UI root, beside the canvas rather
            // than inside it.
            GameObject sail = Kit.UI("CustomSail", ui.transform);

            // The name setter lives at the root: it is kept across the load of the game scene.
            SSetBoatName setter = Kit.Add<SSetBoatName>(Kit.Go("BoatNameSetter"), "boat_name_field_text", typed);
            // The customize manager gets the boat-name canvas's GameObject and the root-level
            // setter. The setter is also what this method returns to the flow.
            Kit.Add<SUICustomizeBoatManager>(ui,
                "ui_custom_sail", sail,
                "ui_custom_boatname", canvas.gameObject,
                "set_boat_name", setter);
            return setter;
        }

        static SUIDisclaimerController DisclaimerUI()
        {
            GameObject ui = Kit.Go("DisclaimerUI");
            Canvas canvas = Kit.Canvas("DisclaimerCanvas", ui.transform, false);
            GameObject panel = Panel("DisclaimerPanel", canvas.transform, 0f);
            Label("Text", panel.transform, "disclaimer");
            return Kit.Add<SUIDisclaimerController>(ui, "panel_group", panel);
        }

        /// <summary>
        /// The skip canvas is active, but its panel starts at alpha 0. The method returns the
        /// panel, not the button, as the intro sequence's panel_skip_button.
        /// </summary>
        static GameObject SkipPanel()
        {
            Canvas canvas = Kit.Canvas("SkipCanvas");
            GameObject panel = Panel("SkipPanel", canvas.transform, 0f);
            GameObject button = Kit.UI("SkipButton", panel.transform);
            // The Fill image is set to the Filled type, and SoloFilledButton is added on the
            // parent SkipButton object.
            Kit.Image("Fill", button.transform).type = Image.Type.Filled;
            Label("Text", button.transform, "skip");
            button.AddComponent<SoloFilledButton>();
            return panel;
        }

        static SMainMenuIntroManager IntroManager()
        {
            // The intro's characters: the sailor and the lover, each with a male and a female body.
            GameObject manager = Kit.Go("IntroManager");
            GameObject sailor = Kit.Go("Sailor", manager.transform);
            // The male and female bodies are created inactive under their character parent.
            GameObject sailor_male = Kit.Go("SailorMale", sailor.transform, null, false);
            GameObject sailor_female = Kit.Go("SailorFemale", sailor.transform, null, false);
            GameObject lover = Kit.Go("Lover", manager.transform);
            GameObject lover_male = Kit.Go("LoverMale", lover.transform, null, false);
            GameObject lover_female = Kit.Go("LoverFemale", lover.transform, null, false);
            // The two Animators are added inline on the sailor and lover parents, not on the
            // bodies. The argument list is evaluated before Kit.Add runs, so both exist when their
            // fields are set.
            SMainMenuCharactersAnimatorManager characters = Kit.Add<SMainMenuCharactersAnimatorManager>(manager,
                "sailor_go", sailor,
                "sailor_go_male", sailor_male,
                "sailor_go_female", sailor_female,
                "lover_go", lover,
                "lover_go_male", lover_male,
                "lover_go_female", lover_female,
                "sailor_animator", sailor.AddComponent<Animator>(),
                "lover_animator", lover.AddComponent<Animator>());

            // The camera's intro animation ends with an event that starts the sentences; the clip's
            // length is not known here: 4 s, a plain camera move.
            GameObject camera = Kit.Go("MainMenuCamera", null, "MainCamera");
            camera.AddComponent<Camera>();
            // The effects the graphics options switch on the menu camera (SGraphicOptions).
            camera.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
            camera.AddComponent<UnityStandardAssets.ImageEffects.Vignetting>();
            camera.AddComponent<GammaCorrectionEffect>();
            // The Animator and SMainMenuCamera get no field pairs and keep their defaults.
            camera.AddComponent<Animator>();
            camera.AddComponent<SMainMenuCamera>();
            // OnIntroFinished gets a fresh UnityEvent with no listeners, so nothing in this scene
            // subscribes to the intro's end.
            SMainMenuIntroManager intro = Kit.Add<SMainMenuIntroManager>(manager,
                "camera_go", camera,
                "OnIntroFinished", new UnityEvent());
            // The camera animator manager and the clip event share the camera object with the
            // Animator. The clip event is given the length 4 and the method name
            // CameraAnimationFinishEvent.
            Kit.Add<SMainMenuCameraAnimatorManager>(camera, "main_menu_intro_manager", intro);
            Kit.Add<AnimationClipEvent>(camera, "clip_length", 4f, "function_name", "CameraAnimationFinishEvent");

            // The sentences' panel (its canvas and panel start hidden: SUIIntro turns them off).
            GameObject ui = Kit.Go("IntroUI");
            // The intro canvas starts inactive and its panel starts at alpha 0.
            Canvas canvas = Kit.Canvas("IntroCanvas", ui.transform, false);
            GameObject panel = Panel("IntroPanel", canvas.transform, 0f);
            // The sentence Text is plain, not localized, and is passed to no component here.
            Kit.Text("Sentence", panel.transform);
            Kit.Add<SUIIntro>(ui,
                "canvas_go", canvas.gameObject,
                "panel_intro", panel,
                "characters_anim_manager", characters);
            // The returned intro manager and the characters manager live on the same IntroManager
            // object, while SUIIntro sits on IntroUI.
            return intro;
        }

        // ---- parts ----

        /// <summary>A panel that the game fades: a CanvasGroup at the given alpha and an AlphaTweens.</summary>
        static GameObject Panel(string _name, Transform _parent, float _alpha)
        {
            // Panel always adds its CanvasGroup, separate from any group on the canvas above it.
            GameObject panel = Kit.UI(_name, _parent);
            panel.AddComponent<CanvasGroup>().alpha = _alpha;
            panel.AddComponent<AlphaTweens>();
            return panel;
        }

        /// <summary>A Text whose string comes from STextManager, section "ui", under the given key.</summary>
        static Text Label(string _name, Transform _parent, string _key)
        {
            // The Text starts empty, and its string is supplied by the listener through the "ui"
            // section.
            Text text = Kit.Text(_name, _parent);
            // Both type and key are set by field name, so a renamed localizator field would throw
            // MissingFieldException here.
            Kit.Add<STextListenerLocalizator>(text.gameObject, "type", "ui", "key", _key);
            return text;
        }

        /// <summary>
        /// The child Text is plain and empty, unlike Label. The confirmation screen receives it as
        /// its answer text.
        /// </summary>
        internal static SoloButton Solo(string _name, Transform _parent)
        {
            GameObject go = Kit.UI(_name, _parent);
            go.AddComponent<Image>();
            SoloButton button = go.AddComponent<SoloButton>();
            Kit.Text("Text", go.transform);
            return button;
        }
    }
}
