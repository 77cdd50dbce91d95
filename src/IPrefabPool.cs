/*
 * Contract for a pool that hands out prefab instances, placed by parent, position, rotation and
 * scale, and takes them back under a root. It also reports how many are out and how many are free.
 */
using UnityEngine;

public interface IPrefabPool
{
	Transform ObtainPrefab(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale);

	void RecyclePrefab(Transform prefab, Transform root);

	int UnrecycledPrefabCount { get; }

	int AvailablePrefabCount { get; }

	int AvailablePrefabCountMaximum { get; }	
}
