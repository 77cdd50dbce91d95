/*
 * Lets the player pick two owned heroes as ingredients for a hero formula item and sends them to
 * the server to be composed. SetCompound reads the formula row and fills the header with the
 * result hero, or with a generic quality card for the random kind. It also builds the candidate
 * list and a per-hero flag saying whether the hero meets either slot's rule. The two slots live in
 * stuffList: tapping a list cell animates it into the first empty slot it fits, clicking a slot
 * empties it, and each change rebuilds the list and the slot display. A hero on the team must
 * first be taken off through a separate request, and a compose reply plays the merge effects and
 * then opens the reward card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UIHeroCompound : BaseUIHeroCompound, IModal
{
	private Item item;
	private Player player;

	private bool isRandType;
	private ArrayList needHeroList;

	/// <summary>
	/// Fixed two-entry list, one entry per ingredient slot, where null means the slot is empty; it
	/// is indexed in parallel with needHeroList, so it must keep exactly two entries.
	/// </summary>
	private List<Hero> stuffList = new List<Hero>(2) { null, null };
	private List<Hero> heroList;
	/// <summary>
	/// True when the hero meets the star requirement of at least one slot; this drives the sort
	/// order and which cells are shown disabled.
	/// </summary>
	private Dictionary<Hero, bool> heroFlagDict;
	/// <summary>
	/// Team member the player was asked to take off the team; the list scrolls back to it when the
	/// HERO_SETPOSITION reply arrives.
	/// </summary>
	private Hero curSelectedHero;

	protected override void Initialite() 
	{
		base.Initialite(HomeButtonType.HOME, "heroFormula");
		
		player = Global.Player;

		UIEventListener.Get(mIconBox1.gameObject).onClick = ButtonClickHandler;
		UIEventListener.Get(mIconBox2.gameObject).onClick = ButtonClickHandler;

		mHttp.AddEventListener(Protocol.HERO_COMPOSE, HttpRequestEventHandler);
		mHttp.AddEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
	}

	protected override void Terminate()
	{
		mHttp.RemoveEventListener(Protocol.HERO_COMPOSE, HttpRequestEventHandler);
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);

		base.Terminate();
	}
	
	/// <summary>
	/// The optional stuff prefills slot index (0 or 1) and is not checked against that slot's rule.
	/// </summary>
	public void SetCompound(Item item, Hero stuff = null, int index = 0)
	{
		this.item = item;

		string[] fdat = DataBase.SelectWhere("HeroFormula", item.EntryId);

		isRandType = int.Parse(fdat[1]) == 2;

		if (isRandType)
		{
			mBgHero.gameObject.SetActive(true);
			mHeroModel.enabled = false;
			mTxtHeroName.text = item.Name;
			mHeroIconBox.SetIcon(item.Quality);
			mHeroJob.job = 0;
		}
		else
		{
			mBgHero.gameObject.SetActive(false);
			
			string[] dat = DataBase.SelectWhere("Hero", int.Parse(fdat[4]));

			mTxtHeroName.text = dat[2];
			mHeroIconBox.SetIcon(int.Parse(dat[6]));
			mHeroModel.enabled = true;
			mHeroModel.model = int.Parse(dat[29]);
			mHeroJob.job = int.Parse(dat[5]);
		}
		
        heroList = new List<Hero>();

		// Column 3 holds conditions separated by ';', and each is split by '|' into [quality or
		// hero id, minimum star]; only the first two conditions are read.
		needHeroList = Function.Split(fdat[3], ";", new string[] { "|" });

		ArrayList cond1 = (ArrayList)needHeroList[0];
		ArrayList cond2 = (ArrayList)needHeroList[1];
		// isRandType is reassigned here from column 2, and this value is the one used by the
		// candidate scan, the slot icons and IsSuitable.
		isRandType = int.Parse(fdat[2]) == 2;
		int star1 = int.Parse((string)cond1[1]), star2 = int.Parse((string)cond2[1]);
		
		heroFlagDict = new Dictionary<Hero, bool>();

		if (isRandType) 
		{
			int quality1 = int.Parse((string)cond1[0]), quality2 = int.Parse((string)cond2[0]);
			bool legal1 = false, legal2 = false;

			foreach (Hero hero in player.Heros.Values) 
			{
				// Heroes that match either slot's quality are listed even when their star is too
				// low; they appear disabled.
				if (hero.Quality != quality1 && hero.Quality != quality2) continue;
				
				heroList.Add(hero);

				legal1 = hero.Quality == quality1 && hero.Star >= star1;
				legal2 = hero.Quality == quality2 && hero.Star >= star2;
				// For example, with slot rules quality 3 at star 2 and quality 3 at star 4, a
				// quality-3 hero at star 3 is flagged true through the first slot.
				heroFlagDict.Add(hero, legal1 || legal2);
			}
		}
		else 
		{
			int heroId1 = int.Parse((string)cond1[0]), heroId2 = int.Parse((string)cond2[0]);
			bool legal1 = false, legal2 = false;
			
			foreach (Hero hero in player.Heros.Values) 
			{
				if (hero.HeroId != heroId1 && hero.HeroId != heroId2) continue;
				
				heroList.Add(hero);
				
				legal1 = hero.HeroId == heroId1 && hero.Star >= star1;
				legal2 = hero.HeroId == heroId2 && hero.Star >= star2;
				heroFlagDict.Add(hero, legal1 || legal2);
			}
		}
		
		// The prefilled hero is set before the list is filled so that it is left out of the list.
		stuffList[index] = stuff;
		
        FillHeroList(true);
        UpdateHeroStuffList();
	}

	/**
	 * 填充列表,负责筛选,排序
	 */
	private void FillHeroList(bool sort)
	{
		if (sort)
		{
			// Qualifying heroes come first, then heroes off the team before those on it, then
			// lower ExpTotal first; e.g. A (qualifies, off team, 500 exp), B (qualifies, on team,
			// 100) and C (does not qualify) sort as A, B, C.
			heroList.Sort((Hero x, Hero y) => {
				if (heroFlagDict[x] && !heroFlagDict[y])
					return -1;
				if (!heroFlagDict[x] && heroFlagDict[y])
					return 1;
				if (x.Position > 0 && y.Position == 0)
					return 1;
				if (x.Position == 0 && y.Position > 0)
					return -1;
				return x.ExpTotal.CompareTo(y.ExpTotal);
			});
		}
		
		mHeroList.clearDatas(true);

		foreach (Hero hero in heroList) 
		{
			if (stuffList.Contains(hero))
				continue;

			// The second argument marks under-starred heroes disabled, and OnContentUpdate draws
			// those cells red.
			mHeroList.addData(hero, !heroFlagDict[hero]);
		}
	}

	/**
	 * 更新材料状态
	 */
	private void UpdateHeroStuffList()
	{
		bool has1 = UpdateHeroStuff(stuffList[0], (ArrayList)needHeroList[0], mIconBox1, mHeroStar1);
		bool has2 = UpdateHeroStuff(stuffList[1], (ArrayList)needHeroList[1], mIconBox2, mHeroStar2);

		int level = 0;
		// The header shows the highest level among the placed ingredients, or nothing when both
		// slots are empty.
		if (has1) level = Mathf.Max(stuffList[0].Level, level);
		if (has2) level = Mathf.Max(stuffList[1].Level, level);

		mTxtHeroLevel.text = level == 0 ? string.Empty : "LV." + level;

		mBtnOk.disabled = !(has1 && has2);
	}

	/**
	 * 更新具体材料显示
	 */
	private bool UpdateHeroStuff(Hero hero, ArrayList obj, UIIconBox iconBox, UIHeroStar heroStar)
	{
		int id = int.Parse((string)obj[0]);
		int star = int.Parse((string)obj[1]);

		if (hero == null) 
		{
			// An empty slot shows the requirement: a quality placeholder for the random kind,
			// otherwise a greyed icon of the required hero, with the star row at full size.
			if (isRandType) 
				iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, id, Global.GetQualityString(id), false, null, string.Empty);
			else
				iconBox.SetIcon(ItemType.Hero, id, string.Empty, true);
			
			heroStar.Set(star, star, true);

			heroStar.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else 
		{	
			iconBox.SetIcon(ItemType.Hero, hero.HeroId, "Lv." + hero.Level, false);
			heroStar.Set(hero.StarMax, hero.Star, false);

			heroStar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}

		return hero != null;
	}

	protected override void ButtonClickHandler(GameObject go) 
	{
		if (go == mBtnOk.gameObject)
		{
			//合成界面的合成次数
			if(item.Quality >= 2 && item.Quality <= 4)
				Global.Player.AddCompoundCount((CompoundType)item.Quality);

			// Sends both ingredient ids as "id1,id2"; the button is enabled only when both slots
			// are filled.
			mHttp.Request(Protocol.PackHeroCompose(item.EntryId, string.Format("{0},{1}", stuffList[0].Id, stuffList[1].Id)));
		}
		else if (go == mIconBox1.gameObject)
		{
			RemoveStuff(0);
		}
		else if (go == mIconBox2.gameObject)
		{
			RemoveStuff(1);
		}
	}

	/**
	 * 拖回材料
	 */
	private void RemoveStuff(int index)
	{
		if (stuffList[index] == null) return;

		stuffList[index] = null;
		
		FillHeroList(false);
		UpdateHeroStuffList();
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = panel.getData(go) as Hero;
		PanelHeroList.Cell cell = PanelHeroList.Get(go);

		cell.iconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv." + hero.Level, false, null, string.Empty);
		cell.txtName.text = hero.Name;
		cell.heroJob.job = hero.Job;
		cell.heroStar.Set(hero.StarMax, hero.Star, false);
		
		if (panel.isDisabled(go))
		{
			cell.txtInfo.text = "星级不足";
			cell.bg.spriteName = "ui_bg_red";
		}
		else 
		{
			cell.bg.spriteName = "haoyou-tiaoxingban";
			cell.txtInfo.text = hero.Position > 0 ? "已上阵" : string.Empty;
		}
	}

    /**
     * 是否能够用作当前材料
     */
    private bool IsSuitable(Hero hero, ArrayList condition)
	{
		int id = int.Parse((string)condition[0]);
		int star = int.Parse((string)condition[1]);

		if (isRandType) 
		{
			if (hero.Quality == id && hero.Star >= star)
				return true;
		}
		else 
		{
			if (hero.HeroId == id && hero.Star >= star)
				return true;
		}
		
		return false;
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		Hero hero = panel.getData(go) as Hero;
		
		int index = -1;
		
		// Takes the first empty slot whose rule the hero meets; if no slot fits, the tap does
		// nothing.
		for (int i = 0; i < stuffList.Count; i++) 
		{
			if (stuffList[i] != null)
				continue;
			
			if (IsSuitable(hero, (ArrayList)needHeroList[i])) 
			{
				index = i;
				break;
			}
		}
		
		if (index < 0)
			return;
		
		if (hero.Position > 0)
		{
			// Taking the last team member off is refused; otherwise the player confirms and a
			// position-0 request is sent, and no slot is filled yet.
			if (Global.Player.InTeamNum > 1)
			{
				curSelectedHero = hero;

				UIManager.Confirm("上阵的伙伴不能用来合成，是否下阵？\n\n<font size='20'>PS：合成后记得设置新的伙伴上阵哦！</font>", 
				(bool result) => 
				{
					if (result)
						mHttp.Request(Protocol.PackHeroSetPosition(hero.Position, 0));
				}, "下阵");
			}
			else 
			{
				UIManager.Alert("当前阵上仅剩一名伙伴，无法下阵");
			}

			return;
		}
		
		// The slot is claimed before the tween, and the UI stays locked until the callback
		// finishes.
		stuffList[index] = hero;
		
		UIManager.Lock();

		Transform target = (index == 0 ? mIconBox1 : mIconBox2).transform;
		Vector3 pos = go.transform.localPosition;
		
		// Move
		EventDelegate.Add(TweenTransform.Begin(go, 0.2f, target).onFinished, () => 
		{
			Function.PlayParticle("UI_yingxionghecheng_01", target);
			
			// The cell goes back to its original spot because the list reuses it, and FillHeroList
			// then drops the placed hero from the list.
			go.transform.localPosition = pos;

			FillHeroList(false);
			UpdateHeroStuffList();
			
			UIManager.Unlock();
		}, true);
	}
	
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		if (e.Type == Protocol.HERO_SETPOSITION)
		{
			// After a hero is taken off the team, the list is resorted and scrolled to it so it
			// can be picked.
			FillHeroList(true);
			mHeroList.gotoData(curSelectedHero);

			return;
		}
		
		UIManager.Lock();
		
		Function.PlayParticle("UI_yingxionghecheng_01", mIconBox1.transform);
		Function.PlayParticle("UI_yingxionghecheng_01", mIconBox2.transform);
		//合成成消耗材料闪现
		mHeroStar1.gameObject.SetActive(false);
		mHeroStar2.gameObject.SetActive(false);
		
		TweenPosition.Begin(mHero1.gameObject, 0.3f, mEffectPos.transform.localPosition);
		TweenPosition.Begin(mHero2.gameObject, 0.3f, mEffectPos.transform.localPosition);
		TweenScale.Begin(mHero1.gameObject, 0.3f, Vector3.zero);
		TweenScale.Begin(mHero2.gameObject, 0.3f, Vector3.zero);

		Reward rewardHero = null;
		
		// The first hero-type entry in Reward.rewards is the composed hero shown on the card.
		foreach (Reward reward in Reward.rewards) 
		{
			if (reward.type == ItemType.Hero) 
			{
				rewardHero = reward;
				break;
			}
		}
		
		// The 300 ms wait lets the 0.3 s shrink tweens finish; the card opens 1 s after the second
		// effect, and closing it returns home.
		TaskManager.Timeout(() => 
		{
			Function.PlayParticle("UI_yingxionghecheng_02", mEffectPos);

			TaskManager.Timeout(() => UIManager.Open<UIRewardCard>().Show(rewardHero, () => ReturnToHome(false)), 1000);
		}, 300);
	}
}
