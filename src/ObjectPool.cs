/*
 * Caches one PrefabPool per asset path in a static dictionary and hands out or takes back pooled
 * instances by that path. ObtainObject creates the pool through Add on first use. Idle instances
 * are parked under a PoolHolder child of the scene's Game object. Pools flagged as not destroyable
 * survive Remove and RemoveAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	private static Dictionary<string, PrefabPool> prefabPoolMaps = new Dictionary<string, PrefabPool>();
	
	private static Transform Root
	{
		get
		{
			// Requires a GameObject named Game in the scene. The holder is created once and is
			// then found again by name on every access.
			GameObject root = GameObject.Find("Game");
			
			if(root.transform.Find("PoolHolder") == null)
			{
				GameObject objectRoot = new GameObject();
				objectRoot.name = "PoolHolder";
				objectRoot.transform.parent = root.transform;
				objectRoot.transform.localRotation = Quaternion.Euler(Vector3.zero);
				objectRoot.transform.localPosition = new Vector3(0 ,40, 0);
				objectRoot.transform.localScale = new Vector3(1, 1, 1);
			}
			return root.transform.Find("PoolHolder").transform;
		}
	}
	
	public static void Add(string path, AssetBundle assetBoundle, int count, bool canDestroy = true)
	{
        GameObject prefab = (GameObject)Assets.Load(path, typeof(GameObject), assetBoundle);
		// A later Add for a known path only grows the existing pool by count, so the canDestroy
		// value from the first Add stays in force.
		if(prefabPoolMaps.ContainsKey(path))
		{
			prefabPoolMaps[path].ExtendSize(count);	
		}
		else
		{
			prefabPoolMaps[path] = new PrefabPool(prefab.transform, Root, count, 1, int.MaxValue, canDestroy);
		}
	}
	
	public static void Remove(string path)
	{
		if(!prefabPoolMaps.ContainsKey(path))
		{
			return;	
		}
		if(prefabPoolMaps[path].CanDestroy)
		{
			prefabPoolMaps[path].Remove();
			prefabPoolMaps.Remove(path);
		}
	}
	
	public static void RemoveAll()
	{
		// Keys are copied first because Remove deletes dictionary entries, which would break
		// enumeration over the live key collection.
		string[] keys = new string[prefabPoolMaps.Keys.Count];
		prefabPoolMaps.Keys.CopyTo(keys, 0);
		foreach(string key in keys)
		{
			Remove(key);	
		}
	}
	
	public static Transform ObtainObject(string path, AssetBundle assetBoundle, int count, Transform parent, bool canDestroy = true)
	{
		if(!prefabPoolMaps.ContainsKey(path))
		{
			Add(path, assetBoundle, count, canDestroy);
		}
        // The prefab is loaded here to copy its local position, rotation and scale onto the
        // obtained instance. The next overload uses identity rotation and unit scale instead, and
        // the last takes explicit values.
        GameObject prefab = (GameObject)Assets.Load(path, typeof(GameObject), assetBoundle);
		return prefabPoolMaps[path].ObtainPrefab(parent, 
			prefab.transform.localPosition, prefab.transform.localRotation, prefab.transform.localScale);
	}
	
	public static Transform ObtainObject(string path, AssetBundle assetBoundle, int count, Transform parent, Vector3 position, bool canDestroy = true)
	{
		if(!prefabPoolMaps.ContainsKey(path))
		{
			Add(path, assetBoundle, count, canDestroy);
		}
		return prefabPoolMaps[path].ObtainPrefab(parent, position,
			Quaternion.Euler(Vector3.zero), Vector3.one);
	}
	
	public static Transform ObtainObject(string path, AssetBundle assetBoundle, int count, Transform parent, Vector3 position,  
		Quaternion rotation, Vector3 scale, bool canDestroy = true)
	{
		if(!prefabPoolMaps.ContainsKey(path))
		{
			Add(path, assetBoundle, count, canDestroy);
		}
		return prefabPoolMaps[path].ObtainPrefab(parent, position, rotation, scale);
	}
	
	public static void RecycleObject(string path, Transform prefab)
	{
		if(prefab == null)
		{
			return;
		}
		// An instance whose path has no pool, for example after Remove, is destroyed instead of
		// recycled.
		if(!prefabPoolMaps.ContainsKey(path))
		{
			UnityEngine.Object.Destroy(prefab.gameObject);
		}
		else
		{	
			prefabPoolMaps[path].RecyclePrefab(prefab, Root);
		}
	}
	
	public static void RecycleObject(string path, Transform prefab, float t)
	{
		if(!prefabPoolMaps.ContainsKey(path))
		{
			if(prefab != null)
			{
				UnityEngine.Object.Destroy(prefab.gameObject, t);
			}
		}
		else
		{
			// Recycling is deferred by t seconds converted to milliseconds, so t = 1.5 waits 1500
			// ms. The pool is checked again when the timer fires because it may have been removed
			// in the meantime.
			TaskManager.Timeout( () =>{
					if (prefabPoolMaps.ContainsKey(path) && prefabPoolMaps[path]!=null)
					{
						prefabPoolMaps[path].RecyclePrefab(prefab, Root);
					}
			}, Convert.ToInt32(t * 1000));
		}
	}
}
