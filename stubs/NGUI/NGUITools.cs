// Stand-in for NGUI's NGUITools: helpers to activate objects, set layers, add children, sprites and
// widgets, and find components up the tree or the camera that sees a layer.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Activates or deactivates the object; a null object is left alone.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
	}

	/// <summary>Changes the object's own active flag when it differs; a null object is left alone.</summary>
	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	/// <summary>Whether the object is active in the scene.</summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Whether the component is enabled on an object active in the scene.</summary>
	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	/// <summary>Puts the object and everything below it on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	/// <summary>Puts everything below t (not t itself) on the layer.</summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>The first T on the object or above it, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>A new empty object under parent, on its layer, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Place(go.transform, parent);
		}
		return go;
	}

	/// <summary>A copy of the prefab under parent, on its layer, at the parent's origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Place(go.transform, parent);
		}
		return go;
	}

	/// <summary>A new child holding a T, named after the type ("UIPanel" gives "Panel").</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = TypeName(typeof(T));
		return go.AddComponent<T>();
	}

	/// <summary>A new child holding a 100 by 100 widget drawn above every widget already under parent.</summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = NextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	/// <summary>A new child sprite showing spriteName of the atlas.</summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.type = UISprite.Type.Simple;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>The first camera whose culling mask holds the layer, or null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			if ((cameras[i].cullingMask & mask) != 0) return cameras[i];
		}
		return null;
	}

	private static void Place(Transform t, GameObject parent)
	{
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		t.gameObject.layer = parent.layer;
	}

	private static int NextDepth(GameObject go)
	{
		int depth = -1;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
		return depth + 1;
	}

	private static string TypeName(System.Type type)
	{
		string name = type.Name;
		return name.StartsWith("UI") ? name.Substring(2) : name;
	}
}
