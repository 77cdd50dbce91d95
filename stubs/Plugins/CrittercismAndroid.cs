// Stand-in for the Crittercism crash-report service's Android plug-in: there is no service here, so Init only records that it was called.
public static class CrittercismAndroid
{
	public static bool IsInited { get; private set; }

	public static void Init(string appID, bool delaySendingAppLoad, bool shouldCollectLogcat, string customVersionName)
	{
		IsInited = true;
	}
}
