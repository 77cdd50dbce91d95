using UnityEngine;

/// <summary>
/// Crittercism SDK wrapper for Android
/// </summary>
public class CrittercismInit : MonoBehaviour
{
    /// <summary>
    /// Live Production App Id
    /// </summary>
    private const string CrittercismAppID_Android = "YOUR_CRITTERCISM_ANDROID_APP_ID";
    private const string CrittercismAppID_IOS = "YOUR_CRITTERCISM_IOS_APP_ID";

    /// <summary>
    /// The app load is sent at init rather than held back.
    /// </summary>
    private const bool bDelaySendingAppLoad = false;

    /// <summary>
    /// Disable logcat if sending sensitive information to Android system logs
    /// </summary>
    private const bool bShouldCollectLogcat = false;

    private string CustomVersionName = App.version;

    private void Awake()
    {
        CrittercismAndroid.Init(CrittercismAppID_Android, bDelaySendingAppLoad, bShouldCollectLogcat, CustomVersionName);
		// This removes only this component, not its GameObject, once Init has been called.
		Object.Destroy (this);
    }
}
