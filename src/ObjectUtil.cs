/*
 * Resolves a slash-separated path below a root by walking one level per segment and keeping every
 * child whose name matches at that level. It returns the first match that survives all levels, or
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ObjectUtil
{
    public static GameObject Find(string fullPath, GameObject root)
    {
        Transform transform = Find(fullPath, root.transform);
        return (transform == null) ? null : transform.gameObject;
    }

    public static Transform Find(string fullPath, Transform root)
    {

        List<Transform> list = new List<Transform>();
        list.Add(root);

        string[] pathList = fullPath.Split('/');
        foreach (string path in pathList)
        {
            list = Find(path, list);

            if (list.Count == 0)
            {
                return null;
            }
        }
        return (list.Count == 0) ? null : list[0];
    }

    /// <summary>
    /// Collects the matching direct children of all given transforms in order, so duplicate names
    /// widen the search: "a/b" finds b under any child named a.
    /// </summary>
    private static List<Transform> Find(string name, List<Transform> list)
    {
        List<Transform> ret = new List<Transform>();

        foreach (Transform tf in list)
        {
            int childCount = tf.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = tf.GetChild(i);
                if (child.name == name)
                {
                    ret.Add(child);
                }
            }
        }
        return ret;
    }

}
