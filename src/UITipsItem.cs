/*
 * Shows an item tooltip with its icon, amount and description; Init must be called before Unity
 * runs Start, which reads the stored item.
 */
using UnityEngine;

public class UITipsItem : BaseUITipsItem, IForward, IModal
{
    /// <summary>
    /// 数据
    /// </summary>
    private Item mItem;

    public UITipsItem()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
    }

    public void Init(Item item)
    {
        mItem = item;
    }

    void Start()
    {
        // An amount of zero or less shows no count on the icon.
        mIconBox.SetIcon(ItemType.Item, mItem.EntryId, mItem.Amount > 0 ? mItem.Amount.ToString() : string.Empty);
        var info = DataBase.SelectWhere("Props", mItem.EntryId);
        mTxtEffect.text = info[13];
    }

    /// <summary>
    /// 按钮点击响应
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOk.gameObject)
        {
            UIManager.Close(this);
        }
    }
}
