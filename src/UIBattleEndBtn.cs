/*
 * Configures and handles the two-button bar on the battle result screen (win, lose or replay) and
 * sends the player onward when one is clicked. One of InitWin, InitLose or InitReplay must run
 * first. It sets endType and chooses which of mBtnOk and mBtnCancel are visible for the current
 * dungeon type, then calls Layout. ButtonClickHandler later branches on the same endType and
 * dungeon type to retry the battle, replay it or return to a menu. Most routes call Clear first to
 * release the battle and close both result panels. A friend-boss retry finishes asynchronously
 * through the player's onFriendBossUpdate event, which only InitLose subscribes to.
 */
using UnityEngine;
using System;

public class UIBattleEndBtn : BaseBattleEndBtn
{

    /// <summary>
    /// WIN starts at 1, so LOSE is 2 and REPLY is 3; endType is compared by name only.
    /// </summary>
    public enum EndType
    {
        WIN = 1,
        LOSE,
        REPLY
    }
    #region Memthod

    #region Init

    /// <summary>
    /// Stays WIN until an Init method runs, so clicks before any Init are handled as a win.
    /// </summary>
    EndType endType = EndType.WIN;

    /// <summary>
    /// Every read goes back to BattleGlobe.GetInstance(), so dungeon and dungeonType always reflect
    /// whatever dungeon the globe holds at that moment.
    /// </summary>
    BattleGlobe globe
    {
        get
        {
            return BattleGlobe.GetInstance();
        }
    }

    Dungeon dungeon
    {
        get
        {
            return globe.dungeon;
        }
    }

    EnumDungeonType dungeonType
    {
        get
        {
            return dungeon.dungeonType;
        }
    }

    /// <summary>
    /// Sets up the lose layout and subscribes to friend-boss updates so that a friend-boss retry
    /// started from the Ok button can finish in OnFriendBossUpdate.
    /// </summary>
    public void InitLose()
    {
        // Terminate removes this handler only when endType is LOSE, so the subscription is tied to
        // this method.
        Global.Player.onFriendBossUpdate += OnFriendBossUpdate;
        endType = EndType.LOSE;

        mBtnOpreater.gameObject.SetActive(true);

        // Dungeon types with no case here leave both buttons in whatever state they already had.
        switch(dungeonType)
        {
            case EnumDungeonType.MONSTER:
            // A monster dungeon entered for the first time offers only Cancel; on later entries,
            // Ok is also shown as a retry.
            if (dungeon.isFirstEnterDungeon)
            {
                mBtnCancel.gameObject.SetActive(true);
                mBtnOk.gameObject.SetActive(false);
            }
            else
            {
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(true);
                mBtnCancel.gameObject.SetActive(true);
            }
            break;
            case EnumDungeonType.ARENA:
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(true);
                mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.ORE:
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(true);
                mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.FIRENDBOSS:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.WORLDBOSS:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.ACTIVITY:
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(false);
                mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.SKY:
                mBtnOk.gameObject.SetActive(false);
                mBtnCancel.gameObject.SetActive(true);
            break;
        }

        mBtnOpreater.Layout();
    }

    /// <summary>
    /// Sets up the win layout. Passing true first runs the player's CheckForUse check against
    /// UIDungeon before the buttons are configured.
    /// </summary>
    public void InitWin(bool showUseUI = false)
    {
        if (showUseUI)
        {
            Global.Player.CheckForUse<UIDungeon>(null);
        }
        
        endType = EndType.WIN;

        mBtnOpreater.gameObject.SetActive(true);
        // On a win, only a repeat-clear monster dungeon or an unsuccessful ore battle shows Ok;
        // every other case shows Cancel alone.
        switch(dungeonType)
        {
            case EnumDungeonType.MONSTER:
            if (dungeon.isFirstEnterDungeon)
            {
                mBtnCancel.gameObject.SetActive(true);
                mBtnOk.gameObject.SetActive(false);
            }
            else
            {
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(true);
                mBtnCancel.gameObject.SetActive(true);
            }
            break;
            case EnumDungeonType.ARENA:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.ORE:
            if (dungeon.oreSuccess)
            {
                mBtnCancel.gameObject.SetActive(true);
                mBtnOk.gameObject.SetActive(false);
                
            }
            else
            {
                mBtnOk.text = "再次挑战";
                mBtnOk.gameObject.SetActive(true);
                mBtnCancel.gameObject.SetActive(true);
            }
            break;
            case EnumDungeonType.FIRENDBOSS:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.WORLDBOSS:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.ACTIVITY:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
            case EnumDungeonType.SKY:
            mBtnOk.gameObject.SetActive(false);
            mBtnCancel.gameObject.SetActive(true);
            break;
        }

        mBtnOpreater.Layout();
    }

    /// <summary>
    /// Replay mode always shows both buttons, and the Ok label is changed so that Ok restarts the
    /// replay.
    /// </summary>
    public void InitReplay()
    {
        mBtnOpreater.gameObject.SetActive(true);
        endType = EndType.REPLY;
        mBtnOk.text = "再看一遍";
        mBtnOk.gameObject.SetActive(true);
        mBtnCancel.gameObject.SetActive(true);

        mBtnOpreater.Layout();
    }

