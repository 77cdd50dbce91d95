/*
 * In Generate, instantiates the assigned prefab as an NGUI child of this object, first destroying
 * any instance it created before.
 */
using UnityEngine;

/// <summary>
/// NGUI动态加载预制体
/// </summary>
[ExecuteInEditMode]
public class UIPrefabLoader : MonoBehaviour
{

    [SerializeField]
    private GameObject prefab;
    private GameObject go;

    [SerializeField]
    private bool IsGenerate = false;

    void Awake()
    {


    }

    private void Generate()
    {
        // Only the instance this component created is removed.
        if (go != null)
            DestroyImmediate(go);

        if (prefab != null)
        {
            go = NGUITools.AddChild(this.gameObject, prefab);
        }
    }
}
