// Stands in for Unity's immediate-mode GUI: OnGUI buttons and labels are recorded each frame; a button returns true
// in the frame after the host asks for it by its text (of buttons of one text, "text[2]" is the second).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<string> s_shown = new List<string>();
        static readonly List<string> s_frame = new List<string>();
        static string s_pressed;

        // What OnGUI showed in the last frame, one entry a control.
        public static IReadOnlyList<string> Shown { get { return s_shown; } }

        // The host presses the OnGUI button with this text in the next frame.
        public static void Press(string text)
        {
            s_pressed = text;
        }

        internal static void BeginFrame()
        {
            s_frame.Clear();
        }

        internal static void EndFrame()
        {
            s_shown.Clear();
            s_shown.AddRange(s_frame);
            s_pressed = null;
        }

        // Of buttons of one text in a frame, the second is shown and pressed as "text[2]", the first as "text".
        public static bool Button(Rect position, string text)
        {
            int place = 1;
            foreach (string shown in s_frame)
                if (shown == "[" + text + "]" || shown.StartsWith("[" + text + "[") && shown.EndsWith("]]"))
                    place++;
            string name = place > 1 ? text + "[" + place + "]" : text;
            s_frame.Add("[" + name + "]");
            if (s_pressed != name)
                return false;
            s_pressed = null;
            return true;
        }

        public static void Label(Rect position, string text)
        {
            s_frame.Add(text);
        }
    }
}
