// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout): nothing is drawn and no button is ever pressed.
using System;

namespace UnityEngine
{
    public sealed class GUILayoutOption { internal readonly string kind; internal readonly float value; internal GUILayoutOption(string k, float v) { kind = k; value = v; } }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static bool enabled = true;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static bool changed;
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption("width", w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption("height", h);
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        /// <summary>
        /// The scroll position comes back exactly as it was passed in, so a scroll view never
        /// moves. Unity returns the position after the user has scrolled.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
    }
}
