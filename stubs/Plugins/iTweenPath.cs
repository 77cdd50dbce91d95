// Stand-in for iTween's iTweenPath: a named list of points placed on a scene object; every enabled path is kept by name (any case) for GetPath.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	private static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>
	/// The nodes as text, "x,y,z;x,y,z;...", so a prefab file can give them.
	/// </summary>
	public string nodeList
	{
		get
		{
			List<string> parts = new List<string>();
			foreach (Vector3 node in nodes)
			{
				parts.Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", node.x, node.y, node.z));
			}
			return string.Join(";", parts.ToArray());
		}
		set
		{
			nodes.Clear();
			foreach (string part in value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				string[] xyz = part.Split(',');
				nodes.Add(new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture)));
			}
		}
	}

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName))
		{
			paths[pathName.ToLowerInvariant()] = this;
		}
	}

	void OnDisable()
	{
		iTweenPath current;
		if (!string.IsNullOrEmpty(pathName) && paths.TryGetValue(pathName.ToLowerInvariant(), out current) && current == this)
		{
			paths.Remove(pathName.ToLowerInvariant());
		}
	}

	/// <summary>
	/// The points of the enabled path of that name, or null (with a log line) when there is none.
	/// </summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out path) && path != null)
		{
			return path.nodes.ToArray();
		}
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
