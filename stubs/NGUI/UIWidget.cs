// Stand-in for NGUI's UIWidget: a rectangle with a color, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, minWidth); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, minHeight); }
	}

	public virtual int minWidth
	{
		get { return 2; }
	}

	public virtual int minHeight
	{
		get { return 2; }
	}

	/// <summary>The size the widget covers; a label measures its text.</summary>
	internal virtual Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>Where the pivot sits in the rectangle: (0,0) bottom-left, (1,1) top-right.</summary>
	internal Vector2 pivotOffset
	{
		get { return PivotOffset(mPivot); }
	}

	/// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 size = localSize;
			Vector2 po = pivotOffset;
			float x0 = -po.x * size.x;
			float y0 = -po.y * size.y;
			float x1 = x0 + size.x;
			float y1 = y0 + size.y;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < corners.Length; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>Snaps the position to whole units; widgets that know their content size take it.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
	}

	/// <summary>
	/// Anchors the four edges to the target's edges with no offset, as NGUI's SetAnchor does: the
	/// widget takes the target's size (a panel's view or a widget's rectangle) and its centre.
	/// </summary>
	public void SetAnchor(Transform target)
	{
		if (target == null) return;
		Vector2 size;
		UIWidget w = target.GetComponent<UIWidget>();
		UIPanel p = target.GetComponent<UIPanel>();
		if (w != null) size = w.localSize;
		else if (p != null) size = new Vector2(p.width, p.height);
		else return;
		width = Mathf.RoundToInt(size.x);
		height = Mathf.RoundToInt(size.y);
		Transform parent = transform.parent;
		Vector3 center = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
		Vector2 po = pivotOffset;
		transform.localPosition = new Vector3(center.x + (po.x - 0.5f) * mWidth, center.y + (po.y - 0.5f) * mHeight, transform.localPosition.z);
	}

	internal static Vector2 PivotOffset(Pivot pv)
	{
		switch (pv)
		{
			case Pivot.TopLeft: return new Vector2(0f, 1f);
			case Pivot.Top: return new Vector2(0.5f, 1f);
			case Pivot.TopRight: return new Vector2(1f, 1f);
			case Pivot.Left: return new Vector2(0f, 0.5f);
			case Pivot.Right: return new Vector2(1f, 0.5f);
			case Pivot.BottomLeft: return new Vector2(0f, 0f);
			case Pivot.Bottom: return new Vector2(0.5f, 0f);
			case Pivot.BottomRight: return new Vector2(1f, 0f);
			default: return new Vector2(0.5f, 0.5f);
		}
	}
}
