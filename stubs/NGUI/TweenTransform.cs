// Stand-in for NGUI's TweenTransform: moves, turns and scales the object toward another transform
// (from where it stood at the start when "from" is not set).
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	[System.NonSerialized] private bool mHasStart;
	[System.NonSerialized] private Vector3 mStartPos;
	[System.NonSerialized] private Quaternion mStartRot;
	[System.NonSerialized] private Vector3 mStartScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (from != null)
		{
			t.position = from.position * (1f - factor) + to.position * factor;
			t.localScale = from.localScale * (1f - factor) + to.localScale * factor;
			t.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
			return;
		}
		if (!mHasStart)
		{
			mHasStart = true;
			mStartPos = t.position;
			mStartRot = t.rotation;
			mStartScale = t.localScale;
		}
		t.position = mStartPos * (1f - factor) + to.position * factor;
		t.localScale = mStartScale * (1f - factor) + to.localScale * factor;
		t.rotation = Quaternion.Slerp(mStartRot, to.rotation, factor);
	}

	/// <summary>Takes the object from where it is now to the target transform over the duration.</summary>
	public static TweenTransform Begin(GameObject go, float duration, Transform to)
	{
		TweenTransform comp = Prepare<TweenTransform>(go, duration);
		comp.from = null;
		comp.to = to;
		comp.mHasStart = false;
		comp.Launch();
		return comp;
	}
}
