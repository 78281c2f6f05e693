// The world's parts of the game scene: the boat's end point for its first sail and the 3D intro
// text it starts, the boat's thoughts (manager, and bubble tweeted by the tweet input) and the dock's
// prompt, the screen between archipelagos and the end-of-archipelago question, the caves' managers
// and the doors' prompt, the weather and the cameras' effects that the environment switches.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        // Where the boat's first sail ends (SBoatManager's EndPoint, a point of this scene): out at
        // sea east of the first island, beside ArchipelagoScene's landing dock. It has to lie more
        // than 104 units from where the sail starts, where SBoatManager starts to slow the boat.
        public static readonly Vector3 END_POINT = new Vector3(140f, 0f, 0f);

        static partial void WorldParts()
        {
            BoatParts();
            TravelParts();
            CaveParts();
            WeatherParts();
        }

        static void BoatParts()
        {
            SBoatManager boat = Object.FindObjectOfType<SBoatManager>();
            GameObject end_point = Kit.Go("BoatEndPoint");
            end_point.transform.position = END_POINT;
            Kit.Set(boat, "EndPoint", end_point.transform);

            // The 3D text that the first sail starts: its animator is enabled then, and its first
            // child is hidden 16 s later.
            GameObject intro = Kit.Go("UIBoatIntro");
            GameObject intro_text = Kit.Go("BoatIntroText", intro.transform);
            intro_text.AddComponent<Animator>().enabled = false;
            Kit.Add<SUIBoatIntro>(intro);

            // The boat's thoughts: after each change of the player's state (a persistent listener
            // of SPlayerStateMachine.OnChangePlayerState, as the scene wires it), a thought shows
            // once the boat has sailed dist_limit (20) units. DISTANCE is the mode that fetches a
            // thought from the QA manager.
            SBoatThoughtsManager thoughts = Kit.Add<SBoatThoughtsManager>(Kit.Go("BoatThoughtsManager"));
            thoughts.delay_type = SBoatThoughtsManager.DELAYTYPE.DISTANCE;
            Object.FindObjectOfType<SPlayerStateMachine>().OnChangePlayerState.AddListener(thoughts.ShowThought);

            // The dock's prompt on the interaction canvas.
            Prompt(TYPE_UI_INTERACT.DOCK_BOAT);

            // The bubble over the boat: a panel that follows the boat (shown by its canvas group's
            // alpha), with the speech bubble (background, text, emoji image) and the hold-to-tweet
            // button.
            Canvas canvas = Kit.Canvas("BoatThoughtsCanvas");
            GameObject panel = Kit.UI("PanelThought", canvas.transform);
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            AlphaTweens panel_alpha = panel.AddComponent<AlphaTweens>();
            panel.AddComponent<SUIFollowTarget>();
            GameObject bubble = Kit.UI("ThoughtBubble", panel.transform);
            bubble.AddComponent<Image>();
            Text text = Kit.Text("ThoughtText", bubble.transform);
            Kit.UI("ImageEmoji", bubble.transform).AddComponent<Image>().tag = "ImageEmoji";
            bubble.AddComponent<SSpeechBubble>();
            GameObject tweet = Kit.UI("TweetButton", panel.transform);
            tweet.AddComponent<Image>().type = Image.Type.Filled;
            SUIBoatThoughtsManager ui = Kit.Add<SUIBoatThoughtsManager>(canvas.gameObject,
                "panel_thought", panel_alpha,
                "thought_text", text,
                "filled_button", tweet.AddComponent<SoloFilledButton>());
            // The tweet input (T, or the pad's Select, which the thought's button shows) tweets the
            // thought while it shows: persistent listeners of the input manager's button events.
            SInputButtonsEvents events = Object.FindObjectOfType<SInputButtonsEvents>();
            events.OnButtonTweetUp.AddListener(ui.TweetBoat);
            events.OnButtonSelectUp.AddListener(ui.TweetBoat);
        }

        static void TravelParts()
        {
            // The optimisation of completed islands, which a trip between archipelagos resets.
            Kit.Add<SCompletedIslandsOptimization>(Kit.Go("CompletedIslandsOptimization"));

            // The screen between archipelagos: the canvas fades in, then its loading icon.
            GameObject between = Kit.Go("UIBetweenArchipelagos");
            Canvas between_canvas = Kit.Canvas("BetweenArchipelagosCanvas", between.transform);
            between_canvas.gameObject.AddComponent<AlphaTweens>();
            Image icon = Kit.Image("LoadingIcon", between_canvas.transform);
            icon.gameObject.AddComponent<CanvasGroup>();
            Kit.Add<SUIBetweenArchipelagos>(between, "icon_loading", icon.gameObject.AddComponent<AlphaTweens>());

            // The end-of-archipelago question: a panel that fades, the question over the dock's
            // companion and the answers over the player, each a hold-to-fill button (yes: Y or 1,
            // no: X or 2).
            GameObject end = Kit.Go("UIEndOfArchipelago");
            Canvas end_canvas = Kit.Canvas("EndOfArchipelagoCanvas", end.transform);
            GameObject panel = Kit.UI("QuestionPanel", end_canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            GameObject question = Kit.UI("Question", panel.transform);
            Kit.Add<STextListenerLocalizator>(Kit.Text("QuestionText", question.transform).gameObject, "type", "ui", "key", "end_of_archipelago");
            GameObject answers = Kit.UI("Answers", panel.transform);
            Kit.Add<SUIFinalArchipelagoDock>(end,
                "panel_ui", panel,
                "question_ui", question.AddComponent<SUIFollowTarget>(),
                "answer_ui", answers.AddComponent<SUIFollowTarget>(),
                "button_positive", Answer("ButtonYes", "yes", answers.transform),
                "button_negative", Answer("ButtonNo", "no", answers.transform));
        }

        static SoloFilledButton Answer(string _name, string _key, Transform _parent)
        {
            GameObject button = Kit.UI(_name, _parent);
            Kit.Add<STextListenerLocalizator>(Kit.Text("Text", button.transform).gameObject, "type", "ui", "key", _key);
            Kit.Image("FillRing", button.transform).type = Image.Type.Filled;
            return button.AddComponent<SoloFilledButton>();
        }

        static void CaveParts()
        {
            // The caves' managers (their events are serialized fields, which Unity's loader
            // creates) and the prompt of the teleport doors.
            Kit.Add<SCavesManager>(Kit.Go("CavesManager"));
            Kit.Add<STeleportCavesManager>(Kit.Go("TeleportCavesManager"),
                "OnTeleportToCave", new UnityEvent(),
                "OnTeleportToIsland", new UnityEvent());
            Prompt(TYPE_UI_INTERACT.ENTER_PLACE);
        }

        static void WeatherParts()
        {
            // The cameras' effects that the environment and the weather switch: fog and colour
            // grading on the character camera, and the polaroid camera (off until it is used) with
            // the same effects.
            GameObject character_camera = GameObject.Find("CharacterCamera");
            character_camera.AddComponent<StylizedFog>();
            character_camera.AddComponent<AmplifyColorEffect>();
            GameObject polaroid = Kit.Go("PolaroidCamera", null, null, false);
            polaroid.AddComponent<Camera>();
            polaroid.AddComponent<RaymarchedClouds>();
            polaroid.AddComponent<StylizedFog>();
            polaroid.AddComponent<AmplifyColorEffect>();
            Kit.Set(Object.FindObjectOfType<SCameraManager>(), "polaroid_cam", polaroid.GetComponent<Camera>());

            // The weather: rain particles that follow the player, the colour presets and skyboxes of
            // sun and rain (art we don't have: blank, named), and the songs that bring them
            // (Resources Songs).
            GameObject weather = Kit.Go("WeatherManager");
            GameObject rain = Kit.Go("RainParticles", weather.transform);
            Kit.Add<SWeatherManager>(weather,
                "rain_particles", rain.AddComponent<ParticleSystem>(),
                "preset_rain", new Texture2D(1, 1) { name = "preset_rain" },
                "preset_sun", new Texture2D(1, 1) { name = "preset_sun" },
                "sun_song", Resources.Load<SSong>("Songs/SunSong"),
                "rain_song", Resources.Load<SSong>("Songs/RainSong"),
                "skybox_rain", new Material((Shader)null) { name = "skybox_rain" },
                "skybox_normal", new Material((Shader)null) { name = "skybox_normal" });
        }
    }
}
