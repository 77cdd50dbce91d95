/*
 * Builds the assistant list from Global.Player.Assistants, adds an energy entry during two
 * server-time windows, and sends a click on an entry to the matching screen. Seller,
 * friend-invite, friend-gift and war-report entries are grouped: only the first of each type is
 * listed, while the counters record how many exist. OnContentUpdate switches to a count-based text
 * when a counter is above 1. Once the list is filled, a MISSION_GETUSERASS request is sent, and
 * its reply only redraws the cells. An empty list closes the screen at once.
 */
using UnityEngine;

public class UIAssistant : BaseUIAssistant, IModal {

    int sellerCount;
    int inviteCount;
    int giftCount;
    int reportCount;

    protected override void Initialite() {
        base.Initialite();
        mHttp.AddEventListener(Protocol.MISSION_GETUSERASS, this.HttpRequestEventHandler);
        foreach (Assistant ass in Global.Player.Assistants) {
            if (ass.type == AssistantType.ADVENTURE_SELLER) {
                // The pre-increment makes the test true only for the first entry of this type.
                // Later entries only raise sellerCount.
                if (++sellerCount == 1) {
                    mList.addData(ass);
                }
            } else if (ass.type == AssistantType.FRIEND_INVITE) {
                if (++inviteCount == 1) {
                    mList.addData(ass);
                }
            } else if (ass.type == AssistantType.FRIEND_GIFT) {
                if (++giftCount == 1) {
                    mList.addData(ass);
                }
            } else if (ass.type == AssistantType.PIECESOFWAR) {
                if (++reportCount == 1) {
                    mList.addData(ass);
                }
            } else if (ass.type == AssistantType.DAILYMISSION) {
                // Daily missions and every other type are listed one row per entry, without
                // grouping.
                mList.addData(ass);
            } else {
                mList.addData(ass);
            }
        }
        // Uses server time: hours 12 to 14 add the lunch entry and hours 21 to 23 the dinner
        // entry, each only while that day's limit is not yet recorded. For example, at 13:30 with
        // ENERGY_LUNCH not recorded, one ENERGYLUNCH entry is appended.
        int hour = Now.ServerDate.Hour;
        if (hour >= 12 && hour < 15) {
            if (!Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_LUNCH)) {
                mList.addData(new Assistant(AssistantType.ENERGYLUNCH));
            }
        } else if (hour >= 21 && hour < 24) {
            if (!Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_DINNER)) {
                mList.addData(new Assistant(AssistantType.ENERGYDINNER));
            }
        }
        // The request is sent only when something is listed. Otherwise the screen returns home
        // without contacting the server.
        if (mList.datasCount > 0) {
            mHttp.Request(Protocol.PackMissionGetUserAss());
        } else {
            ReturnToHome(true);
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e) {
        // Any reply redraws the cells so their texts pick up the latest data.
        mList.refresh();
    }

    protected override void Terminate() {
        base.Terminate();
        mHttp.RemoveEventListener(Protocol.MISSION_GETUSERASS, this.HttpRequestEventHandler);
    }

    protected override void ButtonClickHandler(GameObject go) {
        if (mCancelButton.gameObject == go) {
            ReturnToHome(true);
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
        Assistant ass = (Assistant)mList.getData(go);
        // Column 1 of the Assistant row for this type is the name, and column 2 is the text
        // template that the branches below fill in.
        string[] assitant = DataBase.SelectWhere("Assistant", (int)ass.type); // 按助理类型取信息
        PanelList.Cell cell = PanelList.Get(go);
        // The separator is hidden only on the first row.
        cell.Separator.gameObject.SetActive(mList.getDataIndex(go) > 0);
        cell.NameLabel.text = assitant[1];
        cell.DescLabel.text = assitant[2];
        cell.GoButton.text = "去看看";
        AssistantType type = ass.type;
        Debug.Log(type);
        if (type == AssistantType.FRIEND_INVITE) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            if (inviteCount > 1) {
                // When more than one invite exists, the text comes from a second lookup keyed by
                // type + 1. It is formatted with the listed entry's friend name and the total
                // count.
                string str = DataBase.SelectWhere("Assistant", 2, (int)type + 1);
                cell.DescLabel.text = string.Format(str, ass.friend.Name, inviteCount);
            } else {
                cell.DescLabel.text = string.Format(assitant[2], ass.friend.Name);
            }
        } else if (type == AssistantType.FRIEND_GIFT) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            if (giftCount > 1) {
                string str = DataBase.SelectWhere("Assistant", 2, (int)type + 1);
                cell.DescLabel.text = string.Format(str, ass.friend.Name, giftCount);
            } else {
                cell.DescLabel.text = string.Format(assitant[2], ass.friend.Name);
            }
        } else if (type == AssistantType.FRIEND_BOSS) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            // The name comes from the Global.Player.Friends entry keyed by the boss's CreatorId.
            cell.DescLabel.text = string.Format(assitant[2], Global.Player.Friends[ass.boss.CreatorId].Name);
        } else if (type == AssistantType.ACHIEVEMENT) {
            cell.Icon.gameObject.SetActive(false);
            cell.IconBox.gameObject.SetActive(true);
            cell.IconBox.SetIcon(ass.mission.reward);
            cell.DescLabel.text = string.Format(assitant[2], ass.mission.Name);
        } else if (type == AssistantType.MISSION) {
            cell.Icon.gameObject.SetActive(false);
            cell.IconBox.gameObject.SetActive(true);
            cell.IconBox.SetIcon(ass.mission.reward);
            cell.DescLabel.text = string.Format(assitant[2], ass.mission.Name);
        } else if (type == AssistantType.ADVENTURE_SELLER) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            // Shows the full seller count, since only one grouped seller entry is listed.
            cell.DescLabel.text = string.Format(assitant[2], Global.Player.Sellers.Count);
        } else if (type == AssistantType.ADVENTURE_HERO) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            cell.DescLabel.text = assitant[2];
        } else if (type == AssistantType.ADVENTURE_INVITE) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            cell.DescLabel.text = assitant[2];
        } else if (type == AssistantType.ADVENTURE_GRADE) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            cell.DescLabel.text = assitant[2];
        } else if (type == AssistantType.PIECESOFWAR) {
            cell.Icon.gameObject.SetActive(true);
            cell.IconBox.gameObject.SetActive(false);
            if (reportCount > 1) {
                string str = DataBase.SelectWhere("Assistant", 2, (int)type + 1);
                // The grouped war-report text takes only the count, while the single-report text
                // takes the chip and attacker names.
                cell.DescLabel.text = string.Format(str, reportCount);
            } else {
                cell.DescLabel.text = string.Format(assitant[2], ass.chipReport.chipName, ass.chipReport.attackerName);
            }
        } else if (type == AssistantType.DAILYMISSION) {
            cell.Icon.gameObject.SetActive(false);
            cell.IconBox.gameObject.SetActive(true);
            cell.IconBox.SetIcon(ass.mission.reward);
            // Clamps progress to CountMax. For example, Count 7 with CountMax 5 shows 5 of 5 and
            // switches the button text to 去领取.
            int count = ass.mission.Count > ass.mission.CountMax ? ass.mission.CountMax : ass.mission.Count;
            cell.DescLabel.text = string.Format(assitant[2], ass.mission.Name, ass.mission.Desc, count, ass.mission.CountMax);
            if (count >= ass.mission.CountMax) {
                cell.GoButton.text = "去领取";
            }
        } else if (type == AssistantType.ENERGYLUNCH || type == AssistantType.ENERGYDINNER) {
            cell.Icon.gameObject.SetActive(false);
            cell.IconBox.gameObject.SetActive(true);
            cell.IconBox.SetIcon(UIIconBox.IconType.ITEM, "0_xiaomianbao", 0, "1");
            cell.DescLabel.text = assitant[2];
        }
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target) {
        Assistant ass = (Assistant)mList.getData(go);
        AssistantType type = ass.type;
        if (type == AssistantType.FRIEND_INVITE) {
            UIManager.Replace<UIAssistant, UIFriend>();
            UIFriend.OffCall_Invite();
        } else if (type == AssistantType.FRIEND_GIFT) {
            // With several gifts only the friend screen opens. A single gift also passes that
            // entry's friend to OffCall_Gift.
            if (giftCount > 1) {
                UIManager.Replace<UIAssistant, UIFriend>();
            } else {
                UIManager.Replace<UIAssistant, UIFriend>();
                UIFriend.OffCall_Gift(ass.friend);
            }
        } else if (type == AssistantType.FRIEND_BOSS) {
            // A boss that has expired or is no longer attackable is removed from the assistants,
            // and the list is redrawn before the popup. When the player has no friend bosses left,
            // only the popup shows and the entry stays.
            if (ass.boss.Expire < Now.Seconds) {
                Global.Player.RemoveAssistant(AssistantType.FRIEND_BOSS, ass.boss);
                mList.refresh();
                UIManager.Popup("该魔王已经失效", 3000);
            } else if (ass.boss.Status != FriendBoss.StatusType.Attackable) {
                Global.Player.RemoveAssistant(AssistantType.FRIEND_BOSS, ass.boss);
                mList.refresh();
                UIManager.Popup("该魔王已经失效", 3000);
            } else if (Global.Player.FriendBosses.Count <= 0) {
                UIManager.Popup("该魔王已经失效", 3000);
            } else {
                UIManager.Replace<UIAssistant, UIFriendBoss>();
            }
        } else if (type == AssistantType.ACHIEVEMENT) {
            UIManager.Replace<UIAssistant, UITask>();
        } else if (type == AssistantType.MISSION) {
            UIManager.Replace<UIAssistant, UIAdventure>();
        } else if (type == AssistantType.ADVENTURE_SELLER) {
            UIManager.Replace<UIAssistant, UIAdventure>();
        } else if (type == AssistantType.ADVENTURE_HERO) {
            UIManager.Replace<UIAssistant, UIAdventureHero>();
        } else if (type == AssistantType.ADVENTURE_INVITE) {
            UIManager.Replace<UIAssistant, UIAdventureInvite>();
        } else if (type == AssistantType.ADVENTURE_GRADE) {
            UIManager.Replace<UIAssistant, UIAdventureGrade>();
        } else if (type == AssistantType.PIECESOFWAR) {
            // Removes the war-report assistant entries, then opens the formula screen with
            // AutoOpen set.
            Global.Player.RemoveAssistant(AssistantType.PIECESOFWAR);
            UIManager.Replace<UIAssistant, UIFormula>().AutoOpen = true;
        } else if (type == AssistantType.DAILYMISSION) {
            // A completed daily mission goes to the adventure screen. Otherwise the mission's
            // DalyType picks the screen where progress is made, and types not listed in the switch
            // do nothing.
            if (ass.mission.Count >= ass.mission.CountMax) {
                UIManager.Replace<UIAssistant, UIAdventure>();
            } else {
                switch (ass.mission.DalyType) {
                case DalyMissionType.DALY_AREN:
                    UIManager.Replace<UIAssistant, UIArena>();
                    break;
                case DalyMissionType.DALY_ORE:
                    UIManager.Replace<UIAssistant, UIFormula>();
                    break;
                case DalyMissionType.DALY_ACTIVITY:
                    UIManager.Replace<UIAssistant, UIActivity>();
                    break;
                case DalyMissionType.DALY_DUNGEON:
                    // The dungeon is opened rather than replaced: this screen and the homeworld
                    // menu are closed first, then the dungeon is scrolled to its far end.
                    UIManager.Close(this);
                    UIManager.Close<UIHomeworldMenu>();
                    UIManager.Open<UIDungeon>().AutoScrollMaxEnd();
                    break;
                case DalyMissionType.DALY_FRIEND_BOSS:
                    // Opens the boss screen only when FriendBoss.GetBossList() has entries, and
                    // otherwise shows an alert.
                    if (FriendBoss.GetBossList().Count > 0) {
                        UIManager.Replace<UIAssistant, UIFriendBoss>();
                    } else {
                        UIManager.Alert("还没有魔王的消息，去刷副本有可能会碰上魔王");
                    }
                    break;
                case DalyMissionType.DALY_SYNTHESIS:
                    UIManager.Replace<UIAssistant, UIHeroList>();
                    break;
                }
            }
        } else if (type == AssistantType.ENERGYLUNCH || type == AssistantType.ENERGYDINNER) {
            UIManager.Replace<UIAssistant, UIAdventureEnergy>();
        }
    }
}
