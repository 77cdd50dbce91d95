/*
 * Forwards NGUI press, drag and click events from a background object to a UILoopDraggablePanel,
 * so that dragging on the background scrolls the panel.
 */
using UnityEngine;

public class UILoopBG : MonoBehaviour
{
    public UILoopDraggablePanel draggablePanel;  
    [SerializeField][HideInInspector]
    UIPanel panel;
    
    void Awake()
    {
        // A serialized panel reference is converted once into its UILoopDraggablePanel component,
        // which is added if missing. The reference is then cleared so it is not converted again.
        if (panel != null)
        {
            // Auto-upgrade
            if (draggablePanel == null)
            {
                draggablePanel = panel.GetComponent<UILoopDraggablePanel>();

                if (draggablePanel == null)
                {
                    draggablePanel = panel.gameObject.AddComponent<UILoopDraggablePanel>();
                }
            }
            panel = null;
        }
    }

    void Start()
    {
        // The fallback searches parent objects for the panel when none was assigned or upgraded.
        if (draggablePanel == null)
            draggablePanel = NGUITools.FindInParents<UILoopDraggablePanel>(gameObject);
    }

    void OnPress(bool pressed)
    {
        // Press state is passed to both Press and CheckPress, only while this component and object
        // are active.
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
            draggablePanel.Press(pressed);
            draggablePanel.CheckPress(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
            draggablePanel.Drag();
    }

    void OnClick()
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
            draggablePanel.CheckClick();
        }
    }
}
