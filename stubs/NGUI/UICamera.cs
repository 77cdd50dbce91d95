// Stand-in for NGUI's UICamera: the component on a camera that sends touch events to the objects
// under the finger. Here the console's clicks stand for the finger and fill in the statics below.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum EventType
	{
		World,
		UI,
	}

	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>One touch (or the mouse): where it is and what it pressed.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>Whether this camera's events hit world objects or UI widgets.</summary>
	public EventType eventType = EventType.UI;

	/// <summary>The touch being handled; the mouse is -1.</summary>
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;

	/// <summary>The ray from the current camera through the current touch.</summary>
	public static Ray currentRay
	{
		get
		{
			return (currentCamera != null && currentTouch != null) ? currentCamera.ScreenPointToRay(currentTouch.pos) : new Ray();
		}
	}
}
