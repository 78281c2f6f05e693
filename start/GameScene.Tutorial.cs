using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The tutorial captions (SUITutorialText): a canvas, its fading panel and the caption text.</summary>
        static partial void TutorialParts()
        {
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
        }
    }
}
