/*
 * Upgrades one totem by consuming up to five of the player's other totems as material. The player
 * taps totems in mUpgradeList; each flies into the next free slot of mStuffList, moving from
 * stuffList into wantUseStuffList, and UpdateStuffInfo recomputes the success odds, gold cost and
 * failure luck gain. The upgrade button sends TOTEM_DEVOUR with the material ids; the response
 * plays a consume animation, a success or failure effect, then rebuilds everything and floats the
 * effect changes. While materials are chosen and the totem is below the cap, a repeating timer
 * alternates the level and effect labels between current and next-level values. SetSelectedTotem
 * must be called before the view is used, as UIHeroTotem does right after Replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroTotemUpgrade : BaseUITotemUpgrade, IModal {
    private const int FLASH_INTERVAL = 700;
    private const float DIFF_MOVIE_TIME = 0.5f;
    private const float DIFF_DISTENCE = 20;

    /// <summary>
    /// Floor of 10% of the material odds, shown as the luck gained when an upgrade fails.
    /// </summary>
    private float mFailOdds;
    /// <summary>
    /// Materials chosen for the next upgrade, at most five, in the order of the slots they fill.
    /// </summary>
    private List<Totem> wantUseStuffList;
    /// <summary>
    /// Player totems still offered as material; FillTotemList filters out the selected and fighting
    /// totems when listing.
    /// </summary>
    private List<Totem> stuffList;
    private Totem mSelectedTotem;
    /// <summary>
    /// Handle of the flash interval task; 0 means no task is running.
    /// </summary>
    private int taskId;
    /// <summary>
    /// Which phase the next flash tick draws: true shows next-level values, false shows current
    /// ones.
    /// </summary>
    private bool intervalFlag;
    private PropertyEffect[] oldPropertyEffectList;

    /// <summary>
    /// InitBaseInfo runs first because it resets both material lists, which the later steps read.
    /// </summary>
    public void SetSelectedTotem(Totem totem) {
        mSelectedTotem = totem;
        InitBaseInfo();
        InitPageInfo();
        UpdateStuffInfo();
    }

    #region Override
    private void InitPageInfo() {
        mPointTotem.GetComponent<UIModel>().modelPath = mSelectedTotem.ModelName;
        mPointTotem.GetComponent<UIModel>().SetModelTransform(new Vector3(-90, 180, 0), Vector3.one * 1000);

        mIconSelectItem.SetIcon(UIIconBox.IconType.ITEM, mSelectedTotem.Quality);

        mTxtItemLevel.text = "Lv " + mSelectedTotem.Level;
        mTxtItemName.text = mSelectedTotem.Name;
        // Level 15 is the cap; the button is disabled at or above it.
        if (mSelectedTotem.Level >= 15) {
            mBtnUpgrade.text = "已满级";
            mBtnUpgrade.disabled = true;
        } else {
            mBtnUpgrade.text = "升级";
            mBtnUpgrade.disabled = false;
        }

        for (int i = 0; i < Global.Player.Team.Length; i++) {
            var txtName = mTotemInfo.Find("txtName" + i);
            var txtValue = mTotemInfo.Find("txtValue" + i);
            var uiRichtxtName = txtName.GetComponent<UIRichText>();
            var uiRichtxtValue = txtValue.GetComponent<UIRichText>();

            uiRichtxtName.text = mSelectedTotem.effectList[i].name;
            uiRichtxtValue.text = "+" + mSelectedTotem.effectList[i].value;
        }
    }

    /// <summary>
    /// Sorts stuffList ascending by Status, then Quality, then Level, so the weakest candidates are
    /// listed first, and adds all but the fighting totem (Status 1) and the totem being upgraded.
    /// Example: a Quality 2 and b Quality 3 with equal Status returns -1, listing a before b.
    /// </summary>
    private void FillTotemList() {
        stuffList.Sort(delegate(Totem a, Totem b) {
            if (a.Status > b.Status)
                return 1;
            if (a.Status == b.Status) {
                if (a.Quality > b.Quality)
                    return 1;
                if (a.Quality == b.Quality) {
                    if (a.Level > b.Level)
                        return 1;
                    if (a.Level == b.Level) {
                        return 0;
                    }
                    return -1;
                }
                return -1;
            }
            return -1;
        });
        mUpgradeList.clearDatas(true);
        foreach (var item in stuffList) {
            if (item.Status != 1 && item.Id != mSelectedTotem.Id) {
                mUpgradeList.addData(item);
            }
        }
    }

    /// <summary>
    /// Discards any chosen materials and rebuilds the candidates from all of the player's current
    /// totems, so totems consumed by a devour disappear.
    /// </summary>
    private void InitBaseInfo() {
        wantUseStuffList = new List<Totem>();
        stuffList = new List<Totem>(Global.Player.Totems.Values);
        FillTotemList();
        UpdateStuffInfo();
    }

    protected override void Initialite() {
        base.Initialite(UIBase.HomeButtonType.HOME, "totemsUP");
        mHttp.AddEventListener(Protocol.TOTEM_DEVOUR, HttpRequestEventHandler);
    }

    protected override void Terminate() {
        // Stops the flash before teardown so its interval task does not keep running against this
        // view.
        HideFlash();
        mHttp.RemoveEventListener(Protocol.TOTEM_DEVOUR, HttpRequestEventHandler);
        base.Terminate();
    }

    protected override void HttpRequestEventHandler(BaseEvent e) {
        var http = e as HttpRequestEvent;
        // The response data is cast to a Hashtable before the type check.
        var data = (Hashtable)http.data;
        if (http.Type == Protocol.TOTEM_DEVOUR) {
            // Materials are cleared at once, but mFailOdds keeps the value from the last
            // UpdateStuffInfo so the failure message below still reports the luck from the
            // materials just used.
            wantUseStuffList.Clear();
            HideFlash();
            // Locks the UI for the animation; RefreshUpdateInfo unlocks it on every path of the
            // timeout.
            UIManager.Lock(null);
            var positions = new Dictionary<GameObject, Vector3>();
            // Filled slots fly into mEffectHolder while shrinking, and empty slots just shrink;
            // their original positions are stored to be put back after.
            foreach (var item in mStuffList.getItemList()) {
                if (mStuffList.getData(item) is Totem) {
                    positions[item] = item.transform.localPosition;
                    TweenTransform.Begin(item, 0.3f, mEffectHolder);
                    TweenScale.Begin(item, 0.35f, Vector3.zero);
                }
                else
                    TweenScale.Begin(item, 0.25f, Vector3.zero);
            }

            // After 400, slots return to their stored positions and grow back to full size before
            // the result effect. A response without a "success" key skips the effect and refreshes
            // directly.
            TaskManager.Timeout(delegate {
                foreach (var item in mStuffList.getItemList()) {
                    if (positions.ContainsKey(item)) {
                        item.transform.localPosition = positions[item];
                    }
                    TweenScale.Begin(item, 0.2f, new Vector3(1, 1, 1));
                }
                if (data.Contains("success")) {
                    var success = (bool)data["success"];
                    if (success) {
                        AudioManager.PlaySound("UI_SoundNormal1008");
                        UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.SUCCESS, UIUpgradeEffect.EffectText.SHENGJICHENGGONG, string.Format("'{0}'" + "等级提升至'{1}'级", mSelectedTotem.Name, mSelectedTotem.Level), delegate {
                            RefreshUpdateInfo();
                        });
                    }
                    else {
                        AudioManager.PlaySound("UI_SoundNormal29");
                        UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.FAIL, UIUpgradeEffect.EffectText.SHENGJISHIBAI, string.Format("幸运值增加'{0}'%", (Math.Round((float)Function.ConvertToPercentage(mFailOdds) * 100, 2))), delegate {
                            RefreshUpdateInfo();
                        });
                    }
                }
                else {
                    RefreshUpdateInfo();
                }

            }, 400);
        }
    }

    /// <summary>
    /// Rebuilds lists, page and odds for the new state, then floats the effect changes against the
    /// snapshot taken in ButtonClickHandler, and releases the lock taken by the devour handler.
    /// </summary>
    private void RefreshUpdateInfo() {
        InitBaseInfo();
        InitPageInfo();
        UpdateStuffInfo();
        ShowEffectDifferent();
        UIManager.Unlock();
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
        var transform = go.transform;
        var data = panel.getData(go) as Totem;

        if (panel == mUpgradeList) {
            var cell = PanelUpgradeList.Get(go);
            cell.iconBox.SetIcon(ItemType.Totem, data.EntryId, string.Empty, false);
            cell.txtName.text = data.Name;
            cell.txtLevel.text = "Lv " + data.Level;
        }
        else if (panel == mStuffList) {
            var cell = PanelStuffList.Get(go);
            if (data != null)
                cell.iconBox.SetIcon(ItemType.Totem, data.EntryId, string.Empty, false);
            else
                cell.iconBox.SetIcon(UIIconBox.IconType.QUESTION, string.Empty, 0, string.Empty, false, null, string.Empty);
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected) {
        var transform = go.transform;
        var data = panel.getData(go) as Totem;

        if (panel == mUpgradeList) {
            // Taps are ignored once all five slots are filled.
            if (wantUseStuffList.Count >= 5)
                return;
            panel.removeSelected(false, new[] { panel.getDataIndex(go) });
            UIManager.Lock(null);
            // Slots are sorted by x so the target is the next empty slot counted from the left.
            var items = new List<GameObject>(mStuffList.getItemList());
            items.Sort((x, y) => {
                var pos = x.transform.localPosition;
                return pos.x.CompareTo(y.transform.localPosition.x);
            });
            var stuff = mUpgradeList.getData(go) as Totem;
            var upgradeItemPositon = go.transform.localPosition;
            // The target index is the current material count; with two materials chosen the tapped
            // cell flies to the third slot. The finish callback reads the same index before
            // wantUseStuffList grows, so the particle plays on that slot.
            EventDelegate.Add(TweenTransform.Begin(go, 0.2f, items[wantUseStuffList.Count].transform).onFinished,
                delegate
                {
                    Function.PlayParticle("UI_yingxionghecheng_01", items[wantUseStuffList.Count].transform, true, null);
                    // The list cell is put back in place, since FillTotemList refills the list
                    // using existing cells.
                    go.transform.localPosition = upgradeItemPositon;
                    stuffList.Remove(stuff);
                    wantUseStuffList.Add(stuff);
                    UpdateStuffInfo();
                    FillTotemList();
                    UIManager.Unlock();
                    
                }, true);
        }
        else if (panel == mStuffList) {
            // Tapping a filled slot returns its totem to the candidates; placeholder slots have
            // null data and do nothing.
            if (data != null) {
                stuffList.Add(data);
                wantUseStuffList.Remove(data);
                UpdateStuffInfo();
                FillTotemList();
            }
        }
    }

    protected override void ButtonClickHandler(GameObject go) {
        if (go == mBtnUpgrade.gameObject) {
            // Totem level is capped at round(player level × 15 / 120); a player at level 16 gives
            // 240 / 120 = 2, so a level-2 totem is blocked.
            var levelLimit = Function.RoundToInt((Global.Player.Level * 15) / 120f);
            if (mSelectedTotem.Level >= levelLimit) {
                var playerLevel = Global.Player.Level;
                // Finds the first player level from the current one up to 119 whose rounded cap
                // exceeds the totem level, for the alert; if none does, the player's own level is
                // shown.
                for (var a = Global.Player.Level; a < 120; a++) {
                    var totemLevel = Function.RoundToInt((a * 15) / 120f);
                    if (mSelectedTotem.Level < totemLevel) {
                        playerLevel = a;
                        break;
                    }
                }

                UIManager.Alert(string.Format("人物等级达到{0}级才可以升至下一级", playerLevel));
                return;
            }
            // Gold cost is QualityPrice × (Level + 1): a QualityPrice of 1000 at level 3 costs
            // 4000, the same formula UpdateStuffInfo displays.
            var goldCost = mSelectedTotem.QualityPrice * (mSelectedTotem.Level + 1);
            var isGoldEnough = FastConsume.CanUseGold<UIHeroTotemUpgrade>(Convert.ToInt32(goldCost));
            if (isGoldEnough) {
                // Material ids are joined with commas, for example "12,37".
                var packIds = new string[wantUseStuffList.Count];
                for (var i = 0; i < wantUseStuffList.Count; i++) {
                    packIds[i] = wantUseStuffList[i].Id.ToString();
                }
                // Snapshots the selected totem's effects before the request so RefreshUpdateInfo
                // can float the differences.
                RecordOldEffectList(mSelectedTotem);
                mHttp.Request(Protocol.PackTotemDevour(mSelectedTotem.Id, string.Join(",", packIds)));
            }
        }
    }

    #endregion

    #region UI Info Manager

    private void ShowFlash() {
        // Starts only one interval; repeated calls while running do nothing.
        if (taskId == 0) {
            taskId = TaskManager.Interval(IntervalShowLevelDiff, FLASH_INTERVAL);
        }
    }

    private void HideFlash() {
        // Runs one tick with the flag forced to false so the labels show current values, not the
        // red next-level ones, before the task is removed.
        if (taskId != 0) {
            intervalFlag = false;
            IntervalShowLevelDiff();
        }
        TaskManager.Remove(ref taskId);
        intervalFlag = false;
    }

    /// <summary>
    /// Rebuilds the five material slots and derives the odds. With no materials it shows the hint,
    /// five placeholders, hides the cost, disables upgrading and stops the flash.
    /// </summary>
    private void UpdateStuffInfo() {
        mStuffList.clearDatas(true);
        if (wantUseStuffList.Count == 0) {
            mTxtUpgradeTip.text = string.Format("图腾材料影响升级成功率<font color='#ff0000'>(升级失败增加幸运值)</font>");
            HideFlash();
            for (var i = 0; i < 5; i++) {
                mStuffList.addData(false);
            }
            mUpgradeCost.gameObject.SetActive(false);
            mBtnUpgrade.disabled = true;
        }
        else {
            mUpgradeCost.gameObject.SetActive(true);
            float baseOdds = 0;
            for (var i = 0; i < 5; i++) {
                if (i < wantUseStuffList.Count) {
                    mStuffList.addData(wantUseStuffList[i]);
                    // Each material adds BaseOdds × ((15 + its Level) / 30) × selected QualityOdds
                    // × (1.5 / selected Level). Example: BaseOdds 1000, material level 15,
                    // QualityOdds 1, selected level 3 gives 1000 × 1 × 1 × 0.5 = 500.
                    baseOdds += wantUseStuffList[i].BaseOdds * ((15f + wantUseStuffList[i].Level) / 30f) * mSelectedTotem.QualityOdds * (1.5f / mSelectedTotem.Level);
                }
                else
                    mStuffList.addData(false);
            }

            // Material odds are clamped to 0..6000 before luck is added.
            baseOdds = Mathf.Min(6000, Mathf.Max(0, baseOdds));

            // Luck counts in proportion to the filled slots: two materials with totemOdds 3000 add
            // 2/5 × 3000 = 1200, and the total is capped at 10000.
            var luckOdds = (((float)wantUseStuffList.Count / 5) * Global.Player.totemOdds);
            var odds = baseOdds + luckOdds;
            odds = Mathf.Min(10000, Mathf.Max(0, odds));

            mTxtCost.gameObject.SetActive(true);
            if (Global.Player.totemOdds == 0) {
                mTxtUpgradeTip.text = string.Format("升级成功率：{0}% <font color='#ff0000'>(幸运+{1}%)</font>", (Math.Round((float)Function.ConvertToPercentage(odds) * 100, 2)), "0");
            }
            else {
                mTxtUpgradeTip.text = string.Format("升级成功率：{0}% <font color='#ff0000'>(幸运+{1}%)</font>", (Math.Round((float)Function.ConvertToPercentage(odds) * 100, 2)), (luckOdds == 0 ? 0 : Math.Round((float)Function.ConvertToPercentage(luckOdds) * 100, 2)));
            }
            mBtnUpgrade.disabled = false;

            var gold = mSelectedTotem.QualityPrice * (mSelectedTotem.Level + 1);
            // Cost text turns red when the player's gold is below the cost; the click handler
            // still does its own gold check.
            if (Global.Player.Gold < gold) {
                mTxtCost.text = string.Format("<font color='#ff0000'>{0}</font>", gold);
            }
            else {
                mTxtCost.text = string.Format("{0}", gold);
            }

            // Example: material odds of 500 give a failure luck gain of 50.
            mFailOdds = Mathf.Floor(baseOdds * 0.1f);
            if (mSelectedTotem.Level >= 15) {
                mBtnUpgrade.text = "已满级";
                mBtnUpgrade.disabled = true;
                mTxtCost.gameObject.SetActive(false);
            }
            else {
                mBtnUpgrade.text = "升级";
                mBtnUpgrade.disabled = false;
                ShowFlash();
            }
        }
    }

    /// <summary>
    /// One flash tick. When intervalFlag is set it shows the next level in red, with each effect
    /// value read from DataBase.SelectWhere("Totems", poses[i] or addHolders[i], EntryId) as a base
    /// and a per-level increment: base 10, increment 4 at level 3 gives round(10 + 4 × 4) = 26.
    /// Otherwise it restores the current level and values, then flips the flag for the next tick.
    /// </summary>
    private void IntervalShowLevelDiff() {
        var poses = new[] {
            7,
            10,
            13,
            16,
            19
        };
        var addHolders = new[] {
            8,
            11,
            14,
            17,
            20
        };
        for (var i = 0; i < Global.Player.Team.Length; i++) {
            var txtValue = mTotemInfo.Find("txtValue" + i);
            var uiRichtxtValue = txtValue.GetComponent<UIRichText>();
            if (intervalFlag) {
                mTxtItemLevel.text = string.Format("<font color='#ff0000'>Lv {0}</font>", mSelectedTotem.Level + 1);
                // float.Parse throws if the looked-up field is not a number.
                var basic = float.Parse(DataBase.SelectWhere("Totems", poses[i], mSelectedTotem.EntryId));
                var add = float.Parse(DataBase.SelectWhere("Totems", addHolders[i], mSelectedTotem.EntryId));
                var newVal = Function.RoundToInt(basic + (mSelectedTotem.Level + 1) * add);
                uiRichtxtValue.text = string.Format("<font color='#ff0000'>+{0}</font>", newVal);
            }
            else {
                mTxtItemLevel.text = "Lv " + mSelectedTotem.Level;
                uiRichtxtValue.text = "+" + mSelectedTotem.effectList[i].value;
            }
        }

        intervalFlag = !intervalFlag;
    }
    #endregion


    /// <summary>
    /// Snapshots the given totem's effect entries, or those of the player's effective totem when
    /// null; with neither, the snapshot is null.
    /// </summary>
    private void RecordOldEffectList(Totem totem) {
        var t = totem;
        if (t == null)
            t = Global.Player.EffectiveTotem;

        if (t == null) {
            oldPropertyEffectList = null;
            return;
        }

        oldPropertyEffectList = new PropertyEffect[t.effectList.Count];
        for (var i = 0; i < t.effectList.Count; i++) {
            var effect = t.effectList[i];
            oldPropertyEffectList[i] = effect;

        }
    }

    /// <summary>
    /// Floats each effect's change against the snapshot: full value up without one, old down and
    /// new up on a type change, or the signed difference when the type matches, with nothing for an
    /// equal value.
    /// </summary>
    private void ShowEffectDifferent() {
        for (var i = 0; i < mSelectedTotem.effectList.Count; i++) {
            var txtValue = mTotemInfo.Find("txtValue" + i);
            var effectItem = mSelectedTotem.effectList[i];
            if (oldPropertyEffectList == null) {
                ShowDiffMovie(txtValue, effectItem.name, effectItem.value, true);
                continue;
            }

            var oldEffectItem = oldPropertyEffectList[i];
            if (oldEffectItem.type != effectItem.type) {
                //切换
                ShowDiffMovie(txtValue, oldEffectItem.name, oldEffectItem.value, false);
                ShowDiffMovie(txtValue, effectItem.name, effectItem.value, true);
            }
            else {
                var diff = effectItem.value - oldEffectItem.value;
                if (diff > 0) {
                    ShowDiffMovie(txtValue, effectItem.name, diff, true);
                }
                else if (diff < 0) {
                    ShowDiffMovie(txtValue, effectItem.name, diff, false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the up or down label above txtValue, moves it DIFF_DISTENCE for DIFF_MOVIE_TIME, and
    /// destroys the tween and label when it finishes; the sign comes from isUp, not from value.
    /// </summary>
    private void ShowDiffMovie(Transform txtValue, string name, int value, bool isUp) {
        var uiRichTxtValue = txtValue.GetComponent<UIRichText>();
        var prefab = Assets.Load(isUp ? "UI/UIHero/HeroTotemValueUp" : "UI/UIHero/HeroTotemValueDown",
            typeof(GameObject), Global.AssetBundleUI) as GameObject;
        var loadItem = Function.InstantiateChindrenPerfab(prefab, mTotemInfo);
        loadItem.transform.localPosition = txtValue.transform.localPosition;
        var uiRichTxt = loadItem.GetComponent<UIRichText>();
        uiRichTxt.depth = uiRichTxtValue.depth + 100;

        uiRichTxt.text = string.Format("{0} {1}{2}", name, isUp ? "+" : "-", Mathf.Abs(value));
        var tp = TweenPosition.Begin(loadItem, DIFF_MOVIE_TIME,
            new Vector3(txtValue.transform.localPosition.x,
                isUp ? txtValue.transform.localPosition.y + DIFF_DISTENCE : txtValue.transform.localPosition.y - DIFF_DISTENCE, 0));
        EventDelegate.Add(tp.onFinished, delegate {
            Destroy(tp);
            Destroy(loadItem);
        });
    }
}
