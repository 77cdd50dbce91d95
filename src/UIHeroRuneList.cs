/*
 * Lists all of the player's runes and shows details of the selected one. Runes worn by heroes sort
 * first, then higher Quality, then higher EntryId. The selected rune's id is stored in
 * RuntimeConfig, so reopening reselects it. The upgrade button opens UIHeroRuneUpgrade for the
 * selection when the feature is open, and it is disabled at maximum level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 符文列表
/// </summary>
public class UIHeroRuneList : BaseUIHeroRuneList, IModal
{
    private int maxLevel;

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.HOME, "Rute");
        // Runes at this level show a text line instead of effects and disable the upgrade button.
        maxLevel = Global.Config["RUNE_MAX_LEVEL"];

        List<Rune> list = new List<Rune>(Global.Player.Runes.Values);
        // Opposite of UIHeroRune's order: equipped runes come first here.
        list.Sort((x, y) =>
        {
            if (x.HeroId > 0 && y.HeroId == 0)
                return -1;
            if (x.HeroId == 0 && y.HeroId > 0)
                return 1;
            if (x.Quality == y.Quality)
                return y.EntryId.CompareTo(x.EntryId);
            return y.Quality.CompareTo(x.Quality);
        });

        foreach (Rune r in list)
        {
            mRuneList.addData(r);
        }

        int index = RuntimeConfig.GetInt<UIHeroRuneList>("runeId");
        // Falls back to the first listed rune when the stored id is no longer owned. Init ignores
        // a null rune.
        Init(Global.Player.Runes.ContainsKey(index) ? Global.Player.Runes[index] : mRuneList.getData(0) as Rune);

    }

    public void Init(Rune rune)
    {
        if (rune != null)
        {
            ShowRune(rune);
            mRuneList.setSelected(rune);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        base.ButtonClickHandler(go);
        if (go == mBtnUpgrade.gameObject)
        {
            if (Global.Player.IsGradOpen(GradOpenType.RUNEUP))
            {
                // Passes the currently selected rune to the upgrade screen.
                UIManager.Replace<UIHeroRuneList, UIHeroRuneUpgrade>().Init(mRuneList.curSelectedData as Rune);
            }
            else
            {
                UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.RUNEUP), 3000);
            }
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        base.OnContentUpdate(panel, go);
        if (panel == mRuneList)
        {
            Rune rune = panel.getData(go) as Rune;
            PanelRuneList.Cell cell = PanelRuneList.Get(go);
            cell.txtName.text = rune.Name;
            cell.txtLevel.text = "LV." + rune.Level;
            if (rune.HeroId > 0)
            {
                cell.heroIconBox.gameObject.SetActive(true);
                Hero h = Global.Player.Heros[rune.HeroId];
                cell.heroIconBox.SetIcon(ItemType.Hero, h.HeroId);
            }
            else
            {
                cell.heroIconBox.gameObject.SetActive(false);
            }

            cell.iconBox.SetIcon(ItemType.Rune, rune.EntryId);

            string strEffect = string.Empty;
            // Only an exact match with maxLevel shows the max-level text.
            if (rune.Level == maxLevel)
            {
                strEffect = "已达最高等级";
            }
            else
            {
                foreach (PropertyEffect info in rune.effectList)
                {
                    strEffect += info.name + "<font color='#00ff00'>+" + info.valueStr + "</font> ";
                }
            }
            cell.txtEffect.text = strEffect;
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        base.OnContentSelected(panel, go, isSelected);
        if (panel == mRuneList)
        {
            ShowRune(panel.getData(go) as Rune);
        }
    }

    private void ShowRune(Rune rune)
    {
        // Stored here so Initialite can restore this selection next time.
        RuntimeConfig.Set<UIHeroRuneList>("runeId", rune.Id);
        mTxtName.text = rune.Name;
        mTxtLevel.text = "Lv." + rune.Level;
        mRuneIconBox.SetIcon(rune.Quality);
        mIconBox.SetIcon(ItemType.Rune, rune.EntryId);

        string strEffect = string.Empty;
        foreach (PropertyEffect info in rune.effectList)
        {
            strEffect += info.name + "<font color='#00ff00'>+" + info.valueStr + "</font>\n";
        }
        if (!string.IsNullOrEmpty(strEffect)) strEffect = strEffect.Substring(0, strEffect.Length - 1);
        mTxtEffects.text = strEffect;

        // Upgrading is blocked only at exactly maxLevel.
        mBtnUpgrade.disabled = rune.Level == maxLevel;
    }
}
