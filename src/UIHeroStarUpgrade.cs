using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero star-up screen: one other hero is consumed to raise the hero from Star to Star + 1. The
/// screen previews the stat gains of the next star, charges the gold of the hero's quality
/// (HeroColor column 4) and sends HERO_UPGRADESTAR; the new star and the removed material arrive
/// through the reply's changes.
/// </summary>
public class UIHeroStarUpgrade : BaseUIHeroStarUpgrade, IModal
{
	private const int FLASH_INTERVAL = 700;

	private Hero mHero;
	/// <summary>
	/// The hero in the single material slot, or null.
	/// </summary>
	private Hero mStuff;

	private int mOldStar;
	private int mFlashTaskId;
	private int mTaskId;
	private bool mFlashNext;

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME, null);

		// Tapping the filled slot gives the material back to the list.
		UIEventListener.Get(mStuffIconBox.gameObject).onClick = ButtonClickHandler;

		mHttp.AddEventListener(Protocol.HERO_UPGRADESTAR, HttpRequestEventHandler);
	}

	protected override void Terminate()
	{
		mHttp.RemoveEventListener(Protocol.HERO_UPGRADESTAR, HttpRequestEventHandler);
		TaskManager.Remove(ref mFlashTaskId);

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
		if (mHero == null)
		{
			Hero hero = Global.Player.GetHero(RuntimeConfig.GetInt<UIHeroStarUpgrade>("heroId", 0));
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
		mHero = hero;
		RuntimeConfig.Set<UIHeroStarUpgrade>("heroId", hero.Id);

		mStuff = null;
		Refresh();
	}

	private int GetCost()
	{
		return DataBase.SelectWhereInt("HeroColor", 4, mHero.Quality);
	}

	#region Display

	private void Refresh()
	{
		Hero hero = mHero;

		mHeroIconBox.SetIcon(hero.Quality);
		mHeroJob.job = hero.Job;
		mHeroModel.model = hero.Model;
		mTxtHeroName.text = hero.Name;
		mTxtHeroName.fontColor = Global.GetQuailtyColor(hero.Quality);
		mTxtHeroLevel.text = "Lv." + hero.Level;

		mTxtHp.text = hero.HpMax.ToString();
		mTxtAttack.text = hero.Attack.ToString();
		mTxtDefense.text = hero.Defense.ToString();
		mTxtBroken.text = hero.Broken.ToString();

		// The gains of the next star do not depend on the material, so they show at once.
		bool canStar = hero.CanUpgradeStar();
		if (canStar)
		{
			int star = hero.Star + 1;
			mTxtHpAdd.text = "+" + hero.GetHpAdd(hero.Level, hero.Quality, star);
			mTxtAttackAdd.text = "+" + hero.GetAttackAdd(hero.Level, hero.Quality, star);
			mTxtDefenseAdd.text = "+" + hero.GetDefenseAdd(hero.Level, hero.Quality, star);
			mTxtBrokenAdd.text = "+" + hero.GetBrokenAdd(hero.Level, hero.Quality, star);

			int cost = GetCost();
			mTxtCost.text = string.Format("<font color='{0}'>{1}</font>", Global.Player.Gold < cost ? "#ff0000" : "#ffffff", cost);
		}
		else
		{
			mTxtHpAdd.text = string.Empty;
			mTxtAttackAdd.text = string.Empty;
			mTxtDefenseAdd.text = string.Empty;
			mTxtBrokenAdd.text = string.Empty;
			mTxtCost.text = string.Empty;
		}
		mBtnOk.disabled = !canStar;

		// The star row alternates between the current and the next star, as the totem upgrade
		// screen alternates its level.
		TaskManager.Remove(ref mFlashTaskId);
		mFlashNext = false;
		mHeroStar.Set(hero.StarMax, hero.Star);
		if (canStar)
		{
			mFlashTaskId = TaskManager.Interval(FlashStar, FLASH_INTERVAL);
		}

		FillHeroList();
		UpdateStuff();
	}

	private void FlashStar()
	{
		mFlashNext = !mFlashNext;
		mHeroStar.Set(mHero.StarMax, mFlashNext ? mHero.Star + 1 : mHero.Star);
	}

	/// <summary>
	/// Every other hero except the material. Team heroes are listed but disabled; the usable
	/// ones come first, cheapest first (lower quality, star and exp).
	/// </summary>
	private void FillHeroList()
	{
		List<Hero> heroes = new List<Hero>();
		foreach (Hero hero in Global.Player.Heros.Values)
		{
			if (hero.Id == mHero.Id || hero == mStuff)
			{
				continue;
			}
			heroes.Add(hero);
		}

		heroes.Sort((Hero x, Hero y) =>
		{
			if (x.InTeam != y.InTeam)
				return x.InTeam ? 1 : -1;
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
			mHeroList.addData(hero, hero.InTeam);
		}
	}

	private void UpdateStuff()
	{
		if (mStuff != null)
		{
			mStuffIconBox.SetIcon(UIIconBox.IconType.HERO, mStuff.IconHead, mStuff.Quality, "Lv." + mStuff.Level);
		}
		else
		{
			mStuffIconBox.SetIcon(UIIconBox.IconType.EMPTY);
		}
	}

	#endregion

	#region List

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = panel.getData(go) as Hero;
		if (hero == null)
			return;

		PanelHeroList.Cell cell = PanelHeroList.Get(go);
		cell.iconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv." + hero.Level);
		cell.heroStar.Set(hero.StarMax, hero.Star);
		cell.heroJob.job = hero.Job;
		cell.txtName.text = hero.Name;

		// Marked the way the compound screen marks heroes it cannot take.
		if (panel.isDisabled(go))
		{
			cell.txtDesc.text = "已上阵";
			cell.bg.spriteName = "ui_bg_red";
		}
		else
		{
			cell.txtDesc.text = string.Empty;
			cell.bg.spriteName = "haoyou-tiaoxingban";
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		if (!isSelected || mHero == null)
			return;

		panel.removeSelected(false, panel.getDataIndex(go));

		Hero hero = panel.getData(go) as Hero;
		if (hero == null || hero.InTeam)
			return;

		// The cell flies into the slot; a hero already there goes back to the list.
		UIManager.Lock();
		Transform target = mStuffIconBox.transform;
		Vector3 pos = go.transform.localPosition;

		EventDelegate.Add(TweenTransform.Begin(go, 0.2f, target).onFinished, () =>
		{
			Function.PlayParticle("UI_yingxionghecheng_01", target, true);
			go.transform.localPosition = pos;

			mStuff = hero;
			FillHeroList();
			UpdateStuff();

			UIManager.Unlock();
		}, true);
	}

	#endregion

	protected override void ButtonClickHandler(GameObject go)
	{
		if (mHero == null)
			return;

		if (go == mStuffIconBox.gameObject)
		{
			if (mStuff != null)
			{
				mStuff = null;
				FillHeroList();
				UpdateStuff();
			}
		}
		else if (go == mBtnOk.gameObject)
		{
			if (!mHero.CheckCanUpgradeStar())
				return;

			if (mStuff == null)
			{
				UIManager.Message("请在下方列表中选择一个用来升星的伙伴", 3000);
				return;
			}

			if (FastConsume.CanUseGold<UIHeroStarUpgrade>(GetCost()))
			{
				mOldStar = mHero.Star;
				mHttp.Request(Protocol.PackHeroUpgradeStar(mHero.Id, mStuff.Id));
			}
		}
	}

	/// <summary>
	/// HERO_UPGRADESTAR reply: the material shrinks into the hero, then the success effect plays
	/// and the screen is rebuilt. The screen stays locked until then.
	/// </summary>
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		if (e.Type != Protocol.HERO_UPGRADESTAR)
			return;

		mStuff = null;
		UIManager.Lock();

		GameObject stuffGo = mStuffIconBox.gameObject;
		TweenScale.Begin(stuffGo, 0.35f, Vector3.zero);

		mTaskId = TaskManager.Timeout(() =>
		{
			mTaskId = 0;
			TweenScale.Begin(stuffGo, 0.2f, Vector3.one);
			Function.PlayParticle("UI_yingxionghecheng_01", mHeroIconBox.transform, true);

			// The same hero object was updated in place by the reply's changes.
			Hero hero = Global.Player.GetHero(mHero.Id);
			if (hero != null)
			{
				mHero = hero;
			}

			if (mHero.Star > mOldStar)
			{
				AudioManager.PlaySound(MusicType.HERO_LEVELUP);
				mHeroModel.PlayRandomAnim();
				UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.SUCCESS, UIUpgradeEffect.EffectText.SHENGJICHENGGONG, string.Format("'{0}'星级提升至'{1}'星", mHero.Name, mHero.Star), () =>
				{
					Refresh();
					UIManager.Unlock();
				});
			}
			else
			{
				Refresh();
				UIManager.Unlock();
			}
		}, 400);
	}
}
