using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The makers' trailer tools: STrailerManager (keys 0-9 start the numbered
        /// sequences a level holds), its timer UI SUITrailer (a canvas with the seconds text and
        /// the list of sequences) and SBoatTrailerModeManager (drives the boat along a sequence's
        /// waypoints).</summary>
        static partial void TrailerParts()
        {
            Kit.Add<STrailerManager>(Kit.Go("TrailerManager"));
            GameObject ui = Kit.Go("UITrailer");
            Canvas canvas = Kit.Canvas("TrailerCanvas", ui.transform);
            Text seconds = Kit.Text("TrailerSeconds", canvas.transform);
            Text cameras = Kit.Text("TrailerCameras", canvas.transform);
            Kit.Add<SUITrailer>(ui, "text_seconds", seconds, "text_cameras", cameras);
            Kit.Add<SBoatTrailerModeManager>(Kit.Go("BoatTrailerManager"));
        }
    }
}
