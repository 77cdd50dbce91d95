// Stand-in for NGUI's UIPanel: groups the widgets below it with an alpha, a depth and an optional
// clipping rectangle; nothing is drawn. Without clipping its view is the whole screen in UI units.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private int mDepth = 0;
	[SerializeField] private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] private Vector4 mClipRange = Vector4.zero;
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;
	[SerializeField] private Vector2 mClipSoftness = new Vector2(4f, 4f);

	/// <summary>Panels may hide widgets that leave the clip area while their list is dragged.</summary>
	public bool cullWhileDragging = true;

	[System.NonSerialized] private int mWidgetCount;

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>The clip rectangle as set: centre x, centre y, width, height.</summary>
	internal Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>How far the clip rectangle has been scrolled.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// <summary>The visible rectangle in the panel's space: centre x, centre y, width, height.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = viewSize;
			if (mClipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, size.x, size.y);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
		}
	}

	public float width
	{
		get { return viewSize.x; }
	}

	public float height
	{
		get { return viewSize.y; }
	}

	private Vector2 viewSize
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
			// The whole screen, scaled to the UI root's height.
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			float h = root != null ? root.activeHeight : Screen.height;
			return new Vector2(Screen.width * h / Screen.height, h);
		}
	}

	/// <summary>True when the world point lies inside the clip area (always, without clipping).</summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (mClipping == UIDrawCall.Clipping.None) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector4 cr = finalClipRegion;
		float hw = cr.z * 0.5f;
		float hh = cr.w * 0.5f;
		return p.x >= cr.x - hw && p.x <= cr.x + hw && p.y >= cr.y - hh && p.y <= cr.y + hh;
	}

	/// <summary>
	/// The shift that brings content spanning min..max (panel space) inside the clip area: content
	/// smaller than the area is pulled fully inside, larger content is pulled to cover it.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hw = cr.z * 0.5f;
		float hh = cr.w * 0.5f;
		Vector2 areaMin = new Vector2(cr.x - hw, cr.y - hh);
		Vector2 areaMax = new Vector2(cr.x + hw, cr.y + hh);
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			areaMin += mClipSoftness;
			areaMax -= mClipSoftness;
		}
		return new Vector3(Constrain(min.x, max.x, areaMin.x, areaMax.x, false), Constrain(min.y, max.y, areaMin.y, areaMax.y, true), 0f);
	}

	private static float Constrain(float min, float max, float areaMin, float areaMax, bool keepTop)
	{
		if (max - min > areaMax - areaMin)
		{
			// Larger content: its leading edge (top, or left) lines up with the area's.
			if (keepTop) return max < areaMax ? areaMax - max : (min > areaMin ? areaMin - min : 0f);
			return min > areaMin ? areaMin - min : (max < areaMax ? areaMax - max : 0f);
		}
		if (min < areaMin) return areaMin - min;
		if (max > areaMax) return areaMax - max;
		return 0f;
	}

	/// <summary>Rebuilding the draw calls means collecting the widgets again; here it counts them.</summary>
	public void Refresh()
	{
		mWidgetCount = GetComponentsInChildren<UIWidget>().Length;
	}
}
