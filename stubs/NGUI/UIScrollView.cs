// Stand-in for NGUI's UIScrollView: content moved inside a clipped panel; ResetPosition scrolls back to the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	[System.NonSerialized] private bool mStartKept;
	[System.NonSerialized] private Vector3 mStartPosition;
	[System.NonSerialized] private Vector2 mStartClipOffset;

	private void Awake()
	{
		KeepStart();
	}

	private void KeepStart()
	{
		if (mStartKept) return;
		mStartKept = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) mStartClipOffset = panel.clipOffset;
	}

	/// <summary>Moves the content back where it started, undoing any scrolling of the panel.</summary>
	public void ResetPosition()
	{
		KeepStart();
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = mStartClipOffset;
	}
}
