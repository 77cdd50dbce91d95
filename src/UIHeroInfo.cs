/*
 * Shows one hero's details across two pages, mContent1 and mContent2, which the player switches by
 * swiping. ShowHero fills the stats, equip, rune, union skill and fate skill lists, and hooks the
 * swipe handler only while a hero is shown; OnContentUpdate then draws each list's cells. Page
 * changes run through ShowPage, which cross-fades the panels with three timers, while
 * SetPanelAlpha keeps each panel's active state in step with its alpha. The mInitComplated flag
 * makes LateUpdate reapply both alphas once after the panels are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIHeroInfo : BaseTempHeroInfo
{
	/// <summary>
	/// Timer ids for the fade-out, the delay and the fade-in started by ShowPage; Terminate and
	/// each new ShowPage cancel all three.
	/// </summary>
	private int handle1;
	private int handle2;
	private int handle3;
	
	private Hero hero;
	
	private bool mInitComplated;
	
	protected override void Initialite()
	{
		base.Initialite();
		
		// 监听滚动面板刷新完成
		mSkillList.onUpdateFinished += OnUpdateFinished;
		
		// Page one starts fully visible and page two hidden, which also deactivates page two's
		// GameObject through SetPanelAlpha.
		SetPanelAlpha(mContent1, 1);
		SetPanelAlpha(mContent2, 0);
	}
	
	protected override void Terminate()
	{
		TaskManager.Remove(ref handle1);
		TaskManager.Remove(ref handle2);
		TaskManager.Remove(ref handle3);

		// 取消滑动手势
		EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;

		base.Terminate();
	}
	
	/// <summary>
	/// 设置显示的英雄
	/// </summary>
	/// <param name="hero"></param>
	public void ShowHero(Hero hero)
	{
        if (hero != null)
        {
            // 播放随机字符串
            string[] sound = Function.GetDungeonTalkListRandom(hero.Model);

            // 没播放在播放
            if (!AudioManager.IsSoundPlaying(sound[1]))
            {
				// Only the second entry of the random talk list is used as the sound name, and it
				// is skipped while already playing so repeated selection does not stack the voice.
				AudioManager.PlaySound(sound[1], false, true);
            }
        }

		this.hero = hero;
		
		// Unsubscribing before the re-subscribe below keeps the swipe handler attached at most
		// once, however often ShowHero is called.
		EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
		
		// 英雄数据为空
		if (this.hero == null)
		{
			// 隐藏UI
			mInitComplated = true;
			// mInitComplated is set true here so that LateUpdate does not reactivate the hidden
			// panels through SetPanelAlpha.
			mContent1.gameObject.SetActive(false);
			mContent2.gameObject.SetActive(false);

            mPage.gameObject.SetActive(false);
			return;
		}
		else
		{
			// 只在2页内滑动
			EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
		    
			// 显示UI
			mInitComplated = false;
			mContent1.gameObject.SetActive(true);
			mContent2.gameObject.SetActive(true);

            mPage.gameObject.SetActive(true);
		}

        // 英雄模型
        mHeroModel.model = hero.Model;

		// 英雄等级
		mHeroJob.job = hero.Job;
		
		// 英雄星级
		mHeroStar.Set(hero.StarMax, hero.Star);

		// 英雄图标
		mHeroIconBox.SetIcon(hero.Quality);

		// 角色名称
		mTxtHeroName.text = hero.Name;
		mTxtHeroLevel.text = "Lv." + hero.Level;

		// 英雄战力
        mTxtPower.text = string.Format("战力:{0}", hero.Power);
        mTxtJobName.text = string.Format("职业:{0}", Hero.GetJobName(hero.Job));
        
		mTxtHp.text = hero.HpMax.ToString();
		mTxtAttack.text = hero.Attack.ToString();
		mTxtDefense.text = hero.Defense.ToString();
		
		mTxtBroken.text = hero.Broken.ToString();
		mTxtCrit.text = hero.Crit.ToString();
		mTxtHit.text = hero.Hit.ToString();
		mTxtParry.text = hero.Parry.ToString();
		mTxtPierce.text = hero.Pierce.ToString();
		mTxtEvade.text = hero.Evade.ToString();
		mTxtCritDefense.text = hero.CritDefense.ToString();
		
		// 英雄装备
		mEquipList.clearDatas(true);
		Equip[] equips = hero.GetEquipArray();
		for (int i = 0; i < equips.Length; ++i)
		{
			// Empty slots are added as false rather than null so they still get a cell; the
			// as-cast in OnContentUpdate turns false into null and draws an empty icon.
			mEquipList.addData(equips[i] == null ? (object)false : equips[i]);
		}

		// 查看英雄信息
		UIEventListener.Get(mTrigger.gameObject).onClick = ButtonClickHandler;

        // 英雄符文
        mRuneList.clearDatas(true);
        List<Rune> runes = hero.GetRuneList();
        // Exactly six rune slots are listed: missing runes are padded with false, and runes beyond
        // the sixth are not shown.
        for (int i = 0; i < 6; i++) {
            if (i < runes.Count) {
                mRuneList.addData(runes[i]);
            } else {
                mRuneList.addData(false);
            }
        }
		
		// 英雄技能
		mSkill1.SetIcon(ItemType.Skill, hero.AttackSkillId, string.Empty);

        if (hero.UnionSkillId != 0)
        {
			mSkill2.gameObject.SetActive(true);
			mTxtSkill2.gameObject.SetActive(true);
			
			// The union skill stays grey unless the hero is in the team and at least skillRow[12]
			// team members have HeroIds in the semicolon list skillRow[11]. For example, a list of
			// 101;102;103, a threshold of 2 and a team holding 101 and 103 give num = 2, which
			// enables the skill.
			string[] skillRow = DataBase.SelectWhere("Skill", hero.UnionSkillId);
			bool disabled = true;

			// 如果英雄在队伍中
			if (hero.InTeam)
			{
				List<int> heroIds = new List<int>();

				// 获取英雄的队友
				foreach (Hero member in Global.Player.Team)
				{
					if (member != null)
					{
						heroIds.Add(member.HeroId);
					}
				}

				int num = 0;

				// 查询所有符合条件的数量
				foreach (string id in Function.Split(skillRow[11], ";"))
				{
					if (heroIds.Contains(Convert.ToInt32(id)))
					{
						num++;
					}
				}

				// 条件满足
				disabled = num < Convert.ToInt32(skillRow[12]);
			}
			
			mSkill2.SetIcon(ItemType.Skill, hero.UnionSkillId, string.Empty);

			Function.SetGray(mSkill2.gameObject, disabled);
            Function.SetGray(mTxtSkill2.gameObject, disabled);
        }
        else
        {
			mSkill2.gameObject.SetActive(false);
			mTxtSkill2.gameObject.SetActive(false);
        }
		
		// 命运技能
		mSkillList.clearDatas(true);

		foreach (var pair in hero.FateDict)
		{
			mSkillList.addData(pair);
		}
	}
	
	private void LateUpdate()
	{
		// 如果没有初始化透明度
		if (!mInitComplated)
		{
			mInitComplated = true;

			// 再重新设置一次，因为显示的时候不会执行设置透明度
			SetPanelAlpha(mContent1, mContent1.alpha);
			SetPanelAlpha(mContent2, mContent2.alpha);
		}
	}

	private void EasyTouch_On_SwipeEnd (Gesture gesture)
	{
		// Swipes shorter than 60, or starting outside mTexture's rectangle, are ignored. Left goes
		// to the previous page and Right to the next, both wrapping; with two pages, a left swipe
		// on page 0 gives -1, which becomes page 1.
		if (gesture.swipeLength < 60 || !gesture.IsStartInRect(Function.GetNGUIObjectRect(mTexture.gameObject), false))
		{
			return;
		}

		int page = mPage.curPageIndex;
		
		if (gesture.swipe == EasyTouch.SwipeType.Left)
		{
			if (--page < 0)
			{
				page = mPage.maxPageNum - 1;
			}

			ShowPage(page);
		}
		else if (gesture.swipe == EasyTouch.SwipeType.Right)
		{
			if (++page >= mPage.maxPageNum)
			{
				page = 0;
			}

			ShowPage(page);
		}
    }

	private void ShowPage(int page)
	{
		// Cancelling the old timers stops a half-finished fade from fighting the new one. Both
		// alphas are captured locals, so each call restarts from 1 and 0 whatever the panels
		// currently show; each tick moves 0.2, so five ticks span the full range. The page index
		// changes only after the 50 ms delay, and the hero model fades with page one.
		TaskManager.Remove(ref handle1);
		TaskManager.Remove(ref handle2);
		TaskManager.Remove(ref handle3);

		float fadeOutAlpha = 1;
		float fadeInAlpha = 0;

		if (page == 0)
		{
			// 显示第2页
			handle1 = TaskManager.Interval(()=>{

				fadeOutAlpha -= 0.2f;
				SetPanelAlpha(mContent2, fadeOutAlpha);

			}, 10, 5);

			// 显示第1页
			handle2 = TaskManager.Timeout(()=>{
				
				mPage.curPageIndex = page;

				handle3 = TaskManager.Interval(()=>{
					
					fadeInAlpha += 0.2f;
					SetPanelAlpha(mContent1, fadeInAlpha);
                    mHeroModel.alpha = fadeInAlpha;
				}, 10, 5);
				
			}, 50);	
		}
		else
		{
			// 显示第1页
			handle1 = TaskManager.Interval(()=>{
				
				fadeOutAlpha -= 0.2f;
				SetPanelAlpha(mContent1, fadeOutAlpha);
                mHeroModel.alpha = fadeOutAlpha;
			}, 10, 5);
			
			// 显示第2页
			handle2 = TaskManager.Timeout(()=>{
				
				mPage.curPageIndex = page;
				
				handle3 = TaskManager.Interval(()=>{
					
					fadeInAlpha += 0.2f;
					SetPanelAlpha(mContent2, fadeInAlpha);
				}, 10, 5);
				
			}, 50);	
		}
	}

	private void SetPanelAlpha(UIPanel panel, float alpha)
	{
		panel.alpha = alpha;

		// Steps of 0.2 in float may not land exactly on zero, so a small threshold decides what
		// counts as hidden. A hidden panel is deactivated and a visible one reactivated.
		if (alpha < 0.000001f)
		{
			// 确保禁用时候是隐藏的
			if (panel.gameObject.activeSelf)
			{
				panel.gameObject.SetActive(false);
			}
		}
		else
		{
			// 确保显示时候是开启的
			if (!panel.gameObject.activeSelf)
			{
				panel.gameObject.SetActive(true);
			}
		}
	}
	
	protected override void ButtonClickHandler(GameObject go)
	{
		// 查看更多英雄信息
		 if (go == mTrigger.gameObject)
		 {
            UIManager.Open<UIHeroSkillInfo>().SetHero(hero);
		 }
	}
	
	private void OnUpdateFinished(UILoopDraggablePanel dragPanel)
	{
		// 禁用掉命运列表的触碰物
		BoxCollider[] colliders = mSkillList.GetComponentsInChildren<BoxCollider>();
		
		foreach (BoxCollider collider in colliders)
		{
			// Fate skill rows are display-only: their colliders are disabled after each list
			// refresh, and mLayout then re-arranges the layout.
			collider.enabled = false;
		}
		
		// 重新布局
		mLayout.Layout();
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		base.OnContentUpdate (panel, go);

        // 显示符文
        if (panel == mRuneList)
        {
            Rune rune = mRuneList.getData(go) as Rune;
            PanelRuneList.Cell cell = PanelRuneList.Get(go);
            if (rune != null) {
                cell.iconBox.SetIcon(ItemType.Rune, rune.EntryId, "Lv."+rune.Level);
				cell.iconBox.SetTips(rune);
            } else {
                cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);
                cell.iconBox.RemoveTips();
            }
        }
		// 显示装备
		else if (panel == mEquipList)
		{
			Equip equip = mEquipList.getData(go) as Equip;
			PanelEquipList.Cell cell = PanelEquipList.Get(go);

            if (equip != null) {
				cell.iconBox.SetIcon(ItemType.Equip, equip.EntryId, "Lv." + equip.Level);
				cell.iconBox.SetTips(equip);
			} else {
				cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty);
				cell.iconBox.RemoveTips();
			}
		}
		// 显示命运技能
		else if (panel == mSkillList)
		{
			object data = mSkillList.getData(go);
			PanelSkillList.Cell cell = PanelSkillList.Get(go);
			
			// Skill list data are the KeyValuePair<int, bool> entries added from FateDict. The key
			// selects the FateSkill row whose column 1 is shown, and a false value greys the row.
			var pair = (KeyValuePair<int, bool>)data;
			
			string[] row = DataBase.SelectWhere("FateSkill", pair.Key);
			
			cell.txtSkill.text = row[1];
			
			Function.SetGray(go, !pair.Value);
		}
	}
}
