// Stand-in for the EasyTouch input library: its settings and its touch events. The console's drag is the only finger that reaches it: Finger raises the swipe events from it as EasyTouch reads a moving touch; taps raise nothing. The settings keep their values.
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
	public float swipeTolerance = 0.85f;

	private Vector2 mStart;
	private bool mSwiping;

	/// <summary>
	/// One finger's touch in a frame (screen pixels): a move raises On_SwipeStart once, then On_Swipe; the lift
	/// after a move raises On_SwipeEnd with the swipe's start, direction and length. Nothing while disabled.
	/// </summary>
	public static void Finger(TouchPhase phase, Vector2 position, Vector2 delta)
	{
		EasyTouch et = instance;
		if (phase == TouchPhase.Began)
		{
			et.mStart = position;
			et.mSwiping = false;
			return;
		}
		if (!et.enable) return;
		Gesture gesture = new Gesture();
		gesture.touchCount = 1;
		gesture.startPosition = et.mStart;
		gesture.deltaPosition = delta;
		gesture.deltaTime = Time.deltaTime;
		gesture.swipe = et.GetSwipe(et.mStart, position);
		gesture.swipeLength = (position - et.mStart).magnitude;
		if (phase == TouchPhase.Moved)
		{
			if (!et.mSwiping)
			{
				et.mSwiping = true;
				if (On_SwipeStart != null) On_SwipeStart(gesture);
			}
			if (On_Swipe != null) On_Swipe(gesture);
		}
		else if (phase == TouchPhase.Ended && et.mSwiping)
		{
			et.mSwiping = false;
			if (On_SwipeEnd != null) On_SwipeEnd(gesture);
		}
	}

	private SwipeType GetSwipe(Vector2 start, Vector2 end)
	{
		Vector2 linear = (end - start).normalized;
		if (Vector2.Dot(linear, Vector2.up) >= swipeTolerance) return SwipeType.Up;
		if (Vector2.Dot(linear, -Vector2.up) >= swipeTolerance) return SwipeType.Down;
		if (Vector2.Dot(linear, Vector2.right) >= swipeTolerance) return SwipeType.Right;
		if (Vector2.Dot(linear, -Vector2.right) >= swipeTolerance) return SwipeType.Left;
		return SwipeType.Other;
	}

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
