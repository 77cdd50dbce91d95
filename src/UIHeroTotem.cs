/*
 * Lists the player's totems and shows the selected totem's model, level and effects, with buttons
 * to make it the fighting totem or to open the upgrade view. InitPageTotem sorts the player's
 * totems into mEquipList, and selecting a cell routes through OnContentSelected into
 * SetSelectedTotem, which fills the detail widgets. Setting the fighting totem first snapshots the
 * current effective totem's effects, then sends TOTEM_USE; the response rebuilds the list and
 * floats the per-effect gains and losses over the value labels. The static LockUpgradeTotemId
 * outlives this instance, so the totem sent to the upgrade view is reselected in Start when this
 * view is shown again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroTotem : BaseUITotem, IModal
{
    private const int FLASH_INTERVAL = 700;
    private const float DIFF_MOVIE_TIME = 0.5f;
    private const float DIFF_DISTENCE = 20;
    /// <summary>
    /// Static so it survives UIManager.Replace swapping this view for the upgrade view; -1 means no
    /// totem to reselect.
    /// </summary>
    private static int LockUpgradeTotemId = -1;

    /// <summary>
    /// 强行锁定选中的图腾
    /// </summary>
    public void LockTotem(Totem totem)
    {
        NeedLockTotem = totem;
    }

    private Totem NeedLockTotem;
    
    private void Start()
    {
        // When both are set, the upgrade totem wins because its setSelected call runs second.
        if (NeedLockTotem != null)
        {
            mEquipList.setSelected(new[] { mEquipList.getDataIndex(NeedLockTotem) });
        }
        // The ContainsKey check skips reselection if the totem is no longer among the player's
        // totems.
        if (LockUpgradeTotemId != -1 && Global.Player.Totems.ContainsKey(LockUpgradeTotemId))
        {
            mEquipList.setSelected(new[] { mEquipList.getDataIndex(Global.Player.Totems[LockUpgradeTotemId]) });
        }
        // With nothing selected, passing null hides the detail widgets and blanks the effect rows.
        if (mSelectedTotem == null)
            SetSelectedTotem(null);
    }

    private Totem mSelectedTotem;
    private float mFailOdds;
    private PropertyEffect[] oldPropertyEffectList;

    #region Override

    /// <summary>
    /// Shows or hides the detail panel for totem; on null it clears every effect row. Rows are
    /// found by name as txtName{i}/txtValue{i} for i below the team length, so effectList is
    /// expected to have at least that many entries.
    /// </summary>
    private void SetSelectedTotem(Totem totem)
    {
        mSelectedTotem = totem;
        if (totem == null)
        {
            mIconSelectItem.gameObject.SetActive(false);
            mTxtItemLevel.gameObject.SetActive(false);
            mTxtItemName.gameObject.SetActive(false);

            mBtnSetFight.gameObject.SetActive(false);
            mBtnUpgrade.gameObject.SetActive(false);
            mPointTotem.gameObject.SetActive(false);

            for (var i = 0; i < Global.Player.Team.Length; i++)
            {
                var txtName = mTotemInfo.Find("txtName" + i);
                var txtValue = mTotemInfo.Find("txtValue" + i);
                var uiRichtxtName = txtName.GetComponent<UIRichText>();
                var uiRichtxtValue = txtValue.GetComponent<UIRichText>();

                uiRichtxtName.text = uiRichtxtValue.text = string.Empty;
            }
        }
        else
        {
            mIconSelectItem.gameObject.SetActive(true);
            mTxtItemLevel.gameObject.SetActive(true);
            mTxtItemName.gameObject.SetActive(true);

            mBtnSetFight.gameObject.SetActive(true);
            mBtnUpgrade.gameObject.SetActive(true);
            mPointTotem.gameObject.SetActive(true);

            mPointTotem.GetComponent<UIModel>().modelPath = mSelectedTotem.ModelName;
            mPointTotem.GetComponent<UIModel>()
                .SetModelTransform(new Vector3(-90, 180, 0), Vector3.one * 1000);

            // Status 1 marks the fighting totem, so its button is disabled and shows its
            // current-fight label.
            if (mSelectedTotem.Status == 1)
            {
                mBtnSetFight.text = "当前出战";
                mBtnSetFight.disabled = true;
            }
            else
            {
                mBtnSetFight.text = "设为出战";
                mBtnSetFight.disabled = false;
            }

            mIconSelectItem.SetIcon(UIIconBox.IconType.ITEM, mSelectedTotem.Quality);

            mTxtItemLevel.text = "Lv " + mSelectedTotem.Level;
            mTxtItemName.text = mSelectedTotem.Name;

            // Level 15 is the cap; at or above it the upgrade button is disabled.
            if (mSelectedTotem.Level >= 15)
            {
                mBtnUpgrade.text = "已满级";
                mBtnUpgrade.disabled = true;
            }
            else
            {
                mBtnUpgrade.text = "升级";
                mBtnUpgrade.disabled = false;
            }
            for (var i = 0; i < Global.Player.Team.Length; i++)
            {
                var txtName = mTotemInfo.Find("txtName" + i);
                var txtValue = mTotemInfo.Find("txtValue" + i);
                var uiRichtxtName = txtName.GetComponent<UIRichText>();
                var uiRichtxtValue = txtValue.GetComponent<UIRichText>();

                uiRichtxtName.text = mSelectedTotem.effectList[i].name;
                uiRichtxtValue.text = ("+" + mSelectedTotem.effectList[i].value);
            }
        }
    }

    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.HOME, "totemsUP");
        mHttp.AddEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.TOTEM_USE, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.TOTEM_DEVOUR, HttpRequestEventHandler);
        InitPageTotem();

        // Selects the first cell once cells exist, so the detail panel is never left empty when
        // the list has data.
        mEquipList.onCellAdded = delegate
        {
            if (mSelectedTotem == null)
                mEquipList.setSelected(new[] { 0 });
        };
        
    }

    protected override void Terminate()
    {
        // Removes the same three listeners added in Initialite, before the base teardown.
        mHttp.RemoveEventListener(Protocol.TOTEM_USE, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.TOTEM_DEVOUR, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
        base.Terminate();
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        var http = e as HttpRequestEvent;
        if (http.Type == Protocol.HERO_SETPOSITION)
        {
        }
        else if (http.Type == Protocol.TOTEM_USE)
        {
            InitPageTotem();
            mEquipList.setSelected(new[] { 0 });
            ShowEffectDifferent();
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var transform = go.transform;
        var data = panel.getData(go) as Totem;

        if (panel == mEquipList)
        {
            var cell = PanelEquipList.Get(go);
            cell.iconBox.SetIcon(ItemType.Totem, data.EntryId, string.Empty, false);
            // The fight tag appears only on the cell whose totem has Status 1.
            cell.tagFight.gameObject.SetActive(data.Status == 1);
            cell.txtName.text = data.Name;
            cell.txtTip.text = string.Empty;
            cell.txtLevel.text = "Lv " + data.Level;
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        var transform = go.transform;
        var data = panel.getData(go) as Totem;

        if (isSelected)
        {
            if (panel == mEquipList)
                SetSelectedTotem(data);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnUpgrade.gameObject)
        {
            //来自角色图腾
            LockUpgradeTotemId = mSelectedTotem.Id;
            UIManager.Replace<UIHeroTotem, UIHeroTotemUpgrade>().SetSelectedTotem(mSelectedTotem);
        }
        else if (go == mBtnSetFight.gameObject)
        {
            // Passing null snapshots the player's current effective totem, the one being replaced,
            // so the TOTEM_USE response can animate the change.
            RecordOldEffectList(null);
            mHttp.Request(Protocol.PackTotemUse(mSelectedTotem.Id));
        }
    }

    #endregion

    #region Event Handler

    private void InitPageTotem()
    {
        mPageTotem.gameObject.SetActive(true);

        mTxtTitle.text = "图腾";
        // Cleared before refilling so repeated calls, such as after TOTEM_USE, do not duplicate
        // cells.
        mEquipList.clearDatas(true);

        var totemList = new List<Totem>();
        foreach (var totem in Global.Player.Totems.Values)
        {
            totemList.Add(totem);
        }
        totemList.Sort(SortTotemList);
        foreach (var totem in totemList)
        {
            mEquipList.addData(totem);
        }
    }

    /// <summary>
    /// Orders descending by Status, then Quality, then Level. Example: a with Status 1 and b with
    /// Status 0 returns -1, putting a first; equal Status, a.Quality 3 and b.Quality 4 returns 1,
    /// putting b first; all three equal returns 0.
    /// </summary>
    private int SortTotemList(Totem a, Totem b)
    {
        if (a.Status > b.Status)
            return -1;
        if (a.Status == b.Status)
        {
            if (a.Quality > b.Quality)
                return -1;
            if (a.Quality == b.Quality)
            {
                if (a.Level > b.Level)
                    return -1;
                if (a.Level == b.Level)
                {
                    return 0;
                }
                return 1;
            }
            return 1;
        }

        return 1;
    }

    /// <summary>
    /// Fills oldPropertyEffectList with the entries of totem's effectList, or of the player's
    /// effective totem when totem is null. If neither exists the list becomes null, and
    /// ShowEffectDifferent then treats every current value as a gain.
    /// </summary>
    private void RecordOldEffectList(Totem totem)
    {
        var t = totem;
        if (t == null)
            t = Global.Player.EffectiveTotem;

        if (t == null)
        {
            oldPropertyEffectList = null;
            return;
        }

        oldPropertyEffectList = new PropertyEffect[t.effectList.Count];
        for (var i = 0; i < t.effectList.Count; i++)
        {
            var effect = t.effectList[i];
            oldPropertyEffectList[i] = effect;
        }
    }

    /// <summary>
    /// For each effect index, compares the selected totem's effect against the snapshot: no
    /// snapshot floats the full value up; a changed type floats the old effect down and the new one
    /// up; the same type floats only the difference, for example 120 to 150 gives "+30" up, and an
    /// unchanged value shows nothing. The snapshot is indexed alongside, so it needs at least as
    /// many entries.
    /// </summary>
    private void ShowEffectDifferent()
    {
        for (var i = 0; i < mSelectedTotem.effectList.Count; i++)
        {
            var txtValue = mTotemInfo.Find("txtValue" + i);
            var effectItem = mSelectedTotem.effectList[i];
            if (oldPropertyEffectList == null)
            {
                ShowDiffMovie(txtValue, effectItem.name, effectItem.value, true);
                continue;
            }

            var oldEffectItem = oldPropertyEffectList[i];
            if (oldEffectItem.type != effectItem.type)
            {
                //切换
                ShowDiffMovie(txtValue, oldEffectItem.name, oldEffectItem.value, false);
                ShowDiffMovie(txtValue, effectItem.name, effectItem.value, true);
            }
            else
            {
                var diff = effectItem.value - oldEffectItem.value;
                if (diff > 0)
                {
                    ShowDiffMovie(txtValue, effectItem.name, diff, true);
                }
                else if (diff < 0)
                {
                    ShowDiffMovie(txtValue, effectItem.name, diff, false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns a floating label over txtValue that reads "name +N" or "name -N". Mathf.Abs drops the
    /// sign of value, so direction comes only from isUp: value -15 with isUp false reads "-15".
    /// </summary>
    private void ShowDiffMovie(Transform txtValue, string name, int value, bool isUp)
    {
        var uiRichTxtValue = txtValue.GetComponent<UIRichText>();
        var prefab = Assets.Load(isUp ? "UI/UIHero/HeroTotemValueUp" : "UI/UIHero/HeroTotemValueDown",
            typeof (GameObject), Global.AssetBundleUI) as GameObject;
        var loadItem = Function.InstantiateChindrenPerfab(prefab, mTotemInfo);
        loadItem.transform.localPosition = txtValue.transform.localPosition;

        var uiRichTxt = loadItem.GetComponent<UIRichText>();
        // Raised 100 depth above the value label so the floating text draws over it.
        uiRichTxt.depth = uiRichTxtValue.depth + 100;

        uiRichTxt.text = string.Format("{0} {1}{2}", name, isUp ? "+" : "-", Mathf.Abs(value));
        // Moves DIFF_DISTENCE (20) up for gains or down for losses while keeping x.
        var tp = TweenPosition.Begin(loadItem, 0.5f,
            new Vector3(txtValue.transform.localPosition.x,
                isUp ? txtValue.transform.localPosition.y + DIFF_DISTENCE : txtValue.transform.localPosition.y - DIFF_DISTENCE, 0));
        // The tween and the spawned label are destroyed when the move ends, so repeated changes do
        // not pile up labels.
        EventDelegate.Add(tp.onFinished, delegate
        {
            UnityEngine.Object.Destroy(tp);
            UnityEngine.Object.Destroy(loadItem);
        });
    }
    #endregion
}
