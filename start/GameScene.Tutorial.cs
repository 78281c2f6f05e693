// The game scene's tutorial UI: the captions that the module tutorials and the first-use banners
// show (SUITutorialText), and the hint panels that the game's own code shows and hides: the polaroid's
// (SPolaroidUseTutorial), the boat's (SBoatTutorial), the swing's (SSwingTutorial) and the wave's
// (SUIWaveTutorial over an SUITutorial of kind WAVE). The module tutorials themselves (energy stick,
// guitar, polaroid, parachute) and the wave hint's SUIShowWaveUI are level objects, started by the
// level's own events (no code starts them): a level holds them, so the tests build them.
// The hint panels' captions are art we don't have: a plain line stands in for each.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void TutorialParts()
        {
            // The tutorial captions: a canvas, its fading panel and the caption text.
            GameObject tutorial = Kit.Go("UITutorialText");
            Canvas canvas = Kit.Canvas("TutorialTextCanvas", tutorial.transform);
            GameObject panel = Kit.UI("TutorialPanel", canvas.transform);
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            panel.AddComponent<AlphaTweens>();
            Text text = Kit.Text("TutorialText", panel.transform);
            Kit.Add<SUITutorialText>(tutorial,
                "canvas", canvas.gameObject,
                "ui_text", text,
                "panel", panel);

            // The polaroid's hints (found by name under the first child whose name holds "Canvas").
            GameObject polaroid = Kit.Go("PolaroidUseTutorial");
            Canvas hints = Kit.Canvas("PolaroidHintsCanvas", polaroid.transform);
            HintPanel("PanelFocus", hints.transform, "Focus the camera");
            HintPanel("PanelBrightness", hints.transform, "Change the light");
            HintPanel("PanelShot", hints.transform, "Take the photo");
            Kit.Add<SPolaroidUseTutorial>(polaroid);

            // The boat's hints: unfold the sail, then steer with the triggers.
            GameObject boat = Kit.Go("BoatTutorial");
            Canvas boat_hints = Kit.Canvas("BoatHintsCanvas", boat.transform);
            HintPanel("PanelUnfold", boat_hints.transform, "Unfold the sail");
            HintPanel("PanelTrigger", boat_hints.transform, "Steer with the triggers");
            Kit.Add<SBoatTutorial>(boat);

            // The swing's and the wave's hints follow the player on screen.
            Canvas follow = Kit.Canvas("FollowHintsCanvas");
            GameObject swing = HintPanel("SwingTutorial", follow.transform, "Push the stick to swing");
            Kit.Add<SUIFollowTarget>(swing);
            Kit.Add<SSwingTutorial>(swing);
            GameObject wave = Kit.Go("UIWaveTutorial");
            Canvas wave_canvas = Kit.Canvas("WaveCanvas", wave.transform);
            GameObject wave_hint = HintPanel("WaveTutorial", wave_canvas.transform, "Wave");
            Kit.Add<SUIFollowTarget>(wave_hint);
            Kit.Add<SUITutorial>(wave_hint, "ui_titorial", SUITutorial.UI_TUTORIAL.WAVE);
            Kit.Add<SUIWaveTutorial>(wave);
        }

        /// <summary>A hint panel: hidden (alpha 0), faded by its AlphaTweens, with its caption.</summary>
        static GameObject HintPanel(string _name, Transform _parent, string _caption)
        {
            GameObject panel = Kit.UI(_name, _parent);
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            panel.AddComponent<AlphaTweens>();
            Kit.Text(_name + "Text", panel.transform, _caption);
            return panel;
        }
    }
}
