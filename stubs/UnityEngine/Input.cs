// Part of the Unity engine stand-in: Input and KeyCode, fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Members here take the default values 0 to 6, so casting a key to int gives a different
    /// number than Unity's KeyCode, where Return is 13 and A is 97.
    /// </summary>
    public enum KeyCode
    {
        Return,
        A,
        D,
        Q,
        W,
        RightShift,
        LeftShift
    }

    public static class Input
    {
        // Held state, and the state at the start of the previous frame for the Down/Up edges.
        internal static readonly HashSet<int> keys = new HashSet<int>();
        internal static readonly HashSet<int> buttons = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<int> keysBefore = new HashSet<int>(), keysNow = new HashSet<int>();
        static readonly HashSet<int> buttonsBefore = new HashSet<int>(), buttonsNow = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void Set(HashSet<int> held, int code, bool down)
        {
            if (down) held.Add(code);
            else held.Remove(code);
        }

        internal static void NextFrame()
        {
            Shift(keys, keysBefore, keysNow);
            Shift(buttons, buttonsBefore, buttonsNow);
        }

        static void Shift(HashSet<int> held, HashSet<int> before, HashSet<int> now)
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
        }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            keysBefore.Clear();
            keysNow.Clear();
            buttonsBefore.Clear();
            buttonsNow.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => keysNow.Contains((int)key);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains((int)key) && !keysBefore.Contains((int)key);
        public static bool GetKeyUp(KeyCode key) => !keysNow.Contains((int)key) && keysBefore.Contains((int)key);
        public static bool GetMouseButton(int button) => buttonsNow.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttonsNow.Contains(button) && !buttonsBefore.Contains(button);
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }
}
