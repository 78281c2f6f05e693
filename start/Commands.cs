// The typed commands that stand in for the devices and the screen:
//   press KEY / release KEY / tap KEY   a KeyCode name (Return, JoystickButton0, UpArrow...)
//   axis NAME VALUE                     an input axis (as the game's input configurations name them)
//   pad NAME                            plugs in a pad of that name (`pad none` unplugs it)
//   type TEXT                           types the text into the selected input field
//   wait SECONDS                        runs frames for that long
//   click NAME                          a pointer click on the active UI object of that name, or
//                                       else on the active button whose label reads NAME
//   screen                              prints what the UI shows (an image only past a blank placeholder's size)
//   quit                                ends the program
// Each device change is followed by one frame, so the game sees it as Unity's input would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public class Commands
    {
        readonly TextWriter output;

        public Commands(TextWriter _output) { output = _output; }

        /// <summary>Runs one command line; false once the program should end.</summary>
        public bool Execute(string _line)
        {
            string[] parts = _line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "press": Input.SetKey(Key(arg), true); Host.Frame(); break;
                case "release": Input.SetKey(Key(arg), false); Host.Frame(); break;
                case "tap":
                    Input.SetKey(Key(arg), true);
                    Host.Frame();
                    Input.SetKey(Key(arg), false);
                    Host.Frame();
                    break;
                case "axis":
                    Input.SetAxis(arg, float.Parse(parts[2], CultureInfo.InvariantCulture));
                    Host.Frame();
                    break;
                case "pad":
                    string pad = string.Join(" ", parts.Skip(1));
                    if (pad.ToLowerInvariant() == "none") Input.SetJoystickNames();
                    else Input.SetJoystickNames(pad);
                    Host.Frame();
                    break;
                case "type":
                    GameObject field = (object)EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
                    if (field != null && field.GetComponent<InputField>() != null) field.GetComponent<InputField>().text = string.Join(" ", parts.Skip(1));
                    else output.WriteLine("no input field is selected");
                    Host.Frame();
                    break;
                case "wait": Host.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "click": Click(string.Join(" ", parts.Skip(1))); break;
                case "screen": output.Write(Screen()); break;
                case "quit": Application.Quit(); return false;
                default: output.WriteLine("unknown command: " + parts[0]); break;
            }
            return !Application.HasQuit;
        }

        static KeyCode Key(string _name) { return (KeyCode)Enum.Parse(typeof(KeyCode), _name, true); }

        void Click(string _name)
        {
            GameObject target = Host.LiveObjects().FirstOrDefault(g => g.name == _name && g.activeInHierarchy)
                ?? Host.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Button>() != null && g.GetComponentInChildren<Text>()?.text == _name);
            if ((object)target == null)
            {
                output.WriteLine("no active object named " + _name);
                return;
            }
            EventSystem.Click(target);
            Host.Frame();
        }

        // A CanvasGroup at alpha 0 hides what it holds.
        static bool Hidden(Transform _t)
        {
            for (; (object)_t != null; _t = _t.parent)
            {
                CanvasGroup g = _t.GetComponent<CanvasGroup>();
                if (g != null && g.alpha <= 0f) return true;
            }
            return false;
        }

        /// <summary>What the UI shows: the active canvases with their texts and widgets, and the selected object.</summary>
        public static string Screen()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (Canvas canvas in Host.Components<Canvas>())
            {
                if (!canvas.enabled || canvas.targetDisplay != 0 || Hidden(canvas.transform) || (object)canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>() != null) continue;
                sb.AppendLine("[" + canvas.name + "]");
                foreach (Component c in canvas.GetComponentsInChildren<Component>())
                {
                    if (Hidden(c.transform)) continue;
                    // An image counts once it shows more than a blank placeholder's 2 x 2 (e.g. a downloaded picture).
                    Texture t = !(c is Graphic) || !((Graphic)c).enabled ? null : c is RawImage ? ((RawImage)c).texture : c is Image && ((Image)c).sprite != null ? ((Image)c).sprite.texture : null;
                    if (c is Text && ((Text)c).enabled && !string.IsNullOrEmpty(((Text)c).text)) sb.AppendLine("  text " + c.name + ": " + ((Text)c).text.Replace("\n", " / "));
                    else if (c is Button) sb.AppendLine("  button " + c.name + (((Button)c).interactable ? "" : " (off)"));
                    else if (c is Toggle) sb.AppendLine("  toggle " + c.name + ": " + (((Toggle)c).isOn ? "on" : "off"));
                    else if (c is Slider) sb.AppendLine("  slider " + c.name + ": " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture));
                    else if (t != null && t.width * t.height > 4) sb.AppendLine("  image " + c.name + ": " + t.width + " x " + t.height);
                    else if (c is Scrollbar) sb.AppendLine("  scrollbar " + c.name + ": " + ((Scrollbar)c).value.ToString(CultureInfo.InvariantCulture));
                }
            }
            EventSystem es = EventSystem.current;
            GameObject selected = (object)es == null ? null : es.currentSelectedGameObject;
            sb.AppendLine("selected: " + (selected == null ? "none" : selected.name));
            return sb.ToString();
        }
    }
}
