// The options, from the main menu: settings change through their widgets, are saved to
// OptionsData.solo on close and come back at the next start; graphics apply, cancel and reset; in the
// pause menu, the appearance options.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OptionsTests
    {
        // From the logo to the options' first screen.
        static readonly string[] OPEN_OPTIONS = { "wait 3", "tap Return", "wait 2", "click Options", "wait 1" };

        [Fact]
        public void SoundSettingsChangeWithThePadAndComeBackAtTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(OPEN_OPTIONS);
                Input.SetJoystickNames("Controller (Xbox 360 For Windows)");
                // The pad is plugged in; A: the first press only switches to the pad; down twice, A opens Sound.
                run.Type("wait 0.1", "tap Joystick1Button0", "wait 0.5",
                    "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0", "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0",
                    "tap Joystick1Button0", "wait 0.5");
                Assert.Contains("selected: MasterVolume", run.Screen());

                // The stick held left lowers the master volume; down three times to Mute, A turns it on.
                run.Type("axis Axis1InvertFalse -1", "wait 0.4", "axis Axis1InvertFalse 0");
                for (int i = 0; i < 3; i++) run.Type("axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                Assert.Contains("selected: Mute", run.Screen());
                run.Type("tap Joystick1Button0");
                float master = AkSoundEngine.RTPCs["Master_Vol_Slide"];
                Assert.InRange(master, 40f, 60f);
                Assert.Equal("On", AkSoundEngine.States["Mute"]);

                // B goes back to the first screen and saves.
                run.Type("tap Joystick1Button1", "wait 0.5");
                Assert.Contains("button Graphics", run.Screen());
                Assert.True(File.Exists(Path.Combine(run.DataPath, "persistent", "OptionsData.solo")));
                Assert.Empty(Host.Exceptions);

                using (GameRun next = new GameRun(true, run.DataPath))
                {
                    next.Type(OPEN_OPTIONS);
                    Assert.Equal("On", AkSoundEngine.States["Mute"]);
                    Assert.Equal(master, AkSoundEngine.RTPCs["Master_Vol_Slide"]);
                    next.Type("click Sound", "wait 0.5");
                    string screen = next.Screen();
                    Assert.Contains("toggle Mute: on", screen);
                    Assert.Contains("slider MasterVolume: " + master.ToString(System.Globalization.CultureInfo.InvariantCulture), screen);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }

        // The appearance options, in the pause menu: the selectors show the character selection and
        // change it; the appearance switches the player's body and sends ChangeGenderFromMenu.
        [Fact]
        public void AppearanceSelectorsChangeTheCharacterSelection()
        {
            using (GameRun run = PauseTests.InGame())
            {
                run.Type("tap Escape", "wait 0.5", "click Options", "wait 0.5", "click Appearance", "wait 0.5");
                Assert.Contains("text Value: Male", run.Screen());
                run.Type("click GenderRight", "click LookRight", "click LoverLeft");
                SCharacterSelection selection = Singleton.Instance.CharacterSelection;
                Assert.Equal(SCharacterSelection.GENDER.FEMALE, selection.PlayerGender);
                Assert.Equal(SCharacterSelection.GENDER.FEMALE, selection.PlayerAppearence);
                Assert.Equal(SCharacterSelection.GENDER.NONBINARY, selection.LoverGender);
                Assert.True(Singleton.Instance.CharacterManager.FemaleGO.activeSelf);
                Assert.False(Singleton.Instance.CharacterManager.MaleGO.activeSelf);
                Assert.Contains("Analytics.CustomEvent ChangeGenderFromMenu", run.Log);
                Assert.Empty(Host.Exceptions);
            }
        }

        // What the appearance changes in a level: an island's statues (SStatueModelChoicesBased,
        // one of the player, one of the lover) show the model of the chosen gender, and follow the
        // appearance options: the player's turns female, the lover's nonbinary.
        [Fact]
        public void StatuesFollowTheAppearanceOptions()
        {
            using (GameRun run = PauseTests.InGame())
            {
                GameObject[] models = new GameObject[6];
                Host.Build(() =>
                {
                    Transform island = Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform;
                    for (int i = 0; i < 2; i++)
                    {
                        GameObject statue = Start.Kit.Go("Statue" + i, island);
                        for (int g = 0; g < 3; g++)
                            models[i * 3 + g] = Start.Kit.Go("model" + g, statue.transform);
                        Start.Kit.Add<SStatueModelChoicesBased>(statue, "statue_role", i == 0 ? CHARACTER_ROLE.PLAYER : CHARACTER_ROLE.LOVER,
                            "statue_male", models[i * 3], "statue_female", models[i * 3 + 1], "statue_non_binary", models[i * 3 + 2]);
                    }
                });
                run.Type("wait 0.5");
                Assert.Equal(new[] { true, false, false, true, false, false }, models.Select(m => m.activeSelf));
                run.Type("tap Escape", "wait 0.5", "click Options", "wait 0.5", "click Appearance", "wait 0.5",
                    "click GenderRight", "click LookRight", "click LoverLeft");
                Assert.Equal(new[] { false, true, false, false, false, true }, models.Select(m => m.activeSelf));
                Assert.Empty(Host.Exceptions);
            }
        }

        // The resolution bar steps through the display's modes (pad left from 1920 x 1080); Apply sets the chosen one.
        [Fact]
        public void ResolutionBarStepsAndApplies()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(OPEN_OPTIONS);
                run.Type("click Graphics", "wait 0.5", "pad Controller (Xbox 360 For Windows)", "tap Joystick1Button0", "wait 0.5",
                    "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0", "axis Axis1InvertTrue 1", "axis Axis1InvertTrue 0");
                Assert.Contains("text Value: 1600 x 900", run.Screen());
                Assert.Equal(1920, Screen.width);
                run.Type("click Apply", "wait 0.5");
                Assert.Equal(1600, Screen.width);
                Assert.Empty(Host.Exceptions);
            }
        }

        [Fact]
        public void GraphicsCancelApplyAndResetAct()
        {
            using (GameRun run = new GameRun())
            {
                Behaviour bloom = Host.LiveObjects().First(g => g.name == "MainMenuCamera").GetComponent<UnityStandardAssets.ImageEffects.Bloom>();
                run.Type(OPEN_OPTIONS);
                run.Type("click Graphics", "wait 0.5");
                Assert.Contains("text Value: Medium", run.Screen());
                Assert.Contains("toggle Bloom: on", run.Screen());

                // Cancel: back without applying puts the saved values back.
                run.Type("click Bloom", "tap Escape", "wait 0.5", "click Graphics", "wait 0.5");
                Assert.Contains("toggle Bloom: on", run.Screen());

                // The quality preset (pad right on the first item) loads the Ultra values; Apply applies them.
                Input.SetJoystickNames("Controller (Xbox 360 For Windows)");
                run.Type("wait 0.1", "tap Joystick1Button0", "wait 0.5", "axis Axis1InvertFalse 1", "axis Axis1InvertFalse 0");
                Assert.Contains("text Value: Ultra", run.Screen());
                Assert.Contains("text Value: x16", run.Screen());
                run.Type("click Bloom", "click Apply", "wait 0.5");
                Assert.Equal(2, QualitySettings.GetQualityLevel());
                Assert.Equal(0, QualitySettings.masterTextureLimit);
                Assert.False(bloom.enabled);

                // Reset: the defaults (Medium, bloom on) come back; the quality level is set again.
                run.Type("click ResetGraphics", "wait 0.5");
                Assert.Contains("text Value: Medium", run.Screen());
                Assert.Contains("toggle Bloom: on", run.Screen());
                Assert.Equal(1, QualitySettings.GetQualityLevel());
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
