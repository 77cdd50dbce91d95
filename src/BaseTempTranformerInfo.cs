/*
 * Binds the widgets of a transformer info template to fields: a skill area with three skill icons
 * and a trigger sprite, an icon and model, a props section with a looping list and texts, and an
 * experience bar with level, name and core texts. Initialite resolves each widget by path and
 * wires the list to the shared update and selection handlers. PanelList keeps a static cache from
 * each list cell GameObject to its job, lock sprite and text widgets, and Terminate clears it
 * before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTempTranformerInfo : UITemplate
{
    protected UILayout mLayoutSkill;
    protected UIIconBox mSkill1;
    protected UIIconBox mSkill2;
    protected UIIconBox mSkill3;
    protected UISprite mTrigger;
    protected UIIconBox mIconBox;
    protected UIModel mModel;
    protected UnityEngine.Transform mProps;
    protected UILoopDraggablePanel mList;
    protected UIRichText mTxtAttack;
    protected UIRichText mTxtClickTip;
    protected UIProgress mExpBar;
    protected UIRichText mTxtEXPNum;
    protected UIRichText mTxtLevel;
    protected UIRichText mTxtName;
    protected UIRichText mTxtCore;

    protected override void Initialite()
    {
        UnityEngine.Transform transform = base.transform;
        this.mLayoutSkill = ObjectUtil.Find("bxSkill/layoutSkill", transform).GetComponent<UILayout>();
        this.mSkill1 = ObjectUtil.Find("bxSkill/layoutSkill/skill1", transform).GetComponent<UIIconBox>();
        this.mSkill2 = ObjectUtil.Find("bxSkill/layoutSkill/skill2", transform).GetComponent<UIIconBox>();
        this.mSkill3 = ObjectUtil.Find("bxSkill/layoutSkill/skill3", transform).GetComponent<UIIconBox>();
        this.mTrigger = ObjectUtil.Find("bxSkill/trigger", transform).GetComponent<UISprite>();
        this.mIconBox = ObjectUtil.Find("IconBox", transform).GetComponent<UIIconBox>();
        this.mModel = ObjectUtil.Find("Model", transform).GetComponent<UIModel>();
        // Asking a GameObject for its Transform component returns its transform, so mProps is
        // simply the Props node, kept as a parent reference.
        this.mProps = ObjectUtil.Find("Props", transform).GetComponent<UnityEngine.Transform>();
        // The list lives under Props, so hiding or moving mProps affects it too. The handlers are
        // added with +=, so calling Initialite again would subscribe them twice.
        this.mList = ObjectUtil.Find("Props/List", transform).GetComponent<UILoopDraggablePanel>();
        this.mList.PrefabPath = "TempTranformerInfo_List_Cell";
        this.mList.onContentUpdate += this.OnContentUpdate;
        this.mList.onContentSelected += this.OnContentSelected;
        this.mTxtAttack = ObjectUtil.Find("Props/txtAttack", transform).GetComponent<UIRichText>();
        this.mTxtClickTip = ObjectUtil.Find("Props/txtClickTip", transform).GetComponent<UIRichText>();
        this.mExpBar = ObjectUtil.Find("ExpBar", transform).GetComponent<UIProgress>();
        this.mTxtEXPNum = ObjectUtil.Find("txtEXPNum", transform).GetComponent<UIRichText>();
        this.mTxtLevel = ObjectUtil.Find("txtLevel", transform).GetComponent<UIRichText>();
        this.mTxtName = ObjectUtil.Find("txtName", transform).GetComponent<UIRichText>();
        this.mTxtCore = ObjectUtil.Find("txtCore", transform).GetComponent<UIRichText>();
    }

    /// <summary>
    /// The cache is static and shared by all instances, so clearing it here also forces any other
    /// live instance to look up its cells again.
    /// </summary>
    protected override void Terminate()
    {
        PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell
        {
            public UIHeroJob job;
            public UISprite sprLock;
            public UIRichText txt;
        }

        /// <summary>
        /// On the first call for a cell, Get finds its three children "job", "sprLock" and "txt",
        /// stores them together and returns them. Later calls return that stored copy until Clear
        /// runs.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            Cell target;
            if (CellDict.ContainsKey(cell))
            {
                target = CellDict[cell];
            }
            else
            {
                UnityEngine.Transform transform = cell.transform;
                target = new Cell
                {
                    job = ObjectUtil.Find("job", transform).GetComponent<UIHeroJob>(),
                    sprLock = ObjectUtil.Find("sprLock", transform).GetComponent<UISprite>(),
                    txt = ObjectUtil.Find("txt", transform).GetComponent<UIRichText>()
                };
                CellDict[cell] = target;
            }
            return target;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
