using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero level-up screen: the hero devours up to five other heroes (never team members). The
/// screen previews the exp the materials give (the sum of their ExpEating), the level that exp
/// reaches, the stat gains and the gold cost, and sends HERO_DEVOUR. The hero's new values and the
/// removal of the materials arrive through the reply's changes, so the screen is rebuilt from
/// Global.Player afterwards.
/// </summary>
public class UIHeroUpgrade : BaseUIHeroUpgrade, IModal
{
	private const int MAX_STUFF = 5;

	public Hero upgradeHero;

	/// <summary>
	/// Chosen materials in slot order; a hero is either here or in the material list.
	/// </summary>
	private List<Hero> mStuffs = new List<Hero>();

	private int mOldLevel;
	private int mTaskId;

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME, null);

		mHttp.AddEventListener(Protocol.HERO_DEVOUR, HttpRequestEventHandler);
	}

	protected override void Terminate()
	{
		mHttp.RemoveEventListener(Protocol.HERO_DEVOUR, HttpRequestEventHandler);

		// A pending reply animation still holds the lock; release it with the screen.
		if (mTaskId != 0)
		{
			TaskManager.Remove(ref mTaskId);
			UIManager.Unlock();
		}

		base.Terminate();
	}

	/// <summary>
	/// Reopened through the back history the screen gets no SetHero call, so the hero is found
	/// again from the id SetHero stored.
	/// </summary>
	private void Start()
	{
		if (upgradeHero == null)
		{
			Hero hero = Global.Player.GetHero(RuntimeConfig.GetInt<UIHeroUpgrade>("heroId", 0));
			if (hero == null)
			{
				ReturnToHome(true);
				return;
			}
			SetHero(hero);
		}
	}

	public void SetHero(Hero hero)
	{
		upgradeHero = hero;
		RuntimeConfig.Set<UIHeroUpgrade>("heroId", hero.Id);

		mStuffs.Clear();
		Refresh();
	}

	/// <summary>
	/// True while one more material would still do something: the hero can level at all, a slot
	/// is free and the previewed level is below the cap. The guide keeps pointing at the list
	/// until this turns false.
	/// </summary>
	public bool CanUpgrade()
	{
		if (upgradeHero == null || !upgradeHero.CanUpgrade())
		{
			return false;
		}
		return mStuffs.Count < MAX_STUFF && GetTargetLevel() < GetMaxLevel();
	}

	#region Preview

	private int GetAddExp()
	{
		int exp = 0;
		foreach (Hero stuff in mStuffs)
		{
			exp += stuff.ExpEating;
		}
		return exp;
	}

	/// <summary>
	/// The lower of the player's hero cap and the configured maximum, as Hero.CanUpgrade checks.
	/// </summary>
	private int GetMaxLevel()
	{
		int maxLevel = Global.Player.MAX_HERO_UPGRADE_LEVEL;
		int configMax;
		if (Global.Config.TryGetValue("HERO_MAX_LEVEL", out configMax))
		{
			maxLevel = Mathf.Min(maxLevel, configMax);
		}
		return maxLevel;
	}

	/// <summary>
	/// HeroLevel column 1 is the total exp that finishes a level, so the hero passes level L while
	/// its total reaches that row; it stops at the cap or at the last row.
	/// </summary>
	private int GetTargetLevel()
	{
		int total = upgradeHero.ExpTotal + GetAddExp();
		int maxLevel = GetMaxLevel();
		int level = upgradeHero.Level;

		while (level < maxLevel)
		{
			int need = DataBase.SelectWhereInt("HeroLevel", 1, level);
			if (need <= 0 || total < need || DataBase.SelectWhere("HeroLevel", level + 1) == null)
			{
				break;
			}
			level++;
		}
		return level;
	}

	/// <summary>
	/// Exp gained times HeroLevel column 2 (资质消耗比例, a percentage: 100 = one gold an exp) of
	/// the hero's current level, floored.
	/// </summary>
	private int GetCost()
	{
		string[] row = DataBase.SelectWhere("HeroLevel", upgradeHero.Level);
		if (row == null)
		{
			return 0;
		}
		return Mathf.FloorToInt(GetAddExp() * float.Parse(row[2]) / 100f);
	}

	#endregion

	#region Display

	/// <summary>
	/// Rebuilds everything from upgradeHero and the chosen materials.
	/// </summary>
	private void Refresh()
	{
		Hero hero = upgradeHero;

		mHeroIconBox.SetIcon(hero.Quality);
		mHeroJob.job = hero.Job;
		mHeroStar.Set(hero.StarMax, hero.Star);
		mHeroModel.model = hero.Model;
		mTxtHeroName.text = hero.Name;
		mTxtHeroName.fontColor = Global.GetQuailtyColor(hero.Quality);

		mTxtHp.text = hero.HpMax.ToString();
		mTxtAttack.text = hero.Attack.ToString();
		mTxtDefense.text = hero.Defense.ToString();
		mTxtBroken.text = hero.Broken.ToString();

		FillHeroList();
		UpdateStuffInfo();
	}

	/// <summary>
	/// Every other hero outside the team. Baby and Prince heroes, the exp material, come first;
	/// then the cheapest heroes: lower quality, star and exp first.
	/// </summary>
	private void FillHeroList()
	{
		List<Hero> heroes = new List<Hero>();
		foreach (Hero hero in Global.Player.Heros.Values)
		{
			if (hero.Id == upgradeHero.Id || hero.InTeam || mStuffs.Contains(hero))
			{
				continue;
			}
			heroes.Add(hero);
		}

		heroes.Sort((Hero x, Hero y) =>
		{
			int rx = GetMaterialRank(x), ry = GetMaterialRank(y);
			if (rx != ry)
				return rx.CompareTo(ry);
			if (x.Quality != y.Quality)
				return x.Quality.CompareTo(y.Quality);
			if (x.Star != y.Star)
				return x.Star.CompareTo(y.Star);
			if (x.ExpTotal != y.ExpTotal)
				return x.ExpTotal.CompareTo(y.ExpTotal);
			return x.Id.CompareTo(y.Id);
		});

		mHeroList.clearDatas(true);
		foreach (Hero hero in heroes)
		{
			mHeroList.addData(hero);
		}
	}

	private static int GetMaterialRank(Hero hero)
	{
		if (hero.HeroId == Hero.Baby)
			return 0;
		if (hero.HeroId == Hero.Prince)
			return 1;
		return 2;
	}

	private void UpdateStuffInfo()
	{
		Hero hero = upgradeHero;

		// Five slots, the empty ones hold false.
		mStuffList.clearDatas(true);
		for (int i = 0; i < MAX_STUFF; i++)
		{
			mStuffList.addData(i < mStuffs.Count ? (object)mStuffs[i] : false);
		}

		int addExp = GetAddExp();
		int targetLevel = GetTargetLevel();

		// A hero on the last table row has no ExpMax; the bar then shows full.
		int expMax = Mathf.Max(1, hero.ExpMax);
		mHeroExpBar.SetValue(Mathf.Min(hero.Exp, expMax), addExp, expMax);

		if (addExp > 0)
		{
			mTxtExp.text = string.Format("{0}/{1} <font color='#00ff00'>+{2}</font>", hero.Exp, hero.ExpMax, addExp);
		}
		else
		{
			mTxtExp.text = string.Format("{0}/{1}", hero.Exp, hero.ExpMax);
		}

		if (targetLevel > hero.Level)
		{
			mTxtHeroLevel.text = string.Format("Lv.{0} → <font color='#00ff00'>Lv.{1}</font>", hero.Level, targetLevel);
			mTxtHpAdd.text = "+" + hero.GetHpAdd(targetLevel, hero.Quality, hero.Star);
			mTxtAttackAdd.text = "+" + hero.GetAttackAdd(targetLevel, hero.Quality, hero.Star);
			mTxtDefenseAdd.text = "+" + hero.GetDefenseAdd(targetLevel, hero.Quality, hero.Star);
			mTxtBrokenAdd.text = "+" + hero.GetBrokenAdd(targetLevel, hero.Quality, hero.Star);
		}
		else
		{
			mTxtHeroLevel.text = "Lv." + hero.Level;
			mTxtHpAdd.text = string.Empty;
			mTxtAttackAdd.text = string.Empty;
			mTxtDefenseAdd.text = string.Empty;
			mTxtBrokenAdd.text = string.Empty;
		}

		int cost = GetCost();
		mTxtCost.text = string.Format("<font color='{0}'>{1}</font>", Global.Player.Gold < cost ? "#ff0000" : "#ffffff", cost);
	}

	#endregion

	#region Lists

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = panel.getData(go) as Hero;

		if (panel == mHeroList)
		{
			if (hero == null)
				return;

			PanelHeroList.Cell cell = PanelHeroList.Get(go);
			cell.iconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv." + hero.Level);
			cell.heroStar.Set(hero.StarMax, hero.Star);
			cell.heroJob.job = hero.Job;
			cell.txtName.text = hero.Name;
			cell.txtExp.text = "经验+" + hero.ExpEating;
		}
		else if (panel == mStuffList)
		{
			PanelStuffList.Cell cell = PanelStuffList.Get(go);
			if (hero != null)
				cell.iconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv." + hero.Level);
			else
				cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY);
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		if (!isSelected || upgradeHero == null)
			return;

		Hero hero = panel.getData(go) as Hero;

		if (panel == mHeroList)
		{
			// The list only picks; nothing stays selected in it.
			panel.removeSelected(false, panel.getDataIndex(go));
			if (hero == null)
				return;

			if (mStuffs.Count >= MAX_STUFF)
			{
				UIManager.Message(string.Format("最多只能选择{0}个伙伴", MAX_STUFF), 3000);
				return;
			}
			if (GetTargetLevel() >= GetMaxLevel())
			{
				UIManager.Message("所选伙伴的经验已足够升到等级上限", 3000);
				return;
			}

			// The cell flies to the first empty slot, then returns to its place in the reused list
			// before the lists are rebuilt.
			UIManager.Lock();
			GameObject slot = mStuffList.getItem(mStuffs.Count);
			Transform target = slot != null ? slot.transform : mEffectHolder;
			Vector3 pos = go.transform.localPosition;

			EventDelegate.Add(TweenTransform.Begin(go, 0.2f, target).onFinished, () =>
			{
				Function.PlayParticle("UI_yingxionghecheng_01", target, true);
				go.transform.localPosition = pos;

				mStuffs.Add(hero);
				FillHeroList();
				UpdateStuffInfo();

				UIManager.Unlock();
			}, true);
		}
		else if (panel == mStuffList)
		{
			// Tapping a filled slot gives the material back to the list; empty slots hold false.
			if (hero == null)
				return;

			mStuffs.Remove(hero);
			FillHeroList();
			UpdateStuffInfo();
		}
	}

	#endregion

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go != mBtnOk.gameObject || upgradeHero == null)
			return;

		if (!upgradeHero.CheckCanUpgrade())
			return;

		if (mStuffs.Count == 0)
		{
			UIManager.Message("请在下方列表中选择用来升级的伙伴", 3000);
			return;
		}

		if (FastConsume.CanUseGold<UIHeroUpgrade>(GetCost()))
		{
			string[] ids = new string[mStuffs.Count];
			for (int i = 0; i < mStuffs.Count; i++)
			{
				ids[i] = mStuffs[i].Id.ToString();
			}

			mOldLevel = upgradeHero.Level;
			mHttp.Request(Protocol.PackHeroDevour(upgradeHero.Id, string.Join(",", ids)));
		}
	}

	/// <summary>
	/// HERO_DEVOUR reply: the materials fly into the hero, then the level-up effect plays (or the
	/// exp gain is shown) and the screen is rebuilt. The screen stays locked until then.
	/// </summary>
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		if (e.Type != Protocol.HERO_DEVOUR)
			return;

		int addExp = GetAddExp();
		mStuffs.Clear();

		UIManager.Lock();

		Dictionary<GameObject, Vector3> positions = new Dictionary<GameObject, Vector3>();
		foreach (GameObject item in mStuffList.getItemList())
		{
			if (mStuffList.getData(item) is Hero)
			{
				positions[item] = item.transform.localPosition;
				TweenTransform.Begin(item, 0.3f, mEffectHolder);
				TweenScale.Begin(item, 0.35f, Vector3.zero);
			}
			else
			{
				TweenScale.Begin(item, 0.25f, Vector3.zero);
			}
		}

		mTaskId = TaskManager.Timeout(() =>
		{
			mTaskId = 0;
			foreach (GameObject item in mStuffList.getItemList())
			{
				if (positions.ContainsKey(item))
				{
					item.transform.localPosition = positions[item];
				}
				TweenScale.Begin(item, 0.2f, Vector3.one);
			}

			Function.PlayParticle("UI_yingxionghecheng_01", mEffectHolder, true);

			// The same hero object was updated in place by the reply's changes.
			Hero hero = Global.Player.GetHero(upgradeHero.Id);
			if (hero != null)
			{
				upgradeHero = hero;
			}

			if (upgradeHero.Level > mOldLevel)
			{
				AudioManager.PlaySound(MusicType.HERO_LEVELUP);
				mHeroModel.PlayRandomAnim();
				UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.SUCCESS, UIUpgradeEffect.EffectText.SHENGJICHENGGONG, string.Format("'{0}'等级提升至'{1}'级", upgradeHero.Name, upgradeHero.Level), () =>
				{
					Refresh();
					UIManager.Unlock();
				});
			}
			else
			{
				UIManager.Popup(string.Format("<font color='#00ff00'>经验+{0}</font>", addExp), 3000);
				Refresh();
				UIManager.Unlock();
			}
		}, 400);
	}
}
