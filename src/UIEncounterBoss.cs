/*
 * Lets the player attack an encountered friend boss alone, or ask friends for help and then
 * attack. InitBaseInfo stores the boss id, the dID value and the boss's HP, and enables or
 * disables both attack buttons. Attack releases any current battle and starts a friend-boss
 * battle; its completion callback closes this window and related screens.
 */
using UnityEngine;
using System;

public class UIEncounterBoss : BaseUIEncounterBoss, IForward, IModal
{
    private int mBossId;
    private int mDid;
    private int mBossHp;
    public void InitBaseInfo(int bossId, int dID, int bossHp)
    {
        mBossId = bossId;
        mDid = dID;
        mBossHp = bossHp;

        // The buttons are disabled when energy is below MAGIC_COST, or when both the bag and the
        // hero roster are full; a full bag or a full roster alone leaves them enabled.
        bool disabled = Global.Player.BossEnergy < UIFriendBoss.MAGIC_COST;
        if (!disabled)
        {
            disabled = UIFullAlert.IsBagFull() && UIFullAlert.isHeroFull();
        }
        mBtnAttack.disabled = disabled;
        mBtnAttackAndAskHelp.disabled = disabled;
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnAttack.gameObject)
        {
            Attack();
        }
        else if (go == mBtnAttackAndAskHelp.gameObject)
        {
            // Joins every Friends entry whose Id is not in HelperList into one comma-separated
            // list, with no IsFriend check. The help request goes out before the attack starts,
            // and the attack runs even when the list is empty.
            string fids = string.Empty;
            foreach (var pair in Global.Player.Friends)
            {
                Friend friend = pair.Value;
                if (Global.Player.HelperList.IndexOf(friend.Id) < 0)
                {
                    if (fids.Equals(string.Empty))
                        fids += friend.Id.ToString();
                    else
                        fids += "," + friend.Id.ToString();
                }
            }
            if (!fids.Equals(string.Empty))
            {
                mHttp.Request(Protocol.PackBossHelp(mBossId, fids));
            }
            Attack();
        }
        else if (go == mBtnCancel.gameObject)
        {
            UIManager.Close<UIEncounterBoss>();
        }
    }

    private void Attack()
    {
        BattleGlobe.ReleaseBattle();
        // The previous battle is always released, but no new battle starts if the boss is missing
        // from FriendBosses or has fled.
        if (Global.Player.FriendBosses.ContainsKey(mBossId))
        {
            FriendBoss boss = Global.Player.FriendBosses[mBossId];
            if (!boss.IsFlee)
            {
                BattleFriendBoss inst = BattleInfoManager.Creat<BattleFriendBoss>();
                // The fourth argument is 1 only when the boss has no recorded attacks yet
                // (CurAtkCount is 0), and 0 otherwise.
                inst.loadFriendBossBattle(mBossId,
                        mDid,
                        mBossHp,
                        boss.CurAtkCount == 0 ? 1 : 0, boss.Arousal,
                        () =>
                        {
                            UIManager.Close<UIBattleWin>();
                            UIManager.Close<UIHomeworldMenu>();
                            UIManager.Close<UIHomeworldProps>();
                            UIManager.Close<UIEncounterBoss>();
                        });
            }
        }
    }

}
