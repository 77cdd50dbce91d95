/*
 * Lists the damage ranking for a selected friend boss. Entries with HP above zero are sorted by HP
 * descending, and each row shows its rank, a reward bonus and its HP as a percentage of the boss's
 * TotalHpMax. Init supplies the boss and fills the list. Every friend-boss update rebuilds the
 * list from that same boss object.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIFightReport : BaseUIFightReport, IForward, IModal
{
    private FriendBoss mSelectedFriendBoss;

    #region 继承体系
    protected override void Initialite()
    {
        base.Initialite();
        Global.Player.onFriendBossUpdate += OnFriendBossUpdate;
    }

    public void Init(FriendBoss selected)
    {
        mSelectedFriendBoss = selected;
        RefreshList();
    }

    private void RefreshList()
    {
        // Clears the list first so each rebuild replaces the rows. Entries with HP of zero or less
        // are left out.
        mList.clearDatas(true);
        List<FriendBoss.Detail> details = new List<FriendBoss.Detail>();
        foreach (var pair in mSelectedFriendBoss.DamageRankDict)
        {
            FriendBoss.Detail detail = pair.Value;
            if (detail.HP > 0)
                details.Add(detail);
        }
        details.Sort((FriendBoss.Detail x, FriendBoss.Detail y) =>
        {
            return y.HP.CompareTo(x.HP);
        });

        for (int i = 0; i < details.Count; i++)
        {
            mList.addData(details[i]);
        }
    }

    private void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friends)
    {
        RefreshList();
    }

    protected override void Terminate()
    {
        Global.Player.onFriendBossUpdate -= OnFriendBossUpdate;
        base.Terminate();
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        FriendBoss.Detail detail = (FriendBoss.Detail)panel.getData(go);
        // Rank is the row's position in the sorted data plus one. Ranks 1 to 3 get coloured font
        // markup and reward bonuses of 5, 3 and 2; every other rank gets plain text and a bonus of
        // 1.
        int rank = panel.getDataIndex(detail) + 1;
        string r = string.Empty;
        int p = 0;
        switch (rank)
        {
            case 1:
                p = 5;
                r = string.Format("<font color = '#ff0000'>{0}</font>", rank);
                break;
            case 2:
                p = 3;
                r = string.Format("<font color = '#0080ff'>{0}</font>", rank);
                break;
            case 3:
                p = 2;
                r = string.Format("<font color = '#00ff00'>{0}</font>", rank);
                break;
            default:
                p = 1;
                r = string.Format("{0}", rank);
                break;
        }
        var item = PanelList.Get(go);
        item.IconBox.SetIcon(ItemType.Hero, detail.IconId, string.Empty, false);
        item.txtRank.text = r;
        item.txtName.text = detail.Name;
        // The 1f factors force float division, so 1234/50000 gives 2.468 instead of truncating to
        // 0, and it is shown as 2.47%. Values below 0.01 show a less-than marker instead of
        // rounding to zero.
        float p1 = detail.HP * 1f / (mSelectedFriendBoss.TotalHpMax * 1f) * 100f;
        item.txtContent.text = string.Format("伤害数值<font color='#ff0000'>{0}</font> 奖励+{1}", (p1 < 0.01f ? "＜0.01" : p1.ToString("F2")) + "%", p);
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnReturn.gameObject)
        {
            UIManager.Close<UIFightReport>();
        }
    }
    #endregion

}
