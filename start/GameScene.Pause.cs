// The game scene's pause menu: SPauseMenuManager, and under a canvas its container
// (SPauseMenuManagerUI) with the pause screen (resume, save, load, options, the control layout
// (SUIControllerLayout, the loading screen's), exit to menu, quit) and the options' screens
// (OptionsMenu.BuildScreens and OptionsMenu.AppearanceScreen; the scene's one SOptionsManager is GameScene's),
// the controller configurator's overlay, the confirmation screen that load, exit and quit ask
// through, and the two screens the pause hides or reads: the speech bubbles (SSpeechBubbleManager,
// with its white and black bubble) and the twitter window's manager (whose isTwitterOpen the pause
// reads on each input; its canvases stay closed).
// Resume and save are SSimpleMenuButtons of the type SAVE (the default), which has no action of its
// own, and whose click the scene wires: resume closes the menu, save is the autosave with its icon
// (locked on the final island: SBlockOptionInFinalIsland).
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void PauseParts()
        {
            SPauseMenuManager manager = Kit.Add<SPauseMenuManager>(Kit.Go("PauseMenuManager"));

            // The container comes before its screens: its Start registers it with the manager,
            // and theirs register with it. Every direct child of the container is a screen.
            Canvas canvas = Kit.Canvas("PauseCanvas");
            ColorBlock colors = new ColorBlock();
            colors.normalColor = Color.white;
            colors.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
            GameObject container = Kit.UI("PauseMenuUI", canvas.transform);
            Kit.Add<SPauseMenuManagerUI>(container, "color_block_buttons", colors);
            OptionsMenu.BuildScreens(container.transform);
            OptionsMenu.AppearanceScreen(container.transform);
            ControlsMenu.BuildConfigurator(canvas.transform);

            Transform pause = OptionsMenu.Screen<SPauseMenuScreen>("PauseMenu", container.transform, "Pause");
            Button resume = Kit.Button("Resume", pause, "Resume");
            Kit.Add<SSimpleMenuButton>(resume.gameObject);
            resume.onClick.AddListener(manager.ClosePauseMenu);
            Button save = Kit.Button("Save", pause, "Save");
            Kit.Add<SSimpleMenuButton>(save.gameObject, "type_button", TYPE_SIMPLE_BUTTON.SAVE);
            SSaveManager save_manager = Object.FindObjectOfType<SSaveManager>();
            save.onClick.AddListener(() => save_manager.Autosave(true));
            // Saving is locked on the final island (SBlockOptionInFinalIsland, checked as the menu opens).
            save.gameObject.AddComponent<SBlockOptionInFinalIsland>();
            OptionsMenu.MenuButton("Load", pause, "Load", TYPE_SIMPLE_BUTTON.LOAD);
            OptionsMenu.Opener("Options", pause, "Options", container.transform.Find("GeneralOptions").GetChild(0));
            OptionsMenu.MenuButton("ControlLayout", pause, "Controls", TYPE_SIMPLE_BUTTON.CONTROL_LAYOUT);
            OptionsMenu.MenuButton("ExitToMenu", pause, "Exit to menu", TYPE_SIMPLE_BUTTON.EXIT_MENU);
            OptionsMenu.MenuButton("Quit", pause, "Quit", TYPE_SIMPLE_BUTTON.EXIT_APPLICATION);

            // The confirmation that load, exit and quit ask through, as the main menu holds it.
            MainMenuScene.Confirmation();
            SpeechBubbles();
            TwitterWindow();
        }

        /// <summary>The speech bubbles' canvas with one bubble of each colour, which the manager pools.</summary>
        static void SpeechBubbles()
        {
            GameObject go = Kit.Go("SpeechBubbleManager");
            Canvas canvas = Kit.Canvas("SpeechBubbleCanvas", go.transform);
            foreach (SSpeechBubble.COLOR_BUBBLE color in new[] { SSpeechBubble.COLOR_BUBBLE.WHITE, SSpeechBubble.COLOR_BUBBLE.BLACK })
            {
                GameObject bubble = Kit.UI("SpeechBubble" + color, canvas.transform);
                bubble.AddComponent<CanvasGroup>();
                bubble.AddComponent<Image>();
                Kit.Text("Text", bubble.transform);
                Kit.Add<SSpeechBubble>(bubble, "color_bubble", color);
            }
            Kit.Add<SSpeechBubbleManager>(go);
        }

        /// <summary>The twitter window's manager and the tweet logic, with the closed canvases and the widgets its Start binds.</summary>
        static void TwitterWindow()
        {
            Kit.Add<STweet>(Kit.Go("TweetManager"));
            GameObject go = Kit.Go("UITwitterManager");
            GameObject tweet = Kit.Canvas("TweetCanvas", go.transform, false).gameObject;
            Kit.UI("TweetField", tweet.transform).AddComponent<InputField>();
            Button tweet_button = Kit.Button("Tweet", tweet.transform, "Tweet");
            GameObject pin = Kit.Canvas("PINCanvas", go.transform, false).gameObject;
            GameObject pin_field = Kit.UI("PINField", pin.transform);
            Text pin_text = Kit.Text("Text", pin_field.transform);
            InputField pin_input = Kit.Add<InputField>(pin_field, "m_TextComponent", pin_text);
            Button accept = Kit.Button("AcceptPIN", pin.transform, "Accept");
            GameObject browser = Kit.Canvas("BrowserCanvas", go.transform, false).gameObject;
            GameObject start = Kit.Canvas("StartTweetCanvas", go.transform, false).gameObject;
            Kit.Add<SUITwitterManager>(go,
                "tweet_canvas", tweet,
                "pin_canvas", pin,
                "browser_canvas", browser,
                "start_tweet_canvas", start,
                "accept_pin_button", accept,
                "tweet_button", tweet_button,
                "pin_input_field", pin_input,
                "pin_input_field_text", pin_text);
        }
    }
}
