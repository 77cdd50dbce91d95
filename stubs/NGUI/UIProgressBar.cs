// Stand-in for NGUI's UIProgressBar: a 0..1 value shown by its widgets; alpha fades every widget of the bar.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	/// <summary>The bar's widgets' alpha (read from the first one).</summary>
	public float alpha
	{
		get
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			return w != null ? w.alpha : 1f;
		}
		set
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < widgets.Length; ++i) widgets[i].alpha = value;
		}
	}
}
