// Stand-in for NGUI's NGUIMath: the bounds the widgets under a transform cover (from their sizes;
// a text's size comes from its length and font size) and the momentum damping of dragged lists.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Bounds of the widgets under trans (trans included) in world space.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		List<Vector3> corners = WidgetCorners(trans, false);
		if (corners.Count == 0) return new Bounds(trans.position, Vector3.zero);
		return Enclose(corners);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false);
	}

	/// <summary>
	/// Bounds of the widgets under content (content included) in relativeTo's space; inactive
	/// objects count only when considerInactive. With no widget, an empty box at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		List<Vector3> corners = WidgetCorners(content, considerInactive);
		if (corners.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
		for (int i = 0; i < corners.Count; ++i) corners[i] = relativeTo.InverseTransformPoint(corners[i]);
		return Enclose(corners);
	}

	/// <summary>
	/// Spends deltaTime of momentum: the velocity decays by e^(-strength) a second, and the return is
	/// how far it carried the content meanwhile.
	/// </summary>
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float decay = Mathf.Exp(-strength * deltaTime);
		Vector3 travelled = strength > 0f ? velocity * ((1f - decay) / strength * 60f) : velocity * (deltaTime * 60f);
		velocity = velocity * decay;
		return travelled;
	}

	/// <summary>World corners of the enabled widgets and rich texts under root.</summary>
	private static List<Vector3> WidgetCorners(Transform root, bool considerInactive)
	{
		List<Vector3> corners = new List<Vector3>();
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(considerInactive);
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled) continue;
			corners.AddRange(w.worldCorners);
		}
		UIRichText[] texts = root.GetComponentsInChildren<UIRichText>(considerInactive);
		for (int i = 0; i < texts.Length; ++i)
		{
			UIRichText r = texts[i];
			if (!r.enabled) continue;
			Vector3[] local = r.localCorners;
			for (int j = 0; j < local.Length; ++j) corners.Add(r.transform.TransformPoint(local[j]));
		}
		return corners;
	}

	private static Bounds Enclose(List<Vector3> points)
	{
		Vector3 min = points[0];
		Vector3 max = points[0];
		for (int i = 1; i < points.Count; ++i)
		{
			min = Vector3.Min(min, points[i]);
			max = Vector3.Max(max, points[i]);
		}
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}
