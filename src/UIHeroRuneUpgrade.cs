/*
 * Screen for upgrading one rune by consuming other runes as material. Start loads the rune whose
 * id RuntimeConfig holds, and SetRune fills the header and the candidate list. Each selection
 * change runs UpdateStuffList, which rebuilds the five material slots, the comma-separated id
 * string, the success-rate text and the gold cost. The OK button sends a RUNE_DEVOUR request, and
 * HttpRequestEventHandler plays success or failure effects before calling SetRune again.
 * ShowEffect can loop on a timer stored in effectHandleId, so StopEffect runs before the slots are
 * rebuilt and when the screen closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroRuneUpgrade : BaseUIHeroRuneUpgrade, IModal
{
    private Rune rune;
    private Hero defaultHero;

    /// <summary>
    /// Comma-separated ids of the chosen materials, sent with the request. UpdateStuffList rebuilds
    /// it from scratch, and it is empty when nothing is selected.
    /// </summary>
    private string mStuffIds;
    /// <summary>
    /// Read by SetRune from the runeRate row for the rune's quality and multiplied by the next
    /// level to give the gold cost.
    /// </summary>
    private int mCostRadio;
    private float mQualityRadio;

    /// <summary>
    /// The player's runeOdds as cached by the last SetRune; after a failed upgrade the popup shows
    /// how far the current value has risen above it.
    /// </summary>
    private int runeOdds;
    private int maxLevel;

    private int defaultBagTag = -1;
    /// <summary>
    /// Result particle created after a RUNE_DEVOUR response, destroyed by a 3000 ms timeout or at
    /// the start of the next response.
    /// </summary>
    private GameObject effect;
    private int handleId;

    /// <summary>
    /// Computed by UpdateStuffList and checked when OK is pressed; it stays zero once the rune is
    /// at maxLevel.
    /// </summary>
    private int cost;
    /// <summary>
    /// Handle of the pending ShowEffect loop timer, removed by StopEffect, Terminate and each
    /// response.
    /// </summary>
    private int effectHandleId;

    public UIHeroRuneUpgrade() { }

    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.HOME, "Rute");

        mHttp.AddEventListener(Protocol.RUNE_DEVOUR, HttpRequestEventHandler);
        maxLevel = Global.Config["RUNE_MAX_LEVEL"];
    }

    protected override void Terminate()
    {
        // Stores the current rune id so the next opening of this screen shows the same rune again.
        RuntimeConfig.Set<UIHeroRuneUpgrade>("runeId", rune.Id);

        StopEffect();
        TaskManager.Remove(ref effectHandleId);

        mHttp.RemoveEventListener(Protocol.RUNE_DEVOUR, HttpRequestEventHandler);

        base.Terminate();
    }

    void Start()
    {
        // The id comes from Init or from the last Terminate; if the player owns no rune with it,
        // an alert is shown and the screen closes itself from the alert's callback.
        int runeId = RuntimeConfig.GetInt<UIHeroRuneUpgrade>("runeId", 0);
        if (Global.Player.Runes.ContainsKey(runeId))
        {
            rune = Global.Player.Runes[runeId];
            SetRune(rune);

            if (rune.Level >= maxLevel)
            {
                UIManager.Message("", 3000);
            }
        }
        else
        {
            UIManager.Alert("符文数据异常!", () => UIManager.Close<UIHeroRuneUpgrade>());
            return;
        }
    }

    /// <summary>
    /// Only stores the id; the rune is looked up later in Start, so Init has to be called before
    /// Start runs.
    /// </summary>
    public void Init(Rune rune)
    {
        RuntimeConfig.Set<UIHeroRuneUpgrade>("runeId", rune.Id);
    }

    private void SetRune(Rune rune)
    {
        runeOdds = Global.Player.runeOdds;
        this.rune = rune;

        // Columns 2 and 1 are parsed without checks, so a missing row or a non-numeric value
        // throws here.
        string[] datas = DataBase.SelectWhere("runeRate", rune.Quality);
        mCostRadio = int.Parse(datas[2]);
        mQualityRadio = float.Parse(datas[1]);

        mRuneIconBox.quality = rune.Quality;
        mTxtName.text = rune.Name;
        mIconBox.SetIcon(ItemType.Rune, rune.EntryId);
        FillRuneList();
        UpdateStuffList();

        if (rune.Level == maxLevel)
        {
            UIManager.Message("", 3000);
        }
    }

    /// <summary>
    /// Lists the other runes as candidates, sorted ascending by Quality, then Level, then EntryId,
    /// so the lowest runes come first.
    /// </summary>
    private void FillRuneList()
    {
        List<Rune> list = new List<Rune>(Global.Player.Runes.Values);
        list.Sort(delegate(Rune x, Rune y)
        {
            if (x.Quality == y.Quality)
            {
                if (x.Level == y.Level)
                {
                    return x.EntryId.CompareTo(y.EntryId);
                }
                else
                {
                    return x.Level.CompareTo(y.Level);
                }
            }
            else
            {
                return x.Quality.CompareTo(y.Quality);
            }
        });
        mRuneList.clearDatas(true);

        foreach (Rune rune in list)
        {
            // Runes with a non-zero HeroId and the rune being upgraded are never offered as
            // material.
            if (rune.HeroId != 0 || rune == this.rune)
            {
                continue;
            }
            mRuneList.addData(rune);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        base.ButtonClickHandler(go);

        if (go == mBtnOk.gameObject)
        {
            if (mRuneList.selects.Length == 0)
            {
                UIManager.Popup("", 3000);
                return;
            }
            // The request goes out only if FastConsume.CanUseGold accepts the cost and at least
            // one material id was collected.
            if (FastConsume.CanUseGold<UIHeroRuneUpgrade>(cost))
            {
                if (!string.IsNullOrEmpty(mStuffIds))
                {
                    mHttp.Request(Protocol.PackRuneDevour(rune.Id, mStuffIds));
                }
            }
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        base.OnContentUpdate(panel, go);

        if (panel == mStuffList)
        {
            // A material slot holds either a Rune or the false placeholder added by
            // UpdateStuffList; the placeholder draws an empty icon.
            var data = panel.getData(go) as Rune;
            PanelStuffList.Cell cell = PanelStuffList.Get(go);

            if (data == null)
            {
                cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY);
                return;
            }
            cell.iconBox.SetIcon(ItemType.Rune, data.EntryId);
        }
        else if (panel == mRuneList)
        {
            var data = panel.getData(go) as Rune;
            PanelRuneList.Cell cell = PanelRuneList.Get(go);

            cell.iconBox.SetIcon(ItemType.Rune, data.EntryId);
            cell.txtLevel.text = "Lv." + data.Level;
            cell.txtName.text = data.Name;
            string effects = string.Empty;
            foreach (PropertyEffect effect in data.effectList)
            {
                effects += effect.name + "<font color='#00ff00'>+"+effect.valueStr+"</font> ";
            }
            cell.txtEffect.text = effects;
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        base.OnContentSelected(panel, go, isSelected);
        if (panel == mStuffList)
        {
            Rune data = panel.getData(go) as Rune;
            if (data != null)
            {
                mRuneList.gotoData(data);
            }
        }
        else if (panel == mRuneList)
        {
            // At maxLevel no material is accepted: the tapped entry is deselected again and the
            // slots are left unchanged.
            if (rune.Level == maxLevel)
            {
                UIManager.Message("", 3000);
                panel.removeSelected(false, panel.getDataIndex(go));
                return;
            }
            if (isSelected)
            {
                // The UI stays locked until the 310 ms timeout has restored the tapped cell, so
                // further taps cannot interrupt the flight.
                UIManager.Lock(null);

                // Slots are sorted left to right by x position so the selection count maps to a
                // slot: with two runes selected, the tapped cell flies to the second slot.
                var goList = new List<GameObject>(mStuffList.getItemList());
                goList.Sort((x,y) => x.transform.localPosition.x.CompareTo(y.transform.localPosition.x));

                int selected = mRuneList.selects.Length;

                Vector3 localPosition = go.transform.localPosition;

                TweenTransform.Begin(go, 0.2f, goList[selected - 1].transform);
                TweenScale.Begin(go, 0.3f, Vector3.zero);

                // 310 ms is just after the 0.3 s shrink ends. The slots are rebuilt only then, so
                // the new rune appears in its slot after the flight.
                TaskManager.Timeout(() =>
                {
                    Function.PlayParticle("UI_yingxionghecheng_01", goList[selected - 1].transform, true);

                    go.transform.localPosition = localPosition;
                    TweenScale.Begin(go, 0.2f, new Vector3(1, 1, 1));
                    UIManager.Unlock();
                    UpdateStuffList();
                }, 310);
            }
            else
            {
                UpdateStuffList();
            }
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        base.HttpRequestEventHandler(e);

        if (effect != null)
        {
            UnityEngine.Object.Destroy(effect);
            effect = null;
        }
        TaskManager.Remove(ref effectHandleId);

        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)evt.data;
        if (evt.Type == Protocol.RUNE_DEVOUR)
        {
            if (System.Convert.ToBoolean(data["success"]))
            {
                UIManager.Lock(null);

                // Only filled slots fly to the rune icon, so only their positions are stored and
                // restored; empty slots just shrink in place.
                var positions = new Dictionary<GameObject, Vector3>();
                foreach (GameObject go in mStuffList.getItemList())
                {
                    if (mStuffList.getData(go) is Rune)
                    {
                        positions[go] = go.transform.localPosition;

                        TweenTransform.Begin(go, 0.3f, mIconBox.transform);
                        TweenScale.Begin(go, 0.35f, Vector3.zero);
                    }
                    else
                    {
                        TweenScale.Begin(go, 0.25f, Vector3.zero);
                    }
                }

                // After 400 ms the particle plays on the icon. Its completion callback restores
                // the slots, shows the result particle for 3000 ms and calls SetRune to refresh
                // every panel before unlocking.
                TaskManager.Timeout(() =>
                {
                    Function.PlayParticle("UI_yingxionghecheng_01", mIconBox.transform, true, () =>
                    {
                        foreach (GameObject go in mStuffList.getItemList())
                        {
                            if (positions.ContainsKey(go))
                            {
                                go.transform.localPosition = positions[go];
                            }
                            TweenScale.Begin(go, 0.2f, new Vector3(1, 1, 1));
                        }

                        effect = Function.PlayParticle("Qianghua_meishuzi_04", transform, true);
                        handleId = TaskManager.Timeout(() =>
                        {
                            Object.Destroy(effect);
                            effect = null;
                        }, 3000);

                        AudioManager.PlaySound("UI_SoundNormal1005");

                        UIManager.Popup("", 3000);
                        SetRune(rune);
                        UIManager.Unlock();
                    });
                }, 400);
            }
            else
            {
                effect = Function.PlayParticle("Qianghua_meishuzi_03", transform, true);

                AudioManager.PlaySound("UI_SoundNormal29");
                handleId = TaskManager.Timeout(() =>
                {
                    Object.Destroy(effect);
                    effect = null;
                }, 3000);
                // The luck gain is the rise of the player's runeOdds over the value cached by the
                // last SetRune, divided by 100: a rise from 500 to 700 shows +2%.
                UIManager.Popup(string.Format("<font color='#ff0000'>升级失败</font>\n下次升级成功率<font color='#00ff00'>+{0}%</font>", (Global.Player.runeOdds - runeOdds) / 100f), 3000);

                SetRune(rune);
            }
        }
    }

    /// <summary>
    /// Rebuilds exactly five material slots from the current selection, then recomputes the rate
    /// text, the level preview and the cost.
    /// </summary>
    private void UpdateStuffList()
    {
        StopEffect();

        mStuffIds = string.Empty;

        int[] selected = mRuneList.selects;
        mStuffList.clearDatas(true);
        float p = 0;
        // Only the first five selections are counted; the remaining slots receive false so the
        // panel always holds five entries.
        for (int i = 0; i < 5; i++)
        {
            if (i < selected.Length)
            {
                var data = mRuneList.getData(selected[i]) as Rune;
                mStuffIds += (string.IsNullOrEmpty(mStuffIds) ? string.Empty : ",") + data.Id;
                mStuffList.addData(data);
                // Each material adds its BaseOdds scaled by its level, the quality factor and 1.5
                // over the target's level. BaseOdds 1000 at level 15, into a level 3 rune with
                // factor 1, gives 1000 × 1 × 1 × 0.5 = 500.
                p += data.BaseOdds * ((15f + data.Level) / 30f) * mQualityRadio * (1.5f / rune.Level);
            }
            else
            {
                mStuffList.addData(false);
            }
        }
        if (selected.Length > 0)
        {
            // p is shown divided by 100 and capped at 60, so 500 reads 5.00%. The luck part is the
            // share of the five slots filled times runeOdds over 100, so two materials with
            // runeOdds 500 read 2.00%.
            mTxtStuffTip.text = string.Format("<font color='#ff0000'>升级成功率：{0}%（幸运+{1}%）</font>", Mathf.Min(60, p / 100f).ToString("#0.00"), (selected.Length / 5f * Global.Player.runeOdds / 100f).ToString("#0.00"));
            // With materials chosen, the preview alternates between the current and the next
            // level; without them it shows the current level only.
            ShowEffect(rune.Level + 1, true, true);
        }
        else
        {
            mTxtStuffTip.text = "材料符文提供升级概率<font color='#ff0000'>（升级失败增加幸运值）</font>";
            ShowEffect(rune.Level, false);
        }

        cost = 0;
        if (rune.Level < maxLevel)
        {
            // Example: mCostRadio 100 at level 4 gives a cost of 500, and the text turns red while
            // the player's gold is below it.
            cost = mCostRadio * (rune.Level + 1);
        }
        mTxtCost.text = string.Format("<font color='{0}'>{1}</font>", Global.Player.Gold < cost ? "#ff0000" : "#ffffff", cost);
    }

    /// <summary>
    /// showNewLevel chooses between newLevel and the rune's current level. Each effect value is
    /// FloorToInt(base + factor × level) from the Rune row, so base 10 and factor 2.5 at level 3
    /// give 17.
    /// </summary>
    private void ShowEffect(int newLevel, bool showNewLevel, bool animated = false)
    {
        int level = showNewLevel ? newLevel : rune.Level;
        mTxtLevel.text = "LV." + level;
        mTxtLevel.fontColor = showNewLevel ? new Color32(0, 255, 0, 255) : new Color32(255, 255, 255, 255);

        string effects = string.Empty;

        string[] datas = DataBase.SelectWhere("Rune", rune.EntryId);
        // The first effect uses columns 6 and 7; a second effect, if the rune has one, uses
        // columns 9 and 10.
        PropertyEffect effect = rune.effectList[0];
        int effectBase = int.Parse(datas[6]);
        float effectRadio = float.Parse(datas[7]);
        effect = new PropertyEffect(effect.type, Mathf.FloorToInt(effectBase + effectRadio * level));
        effects = effect.name + " <font color='#00ff00'>+" + effect.valueStr + "</font>\n";

        if (rune.effectList.Count > 1)
        {
            effect = rune.effectList[1];
            effectBase = int.Parse(datas[9]);
            effectRadio = float.Parse(datas[10]);
            effect = new PropertyEffect(effect.type, Mathf.FloorToInt(effectBase + effectRadio * level));
            effects += effect.name + " <font color='#00ff00'>+" + effect.valueStr + "</font>\n";
        }
        if (!string.IsNullOrEmpty(effects))
        {
            // Drops the trailing newline left by the last effect line.
            effects = effects.Substring(0, effects.Length - 1);
        }
        mTxtEffects.text = effects;

        if (animated)
        {
            // One second after each call, the panel fades out over 0.2 s, fades back in and calls
            // ShowEffect with showNewLevel flipped. The loop keeps running until StopEffect
            // removes the timer.
            effectHandleId = TaskManager.Timeout(() =>
            {
                EventDelegate.Add(TweenAlpha.Begin(mEffectPanel.gameObject, 0.2f, 0).onFinished, () =>
                {
                    TweenAlpha.Begin(mEffectPanel.gameObject, 0.2f, 1);
                    ShowEffect(newLevel, !showNewLevel, animated);
                }, true);
            }, 1000);
        }
    }

    /// <summary>
    /// Destroys the panel's tweeners, restores full alpha and cancels the loop timer, leaving the
    /// panel static and visible.
    /// </summary>
    private void StopEffect()
    {
        UITweener[] tween = mEffectPanel.GetComponents<UITweener>();
        for(int i = tween.Length - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(tween[i]);
        }
        mEffectPanel.alpha = 1;
        TaskManager.Remove(ref effectHandleId);
    }
}
