/*
 * Lists the player's notices that have not yet ended and shows the selected one's title and body
 * in a scroll view. The first entry is selected on opening. Each selection resizes the content
 * collider to the new text and resets the scroll position.
 */
using UnityEngine;

/// <summary>
/// UINotice
/// </summary>
public class UINotice : BaseUINotice, IModal
{
    
    public UINotice()
    {
    }

    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.BACK);
        foreach (var notice in Global.Player.Notices)
        {
            // Only notices whose endTime is still after now are listed; if none remain, nothing is
            // selected and the content stays empty.
            if (notice.endTime > Now.Seconds)
                mList.addData(notice);
        }
        if (mList.datasCount > 0)
            mList.setSelected(0);
    }

    protected override void Terminate()
    {
        base.Terminate();
    }

    /// <summary>
    /// 列表刷新
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var data = mList.getData(go) as Notice;
        var display = PanelList.Get(go);
        display.TitleLabel.text = data.title;
        display.NewSprite.gameObject.SetActive(data.IsNew());
    }

    /// <summary>
    /// 列表选中响应
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param>
    /// <param name="isSelected"></param>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        var data = mList.getData(go) as Notice;
        mTitleLabel.text = data.title;
        mContentLabel.text = data.content;

        var boxCollider = mContentLabel.GetComponent<BoxCollider>();
        var scrollView = mScrollView.GetComponent<UIScrollView>();
        var width = mContentLabel.maxWidth;
        var height = mContentLabel.GetTextHeight();

        // The collider runs right and down from the label's origin: width 400 and text height 600
        // give size (400, 600) centred at (200, -300).
        boxCollider.size = new Vector3(width, height);
        boxCollider.center = new Vector3(width / 2, -height / 2);

        scrollView.ResetPosition();
    }
}
