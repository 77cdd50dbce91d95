// Stand-in for NGUI's TweenScale: changes the object's local scale from "from" to "to".
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	/// <summary>Scales the object from its scale now to scale over the duration.</summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Prepare<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.Launch();
		return comp;
	}
}
