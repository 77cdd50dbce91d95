/*
 * Lets the player upgrade equipment: every owned piece fills a scrolling list, and selecting one
 * goes through ShowEquip, which caches its level, works out the cost and sets disableType.
 * ButtonClickHandler switches on disableType to either alert or send the refine request. The
 * server reply reaches HttpRequestEventHandler, which compares the new level with the cached
 * equipLevel, redraws through ShowEquip, plays sound and particles, and starts the floating "+N"
 * text in ShowEffect. The timer ids handleId and effectHandleId live in fields so that a newer
 * upgrade or Terminate can cancel pending effect steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIHeroEquipUpgrade : BaseUIHeroEquipUpgrade, IModal
{
    private Hero hero;											// 英雄
    private Equip equip;											// 当前显示的装备
    private Equip defaultEquip;									// 默认装备
    /// <summary>
    /// Level read by ShowEquip; HttpRequestEventHandler subtracts it from the refreshed level to
    /// count how many levels one refine gained.
    /// </summary>
    private int equipLevel;										// 装备等级
    private int effectHandleId;									// 效果展开id
    private int handleId;										// 特效消失id

    private int cost;											// 强化费用
    /// <summary>
    /// ShowEquip also sets 2 when the level reaches Global.Player.MAX_OTHER_UPGRADE_LEVEL, and a
    /// cost is still computed in that case. It sets 3 when gold is below cost, and
    /// ButtonClickHandler treats 3 like 0.
    /// </summary>
    public int disableType;										// 0:能强化，1：已经满级

    private GameObject effect;									// 强化效果

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME);
        mEffectPanel.alpha = 0;

		// 获取装备列表
        List<Equip> list = new List<Equip>(Global.Player.Equips.Values);

        // 格式化装备列表
        list.Sort((x, y) =>
            {
                // Equipped items (HeroId above zero) come first, then higher Quality, then
                // ascending Position, then descending EntryId. For example, two unequipped items
                // of equal quality at positions 2 and 1 list position 1 first.
                if (x.HeroId > 0 && y.HeroId == 0) { return -1; }
                if (x.HeroId == 0 && y.HeroId > 0) { return 1; }

                if (x.Quality == y.Quality)
                {
                    if (x.Position == y.Position)
                    {
                        return y.EntryId.CompareTo(x.EntryId);
                    }
                    return x.Position.CompareTo(y.Position);
                }

                return y.Quality.CompareTo(x.Quality);
            }
        );

        foreach (Equip e in list)
        {
			mEquipList.addData(e);
        }

        // 获取装备 - 默认选择第一个
		mEquipList.setSelected(0);

		mHttp.AddEventListener(Protocol.EQUIP_REFINE, HttpRequestEventHandler);
	}

	protected override void Terminate()
	{
		// 特效计时器
		TaskManager.Remove(ref handleId);
		// Both pending timers are cancelled so their callbacks never run against a closed window.
		TaskManager.Remove(ref effectHandleId);

		mHttp.RemoveEventListener(Protocol.EQUIP_REFINE, HttpRequestEventHandler);

		base.Terminate();
	}
	
	
	/// <summary>
	/// 当界面打开时执行
	/// </summary>
	/// <param name="equip">默认选中的装备</param>
	public void Init(Equip equip)
	{
        // A null argument falls back to the first row of the already sorted list.
        defaultEquip = equip == null ? mEquipList.getData(0) as Equip : equip;
        ShowEquip(defaultEquip);

        // 设置默认装备选中，并滚动到该装备位置
        mEquipList.setSelected(false, defaultEquip);
        mEquipList.gotoData(equip);
	}

    /// <summary>
    /// Cost is floor(EquipSpend column 1 at equipLevel × EquipSpend2 column 1 at the equip's
    /// Position × UpgradeRadio), so 100 × 1.5 × 1.2 gives 180. It reads the equip and equipLevel
    /// fields, which ShowEquip sets before calling it.
    /// </summary>
    private int UpgradeCost()
    {
        // 按照英雄等级
        int value1 = DataBase.SelectWhereInt("EquipSpend", 1, equipLevel);
        float value2 = float.Parse(DataBase.SelectWhere("EquipSpend2", equip.Position)[1]);
        return Mathf.FloorToInt(value1 * value2 * equip.UpgradeRadio);
    }

    private void ShowEquip(Equip equip)
    {
        RuntimeConfig.Set<UIHeroEquipUpgrade>("equipId", equip.Id);

        // Reset on each call so the previous equip's state does not carry over; the branches below
        // only raise it.
        disableType = 0;

        this.equip = equip;

        equipLevel = equip.Level;

        // 装备品质
        mEquipIconBox.SetIcon(equip.Quality);

        // 职业
        mHeroJob.job = equip.Position;

        // 装备名称
        mTxtName.text = equip.Name;

        // 强化费用
        if (equipLevel >= Global.Config[ "EQUIP_MAX_LEVEL" ])
        {
            // 达到强化等级上限
            disableType = 1;
        }
        else if (equipLevel >= Global.Player.MAX_OTHER_UPGRADE_LEVEL)
        {
            // 装备强化到顶
            disableType = 2;

            // 计算花费
            cost = UpgradeCost();
        }

        // Ok - 下一个阶段没超过等级限制
        else
        {
            // Below both caps, a missing spend row for equipLevel + 1 still marks the equip as
            // fully upgraded.
            string[] nextRow = DataBase.SelectWhere("EquipSpend", equipLevel + 1);
            // 都满级了
            if (nextRow == null)
            {
                disableType = 1;
            }

            // 计算花费
            else
            {
                cost = UpgradeCost();
            }
        }

        // 显示等级
        mTxtLevel.text = "LV." + equipLevel;

        // 装备信息
        mIconBox.SetIcon(UIIconBox.IconType.ITEM, equip.Icon, equip.Quality, string.Empty);

        // 主属性
        PropertyEffect property = equip.effectList[0];
        // effectList[0] is read without a count check, so the equip must have a main effect.
        mTxtEffectMain.text = property.name + "+" + property.valueStr;

        // 附加属性
        if (equip.effectList.Count > 1)
        {
            property = equip.effectList[1];
            mTxtEffectAdd.text = string.Format("附加：{0}+{1}", property.name, property.valueStr);
        }
        else
        {
            mTxtEffectAdd.text = "附加：无";
        }

        // 基础属性
        mTxtEffectOrgian.text = string.Format("初始：{0}+{1}", equip.BaseEffect.name, equip.BaseEffect.valueStr);

        // 成长属性
        mTxtEffectGrow.text = string.Format("成长：+{0}", equip.BasePropertyGrow.ToString());



        // 限制强化逻辑
        if (disableType == 1)
        {
            // 强化费用
			mTxtCost.text = "<font color='#ffffff'>0</font>";

			// 按钮设置
			mBtnUpgrade.text = "已满级";
			mBtnUpgrade.disabled = true;
        }
        else
        {
			// 按钮设置
            mBtnUpgrade.text = "强化";
            mBtnUpgrade.disabled = false;

            // 金钱不够
            if (Global.Player.Gold < cost)
            {
                // Only state 0 turns into 3; state 2 keeps its cap alert, while the red cost still
                // shows the shortage.
                if (disableType == 0)
                {
                    disableType = 3;
                }

                // 装备价格
                mTxtCost.text = "<font color='#ff0000'>" + cost + "</font>";
            }
            // 装备价格
            else
            {
                mTxtCost.text = "<font color='#ffffff'>" + cost + "</font>";
            }
        }
    }

	protected override void ButtonClickHandler(GameObject go)
	{
		base.ButtonClickHandler(go);
		
		// 强化
		if (go == mBtnUpgrade.gameObject)
		{
            // States 0 and 3 reach default, where FastConsume.CanUseGold checks the cost before
            // the refine request for equip.Id is sent.
            switch (disableType)
            {
                case 1:
                    UIManager.Alert("该装备已经达到强化等级上限。");
                    break;
                case 2:
                    UIManager.Alert(string.Format("该装备达到强化等级上限，当角色达到{0}级时可进行下一次强化。", Global.Player.Level + 1));
                    break;
                default:
                    if (FastConsume.CanUseGold<UIHeroEquipUpgrade>(cost))
                    {
						mHttp.Request(Protocol.PackEquipRefine(equip.Id));
                    }
                    break;
            }
		}
	}
	
	protected override void OnContentUpdate (UILoopDraggablePanel panel, GameObject go)
	{
		base.OnContentUpdate (panel, go);

        Equip equip = panel.getData(go) as Equip;

		PanelEquipList.Cell cell = PanelEquipList.Get(go);

        // 设置图标
        cell.iconBox.SetIcon(UIIconBox.IconType.ITEM, equip.Icon, equip.Quality, string.Empty);

        // 设置装备等级
        cell.txtLevel.text = "Lv." + equip.Level;

        // 设置装备名称
        cell.txtName.text = equip.Name;

        // Equipped items show the wearer's head icon, looked up in Global.Player.Heros by HeroId.
        if (equip.HeroId > 0)
        {
            cell.heroIconBox.gameObject.SetActive(true);

            Hero hero = Global.Player.Heros[equip.HeroId];
            cell.heroIconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, string.Empty);
        }
        else
        {
            cell.heroIconBox.gameObject.SetActive(false);
        }

        // 效果
        string str = string.Empty;

        PropertyEffect p = equip.effectList[0];

        // 装备效果
        str = p.name + "<font color='#00ff00'>+" + p.valueStr + "</font>";

        if (equip.effectList.Count > 1)
        {
            p = equip.effectList[1];
            str += " <font color='#8e4911'>" + p.name + "+" + p.valueStr + "</font>";
        }  

        cell.txtEffect.text = str;
    }
	
	protected override void OnContentSelected (UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		base.OnContentSelected (panel, go, isSelected);
		
		// The isSelected flag is not checked; any selection event redraws the detail side.
		ShowEquip(panel.getData(go) as Equip);
	}
	
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		// up has to be taken before ShowEquip runs, because ShowEquip overwrites equipLevel with
		// the new level; a jump from 5 to 7 gives up = 2.
		base.HttpRequestEventHandler(e);

		// 装备升级
        if (effect != null)
        {
            // Only one upgrade effect exists at a time, so the previous one is destroyed before a
            // new one spawns.
            GameObject.Destroy(effect);
        }

		// 当前强化了多少个等级
        int up = equip.Level - equipLevel;

		// 显示装备内容
        ShowEquip(equip);

		// 如果升很多级
		if (up > 1)
		{
			// A gain above one picks the grander sound and particle; a gain of one or less picks
			// the plain ones.
			AudioManager.PlaySound("UI_SoundNormal25");

			// 播放特效 - 辉煌
            effect = Function.PlayParticle("Qianghua_meishuzi_01", transform, true);
		}
		else
		{
			AudioManager.PlaySound("UI_SoundNormal24");
			
			// 播放特效 - 安然
			effect =  Function.PlayParticle("Qianghua_meishuzi_02", transform, true);
		}

		// The old timer is cancelled first because its callback clears the effect field, and left
		// running it would destroy the newly spawned effect early. The new timer removes the
		// effect after 3000 ms.
		TaskManager.Remove(ref handleId);
		handleId = TaskManager.Timeout(()=>
        {
			GameObject.Destroy(effect);
			effect = null;
		}, 3000);

        // 播放洗生石头
        Function.PlayParticle("UI_yingxionghecheng_01", mIconBox.transform, true);

		ShowEffect(up);

        // 刷新装备列表
		mEquipList.refresh();
	}

	/// <summary>
	/// 播放效果文字
	/// </summary>
	private void ShowEffect(int up)
	{
		// Resetting to the start position and zero alpha lets repeated upgrades replay the
		// animation: a 0.1 s fade in, then after 80 ms a slide from y 131 to 168 over 0.12 s, then
		// 300 ms later a fade out. The nested timer reuses effectHandleId, so a cancel reaches
		// whichever step is pending.
		TaskManager.Remove(ref effectHandleId);

		mEffectPanel.transform.localPosition = new Vector3(-241, 131);
		mEffectPanel.alpha = 0;
		mTxtAdd.text = "+" + up;

		// 渐隐文字开始
        TweenAlpha.Begin(mEffectPanel.gameObject, 0.1f, 1);

		// 计时器
        effectHandleId = TaskManager.Timeout(()=>
        {
			// 效果向上
			TweenPosition.Begin(mEffectPanel.gameObject, 0.12f, new Vector3(-241, 168));

			// 计时器
			effectHandleId = TaskManager.Timeout(()=>
			{
				// 停止显示
				TweenAlpha.Begin(mEffectPanel.gameObject, 0.1f, 0);
			}, 300);
        }, 80);
    }
}
