// Stand-in for NGUI's SpringPanel: springs a clipped panel's content to a target position, moving the
// clip offset the other way so the panel's view stays put; it disables itself on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	private Vector3 mTarget;
	private float mStrength = 10f;

	private void Update()
	{
		float delta = RealTime.deltaTime;
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, mTarget, 1f - Mathf.Exp(-mStrength * delta));
		if ((after - mTarget).sqrMagnitude < 0.01f)
		{
			after = mTarget;
			enabled = false;
		}
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 moved = after - before;
			Vector2 co = panel.clipOffset;
			co.x -= moved.x;
			co.y -= moved.y;
			panel.clipOffset = co;
		}
	}

	/// <summary>Starts (or retargets) the spring of the object toward pos; a higher strength arrives sooner.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.mTarget = pos;
		sp.mStrength = strength;
		sp.enabled = true;
		return sp;
	}
}
