// The game scene's debug views: the character debugger's canvas with its manager and the
// texts it fills by name, the shore detector on the player's body and the steps detector with
// their debug logging on (as the player prefab holds them for a debug view), and a debug-graph
// renderer for each detector's graph, and the UI's root that god mode's "Toggle UI" hides
// (SDisableCanvasHack, over the scene's UI objects). God mode's manager and panel are GameScene.cs's
// (GodModeManager, GodModeUI, its canvas inactive): nothing in the code turns god mode on or
// shows its panel (SGodModeUI.ShowGodModeUI has no caller); the development scene
// (GAME_DEVELOPMENT=1) builds it shown, as the island tools' canvas (GameScene.Tool.cs).
using System;
using System.Linq;
using UnityEngine;
using Mystery.Graphing;

namespace Start
{
    public static partial class GameScene
    {
        /// <summary>The setting GAME_DEVELOPMENT=1: the game scene is built as the makers' development scene, its debug canvases shown.</summary>
        public static bool Development { get { return Environment.GetEnvironmentVariable("GAME_DEVELOPMENT") == "1"; } }

        static partial void DebugParts()
        {
            // The debugger's canvas: SCharDebuggerUIManager takes the Canvas on its own object;
            // SCharacterDebugger finds the texts by these names and disables the canvas in Start.
            Canvas canvas = Kit.Canvas("CharDebuggerCanvas");
            foreach (string name in new[] { "Gravity", "Collider", "RootMotion", "States", "StateQueue", "Rays", "Layers" })
            {
                Kit.Text(name, canvas.transform);
            }
            Kit.Add<SCharDebuggerUIManager>(canvas.gameObject, "char_debugger_canvas", canvas);
            Kit.Add<SCharacterDebugger>(canvas.gameObject);

            // The sensors' debug switches on: the shore detector logs its distances, the steps
            // detector its feet heights, to the debug graphs.
            GameObject body = GameObject.Find("character_base");
            Kit.Add<SShoreDetector>(body, "debug_mode", true);
            Kit.Set(body.GetComponent<SStepDetector>(), "debug", true);

            // One renderer per graph, by the graph's name as the detectors log it.
            Kit.Go("GraphShoreDistance").AddComponent<DebugGraphRenderer>().GraphName = "Distance";
            Kit.Go("GraphStepRight").AddComponent<DebugGraphRenderer>().GraphName = "Right";

            // The UI's root (SDisableCanvasHack, god mode's "Toggle UI"): the scene's UI objects (those
            // holding a canvas) are its children, all but god mode's panel, whose button shows them again.
            GameObject ui = Kit.Go("UI");
            foreach (GameObject go in Host.LiveObjects().Where(g => (object)g.transform.parent == null && g != ui && g.scene == ui.scene
                && g.GetComponentInChildren<Canvas>(true) != null && g.GetComponent<SGodModeUI>() == null))
            {
                go.transform.SetParent(ui.transform, false);
            }
            Kit.Add<SDisableCanvasHack>(ui);
        }
    }
}
