// The controls part of the options: the controls screen (the pad's control layout, with the buttons
// that run the controller configurator, use the custom configuration or reset it, and a remap item
// (SRemapItem) per command, which binds the next axis or pad button to it) and the configurator's
// overlay (SUIControllerConfigurator), which asks for each command in turn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class ControlsMenu
    {
        // The commands SInputControllerConfigurator asks for, in its order: one overlay picture each.
        static readonly string[] COMMANDS =
        {
            "Left", "Right", "Down", "Up", "RightJoystickLeft", "RightJoystickRight", "RightJoystickDown", "RightJoystickUp",
            "TriggerRight", "TriggerLeft", "LeftPad", "RightPad", "DownPad", "UpPad", "ButtonA", "ButtonB", "ButtonX", "ButtonY",
            "RightButton", "LeftButton", "Start", "Select", "ButtonL3", "ButtonR3"
        };

        /// <summary>The controls screen under the options' container; returns its canvas.</summary>
        public static Transform BuildScreen(Transform _container)
        {
            Transform controls = OptionsMenu.Screen<SUIScreen>("ControlsOptions", _container, "Controls");
            Kit.Image("ControlLayout", controls).sprite = new Sprite { name = "controller_layout" };
            OptionsMenu.MenuButton("Configure", controls, "Configure controller", TYPE_SIMPLE_BUTTON.RUN_CONTROLLER_CONFIGURATOR);
            OptionsMenu.MenuButton("UseCustom", controls, "Use custom controller", TYPE_SIMPLE_BUTTON.APPLY_CUSTOM_CONTROLLER);
            OptionsMenu.MenuButton("ResetControls", controls, "Reset controller", TYPE_SIMPLE_BUTTON.RESET_CONTROLLER_CONFIGURATION);
            foreach (string command in COMMANDS)
            {
                Button remap = Kit.Button("Remap" + command, controls, command);
                Kit.Add<SRemapItem>(remap.gameObject, "command_to_remap", command, "text_input", Kit.Text("Input", remap.transform));
            }
            return controls;
        }

        /// <summary>The configurator's overlay: a hidden canvas with the prompt and the picture of the control to press.</summary>
        public static GameObject BuildConfigurator(Transform _parent)
        {
            GameObject go = Kit.UI("ControllerConfigurator", _parent);
            Canvas canvas = Kit.Canvas("ControllerConfiguratorCanvas", go.transform, false);
            List<Sprite> overlays = new List<Sprite>();
            foreach (string command in COMMANDS) overlays.Add(new Sprite { name = "overlay_" + command });
            Kit.Add<SUIControllerConfigurator>(go,
                "text_input_to_configure", Kit.Text("Prompt", canvas.transform),
                "image_overlay_actual", Kit.Image("Overlay", canvas.transform),
                "list_sprites_overlay", overlays);
            return go;
        }
    }
}