    /// <summary>
    /// Passed by value to UIFriendBoss.Attack and by ref to UIFriendBoss.Fight, so only Fight and
    /// the Attack callback can change it.
    /// </summary>
    bool mIsAttacking = false;
    /// <summary>
    /// Set when Ok is clicked after a friend-boss loss, and read back when the server's boss update
    /// arrives.
    /// </summary>
    FriendBoss mSelectedFriendBoss;
    void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friends)
    {
        // Reacts only to BOSS_GETBOSS responses. When the fight's callback runs, the result panels
        // are cleared and the view returns to the friend-boss list.
        if (evt.Type == Protocol.BOSS_GETBOSS)
        {
            UIFriendBoss.Fight<UIBattleLose>(mSelectedFriendBoss, ref mIsAttacking, ()=>{
                Clear();
                UIManager.Replace<UIDungeon, UIFriendBoss>();
            });
        }
    }
    #endregion

    /// <summary>
    /// Routes a click first by endType (replay or not), then by which button was pressed, then by
    /// dungeon type. Retry paths hand Clear to the entrance call as its callback, while navigation
    /// paths call Clear before replacing the UI.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        Debug.Log("go" + go.name);
        if (endType == EndType.REPLY)
        {
            if (go == mBtnOk.gameObject)
            {
                // The current battle is released before the replay data for
                // ReplyManager.lastReplyKey is reloaded.
                Clear();
                ReplyManager.GetInstance().InitReplyData(ReplyManager.lastReplyKey);
                // The callback puts the dungeonInfo from the first recorded battle back into the
                // globe, so the replay runs against that recorded dungeon.
                BattleInfoManager.Record(delegate()
                {
                    BattleGlobe.GetInstance().dungeon = ReplyManager.GetInstance().GetBattleRecordList()[0].dungeonInfo;
                }
                );
            }
            else if (go == mBtnCancel.gameObject)
            {
                // In replay mode Cancel always opens UIHomeworldProps, but it clears and changes
                // screens only for arena and ore dungeons.
                UIManager.Open<UIHomeworldProps>();
                if (dungeonType == EnumDungeonType.ARENA)
                {
                    Clear();
                    UIManager.Replace<UIDungeon, UIArena>();
                }
                else if (dungeonType == EnumDungeonType.ORE)
                {
                    Clear();
                    UIManager.Replace<UIDungeon, UIFormula>();
                }
            }
        }
        else
        {
            if (go == mBtnOk.gameObject)
            {
                // Monster and ore retries run on both win and lose, because the Ok button is
                // visible after either result. The other types retry only after a loss.
                if (dungeonType == EnumDungeonType.MONSTER)
                {
                    int l_dungeonId = globe.dungeon.id;
                    int l_buildId = globe.dungeon.buildId;
                    // Re-enters the same dungeon id and buildId with the final argument set to
                    // true. Clear runs as the callback, so the old battle is released only when
                    // the new entry proceeds.
                    BattleEntrance.EntraceDungon(l_dungeonId, l_buildId, () =>
                        {
                            Clear();
                        }
                        , null, true);
                }
                else if (dungeonType == EnumDungeonType.ORE)
                {
                    // An ore retry copies every ore parameter from the finished dungeon, because
                    // Clear in the callback releases the battle that holds them.
                    EnumEnemyType l_oreType = globe.dungeon.oreType;
                    int l_oreFid = globe.dungeon.oreFormulaid;
                    int l_oreUsid = globe.dungeon.oreUserid;
                    int l_opFPiece = globe.dungeon.oreFormulaPiece;
                    string l_battleVSName = globe.dungeon.battleVsName;
                    bool l_show = globe.dungeon.oreEnemies;
                    BattleEntrance.EntraceOre(l_oreType, l_oreFid, l_oreUsid, l_opFPiece, l_battleVSName, l_show, () =>
                        {
                            Clear();
                        }
                    );
                }
                else
                {
                    if (endType == EndType.LOSE)
                    {
                        if (dungeonType == EnumDungeonType.SKY)
                        {
                            int l_skyLevelId = dungeon.skyLevelId;
                            BattleEntrance.EntraceSky(l_skyLevelId, () =>
                                {

                                    Clear();
                                }
                            );
                        }
                        else if (dungeonType == EnumDungeonType.ARENA)
                        {
                            int l_arenaType = globe.dungeon.arenType;
                            int l_arenUserid = globe.dungeon.arenUserid;
                            string l_vsName = globe.dungeon.battleVsName;
                            BattleEntrance.EntraceArean(l_arenaType, l_arenUserid, l_vsName, () =>
                                {
                                    Clear();
                                }
                                , null);
                        }
                        else if (dungeonType == EnumDungeonType.FIRENDBOSS)
                        {
                            // The selected boss is kept so that OnFriendBossUpdate can start the
                            // fight when the BOSS_GETBOSS response arrives. The first callback
                            // marks the attack as started, and the second falls back to the
                            // friend-boss list.
                            mSelectedFriendBoss = UIFriendBoss.Attack(globe.dungeon.friendBossId, mIsAttacking, () =>
                                {
                                    mIsAttacking = true;
                                }, () =>
                                {
                                    Clear();
                                    UIManager.Replace<UIDungeon, UIFriendBoss>();
                                });
                        }
                    }
                }
            }
            else if (go == mBtnCancel.gameObject)
            {
                // The music track is restarted only when it is not already playing, so returning
                // to a menu does not restart the music.
                if (!AudioManager.IsMusicPlaying("Music_2"))
                {
                    AudioManager.PlayMusic("Music_2");
                }

                // The type-specific checks come before the endType checks. So sky, activity,
                // arena, friend-boss and world-boss dungeons go to the same screen whether the
                // battle was won or lost.
                UIManager.Open<UIHomeworldProps>();
                if (dungeonType == EnumDungeonType.SKY)
                {
                    Clear();
                    UIManager.Replace<UIDungeon, UISkyTower>();
                }
                else if (dungeonType == EnumDungeonType.ACTIVITY)
                {
                    Clear();
                    UIManager.Replace<UIActivity, UIActivitySelect>();
                }
                else if (dungeonType == EnumDungeonType.ARENA)
                {
                    Clear();
                    UIManager.Replace<UIDungeon, UIArena>();
                }
                else if (dungeonType == EnumDungeonType.FIRENDBOSS)
                {
                    Clear();
                    UIManager.Replace<UIDungeon, UIFriendBoss>();
                }
                else if (dungeonType == EnumDungeonType.WORLDBOSS)
                {
                    Clear();
                    UIManager.Replace<UIActivity, UIWorldBoss>();
                }
                else if (endType == EndType.WIN)
                {
                    if (dungeonType == EnumDungeonType.MONSTER)
                    {
                        int id = dungeon.id;
                        // Looks up the row whose columns 2 and 3 equal this dungeon id and "1". On
                        // a first clear, column 6 of that row is parsed as the scroll target
                        // passed to AutoScroll.
                        string[] dungeonGroup = DataBase.SelectWhere("DungeonGroup", new int[] { 2, 3 }, new string[] { id + string.Empty, "1" });
                        if (dungeonGroup != null && dungeon.isFirstEnterDungeon)
                        {
                            int i = int.Parse(dungeonGroup[6]);
                            UIManager.Replace<UIDungeon, UIDungeon>().AutoScroll(i);
                            UIDungeonSelect.BattleEndRecord();
                        }
                        else if (!dungeon.isFirstEnterDungeon)
                        {
                            // On a repeat clear, the view returns to the dungeon select list
                            // positioned on this dungeon's id.
                            UIManager.Replace<UIDungeon, UIDungeonSelect>().BattleBackSelect(dungeon.id);
                        }
                        else
                        {
                            UIDungeonSelect.BattleEndRecord();
                            UIManager.Replace<UIDungeon, UIDungeonSelect>();
                        }
                        // Here Clear runs after the screen is replaced, unlike the other branches.
                        Clear();
                    }
                    else if (dungeonType == EnumDungeonType.ORE)
                    {
                        // After a won ore battle, either a success or oreEnemies leads to the
                        // formula screen; otherwise the view goes back to the ore screen.
                        if (dungeon.oreSuccess || dungeon.oreEnemies)
                        {
                            Clear();
                            UIManager.Replace<UIDungeon, UIFormula>();
                        }
                        else
                        {
                            Clear();
                            UIManager.Replace<UIFormula, UIOre>();
                        }
                    }
                }
                else if (endType == EndType.LOSE)
                {
                    if (dungeonType == EnumDungeonType.MONSTER)
                    {
                        Clear();
                        UIManager.Replace<UIDungeon, UIDungeonSelect>();
                    }
                    else if (dungeonType == EnumDungeonType.ORE)
                    {
                        // After a lost ore battle with oreEnemies set, UIFormula is opened rather
                        // than swapped in with Replace.
                        if (dungeon.oreEnemies)
                        {
                            Clear();
                            UIManager.Open<UIFormula>();
                        }
                        else
                        {
                            Clear();
                            UIManager.Replace<UIFormula, UIOre>();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Releases the battle held by the globe and closes both result panels, whichever one is
    /// showing.
    /// </summary>
    void Clear()
    {
        BattleGlobe.ReleaseBattle();
        UIManager.Close<UIBattleWin>();
        UIManager.Close<UIBattleLose>();
    }

    protected override void Initialite()
    {
        base.Initialite();
        // The button bar starts hidden, and only an Init method makes it visible.
        mBtnOpreater.gameObject.SetActive(false);
    }

    protected override void Terminate()
    {
        base.Terminate();
        // Matches the subscription made in InitLose; under WIN or REPLY no handler is removed.
        if(endType == EndType.LOSE)
        {
            Global.Player.onFriendBossUpdate -= OnFriendBossUpdate;
        }
    }

    #endregion
}
