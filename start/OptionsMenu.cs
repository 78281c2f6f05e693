// The options (game, graphics, sound and controls screens) that the main menu and the pause menu hold:
// SOptionsManager, SMainMenuOptions with its SUIScreenContainer, one SUIScreen per screen (each with
// its own inactive canvas, as SUIScreen.Start expects), and the SSimple* widgets bound to the options.
// Ranges the scenes would hold, picked from the code: volumes 0..100 (SSimpleSlider's comment takes max
// 100), sensitivities 0..2.5 (SGameOptions maps 0.5..2.5 to orbit speed), brightness (gamma) 0..2.
// The defaults and presets in src/Resources/DefaultOptions hold: sensitivity 1.15 (SGameOptions' own
// initializer), volumes 100, English; graphics Medium, each preset raising every level with its tier.
// For the pause menu, BuildScreens fills its own container (SPauseMenuManagerUI), and AppearanceScreen
// adds the appearance screen there (in game only: its appearance selector sets the player's meshes):
// selectors (SOptionsSelector, with left and right SOptionSelectorButtons) of the player's gender,
// appearance and loved one's gender, their items in SCharacterSelection.GENDER's order.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class OptionsMenu
    {
        /// <summary>Builds the options under the given canvas; returns the options' root object.</summary>
        public static GameObject Build(Transform _canvas)
        {
            GameObject root = Kit.UI("Options", _canvas);
            Kit.Add<SOptionsManager>(Kit.Go("OptionsManager", root.transform));

            // Unity's default button tints: white, and a light grey when highlighted.
            ColorBlock colors = new ColorBlock();
            colors.normalColor = Color.white;
            colors.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
            GameObject container = Kit.UI("OptionsUI", root.transform);
            Kit.Add<SUIScreenContainer>(container, "color_block_buttons", colors);
            Kit.Add<SMainMenuOptions>(root, "options_UI", container);
            BuildScreens(container.transform);
            ControlsMenu.BuildConfigurator(root.transform);
            return root;
        }

        /// <summary>The background, the general screen and its game, graphics, sound and controls screens.</summary>
        public static void BuildScreens(Transform _container)
        {
            Screen<SBackgroundScreen>("Background", _container, "Options");

            Transform general = Screen<SGeneralOptionsScreen>("GeneralOptions", _container, null);
            Transform game = Screen<SGameOptionsScreen>("GameOptions", _container, "Game");
            Transform graphics = Screen<SGraphicScreen>("GraphicOptions", _container, "Graphics");
            Transform sound = Screen<SSoundOptionsScreen>("SoundOptions", _container, "Sound");
            Transform controls = ControlsMenu.BuildScreen(_container);

            Opener("Game", general, "Game", game);
            Opener("Graphics", general, "Graphics", graphics);
            Opener("Sound", general, "Sound", sound);
            Opener("Controls", general, "Controls", controls);

            Toggle("InvertY", game, "Invert Y axis", TYPE_TOGGLE.INVERT_AXIS_Y);
            Toggle("CameraAssistance", game, "Camera assistance", TYPE_TOGGLE.CAMERA_ASISTANCE);
            Slider("Sensitivity", game, "Camera sensitivity", TYPE_SLIDER.MOUSE_SENSITIVITY, 2.5f);
            Slider("AimSensitivity", game, "Aim sensitivity", TYPE_SLIDER.AIM_SENSITIVITY, 2.5f);
            Slider("PolaroidSensitivity", game, "Camera sensitivity (polaroid)", TYPE_SLIDER.POLAROID_SENSITIVITY, 2.5f);
            // One item per LANGUAGES value, in its order: the scrollbar's step is cast to the enum.
            ScrollBar<SSimpleScrollBar>("Language", game, "Language", TYPE_SCROLLBAR.LANGUAGE, "-", "English", "Español", "Català", "中文");
            MenuButton("ResetGame", game, "Reset", TYPE_SIMPLE_BUTTON.RESET_GAME_OPTIONS);

            // The quality steps are QUALITY_SETTINGS; the other steps are the levels SGraphicOptions applies.
            ScrollBar<SSimpleScrollBar>("Quality", graphics, "Quality", TYPE_SCROLLBAR.GRAPHICS_QUALITY, "Low", "Medium", "Ultra");
            ScrollBar<SResolutionsScrollBar>("Resolution", graphics, "Resolution", TYPE_SCROLLBAR.RESOLUTION);
            Toggle("FullScreen", graphics, "Full screen", TYPE_TOGGLE.FULL_SCREEN);
            Slider("Brightness", graphics, "Brightness", TYPE_SLIDER.BRIGHTNESS, 2f);
            ScrollBar<SSimpleScrollBar>("Clouds", graphics, "Clouds", TYPE_SCROLLBAR.CLOUDS_QUALITY, "Off", "Low", "High");
            ScrollBar<SSimpleScrollBar>("Antialiasing", graphics, "Antialiasing", TYPE_SCROLLBAR.ANTIALIASING_QUALITY, "Off", "x2", "x4", "x8", "x16");
            ScrollBar<SSimpleScrollBar>("Textures", graphics, "Textures", TYPE_SCROLLBAR.TEXTURE_QUALITY, "Low", "Medium", "High");
            ScrollBar<SSimpleScrollBar>("Shadows", graphics, "Shadows", TYPE_SCROLLBAR.SHADOWS, "Off", "Low", "Medium", "High");
            Toggle("Bloom", graphics, "Bloom", TYPE_TOGGLE.BLOOM);
            Toggle("Vignetting", graphics, "Vignetting", TYPE_TOGGLE.VIGNETTING);
            Toggle("MotionBlur", graphics, "Motion blur", TYPE_TOGGLE.MOTION_BLUR);
            Toggle("DepthOfField", graphics, "Depth of field", TYPE_TOGGLE.DEPTH_OF_FIELD);
            MenuButton("Apply", graphics, "Apply", TYPE_SIMPLE_BUTTON.APPLY_GRAPHICS);
            MenuButton("ResetGraphics", graphics, "Reset", TYPE_SIMPLE_BUTTON.RESET_GRAPHICS);

            Slider("MasterVolume", sound, "Master volume", TYPE_SLIDER.MASTER_VOLUME, 100f);
            Slider("MusicVolume", sound, "Music volume", TYPE_SLIDER.MUSIC_VOLUME, 100f);
            Slider("SoundVolume", sound, "Effects volume", TYPE_SLIDER.SOUND_VOLUME, 100f);
            Toggle("Mute", sound, "Mute", TYPE_TOGGLE.MUTE);
        }

        /// <summary>The appearance screen under the container, opened from its general screen.</summary>
        public static void AppearanceScreen(Transform _container)
        {
            Transform appearance = Screen<SAppeareanceMenuScreen>("AppearanceOptions", _container, "Appearance");
            Opener("Appearance", _container.Find("GeneralOptions").GetChild(0), "Appearance", appearance);
            List<string> genders = new List<string> { "male", "female", "non_binary" };
            SOptionsSelector gender = Selector<SOptionsSelectorText>("Gender", appearance, "Gender", TYPE_SELECTOR.GENDER);
            Kit.Set(gender, "text_selected", Kit.Text("Value", gender.transform), "list_items_strings", genders);
            SOptionsSelector look = Selector<SOptionsSelectorImages>("Look", appearance, "Appearance", TYPE_SELECTOR.GENDER_APPEARANCE);
            List<Sprite> looks = new List<Sprite> { new Sprite { name = "appearance_male" }, new Sprite { name = "appearance_female" }, new Sprite { name = "appearance_non_binary" } };
            Kit.Set(look, "image_selected", Kit.Image("Value", look.transform), "list_items_sprites", looks);
            SOptionsSelector lover = Selector<SOptionsSelectorText>("Lover", appearance, "Loved one", TYPE_SELECTOR.LOVE_APPEARANCE);
            Kit.Set(lover, "text_selected", Kit.Text("Value", lover.transform), "list_items_strings", genders);
        }

        /// <summary>A selector with its label and its left and right arrows (named after it: GenderLeft, GenderRight).</summary>
        static T Selector<T>(string _name, Transform _parent, string _label, TYPE_SELECTOR _type) where T : SOptionsSelector
        {
            GameObject go = Kit.UI(_name, _parent);
            Text label = Kit.Text("Label", go.transform, _label);
            SOptionSelectorButton left = Kit.Button(_name + "Left", go.transform, "<").gameObject.AddComponent<SOptionSelectorButton>();
            SOptionSelectorButton right = Kit.Button(_name + "Right", go.transform, ">").gameObject.AddComponent<SOptionSelectorButton>();
            return Kit.Add<T>(go, "type_selector", _type, "text_option_name", label, "left_button", left, "right_button", right);
        }

        /// <summary>A screen: the SUIScreen object and its canvas (inactive until the screen opens), with a title.</summary>
        public static Transform Screen<T>(string _name, Transform _container, string _title) where T : SUIScreen
        {
            GameObject screen = Kit.UI(_name, _container);
            Kit.Add<T>(screen);
            Canvas canvas = Kit.Canvas(_name + "Canvas", screen.transform, false);
            if (_title != null) Kit.Text("Title", canvas.transform, _title);
            return canvas.transform;
        }

        public static void Opener(string _name, Transform _parent, string _label, Transform _screen_canvas)
        {
            Button b = Kit.Button(_name, _parent, _label);
            Kit.Add<SScreenOpener>(b.gameObject, "screen_to_open", _screen_canvas.parent.GetComponent<SUIScreen>());
        }

        public static void MenuButton(string _name, Transform _parent, string _label, TYPE_SIMPLE_BUTTON _type)
        {
            Button b = Kit.Button(_name, _parent, _label);
            Kit.Add<SSimpleMenuButton>(b.gameObject, "type_button", _type);
        }

        static void Toggle(string _name, Transform _parent, string _label, TYPE_TOGGLE _type)
        {
            GameObject go = Kit.UI(_name, _parent);
            go.AddComponent<Toggle>();
            Kit.Add<SSimpleToggle>(go, "type_toggle", _type, "text_option_name", Kit.Text("Label", go.transform, _label));
        }

        static void Slider(string _name, Transform _parent, string _label, TYPE_SLIDER _type, float _max)
        {
            GameObject go = Kit.UI(_name, _parent);
            go.AddComponent<Slider>().maxValue = _max;
            Text label = Kit.Text("Label", go.transform, _label);
            Kit.Add<SSimpleSlider>(go, "type_slider", _type, "text_option_name", label, "text_value", Kit.Text("Value", go.transform));
        }

        static void ScrollBar<T>(string _name, Transform _parent, string _label, TYPE_SCROLLBAR _type, params string[] _items) where T : SSimpleScrollBar
        {
            GameObject go = Kit.UI(_name, _parent);
            go.AddComponent<Scrollbar>();
            Text label = Kit.Text("Label", go.transform, _label);
            Kit.Add<T>(go, "type_scrollbar", _type, "text_option_name", label, "text_value", Kit.Text("Value", go.transform), "list_string_items", new List<string>(_items));
        }
    }
}
