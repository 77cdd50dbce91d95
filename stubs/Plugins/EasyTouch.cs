// Stand-in for the EasyTouch input library: its settings and its touch events. No finger touches the console, so nothing raises these events; they keep their subscribers, and the settings keep their values.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch
{
	public enum SwipeType { None, Left, Right, Up, Down, Other }

	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void PinchInHandler(Gesture gesture);
	public delegate void PinchOutHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	public static event TouchDownHandler On_TouchDown;
	public static event SimpleTapHandler On_SimpleTap;
	public static event PinchInHandler On_PinchIn;
	public static event PinchOutHandler On_PinchOut;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	private static EasyTouch _instance;
	public static EasyTouch instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EasyTouch();
			}
			return _instance;
		}
	}

	public bool enable = true;
	public bool autoSelect = true;
	public int pickableLayers = -1;
	public bool enabledNGuiMode = false;
	public List<Camera> nGUICameras = new List<Camera>();
	public int nGUILayers = 0;

	public static void SetEnabled(bool enable)
	{
		instance.enable = enable;
	}

	public static void SetEnableAutoSelect(bool enable)
	{
		instance.autoSelect = enable;
	}

	public static void SetPickableLayer(int mask)
	{
		instance.pickableLayers = mask;
	}
}
