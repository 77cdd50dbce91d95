// Stand-in for UnityEngine's Debug: log lines go to Engine.Out (exceptions as Debug.LogException prints them).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.WriteLine(Str(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Engine.WriteLine("Warning: " + Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.WriteLine("Error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Engine.WriteLine(exception == null ? "Exception: null" : exception.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Str(message)); }
        /// <summary>
        /// These draw calls and Break do nothing here; Unity draws the lines in the Scene view, and
        /// Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        static string Str(object o) => o == null ? "Null" : o.ToString();
    }
}
