// Stand-in for Unity's input (Input, KeyCode), Cursor and GUIUtility's clipboard. The host side
// (SetKey, Look and mousePosition) is what the example and the tests use to play a player.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return,
        LeftControl,
        A, C, D, E, P, R, S, W,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static float mouseX;
        static float mouseY;
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Gives a raw -1, 0 or 1 from W, A, S and D at once, unlike Unity's GetAxis, which
                // eases toward that value and also reads the arrow keys.
                case "Horizontal": return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed && held.Remove(key))
            {
                up.Add(key);
            }
        }

        // The mouse moves by this much during the next frame.
        public static void Look(float x, float y)
        {
            mouseX = x;
            mouseY = y;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseX = mouseY = 0;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is a plain string here, whereas Unity's reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer = "";
    }
}
