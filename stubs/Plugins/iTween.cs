// Stand-in for the iTween animation library: moves, rotations, scales, shakes, punches and values over time, one iTween component per running tween, driven by its Update (scaled game time), with the onupdate/oncomplete messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeOutExpo,
		easeInOutExpo,
		easeOutBack,
	}

	private enum Kind { Move, Rotate, Scale, Shake, Punch, Value }
	private enum Method { To, By, Add }

	private Kind kind;
	private Method method;
	private Hashtable args;
	private float time;
	private float delay;
	private EaseType easeType;
	private float elapsed;
	private bool started;
	private bool isLocal;

	// Start and end of the tweened vector (position, euler angles, scale, or a Vector3 value).
	private Vector3 from;
	private Vector3 to;
	// The part of a relative move or rotation applied so far.
	private float applied;
	private Vector3[] path;
	private object valueFrom;
	private object valueTo;

	/// <summary>Builds the argument table from key, value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: odd number of arguments");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, Method.To, args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, Method.By, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, Method.To, args);
	}

	/// <summary>Rotates by amount times 360 degrees.</summary>
	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Rotate, Method.By, Hash("amount", amount, "time", time));
	}

	/// <summary>Rotates by amount degrees.</summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, Method.Add, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, Method.To, args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, Method.By, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Punch, Method.By, args);
	}

	/// <summary>
	/// Sends "onupdate" each frame with the value between "from" and "to" (float, int or Vector3).
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, Method.To, args);
	}

	/// <summary>Puts the object at percent (0..1) along the path, in world space.</summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		if (target == null || path == null || path.Length == 0)
		{
			return;
		}
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>Stops every tween of the object where it is, without oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	private static void Launch(GameObject target, Kind kind, Method method, Hashtable args)
	{
		if (target == null || args == null)
		{
			return;
		}

		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}

		// A new tween of a kind replaces the running one of that kind on the object.
		if (kind != Kind.Value)
		{
			foreach (iTween running in target.GetComponents<iTween>())
			{
				if (running.kind == kind && running.enabled)
				{
					running.enabled = false;
					Destroy(running);
				}
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.method = method;
		tween.args = clean;
		tween.time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		tween.easeType = kind == Kind.Shake || kind == Kind.Punch ? EaseType.linear : EaseType.easeOutExpo;
		if (clean.Contains("easetype"))
		{
			object ease = clean["easetype"];
			tween.easeType = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		}
		tween.isLocal = clean.Contains("islocal") && Convert.ToBoolean(clean["islocal"]);
	}

	void Update()
	{
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0)
			{
				return;
			}
			started = true;
			Begin();
			// The frame that starts the tween only sets it up, as the values are read now.
			if (time > 0)
			{
				return;
			}
		}

		elapsed += Time.deltaTime;
		float percent = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(percent);
		Message("onupdate", kind == Kind.Value ? CurrentValue(percent) : null);

		if (percent >= 1f && this != null && enabled)
		{
			enabled = false;
			Destroy(this);
			Message("oncomplete", null);
		}
	}

	private void Begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				from = isLocal ? t.localPosition : t.position;
				if (args.Contains("path"))
				{
					path = ReadPath(args["path"]);
					bool moveToPath = !args.Contains("movetopath") || Convert.ToBoolean(args["movetopath"]);
					if (moveToPath && path.Length > 0)
					{
						Vector3[] withStart = new Vector3[path.Length + 1];
						withStart[0] = from;
						Array.Copy(path, 0, withStart, 1, path.Length);
						path = withStart;
					}
				}
				else if (method == Method.By)
				{
					to = ReadVector("amount", Vector3.zero, true);
				}
				else
				{
					to = ReadVector("position", from, false);
				}
				break;
			case Kind.Rotate:
				from = isLocal ? t.localEulerAngles : t.eulerAngles;
				if (method == Method.To)
				{
					Vector3 end = ReadVector("rotation", from, false);
					// Each axis turns the short way round.
					to = from + new Vector3(Mathf.DeltaAngle(from.x, end.x), Mathf.DeltaAngle(from.y, end.y), Mathf.DeltaAngle(from.z, end.z));
				}
				else
				{
					to = ReadVector("amount", Vector3.zero, true) * (method == Method.By ? 360f : 1f);
				}
				break;
			case Kind.Scale:
				from = t.localScale;
				to = ReadVector("scale", from, false);
				break;
			case Kind.Shake:
			case Kind.Punch:
				from = kind == Kind.Shake ? t.localPosition : t.localScale;
				to = ReadVector("amount", Vector3.zero, true);
				break;
			case Kind.Value:
				valueFrom = args["from"];
				valueTo = args["to"];
				break;
		}
	}

	private void Apply(float percent)
	{
		Transform t = transform;
		float e = Ease(easeType, percent);
		switch (kind)
		{
			case Kind.Move:
				if (path != null)
				{
					SetPosition(t, path.Length > 0 ? PointOnPath(path, e) : from);
				}
				else if (method == Method.By)
				{
					t.Translate(to * (e - applied), Space.Self);
					applied = e;
				}
				else
				{
					SetPosition(t, Vector3.LerpUnclamped(from, to, e));
				}
				LookAtTarget(t);
				break;
			case Kind.Rotate:
				if (method == Method.To)
				{
					Vector3 angles = Vector3.LerpUnclamped(from, to, e);
					if (isLocal)
					{
						t.localEulerAngles = angles;
					}
					else
					{
						t.eulerAngles = angles;
					}
				}
				else
				{
					t.Rotate(to * (e - applied), Space.Self);
					applied = e;
				}
				break;
			case Kind.Scale:
				t.localScale = Vector3.LerpUnclamped(from, to, e);
				break;
			case Kind.Shake:
				// Random offsets that shrink to nothing, ending at the start position.
				if (percent >= 1f)
				{
					t.localPosition = from;
				}
				else
				{
					float left = 1f - percent;
					t.localPosition = from + new Vector3(UnityEngine.Random.Range(-to.x, to.x) * left, UnityEngine.Random.Range(-to.y, to.y) * left, UnityEngine.Random.Range(-to.z, to.z) * left);
				}
				break;
			case Kind.Punch:
				// A swing out by amount that dies away, ending at the start scale.
				float swing = percent >= 1f ? 0f : Mathf.Sin(percent * Mathf.PI * 4f) * (1f - percent);
				t.localScale = from + to * swing;
				break;
		}
	}

	private void SetPosition(Transform t, Vector3 position)
	{
		if (isLocal)
		{
			t.localPosition = position;
		}
		else
		{
			t.position = position;
		}
	}

	private void LookAtTarget(Transform t)
	{
		if (!args.Contains("looktarget"))
		{
			return;
		}
		object target = args["looktarget"];
		if (target is Transform)
		{
			if ((Transform)target != null)
			{
				t.LookAt((Transform)target);
			}
		}
		else if (target is Vector3)
		{
			t.LookAt((Vector3)target);
		}
	}

	private object CurrentValue(float percent)
	{
		float e = Ease(easeType, percent);
		if (valueFrom is Vector3 && valueTo is Vector3)
		{
			return Vector3.LerpUnclamped((Vector3)valueFrom, (Vector3)valueTo, e);
		}
		float a = Convert.ToSingle(valueFrom);
		float b = Convert.ToSingle(valueTo);
		float value = a + (b - a) * e;
		if (valueFrom is int && valueTo is int)
		{
			return Mathf.RoundToInt(value);
		}
		return value;
	}

	/// <summary>
	/// Sends the message named by key ("onupdate", "oncomplete") to key+"target" (default: this
	/// object) with key+"params", or with value when there are no params (ValueTo's onupdate).
	/// </summary>
	private void Message(string key, object value)
	{
		if (!args.Contains(key))
		{
			return;
		}
		string name = args[key] as string;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null)
		{
			target = gameObject;
		}
		if (string.IsNullOrEmpty(name) || target == null)
		{
			return;
		}

		object parameter = args.Contains(key + "params") ? args[key + "params"] : value;
		if (parameter == null)
		{
			target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(name, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// A vector argument: the whole vector (or a Transform's position, rotation or scale), with
	/// "x", "y", "z" replacing single parts. Parts not given keep the start value, or 0 for an
	/// amount.
	/// </summary>
	private Vector3 ReadVector(string key, Vector3 start, bool amount)
	{
		Vector3 result = start;
		if (args.Contains(key))
		{
			object value = args[key];
			if (value is Vector3)
			{
				result = (Vector3)value;
			}
			else if (value is Transform)
			{
				Transform other = (Transform)value;
				result = kind == Kind.Rotate ? other.eulerAngles : kind == Kind.Scale ? other.localScale : other.position;
			}
		}
		if (args.Contains("x"))
		{
			result.x = Convert.ToSingle(args["x"]);
		}
		if (args.Contains("y"))
		{
			result.y = Convert.ToSingle(args["y"]);
		}
		if (args.Contains("z"))
		{
			result.z = Convert.ToSingle(args["z"]);
		}
		return result;
	}

	private static Vector3[] ReadPath(object value)
	{
		if (value is Vector3[])
		{
			return (Vector3[])value;
		}
		List<Vector3> points = new List<Vector3>();
		if (value is Transform[])
		{
			foreach (Transform point in (Transform[])value)
			{
				points.Add(point.position);
			}
		}
		return points.ToArray();
	}

	/// <summary>
	/// A point on a smooth curve (Catmull-Rom) through the path's points; percent runs evenly over
	/// the segments.
	/// </summary>
	private static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
		{
			return path[0];
		}
		int segments = path.Length - 1;
		float scaled = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Min(Mathf.FloorToInt(scaled), segments - 1);
		float u = scaled - i;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)];
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p3 = path[Mathf.Min(i + 2, path.Length - 1)];
		return 0.5f * ((2f * p1) + (-p0 + p2) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u));
	}

	private static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeOutBack:
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			default:
				return t;
		}
	}
}
