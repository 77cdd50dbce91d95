// Stand-in for NGUI's TweenColor: changes the color of the object's widget (or the game's rich text) from "from" to "to".
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			UIRichText r = GetComponent<UIRichText>();
			if (r != null) return r.fontColor;
			return Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color = value;
				return;
			}
			UIRichText r = GetComponent<UIRichText>();
			if (r != null) r.fontColor = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	/// <summary>Changes the object's color from what it is now to color over the duration.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Prepare<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.Launch();
		return comp;
	}
}
