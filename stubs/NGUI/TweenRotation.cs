// Stand-in for NGUI's TweenRotation: turns the object's local rotation from "from" to "to" (Euler angles).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Each angle takes the short way round.
		transform.localRotation = Quaternion.Euler(new Vector3(
			Mathf.LerpAngle(from.x, to.x, factor),
			Mathf.LerpAngle(from.y, to.y, factor),
			Mathf.LerpAngle(from.z, to.z, factor)));
	}

	/// <summary>Turns the object from its rotation now to rot over the duration.</summary>
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Prepare<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		comp.Launch();
		return comp;
	}
}
