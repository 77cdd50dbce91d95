/*
 * Runs the screen where a chosen transformer is fed level-up items. Init stores the transformer id
 * in RuntimeConfig, Start reads it back, and Refresh copies the current stats into the mOld fields
 * and fills the labels. Each counter change runs onCountUpdate, which prices the batch, predicts
 * the resulting level and starts a ChangeAlpha task that cross-fades the old and new panels.
 * Confirming sends the level-up request. Its response locks the UI and starts a timed task that
 * steps the fake fields from the snapshot toward the transformer's current values, and the task
 * ends in Refresh and Unlock.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;

public class UITransformerLevelUp : BaseUITransformerLevelUp, IModal
{
	/// <summary>
	/// Item consumed here: used as the Props table key, for the inventory check and as the item id
	/// in the level-up request.
	/// </summary>
	public static int TRANSFORMER_LEVELUP_ITEMID = 2;

	private Transformer transformer;

	/// <summary>
	/// Props table row for that item. Column 10 is read as the experience one item gives and column
	/// 2 as its name.
	/// </summary>
	private string[] item;

	/// <summary>
	/// TaskManager handles, nonzero while their task runs: mTaskId drives the panel cross-fade and
	/// mTaskId2 drives the experience animation.
	/// </summary>
	private int mTaskId;

	private int mTaskId2;

	/// <summary>
	/// Stats captured by Refresh before any request. The animation starts from these, and the
	/// attack label during level-ups is rebuilt from them.
	/// </summary>
	private int mOldLevel;

	private int mOldExp;

	private int mOldClearExp;

	private int mOldClearExpMax;

	private int mOldAtk;

	private int mOldAtkAdd;

	private int mOldHp;

	private int mOldHpAdd;

	/// <summary>
	/// Working values of the experience animation. They are reset from the mOld snapshot on each
	/// response and advanced by FakeAddExp.
	/// </summary>
	private int fakeExp;

	private int fakeExpMax;

	private int fakeClearExp;

	private int fakeClearExpMax;

	private int fakeLevel;

	private string[] fakeLevelInfo;

	private int fakeLastExpMax;

	private int fakeLastAddAtk;

	private int fakeLastAddHp;

	private int fakeTotalExp;

	/// <summary>
	/// Looping sound started by the animation. It is destroyed when the animation finishes or the
	/// screen terminates.
	/// </summary>
	private AudioSource aSource;

	private float mDeltaAlpha;

	/// <summary>
	/// Cross-fade position, swung between -0.5 and 1.5 by ChangeAlpha. Starting at -0.5 makes the
	/// first tick pick an upward step.
	/// </summary>
	private float mTotalAlpha = -0.5f;

	/// <summary>
	/// Write-only: shows the gold cost and turns it red when the player's gold is below it. The OK
	/// handler parses this label text back, so the value must be an integer string.
	/// </summary>
	private string Cost
	{
		set
		{
			this.mTxtCost.text = value;
			int cost = int.Parse(value);
			this.mTxtCost.fontColor = ((Global.Player.Gold < cost) ? new Color32(192, 22, 0, 255) : new Color32(255, 255, 255, 255));
		}
	}

	protected override void Initialite()
	{
		base.Initialite(UIBase.HomeButtonType.HOME, null);
		// Every counter change re-prices the batch and re-predicts the level through
		// onCountUpdate.
		this.mCounter.onCountUpdate = new UICounter.OnCountUpdate(this.onCountUpdate);
		this.item = DataBase.SelectWhere("Props", UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID);
		this.mItemIconBox.SetIcon(ItemType.Item, UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID, string.Empty, false);
		this.mItemIconBox.SetTips(new Item(UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID, 0));
		this.mTxtExpAdd.text = string.Format("经验+{0}", this.item[10]);
		this.mTxtItemName.text = this.item[2];
		this.mTxtTotalExp.text = string.Empty;
		// Only the level-up response is listened for, and Terminate removes the same handler.
		this.mHttp.AddEventListener(Protocol.MB_UPDATEUSERMBLEVEL, new Action<BaseEvent>(this.HttpRequestEventHandler));
	}

	private void Start()
	{
		// The id comes from RuntimeConfig, written by Init before the screen starts, and Terminate
		// writes it back again.
		int transformerId = RuntimeConfig.GetInt<UITransformerLevelUp>("transformerId", 0);
		if (Global.Player.Transformers.ContainsKey(transformerId))
		{
			this.transformer = Global.Player.Transformers[transformerId];
		}
		this.Refresh();
	}

	public void Init(Transformer t)
	{
		RuntimeConfig.Set<UITransformerLevelUp>("transformerId", t.Id);
	}

	private void Refresh()
	{
		Transformer transformer = this.transformer;
		// When the transformer can no longer level up, the screen returns home instead of showing
		// the form.
		if (!transformer.CheckCanLevelUp())
		{
			this.ReturnToHome(true);
			return;
		}
		// This snapshot lets the response animation replay the gain from the state before the
		// request.
		this.mOldLevel = transformer.Level;
		this.mOldExp = transformer.Exp;
		this.mOldClearExp = transformer.ClearExp;
		this.mOldClearExpMax = transformer.ClearExpMax;
		this.mOldAtk = (int)transformer.Attack;
		this.mOldHp = (int)transformer.Hp;
		this.mOldAtkAdd = transformer.LevelAddAtk;
		this.mOldHpAdd = transformer.LevelAddHp;
		this.mTxtCore.text = string.Format("内核等级：{0}", Transformer.UpgradeName(transformer.Star));
		this.mTxtLv.text = string.Format("LV.{0}", transformer.Level.ToString());
		this.mTxtLevel.text = string.Format("LV.{0}", transformer.Level.ToString());
		this.mTxtName.text = transformer.Name.ToString();
		this.mIconBox.SetIcon(transformer.Quality);
		this.mTxtAtk.text = transformer.Attack.ToString();
		this.mModel.model = transformer.Model;
		this.mExpBar.SetValue((float)transformer.ClearExp, (float)transformer.ClearExpMax);
		int itemCount = Global.Player.GetItemCount(UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID);
		this.mCounter.Max = itemCount;
		// The counter starts at one item when any are owned, and at zero otherwise.
		this.mCounter.Count = ((itemCount <= 0) ? 0 : 1);
		this.mTxtAtkAdd.text = string.Empty;
		this.mTxtExpBar.text = string.Format("{0}/{1}", transformer.ClearExp, transformer.ClearExpMax);
		NGUITools.SetActiveSelf(this.mTagInTeam.gameObject, transformer.InTeam);
	}

	protected override void Terminate()
	{
		if (this.aSource != null)
		{
			UnityEngine.Object.Destroy(this.aSource);
		}
		RuntimeConfig.Set<UITransformerLevelUp>("transformerId", this.transformer.Id);
		TaskManager.Remove(ref this.mTaskId);
		TaskManager.Remove(ref this.mTaskId2);
		this.mHttp.RemoveEventListener(Protocol.MB_UPDATEUSERMBLEVEL, new Action<BaseEvent>(this.HttpRequestEventHandler));
		base.Terminate();
	}

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		// Input stays locked until FakeAddExp finishes and Refresh has run.
		UIManager.Lock(null);
		// Stops the cross-fade, and the next lines show only the old panel while the real gain
		// animates.
		if (this.mTaskId != 0)
		{
			TaskManager.Remove(ref this.mTaskId);
		}
		this.mTweenPanelNew.alpha = 0f;
		this.mTweenPanelOld.alpha = 1f;
		this.mExpBar.ChangeValue = 0f;
		this.fakeLevel = this.mOldLevel;
		this.fakeExp = this.mOldExp;
		this.fakeClearExp = this.mOldClearExp;
		this.fakeClearExpMax = this.mOldClearExpMax;
		this.fakeLastAddAtk = this.mOldAtkAdd;
		this.fakeLastAddHp = this.mOldHpAdd;
		// The total-experience label starts at items used times experience per item, and each step
		// counts it down.
		this.fakeTotalExp = this.mCounter.Count * int.Parse(this.item[10]);
		this.aSource = null;
		// Every 20 units the bar advances by 3% of the current level's cap, rounded up. With a cap
		// of 1000, each step adds 30, so a full level takes 34 steps.
		this.mTaskId2 = TaskManager.Interval(delegate
		{
			int step = Mathf.CeilToInt((float)this.fakeClearExpMax * 0.03f);
			this.FakeAddExp(step);
		}, 20);
		UIHomeworldMenu homeworldMenu = UIManager.Get<UIHomeworldMenu>();
		if (homeworldMenu != null)
		{
			// Flags the homeworld menu so it picks up the changed transformer.
			homeworldMenu.RefreshTransformer = true;
		}
	}

	private void FakeAddExp(int exp)
	{
		// Steps until the fake total reaches the transformer's current experience, then the else
		// branch stops the task.
		if (this.fakeExp < this.transformer.Exp)
		{
			// A level-up step is shown only below both level caps, only while the fake level is
			// under the real level, and only when this step would overflow the displayed bar.
			bool reachedMaxLevel = this.fakeLevel >= 100 || this.fakeLevel >= Global.Player.MAX_OTHER_UPGRADE_LEVEL;
			if (!reachedMaxLevel && this.fakeLevel < this.transformer.Level && this.fakeClearExp + exp > this.fakeClearExpMax)
			{
				AudioManager.PlaySound("UI_SoundNormal14");
				Function.PlayParticle("UI_tkz_shengjigx", this.mEffPos, true, null);
				this.fakeLevel++;
				// Table row for the new fake level. Columns 4 and 5 are read as its attack and
				// health bonuses.
				this.fakeLevelInfo = Transformer.GetLevelInfo(this.transformer.Quality, this.fakeLevel);
				this.fakeExpMax = Transformer.GetLevelExpMax(this.transformer.Quality, this.fakeLevel, this.fakeLevelInfo);
				this.fakeLastExpMax = Transformer.GetLevelExpMax(this.transformer.Quality, Mathf.Max(1, this.fakeLevel - 1));
				this.fakeExp += exp;
				// Clamped so the fake total never passes the real experience.
				this.fakeExp = Mathf.Min(this.fakeExp, this.transformer.Exp);
				this.fakeTotalExp -= exp;
				this.fakeTotalExp = Mathf.Max(0, this.fakeTotalExp);
				// ClearValue rewrites the bar value and its cap for the new level from the totals
				// and the previous level's cap.
				Transformer.ClearValue(ref this.fakeClearExp, this.fakeExp, this.fakeLastExpMax, this.fakeLevel);
				Transformer.ClearValue(ref this.fakeClearExpMax, this.fakeExpMax, this.fakeLastExpMax, this.fakeLevel);
				this.mTxtLv.text = string.Format("LV.{0}", this.fakeLevel.ToString());
				this.mTxtLevel.text = string.Format("LV.{0}", this.fakeLevel.ToString());
				int levelAtk = int.Parse(this.fakeLevelInfo[4]);
				int levelHp = int.Parse(this.fakeLevelInfo[5]);
				int atkGain = levelAtk - this.fakeLastAddAtk;
				int hpGain = levelHp - this.fakeLastAddHp;
				// Attack shown is the old attack with the old level bonus swapped for the new one.
				// For example, 500 with an old bonus of 40 and a new bonus of 55 shows 515.
				this.mTxtAtk.text = (this.mOldAtk + levelAtk - this.mOldAtkAdd).ToString();
				// Popup gains are measured against the last shown bonus, which is then stored, so
				// consecutive level-ups each show only their own gain.
				UIManager.Popup(string.Format("<font color='#00ff00'>攻击+{1}\n血量+{2}</font>", this.fakeLevel, atkGain, hpGain), 3000);
				this.fakeLastAddAtk = levelAtk;
				this.fakeLastAddHp = levelHp;
			}
			else
			{
				this.fakeExp += exp;
				// Only the part of the step below the real experience fills the bar. With fakeExp
				// 980, a step of 30 and real 1000, fakeExp becomes 1010 and the bar grows by 20.
				if (this.fakeExp > this.transformer.Exp)
				{
					this.fakeClearExp += Mathf.Max(0, exp - (this.fakeExp - this.transformer.Exp));
				}
				else
				{
					this.fakeClearExp += exp;
				}
				this.fakeTotalExp -= exp;
				// The sound starts once per animation, because each response resets the field to
				// null.
				if (this.aSource == null)
				{
					this.aSource = AudioManager.PlaySound("UI_SoundNormal14", true, false);
				}
			}
			this.mTxtExpBar.text = string.Format("{0}/{1}", this.fakeClearExp, this.fakeClearExpMax);
			this.mExpBar.SetValue((float)this.fakeClearExp, (float)this.fakeClearExpMax);
			this.mTxtTotalExp.text = string.Format("总经验+{0}", Mathf.Max(this.fakeTotalExp, 0));
		}
		else
		{
			if (this.aSource != null)
			{
				UnityEngine.Object.Destroy(this.aSource);
			}
			TaskManager.Remove(ref this.mTaskId2);
			// The success effect plays only when the real level rose. Refresh and Unlock then wait
			// for the effect's callback.
			if (this.mOldLevel < this.transformer.Level)
			{
				this.mModel.PlayRandomAnim();
				UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.SUCCESS, UIUpgradeEffect.EffectText.SHENGJICHENGGONG, string.Format("恭喜机械兽等级提升至<font color='#00ff00'>{0}</font>!", this.fakeLevel), delegate
				{
					this.Refresh();
					UIManager.Unlock();
				});
			}
			else
			{
				this.Refresh();
				UIManager.Unlock();
			}
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == this.mBtnOk.gameObject)
		{
			// Ownership of one item is checked first. Without it, a dialog offers to replace this
			// screen with the shop.
			if (FastConsume.CanUseItem(UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID, 1))
			{
				if (this.mCounter.Count > 0)
				{
					// The cost is read back from the label that the Cost setter filled.
					if (FastConsume.CanUseGold<UITransformerLevelUp>(int.Parse(this.mTxtCost.text)))
					{
						this.mHttp.Request(Protocol.PackMbUpdateUserMbLevel(this.transformer.Id, UITransformerLevelUp.TRANSFORMER_LEVELUP_ITEMID, this.mCounter.Count));
					}
				}
				else
				{
					UIManager.Message("请添加需要使用的数量,点击“+”按钮", 3000);
				}
			}
			else
			{
				UIManager.Confirm(string.Format("背包中没有足够的<font color='{0}'>{1}</font>，是否前往商城购买？", Global.GetQualityHexColor(int.Parse(this.item[6])), this.item[2]), "提示", delegate(bool bl)
				{
					if (bl)
					{
						UIManager.Replace<UITransformerLevelUp, UIShop>().InitShopPage(ShopPage.SHOP_SHOP, 1);
					}
				}, "前往", "关闭", UIRichText.Direction.Left);
			}
		}
	}

	private void onCountUpdate()
	{
		// Predicts the outcome of using Count items without changing the transformer.
		int addExp = this.mCounter.Count * int.Parse(this.item[10]);
		this.mExpBar.ChangeValue = (float)addExp;
		string[] levelInfo = this.transformer.LevelInfo;
		// The cost is Count times column 7 of the current level row.
		this.Cost = (this.mCounter.Count * int.Parse(levelInfo[7])).ToString();
		int newLevel = this.transformer.Level;
		int totalExp = this.transformer.Exp + addExp;
		// Walks up the level table while the cumulative experience reaches the row's column 6. For
		// example, 900 plus 300 gives 1200: if the current row needs 1000 and the next row needs
		// 1500, newLevel rises by one. The walk also stops when no row matches columns 1 to 3 with
		// the values 1, quality and next level.
		for (;;)
		{
			int expMax = int.Parse(levelInfo[6]);
			if (totalExp < expMax)
			{
				break;
			}
			levelInfo = DataBase.SelectWhere("MachinePetLevel", new int[]
			{
				1,
				2,
				3
			}, new string[]
			{
				"1",
				this.transformer.Quality.ToString(),
				(newLevel + 1).ToString()
			});
			if (levelInfo == null)
			{
				break;
			}
			newLevel++;
		}
		this.mTxtTotalExp.text = string.Format("总经验+{0}", addExp);
		// The cross-fade restarts only when the predicted level differs from the snapshot level.
		// Otherwise the old panel is shown alone.
		if (this.mTaskId != 0)
		{
			TaskManager.Remove(ref this.mTaskId);
		}
		if (newLevel != this.mOldLevel)
		{
			this.mTweenPanelNew.alpha = 0f;
			this.mTotalAlpha = -0.5f;
			this.mTaskId = TaskManager.Interval(new Action(this.ChangeAlpha), 10);
		}
		else
		{
			this.mTweenPanelNew.alpha = 0f;
			this.mTweenPanelOld.alpha = 1f;
		}
		// When items are added, the bar text shows the would-be value in green.
		this.mTxtExpBar.text = ((addExp <= 0) ? string.Format("{0}/{1}", this.transformer.ClearExp, this.transformer.ClearExpMax) : string.Format("<font color='#00ff00'>{0}</font>/{1}", this.transformer.ClearExp + addExp, this.transformer.ClearExpMax));
		this.mTxtLvNew.text = string.Format("LV.{0}", newLevel);
		this.UpdateUpgradeValue(newLevel - this.transformer.Level);
	}

	private void ChangeAlpha()
	{
		// Bounces mTotalAlpha between -0.5 and 1.5 in steps of 0.02, which is 100 ticks per sweep.
		// The old panel always gets the complement.
		if (this.mTotalAlpha >= 1.5f)
		{
			this.mDeltaAlpha = -0.02f;
		}
		else if (this.mTotalAlpha <= -0.5f)
		{
			this.mDeltaAlpha = 0.02f;
		}
		this.mTotalAlpha += this.mDeltaAlpha;
		this.mTweenPanelNew.alpha = this.mTotalAlpha;
		this.mTweenPanelOld.alpha = 1f - this.mTotalAlpha;
	}

	private void UpdateUpgradeValue(int upgradeLevel)
	{
		int atkAdd = 0;
		int hpAdd = 0;
		// The shown bonus is the target row's column 4 minus the current level bonus, and it
		// appears only when positive.
		if (upgradeLevel > 0)
		{
			int level = this.transformer.Level;
			int targetLevel = level + upgradeLevel;
			string[] levelInfo = DataBase.SelectWhere("MachinePetLevel", new int[]
			{
				1,
				2,
				3
			}, new string[]
			{
				"1",
				this.transformer.Quality.ToString(),
				targetLevel.ToString()
			});
			atkAdd = int.Parse(levelInfo[4]) - this.transformer.LevelAddAtk;
			hpAdd = int.Parse(levelInfo[5]) - this.transformer.LevelAddHp;
		}
		this.mTxtAtkAdd.text = ((atkAdd <= 0) ? string.Empty : ("+" + atkAdd.ToString()));
	}
}
