// The game scene's platform parts: the idle screen (SUIAFKScreen, a canvas that fades in) and the idle
// watcher (SScreenAFKEvents) that shows it and, idle longer, resets the demo to the main menu (scene 0).
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static partial void PlatformParts()
        {
            GameObject afk = Kit.Go("UIAFKScreen");
            Canvas canvas = Kit.Canvas("AFKCanvas", afk.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            // The scene's own idle text is not known; a plain line stands in for it.
            Kit.Text("AFKText", canvas.transform, "Are you still there?");
            Kit.Add<SUIAFKScreen>(afk);
            // The scene's timings are not known: 30 s idle shows the screen, 60 s resets the demo.
            Kit.Add<SScreenAFKEvents>(Kit.Go("ScreenAFKEvents"),
                "time_to_show_screen", 30f,
                "time_to_reset_demo", 60f);
        }
    }
}
