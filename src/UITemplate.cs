/*
 * Base MonoBehaviour for UI screens: Awake caches Global.Http and then calls Initialite, OnDestroy
 * calls Terminate, and every other hook is an empty virtual for subclasses to override.
 */
using UnityEngine;

public class UITemplate : MonoBehaviour
{
    protected Http mHttp;

    private void Awake()
    {
        // mHttp is assigned before Initialite so overrides can use it during setup.
        mHttp = Global.Http;
        Initialite();
    }

    private void OnDestroy()
    {
        Terminate();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void Initialite()
    {
    }

    /// <summary>
    /// 清理
    /// </summary>
    protected virtual void Terminate()
    {
    }

    /// <summary>
    /// 按钮点击事件回调
    /// </summary>
    protected virtual void ButtonClickHandler(GameObject go)
    {
    }

    /// <summary>
    /// UILoopDraggablePanel的通过数据刷新执行
    /// </summary> 
    protected virtual void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
    }

    /// <summary>
    /// 当前内容被选中
    /// </summary>
    protected virtual void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
    }

    /// <summary>
    /// 当内容被点击
    /// </summary>
    protected virtual void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
    }

    /// <summary>
    /// Http请求事件回调
    /// </summary>
    protected virtual void HttpRequestEventHandler(BaseEvent e)
    {
    }
}
