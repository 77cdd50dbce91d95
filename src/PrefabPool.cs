using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab kept for reuse. The pool starts with initialSize copies, inactive under
/// the root; when it is empty, ObtainPrefab makes growBy more. A recycled copy goes back inactive
/// under the given root, unless the pool already holds its maximum, in which case it is destroyed.
/// Remove destroys the copies in the pool; copies still out are left to their holders.
/// </summary>
public class PrefabPool : IPrefabPool
{
	private Transform prefab;
	private int growBy;
	private int maxSize;
	private bool canDestroy;
	private Stack<Transform> available = new Stack<Transform>();
	private HashSet<Transform> unrecycled = new HashSet<Transform>();

	public PrefabPool(Transform prefab, Transform root, int initialSize, int growBy, int maxSize, bool canDestroy)
	{
		this.prefab = prefab;
		this.growBy = Mathf.Max(1, growBy);
		this.maxSize = maxSize;
		this.canDestroy = canDestroy;
		Fill(initialSize, root);
	}

	public bool CanDestroy
	{
		get
		{
			return canDestroy;
		}
	}

	public int UnrecycledPrefabCount
	{
		get
		{
			return unrecycled.Count;
		}
	}

	public int AvailablePrefabCount
	{
		get
		{
			return available.Count;
		}
	}

	public int AvailablePrefabCountMaximum
	{
		get
		{
			return maxSize;
		}
	}

	/// <summary>
	/// Adds count more copies to the pool, placed where the pool's copies already are.
	/// </summary>
	public void ExtendSize(int count)
	{
		Transform root = null;
		foreach (Transform item in available)
		{
			root = item.parent;
			break;
		}
		Fill(count, root);
	}

	public Transform ObtainPrefab(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		// A copy destroyed together with its parent while it was in the pool is skipped.
		while (available.Count > 0 && available.Peek() == null)
		{
			available.Pop();
		}
		if (available.Count == 0)
		{
			Fill(growBy, parent);
		}

		Transform item = available.Pop();
		item.parent = parent;
		item.localPosition = position;
		item.localRotation = rotation;
		item.localScale = scale;
		item.gameObject.SetActive(true);
		unrecycled.Add(item);
		return item;
	}

	public void RecyclePrefab(Transform item, Transform root)
	{
		if (item == null || available.Contains(item))
		{
			return;
		}

		unrecycled.Remove(item);
		if (available.Count >= maxSize)
		{
			Object.Destroy(item.gameObject);
			return;
		}

		item.gameObject.SetActive(false);
		item.parent = root;
		available.Push(item);
	}

	public void Remove()
	{
		foreach (Transform item in available)
		{
			if (item != null)
			{
				Object.Destroy(item.gameObject);
			}
		}
		available.Clear();
		unrecycled.Clear();
	}

	private void Fill(int count, Transform root)
	{
		for (int i = 0; i < count && available.Count < maxSize; i++)
		{
			GameObject copy = (GameObject)Object.Instantiate(prefab.gameObject);
			copy.name = prefab.name;
			copy.SetActive(false);
			copy.transform.parent = root;
			available.Push(copy.transform);
		}
	}
}
