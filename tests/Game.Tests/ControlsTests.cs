// The controls. The controller configurator, run from the options' controls screen, asks for each
// command in turn and saves CustomInput/custom_input.bytes, which the custom configuration then uses;
// the input type follows the connected pad; a remap item binds one command.
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ControlsTests
    {
        static readonly string[] OPEN_CONTROLS = { "wait 3", "tap Return", "wait 2", "click Options", "wait 1", "click Controls", "wait 0.5" };

        [Fact]
        public void TheConfiguratorAsksEachCommandAndTheCustomMappingIsUsed()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(OPEN_CONTROLS);
                Assert.Contains("text Title: Controls", run.Screen());
                run.Type("click Configure");
                Assert.Contains("text Prompt: Please don't press any key", run.Screen());
                run.Type("wait 1.6");

                // The sticks, triggers and d-pad on axes (left stick on axis 3, the vertical on axis 8),
                // then the ten buttons.
                string[] axes = { "Axis3InvertTrue", "Axis3InvertFalse", "Axis8InvertFalse", "Axis8InvertTrue", "Axis4InvertTrue", "Axis4InvertFalse",
                    "Axis5InvertFalse", "Axis5InvertTrue", "Axis10InvertFalse", "Axis9InvertFalse", "Axis6InvertTrue", "Axis6InvertFalse", "Axis7InvertTrue", "Axis7InvertFalse" };
                Assert.Contains("text Prompt: Press - Left", run.Screen());
                foreach (string axis in axes) run.Type("axis " + axis + " 1", "axis " + axis + " 0", "wait 0.6");
                Assert.Contains("text Prompt: Press - ButtonA", run.Screen());
                for (int i = 0; i < 10; i++) run.Type("tap Joystick1Button" + i, "wait 0.6");

                Assert.True(File.Exists(Path.Combine(run.DataPath, "persistent", "CustomInput", "custom_input.bytes")));
                Assert.DoesNotContain("text Prompt", run.Screen());
                // The custom "Down" (axis 8) moves through the controls screen; the default one (axis 2) no longer does.
                run.Type("axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                Assert.Contains("selected: Configure", run.Screen());
                run.Type("axis Axis8InvertFalse 1", "axis Axis8InvertFalse 0");
                Assert.Contains("selected: UseCustom", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        // A remap item of the controls screen binds the next pad button to its command and saves the file.
        [Fact]
        public void ARemapItemBindsThePressedButtonAndSaves()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(OPEN_CONTROLS).Type("click RemapButtonA", "wait 0.2", "tap Joystick1Button3");
                Assert.Contains("Keycode assign to ButtonA is JoystickButton3", run.Log);
                Assert.True(File.Exists(Path.Combine(run.DataPath, "persistent", "CustomInput", "custom_input.bytes")));
                Assert.False(Singleton.Instance.InputManager.BlockInput);
                Assert.Empty(Host.Exceptions);
            }
        }

        [Fact]
        public void TheInputTypeFollowsThePad()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(OPEN_CONTROLS);
                InputManager input = Singleton.Instance.InputManager;
                Assert.Equal(InputManager.INPUT_TYPE.MOUSE, input.GetActualType());
                Assert.Equal(InputManager.JOYSTICK_TYPE.NONE, input.joystick_type);

                string[] pads = { "Controller (Xbox 360 For Windows)", "Controller (Xbox One For Windows)", "Wireless Controller" };
                InputManager.JOYSTICK_TYPE[] types = { InputManager.JOYSTICK_TYPE.XBOX_360, InputManager.JOYSTICK_TYPE.XBOX_ONE, InputManager.JOYSTICK_TYPE.PS4 };
                for (int i = 0; i < pads.Length; i++)
                {
                    Input.SetJoystickNames(pads[i]);
                    run.Type("wait 0.1", "tap Joystick1Button0", "wait 0.2");
                    Assert.Equal(types[i], input.joystick_type);
                    Assert.Equal(InputManager.INPUT_TYPE.GAMEPAD, input.GetActualType());
                    // A key on the keyboard goes back to keyboard and mouse; the pad is unplugged.
                    Input.SetJoystickNames();
                    run.Type("tap LeftShift", "wait 0.1");
                    Assert.Equal(InputManager.INPUT_TYPE.MOUSE, input.GetActualType());
                }
                Assert.Empty(Host.Exceptions);
            }
        }

        // In the game, the hints follow the device in use: the interaction prompt's button
        // icon (the mouse's click, or the pad's A once a pad button is pressed) and the controls
        // layout's picture (the keyboard's or the pad's), and back.
        [Fact]
        public void TheHintsFollowTheInputType()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                UnityEngine.UI.Image icon = GameObject.Find("PromptPICK").transform.Find("ButtonIcon").GetComponent<UnityEngine.UI.Image>();
                Transform controls = GameObject.Find("ControllerLayout").transform.Find("ControllerLayoutCanvas/Controls");
                Assert.Equal("button_click", icon.sprite.name);
                Assert.True(controls.Find("ControlsKeyboard").gameObject.activeSelf);
                Assert.False(controls.Find("ControlsGamepad").gameObject.activeSelf);
                Input.SetJoystickNames("Controller (Xbox 360 For Windows)");
                run.Type("wait 0.1", "tap Joystick1Button0", "wait 0.2");
                Assert.Equal("button_a", icon.sprite.name);
                Assert.False(controls.Find("ControlsKeyboard").gameObject.activeSelf);
                Assert.True(controls.Find("ControlsGamepad").gameObject.activeSelf);
                Input.SetJoystickNames();
                run.Type("tap LeftShift", "wait 0.1");
                Assert.Equal("button_click", icon.sprite.name);
                Assert.True(controls.Find("ControlsKeyboard").gameObject.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
