/*
 * Lazily creates a single host object with this component, kept across scene loads, giving callers
 * a shared MonoBehaviour instance.
 */
using UnityEngine;

public class CoroutineUtil : MonoBehaviour
{
    static CoroutineUtil _instance = null;
    public static CoroutineUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_YieldUtil");
                DontDestroyOnLoad(go);  //防止在加载新场景时销毁  
                _instance = go.AddComponent<CoroutineUtil>();
            }
            return _instance;
        }
    }
}
