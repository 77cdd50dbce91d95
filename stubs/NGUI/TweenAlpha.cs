// Stand-in for NGUI's TweenAlpha: fades the object's widget or panel (or the game's rich text) from "from" to "to".
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			UIRichText r = GetComponent<UIRichText>();
			if (r != null) return r.fontColor.a;
			return 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.alpha = value;
				return;
			}
			UIPanel p = GetComponent<UIPanel>();
			if (p != null)
			{
				p.alpha = value;
				return;
			}
			UIRichText r = GetComponent<UIRichText>();
			if (r != null)
			{
				Color c = r.fontColor;
				c.a = value;
				r.fontColor = c;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	/// <summary>Fades the object from its alpha now to alpha over the duration.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Prepare<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.Launch();
		return comp;
	}
}
