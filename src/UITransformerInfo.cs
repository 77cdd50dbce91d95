/*
 * Shows one transformer's summary: icon, model, attack, level experience, core level, three skill
 * icons and a list of washed properties. Passing null gives placeholder values instead. When the
 * view belongs to a friend's homeworld, the props button is never wired and list selection does
 * nothing. OnContentUpdate draws each list row and shows lock text for empty rows the property
 * level has not reached.
 */
using System;
using UnityEngine;

public class UITransformerInfo : BaseTempTranformerInfo
{
    Transformer t;
    private bool mIsFriendHomeworld;
    /// <summary>
    /// The transformer is kept for the click and list handlers. The tip text at the end is set for
    /// both null and non-null input.
    /// </summary>
    public void InitBaseInfo(Transformer transformer, bool isFriendHomeworld = false)
    {
        t = transformer;
        mIsFriendHomeworld = isFriendHomeworld;
        if (transformer != null)
        {
            mIconBox.SetIcon(UIIconBox.IconType.HERO, transformer.IconHead, transformer.Quality, string.Format("LV.{0}", transformer.Level));
            mTxtName.text = transformer.Name;
            mModel.model = transformer.Model;
            mTxtAttack.text = transformer.Attack.ToString();
            mTxtLevel.text = string.Format("LV.{0}", transformer.Level.ToString());
            mExpBar.SetValue(transformer.ClearExp, transformer.ClearExpMax);
            mTxtEXPNum.text = string.Format("{0}/{1}", transformer.ClearExp, transformer.ClearExpMax);
            mTxtCore.text = string.Format("内核等级：{0}", Transformer.UpgradeName(transformer.Star));

            mSkill1.SetIcon(UIIconBox.IconType.SKILL, transformer.SkillIcon[0], 0, string.Empty);
            mSkill2.SetIcon(UIIconBox.IconType.SKILL, transformer.SkillIcon[1], 0, string.Empty);
            mSkill3.SetIcon(UIIconBox.IconType.SKILL, transformer.SkillIcon[2], 0, string.Empty);

            // Form count 0 lights only the first skill, 1 the first two, and 2 all three. Any
            // other value leaves the grey state as it was.
            switch (transformer.GetStarMaxTransformCount())
            {
                case 0:

                    Function.SetGray(mSkill1.gameObject, false);
                    Function.SetGray(mSkill2.gameObject, true);
                    Function.SetGray(mSkill3.gameObject, true);
                    break;
                case 1:

                    Function.SetGray(mSkill1.gameObject, false);
                    Function.SetGray(mSkill2.gameObject, false);
                    Function.SetGray(mSkill3.gameObject, true);
                    break;
                case 2:

                    Function.SetGray(mSkill1.gameObject, false);
                    Function.SetGray(mSkill2.gameObject, false);
                    Function.SetGray(mSkill3.gameObject, false);
                    break;
            }

            // The list is padded with null properties to three rows, so empty and locked slots
            // still render.
            mList.clearDatas(false);
            for (int i = 0; i < t.CurProps.Count; i++)
            {
                mList.addData(t.CurProps[i]);
            }
            while (mList.datasCount < 3)
            {
                Transformer.TProperty tmp = new Transformer.TProperty();
                tmp.SetNull();
                mList.addData(tmp);
            }

            // Handlers are attached only for a real transformer. The props button stays unwired in
            // a friend's homeworld.
            UIEventListener.Get(mTrigger.gameObject).onClick = ButtonClickHandler;
            if(!mIsFriendHomeworld)
                UIEventListener.Get(mProps.gameObject).onClick = ButtonClickHandler;
        }
        else
        {
            mIconBox.SetIcon(UIIconBox.IconType.HERO, 1);
            mTxtName.text = "-----";
            // -2 is passed as the placeholder model when there is no transformer.
            mModel.model = -2;
            mTxtAttack.text = "-----";
            mTxtLevel.text = "LV.--";
            mExpBar.SetValue(0f, 100f);
            mTxtCore.text = "内核等级：---";
            mList.clearDatas(false);

            mSkill1.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);
            mSkill2.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);
            mSkill3.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);

            Function.SetGray(mSkill1.gameObject, true);
            Function.SetGray(mSkill2.gameObject, true);
            Function.SetGray(mSkill3.gameObject, true);
        }
        mTxtClickTip.text = mIsFriendHomeworld ? "当前洗炼属性" : "点击洗炼属性";
    }
    public void setModel(bool bl)
    {
        mModel.enabled = bl;
    }
    /// <summary>
    /// The friend check is repeated here so a props click never opens the props panel in a friend's
    /// homeworld.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mTrigger.gameObject)
        {
            UIManager.Open<UITransformerSkillInfo>().Init(t);
        }
        else if (go == mProps.gameObject)
        {
            if(!mIsFriendHomeworld)
                UIManager.Replace<UITransformerProps>().Init(t);
        }
    }
    /// <summary>
    /// A filled row shows its type name, empty if the type is not in TYPENAMES, plus the value. For
    /// an empty row, the index is compared with PropertyLV − 1. Example: PropertyLV 2 gives 1, so
    /// only row 2 shows the lock; PropertyLV 1 locks rows 1 and 2. Row 0 is never locked.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        BaseTempTranformerInfo.PanelList.Cell item = BaseTempTranformerInfo.PanelList.Get(go);
        Transformer.TProperty property = panel.getData(go) as Transformer.TProperty;
        if (property != null&&!property.IsNull)
        {
            string tName = string.Empty;
            if (UITransformerProps.TYPENAMES.ContainsKey(property.Type))
            {
                tName = UITransformerProps.TYPENAMES[property.Type];
            }
            item.txt.text = string.Format("{0}+{1}",tName, property.Value);
            item.job.job = property.Job;
            NGUITools.SetActive(item.job.gameObject, true);
            NGUITools.SetActive(item.sprLock.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(item.job.gameObject, false);
            int index = panel.getDataIndex(property);
            int plv = t.PropertyLV - 1;
            if (index == 2 && index > plv)
            {
                NGUITools.SetActive(item.sprLock.gameObject, true);
                item.txt.text = "紫色品质开放";
                item.txt.fontColor = Global.GetQuailtyColor(4);
            }
            else if (index == 1 && index > plv)
            {
                NGUITools.SetActive(item.sprLock.gameObject, true);
                item.txt.text = "绿色品质开放";
                item.txt.fontColor = Global.GetQuailtyColor(2);
            }
            else
            {
                NGUITools.SetActive(item.sprLock.gameObject, false);
                item.txt.text = "未洗炼";
                item.txt.fontColor = new Color(1f, 1f, 1f);
            }
        }
    }


    /// <summary>
    /// Any selection opens the props panel for the stored transformer, except in a friend's
    /// homeworld.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        if(!mIsFriendHomeworld)
            UIManager.Replace<UITransformerProps>().Init(t);
    }
}
