// Stand-in for the device's screen and finger (not part of NGUI or the game): a console that shows
// what the UI holds and delivers clicks, typing, drags and keys as NGUI's camera (and EasyTouch, for a drag) would, between engine frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class GameConsole
{
	private const string UIRootName = "UI Root (2D)";
	private const string ForwardName = "CameraForward";

	private static bool sQuit;

	/// <summary>
	/// Runs one command and returns what it printed, with whatever the game logged meanwhile (all of
	/// it also goes to Engine.Out): show [path], click &lt;path|name&gt;, type &lt;path|name&gt; &lt;text&gt;, drag &lt;path|name&gt; &lt;dx&gt; &lt;dy&gt;,
	/// key &lt;KeyCode&gt;, wait &lt;seconds&gt;, quit. A bad command or target prints a one-line error.
	/// </summary>
	public static string Execute(string line)
	{
		TextWriter previous = Engine.Out;
		StringWriter capture = new StringWriter();
		Tee tee = new Tee(previous, capture);
		Engine.Out = tee;
		try
		{
			Dispatch((line ?? "").Trim(), tee);
		}
		catch (Exception e)
		{
			tee.WriteLine("error: " + Describe(e));
		}
		finally
		{
			tee.Flush();
			Engine.Out = previous;
		}
		return capture.ToString();
	}

	/// <summary>Writes to the console's output and to the command's capture at once.</summary>
	private sealed class Tee : TextWriter
	{
		private readonly TextWriter mOut;
		private readonly StringWriter mCapture;

		public Tee(TextWriter output, StringWriter capture)
		{
			mOut = output;
			mCapture = capture;
		}

		public override Encoding Encoding
		{
			get { return mOut.Encoding; }
		}

		public override void Write(char value)
		{
			lock (mCapture)
			{
				mOut.Write(value);
				mCapture.Write(value);
			}
		}

		public override void Write(string value)
		{
			lock (mCapture)
			{
				mOut.Write(value);
				mCapture.Write(value);
			}
		}

		public override void WriteLine(string value)
		{
			lock (mCapture)
			{
				mOut.WriteLine(value);
				mCapture.WriteLine(value);
			}
		}

		public override void Flush()
		{
			mOut.Flush();
		}
	}

	/// <summary>
	/// Runs frames at 30 a second and the commands read from input between them (each echoed as
	/// "&gt; line", one frame after each), until quit or the end of input.
	/// </summary>
	public static void Run(TextReader input)
	{
		sQuit = false;
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		bool ended = false;
		Thread reader = new Thread(() =>
		{
			try
			{
				string l;
				while ((l = input.ReadLine()) != null) lines.Enqueue(l);
			}
			finally
			{
				Volatile.Write(ref ended, true);
			}
		});
		reader.IsBackground = true;
		reader.Name = "GameConsole input";
		reader.Start();

		while (!sQuit)
		{
			string line;
			if (lines.TryDequeue(out line))
			{
				if (line.Trim().Length == 0) continue;
				Engine.Out.WriteLine("> " + line);
				Engine.Out.Flush();
				if (!line.TrimStart().StartsWith("#")) Execute(line);
				if (sQuit) break;
			}
			else if (Volatile.Read(ref ended) && lines.IsEmpty)
			{
				break;
			}
			Engine.Run(Engine.FrameTime);
		}
	}

	private static void Dispatch(string line, TextWriter output)
	{
		if (line.Length == 0) return;
		int space = line.IndexOf(' ');
		string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "show":
				Show(rest, output);
				break;
			case "click":
				Click(rest, output);
				break;
			case "type":
				Type(rest, output);
				break;
			case "drag":
				Drag(rest, output);
				break;
			case "key":
				Key(rest, output);
				break;
			case "wait":
				Wait(rest, output);
				break;
			case "quit":
				sQuit = true;
				break;
			default:
				output.WriteLine("unknown command: " + command + " (show, click, type, drag, key, wait, quit)");
				break;
		}
	}

	// ---- show ----

	private static void Show(string spec, TextWriter output)
	{
		GameObject start;
		if (spec.Length == 0)
		{
			start = FindRoot(UIRootName);
			if (start == null)
			{
				output.WriteLine("show: no active " + UIRootName);
				return;
			}
		}
		else
		{
			start = FindTarget(Unquote(spec));
			if (start == null)
			{
				output.WriteLine("show: no active object " + spec);
				return;
			}
		}
		ShowTree(start.transform, output);
	}

	private static void ShowTree(Transform t, TextWriter output)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string shown = Shows(t.gameObject);
		if (shown != null) output.WriteLine(PathOf(t) + ": " + shown);
		for (int i = 0; i < t.childCount; ++i) ShowTree(t.GetChild(i), output);
	}

	/// <summary>What the object's enabled widgets show (and a panel's alpha while it is faded), or null when it holds none.</summary>
	private static string Shows(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Component c in go.GetComponents<Component>())
		{
			Behaviour b = c as Behaviour;
			if (b == null || !b.enabled) continue;
			string item = null;
			if (c is UILabel) item = "label " + Quote(((UILabel)c).text);
			else if (c is UIRichText) item = "text " + Quote(((UIRichText)c).GetHtmlText());
			else if (c is UIInput) item = "input " + Quote(((UIInput)c).value);
			else if (c is UIPanel && ((UIPanel)c).alpha < 1f) item = "alpha " + ((UIPanel)c).alpha.ToString("0.##", CultureInfo.InvariantCulture);
			else if (c is UISprite) item = "sprite " + Quote(((UISprite)c).spriteName);
			else if (c is UITexture)
			{
				Texture tex = ((UITexture)c).mainTexture;
				item = "texture " + Quote(tex != null ? tex.name : "");
			}
			if (item == null) continue;
			if (sb.Length > 0) sb.Append(", ");
			sb.Append(item);
		}
		return sb.Length > 0 ? sb.ToString() : null;
	}

	private static string Quote(string s)
	{
		if (s == null) s = "";
		return "\"" + s.Replace("\r", "").Replace("\n", "\\n") + "\"";
	}

	// ---- click, type ----

	private static void Click(string spec, TextWriter output)
	{
		if (spec.Length == 0)
		{
			output.WriteLine("click: which object? (click <path|name>)");
			return;
		}
		GameObject go = FindTarget(Unquote(spec));
		if (go == null)
		{
			output.WriteLine("click: no active object " + spec);
			return;
		}
		if (!Clickable(go, output, "click")) return;
		Tap(go, output);
	}

	/// <summary>
	/// drag &lt;path|name&gt; &lt;dx&gt; &lt;dy&gt;: a finger presses the object, moves by (dx, dy) pixels over a few frames
	/// (OnDrag with each step's delta) and lifts: OnPress(true), OnDrag..., OnPress(false), and no OnClick, as
	/// NGUI's camera sends a drag; EasyTouch sees the same finger as a swipe.
	/// </summary>
	private static void Drag(string rest, TextWriter output)
	{
		string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float dx = 0f, dy = 0f;
		if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) ||
			!float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
		{
			output.WriteLine("drag: which object and how far? (drag <path|name> <dx> <dy>)");
			return;
		}
		string spec = string.Join(" ", parts, 0, parts.Length - 2);
		GameObject go = FindTarget(Unquote(spec));
		if (go == null)
		{
			output.WriteLine("drag: no active object " + spec);
			return;
		}
		if (!Clickable(go, output, "drag")) return;
		UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
		UICamera.currentCamera = NGUITools.FindCameraForLayer(go.layer);
		touch.pos = ScreenPosition(go, UICamera.currentCamera);
		touch.pressed = go;
		UICamera.currentTouch = touch;
		UICamera.currentTouchID = -1;
		UICamera.hoveredObject = go;
		UICamera.selectedObject = go;
		Notify(go, "OnPress", true, output);
		Finger(TouchPhase.Began, touch.pos, Vector2.zero, output);
		const int steps = 5;
		for (int i = 0; i < steps; i++)
		{
			Vector2 delta = new Vector2(dx / steps, dy / steps);
			touch.pos += delta;
			UICamera.lastTouchPosition = touch.pos;
			Notify(go, "OnDrag", delta, output);
			Finger(TouchPhase.Moved, touch.pos, delta, output);
			Engine.Frame();
		}
		Notify(go, "OnPress", false, output);
		Finger(TouchPhase.Ended, touch.pos, Vector2.zero, output);
	}

	/// <summary>The same finger as EasyTouch sees it (its swipe events).</summary>
	private static void Finger(TouchPhase phase, Vector2 pos, Vector2 delta, TextWriter output)
	{
		try
		{
			EasyTouch.Finger(phase, pos, delta);
		}
		catch (Exception e)
		{
			output.WriteLine("EasyTouch " + phase + ": " + Describe(e));
		}
	}

	private static void Type(string rest, TextWriter output)
	{
		string target;
		string text;
		GameObject go = SplitTarget(rest, out target, out text);
		if (go == null)
		{
			output.WriteLine("type: no active object " + (rest.Length > 0 ? rest : "given (type <path|name> <text>)"));
			return;
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input == null)
		{
			output.WriteLine("type: " + PathOf(go.transform) + " has no UIInput");
			return;
		}
		if (!Clickable(go, output, "type")) return;
		// A finger taps the field, then types on the keyboard and presses Done.
		Tap(go, output);
		if (!go.activeInHierarchy) return;
		try
		{
			input.Type(text);
		}
		catch (Exception e)
		{
			output.WriteLine("type: " + Describe(e));
		}
	}

	/// <summary>Splits "target text": the longest leading words (or a quoted target) that name an active object holding a UIInput.</summary>
	private static GameObject SplitTarget(string rest, out string target, out string text)
	{
		target = rest;
		text = "";
		if (rest.StartsWith("\""))
		{
			int close = rest.IndexOf('"', 1);
			if (close > 0)
			{
				target = rest.Substring(1, close - 1);
				text = rest.Substring(close + 1).TrimStart();
				return FindTarget(target);
			}
		}
		string[] words = rest.Split(' ');
		GameObject fallback = null;
		string fallbackTarget = null, fallbackText = null;
		for (int n = words.Length; n >= 1; --n)
		{
			string candidate = string.Join(" ", words, 0, n);
			GameObject go = FindTarget(candidate);
			if (go == null) continue;
			string remainder = n < words.Length ? string.Join(" ", words, n, words.Length - n) : "";
			if (go.GetComponent<UIInput>() != null)
			{
				target = candidate;
				text = remainder;
				return go;
			}
			if (fallback == null)
			{
				fallback = go;
				fallbackTarget = candidate;
				fallbackText = remainder;
			}
		}
		if (fallback != null)
		{
			target = fallbackTarget;
			text = fallbackText;
		}
		return fallback;
	}

	/// <summary>NGUI's camera never hits an object whose collider is switched off.</summary>
	private static bool Clickable(GameObject go, TextWriter output, string command)
	{
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			output.WriteLine(command + ": " + PathOf(go.transform) + " is disabled (its collider is off)");
			return false;
		}
		return true;
	}

	/// <summary>
	/// A press and release on the object, as NGUI's camera delivers them: OnPress(true), OnPress(false),
	/// then OnClick unless a handler took the press away (UIEventListener turns these into its delegates).
	/// </summary>
	private static void Tap(GameObject go, TextWriter output)
	{
		UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
		UICamera.currentCamera = NGUITools.FindCameraForLayer(go.layer);
		touch.pos = ScreenPosition(go, UICamera.currentCamera);
		touch.pressed = go;
		UICamera.currentTouch = touch;
		UICamera.currentTouchID = -1;
		UICamera.lastTouchPosition = touch.pos;
		UICamera.hoveredObject = go;
		UICamera.lastHit = new RaycastHit { point = go.transform.position };
		UICamera.selectedObject = go;

		Notify(go, "OnPress", true, output);
		Notify(go, "OnPress", false, output);
		if (touch.pressed == go) Notify(go, "OnClick", null, output);
	}

	private static void Notify(GameObject go, string message, object arg, TextWriter output)
	{
		if (!go.activeInHierarchy) return;
		try
		{
			if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
		catch (Exception e)
		{
			output.WriteLine(message + " on " + PathOf(go.transform) + ": " + Describe(e));
		}
	}

	private static Vector2 ScreenPosition(GameObject go, Camera cam)
	{
		if (cam == null) return Vector2.zero;
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}

	// ---- key, wait ----

	private static void Key(string arg, TextWriter output)
	{
		KeyCode key;
		if (!Enum.TryParse(arg, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
		{
			output.WriteLine("key: unknown key " + arg + " (a KeyCode name, e.g. Escape)");
			return;
		}
		Engine.PressKey(key);
		Engine.Frame();
	}

	private static void Wait(string arg, TextWriter output)
	{
		float seconds;
		if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
		{
			output.WriteLine("wait: not a number of seconds: " + arg);
			return;
		}
		if (seconds > 0f) Engine.Run(seconds);
	}

	// ---- finding objects ----

	/// <summary>
	/// The active object a path or name means: a path from UI Root (2D), a full path from a scene
	/// root, or else any active object with that name (or ending with that path). Among several,
	/// the one on top as NGUI's camera sees it (the forward camera, then panel depth, then widget
	/// depth); on a tie, the first in the tree.
	/// </summary>
	private static GameObject FindTarget(string spec)
	{
		spec = spec.Trim().Trim('/');
		if (spec.Length == 0) return null;
		string[] parts = spec.Split('/');
		List<GameObject> matches = new List<GameObject>();

		GameObject uiRoot = FindRoot(UIRootName);
		if (uiRoot != null) Descend(uiRoot.transform, parts, 0, matches);

		if (matches.Count == 0)
		{
			foreach (Transform root in Roots())
			{
				if (root.name == parts[0])
				{
					if (parts.Length == 1) matches.Add(root.gameObject);
					else Descend(root, parts, 1, matches);
				}
			}
		}

		if (matches.Count == 0)
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.name == parts[parts.Length - 1] && EndsWithPath(t, parts)) matches.Add(t.gameObject);
			}
		}
		return Topmost(matches);
	}

	private static void Descend(Transform t, string[] parts, int index, List<GameObject> matches)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeInHierarchy || child.name != parts[index]) continue;
			if (index == parts.Length - 1) matches.Add(child.gameObject);
			else Descend(child, parts, index + 1, matches);
		}
	}

	private static bool EndsWithPath(Transform t, string[] parts)
	{
		for (int i = parts.Length - 1; i >= 0; --i)
		{
			if (t == null || t.name != parts[i]) return false;
			t = t.parent;
		}
		return true;
	}

	private static GameObject Topmost(List<GameObject> matches)
	{
		GameObject best = null;
		long bestRank = 0, bestPanel = 0, bestWidget = 0;
		foreach (GameObject go in matches)
		{
			long rank = LayerRank(go.transform);
			UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
			long panelDepth = panel != null ? panel.depth : 0;
			UIWidget widget = go.GetComponent<UIWidget>();
			UIRichText richText = go.GetComponent<UIRichText>();
			long widgetDepth = widget != null ? widget.depth : (richText != null ? richText.depth : 0);
			bool better = best == null || rank > bestRank
				|| (rank == bestRank && (panelDepth > bestPanel || (panelDepth == bestPanel && widgetDepth > bestWidget)));
			if (!better) continue;
			best = go;
			bestRank = rank;
			bestPanel = panelDepth;
			bestWidget = widgetDepth;
		}
		return best;
	}

	/// <summary>2 under the UI's forward camera (drawn on top), 1 elsewhere in the UI, 0 outside it.</summary>
	private static int LayerRank(Transform t)
	{
		int rank = 0;
		for (; t != null; t = t.parent)
		{
			if (t.parent == null && t.name == UIRootName) return rank == 2 ? 2 : 1;
			if (t.name == ForwardName && t.parent != null && t.parent.parent == null && t.parent.name == UIRootName) rank = 2;
		}
		return 0;
	}

	private static GameObject FindRoot(string name)
	{
		foreach (Transform root in Roots())
		{
			if (root.name == name) return root.gameObject;
		}
		return null;
	}

	/// <summary>The active objects at the top of the scene, in scene order.</summary>
	private static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null) roots.Add(t);
		}
		return roots;
	}

	/// <summary>The path click and show use: from UI Root (2D) for the UI, else from the scene root.</summary>
	private static string PathOf(Transform t)
	{
		List<string> names = new List<string>();
		for (; t != null; t = t.parent)
		{
			if (t.parent == null && t.name == UIRootName && names.Count > 0) break;
			names.Add(t.name);
		}
		names.Reverse();
		return string.Join("/", names);
	}

	private static string Unquote(string s)
	{
		s = s.Trim();
		if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
		return s;
	}

	private static string Describe(Exception e)
	{
		while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
		return e.GetType().Name + ": " + e.Message;
	}
}
