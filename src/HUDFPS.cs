/*
 * Sets the application's target frame rate at start from the saved Fps preference, defaulting to
 * App.DefaultFPS.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour {

    private float accum = 0;
    private int frames = 0;

    private float timeleft;

    public float updateInterval = 0.5f;
    private string stringFps;

    void Start()
    {
        timeleft = updateInterval;
        Application.targetFrameRate = PlayerPrefs.GetInt("Fps", App.DefaultFPS);
    }
}
