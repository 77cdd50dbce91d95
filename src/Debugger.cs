/*
 * Draws a Show/Hide toggle button and, while shown, the static messages text as a cyan label
 * inside a scroll view whose offset is kept in position.
 */
using UnityEngine;

public class Debugger : MonoBehaviour
{
    static string messages = string.Empty;

    bool isShow;
    Vector2 position = Vector2.zero;

    public static void Log(string message)
    {
    }

    void OnGUI()
    {
        Rect rect = new Rect(1, 1, 100, 20);
        if (GUILayout.Button(isShow ? "Hide" : "Show", GUILayout.Width(100)))
        {
            isShow = !isShow;
        }

        if (isShow)
        {
            position = GUILayout.BeginScrollView(position);
            GUI.color = Color.cyan;
            GUILayout.Label(messages);
            GUILayout.EndScrollView();
        }
    }
}
