/*
 * Handles each cell of a UILoopDraggablePanel. It links the cell to its panel, swaps the cell's
 * background objects and grey effect to match a selection state, and plays a press sound with a
 * short shrink-and-restore scale tween. It also forwards drags to the panel and passes clicks to
 * the panel's selection toggle. The panel reference comes from the serialized panel in Awake or
 * from the cell's ancestors through createBoxCollider.
 */
using UnityEngine;

/// <summary>
/// UILoopDraggablePanel Contents 类
/// </summary>
[ExecuteInEditMode]
public class UILoopDraggablePanelContents : MonoBehaviour
{
    [HideInInspector]
    public UILoopDraggablePanel draggablePanel;
    public GameObject selectedBG;
    public GameObject disabledBG;
    public GameObject normalBG;

    public enum State
    {
        None = 0,
        Normal = 1,
        Selected = 2,        //选中状态
        Disabled = 3,
        Greyed = 4,        //灰化状态
    }

    private static Vector3 smallVec3 = new Vector3(0.95f, 0.95f, 1);
    private State mState;

    [HideInInspector][SerializeField]private UIPanel panel;


    private TweenScale ts;

    /// <summary>
    /// 状态
    /// </summary>
    public State state
    {
        get
        {
            return mState;
        }
        set
        {
            // Only a real change does any work. Leaving Greyed removes the grey effect before the
            // new state is applied, so switching from Greyed to Selected shows only selectedBG, in
            // full colour. Greyed reuses normalBG, and None hides all three backgrounds.
            if (mState != value)
            {
                if (mState == State.Greyed)
                {
                    //恢复灰度
                    Function.SetGray(this.gameObject, false);
                }

                mState = value;

                bool isGrey = mState == State.Greyed;

                if (selectedBG != null)
                {
                    NGUITools.SetActive(selectedBG, mState == State.Selected);
                }

                if (disabledBG != null)
                {
                    NGUITools.SetActive(disabledBG, mState == State.Disabled);
                }

                if (normalBG != null)
                {
                    NGUITools.SetActive(normalBG, isGrey || mState == State.Normal);
                }

                if (isGrey)
                {
                    //设置灰度
                    Function.SetGray(this.gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// awake
    /// </summary>
    void Awake()
    {
        // The serialized panel is used once: it finds or adds the UILoopDraggablePanel on that
        // object, then is cleared so later Awake calls skip this step.
        if (panel != null)
        {
            if (draggablePanel == null)
            {
                draggablePanel = panel.GetComponent<UILoopDraggablePanel>();

                if (draggablePanel == null)
                {
                    draggablePanel = panel.gameObject.AddComponent<UILoopDraggablePanel>() as UILoopDraggablePanel;
                }
            }

            panel = null;
        }
    }


    /// <summary>
    /// 创建碰撞盒
    /// </summary>
    public void createBoxCollider()
    {
        // Only looks up draggablePanel in the nearest ancestor when it is unset; no collider is
        // created here.
        if (draggablePanel == null)
        {
            draggablePanel = NGUITools.FindInParents<UILoopDraggablePanel>(this.gameObject);
        }
    }

    /// <summary>
    /// 按压事件
    /// </summary>
    public void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null && pressed)
        {
            AudioManager.PlaySound("UI_SoundNormal1000");
            // Shrinks to 0.95 over 0.1 s, starting from full size; the one-shot finish callback
            // then tweens back to 1, so each press replays the whole pulse.
            ts = TweenScale.Begin(gameObject, 0.1f, smallVec3);
            ts.from = Vector3.one;
            EventDelegate.Add(ts.onFinished, ResetScale, true);
        }
    }

    void ResetScale()
    {
        ts = TweenScale.Begin(gameObject, 0.1f, Vector3.one);
    }


    /// <summary>
    /// 拖动事件
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
            draggablePanel.Drag();
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void OnClick()
    {
        int index = draggablePanel.addOrRemoveSelect(transform.gameObject);
    }
}
