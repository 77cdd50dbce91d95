// Stand-in for EasyTouch's Gesture: what a touch event reports (swipe, pinch, positions, picked object). Only the console's drag reaches EasyTouch (EasyTouch.Finger), and it fills the swipe fields.
using UnityEngine;

public class Gesture
{
	public int touchCount;
	public Vector2 startPosition;
	public Vector2 deltaPosition;
	public float deltaTime;
	public float deltaPinch;
	public EasyTouch.SwipeType swipe = EasyTouch.SwipeType.None;
	public float swipeLength;
	public GameObject pickObject;

	/// <summary>
	/// Whether the touch started inside rect. An NGUI rect (guiRect false) is measured from the
	/// bottom of the screen as touch positions are; a GUI rect (guiRect true) from the top.
	/// </summary>
	public bool IsStartInRect(Rect rect, bool guiRect = false)
	{
		Vector2 point = startPosition;
		if (guiRect)
		{
			point.y = Screen.height - point.y;
		}
		return rect.Contains(point);
	}
}
