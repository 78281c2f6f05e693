// Stand-in for UnityEngine.Input: answers from device state that the host sets; no devices are read.
// Host-facing members (not Unity's):
//   Input.SetKey(KeyCode key, bool down)         press or release a key, mouse or joystick button (a
//                                                Joystick<n>Button<m> press is also JoystickButton<m>)
//   Input.SetButton(string name, bool down)      press or release a virtual button (GetButton)
//   Input.SetAxis(string name, float value)      an axis value (GetAxis and GetAxisRaw answer it)
//   Input.SetJoystickNames(params string[] names) the connected pads (GetJoystickNames)
//   Input.SetMousePosition(Vector3 position)     the pointer, in pixels
//   Input.ResetAll()                             every key and button up, axes 0, no pads, pointer at 0
//                                                (also run by Host.Reset)
// A change set between frames N and N+1 (or during frame N) is seen by GetKeyDown/GetKeyUp during
// frame N+1 only (Time.frameCount == N+1); GetKey and GetButton answer the current state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private struct ButtonState
        {
            public bool down;
            public int changedFrame;
        }

        private static readonly Dictionary<KeyCode, ButtonState> keys = new Dictionary<KeyCode, ButtonState>();
        private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static string[] joystickNames = new string[0];
        private static Vector3 mouse;

        static Input()
        {
            Host.Resetting += ResetAll;
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetKey(KeyCode key)
        {
            ButtonState state;
            return keys.TryGetValue(key, out state) && state.down;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            ButtonState state;
            return keys.TryGetValue(key, out state) && state.down && state.changedFrame + 1 == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            ButtonState state;
            return keys.TryGetValue(key, out state) && !state.down && state.changedFrame + 1 == Time.frameCount;
        }

        public static bool GetButton(string buttonName)
        {
            bool down;
            return buttons.TryGetValue(buttonName, out down) && down;
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static string[] GetJoystickNames()
        {
            return (string[])joystickNames.Clone();
        }

        // Host-facing (not Unity's) below.

        public static void SetKey(KeyCode key, bool down)
        {
            // A numbered pad's button is also the any-pad button of that number, as on a device.
            if (key >= KeyCode.Joystick1Button0 && (int)key <= 509)
            {
                SetKey((KeyCode)((int)KeyCode.JoystickButton0 + ((int)key - (int)KeyCode.Joystick1Button0) % 20), down);
            }
            ButtonState state;
            if (keys.TryGetValue(key, out state) && state.down == down)
            {
                return;
            }
            state.down = down;
            state.changedFrame = Time.frameCount;
            keys[key] = state;
        }

        public static void SetButton(string name, bool down)
        {
            buttons[name] = down;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names == null ? new string[0] : (string[])names.Clone();
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = position;
        }

        public static void ResetAll()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            joystickNames = new string[0];
            mouse = Vector3.zero;
        }
    }
}
