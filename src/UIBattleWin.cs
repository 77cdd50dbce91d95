/*
 * Runs the battle victory screen as a chain of timed animations: Initialite hides every result
 * panel and starts the background scale, whose finish slides in two swords, then stars or a win
 * icon scale in, and only then End picks a result page by dungeon type or replay mode. Pages read
 * rewards from the shared Reward.rewards list and battle data from the BattleGlobe dungeon, then
 * arm the end buttons through mBattleEndBtn. Pending TaskManager timeouts are held in id fields so
 * Terminate can cancel them if the window closes mid-animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleWin : BaseUIBattleWin
{
	private const float BG_SCALE_TIME = 0.4f;

	private const float SWORD_MOVE_TIME = 0.3f;

	private const int SWORD_DURATION_TIME = 250;

	private const int SWORD_EFFECT_TIME = 250;

	private const float ICON_SCALE_TIME = 0.5f;

	private const float START_SCALE_SIZE = 2f;

	private const float ITEM_SCALE_TIME = 0.4f;

	private const float ITEM_SCALE_SIZE = 2f;

	private const float ITEM_SPACE_TIME = 0.05f;

	private EnumDungeonType dungeonType;

	/// <summary>
	/// Ids of pending TaskManager timeouts, passed by ref to TaskManager.Remove in Terminate so no
	/// callback runs on a closed window.
	/// </summary>
	private int swordDurationTaskId;

	private int swordEffectTaskId;

	private int swordEffectTaskId2;

	private int movieEndTaskId;

	/// <summary>
	/// Sum of gold drops from CalucDrop; gold goes here rather than into dropList, so it never
	/// appears as an item icon.
	/// </summary>
	private int rewardGold;

	/// <summary>
	/// Next level that triggers the level-up effect while the exp counter runs; it is seeded one
	/// above the pre-battle level and raised after each trigger.
	/// </summary>
	private int playerLevelChange;

	/// <summary>
	/// Non-gold drops flattened by CalucDrop and shown by ShowRewardItem; its count also sets
	/// MonsterPage's button delay.
	/// </summary>
	private List<Drop> dropList = new List<Drop>();

	private BattleGlobe globe
	{
		get
		{
			return BattleGlobe.GetInstance();
		}
	}

	private Dungeon dungeon
	{
		get
		{
			return BattleGlobe.GetInstance().dungeon;
		}
	}

	/// <summary>
	/// Hides every result panel so that only the page End chooses later becomes visible, then
	/// starts the animation chain with ShowBgMovie.
	/// </summary>
	protected override void Initialite()
	{
		base.Initialite();
		BattleInfoManager.Release();
		mBoss.gameObject.SetActive(false);
		mSky.gameObject.SetActive(false);
		mOre.gameObject.SetActive(false);
		mArena.gameObject.SetActive(false);
		mMovie.gameObject.SetActive(false);
		mRewardExp.gameObject.SetActive(false);
		mRewardGold.gameObject.SetActive(false);
		mRewardItem.gameObject.SetActive(false);
		mStar.gameObject.SetActive(false);
		mPvpReply.gameObject.SetActive(false);
		ShowBgMovie();
		NGUITools.SetLayer(mParticleLevelUp.gameObject, LayerMask.NameToLayer("UIForward"));
	}

	/// <summary>
	/// Binds a drop to a recycled cell of either reward list, and the panel reference decides which
	/// cell type to read. Heroes and transformers show their level as the label; everything else
	/// shows its count (mum).
	/// </summary>
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Transform transform = go.transform;
		Drop drop = panel.getData(go) as Drop;
		if (panel == mItemLessList)
		{
			PanelItemLessList.Cell cell = PanelItemLessList.Get(go);
			if (drop.type == ItemType.Hero || drop.type == ItemType.Transformer)
			{
				cell.TempIconBox.SetIcon(drop.type, drop.id, "lv." + drop.level, false);
			}
			else
			{
				cell.TempIconBox.SetIcon(drop.type, drop.id, drop.mum.ToString(), false);
			}
		}
		else if (panel == mItemMoreList)
		{
			PanelItemMoreList.Cell moreCell = PanelItemMoreList.Get(go);
			if (drop.type == ItemType.Hero || drop.type == ItemType.Transformer)
			{
				moreCell.TempIconBox.SetIcon(drop.type, drop.id, "lv." + drop.level, false);
			}
			else
			{
				moreCell.TempIconBox.SetIcon(drop.type, drop.id, drop.mum.ToString(), false);
			}
		}
	}

	/// <summary>
	/// Cancels all four timeouts before base teardown so that none fires against destroyed widgets.
	/// </summary>
	protected override void Terminate()
	{
		TaskManager.Remove(ref swordDurationTaskId);
		TaskManager.Remove(ref swordEffectTaskId);
		TaskManager.Remove(ref swordEffectTaskId2);
		TaskManager.Remove(ref movieEndTaskId);
		base.Terminate();
	}

	private void ShowBgMovie()
	{
		if (dungeon.dungeonType == EnumDungeonType.MONSTER)
		{
			AudioManager.PlaySound("UI_SoundNormal4");
		}
		else
		{
			AudioManager.PlaySound("UI_SoundNormal3");
		}
		mMovie.gameObject.SetActive(true);
		mBg.gameObject.SetActive(false);
		mDaoleft.gameObject.SetActive(false);
		mDaoright.gameObject.SetActive(false);
		mIconWin.gameObject.SetActive(false);
		Function.SetParticlePlay(mEffectbg);
		mBg.gameObject.SetActive(true);
		// A new TweenScale bounces the background from 2x to normal size over 0.4 s, and its
		// onFinished hands control to BgScaleEnd.
		TweenScale tweenScale = mBg.gameObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.BounceIn;
		tweenScale.duration = 0.4f;
		tweenScale.from = Vector3.one * 2f;
		tweenScale.to = Vector3.one;
		EventDelegate.Add(tweenScale.onFinished, BgScaleEnd);
	}

	/// <summary>
	/// Removes the finished background tween, then staggers the swords. The left sword slides at
	/// once and the right one 250 ms later. Each sword's particle and screen shake fire 250 ms
	/// after its slide starts, at 250 ms and 500 ms. Only the right tween, which ends near 550 ms,
	/// continues the chain to SwordEnd.
	/// </summary>
	private void BgScaleEnd()
	{
		mDaoleft.gameObject.SetActive(true);
		mDaoright.gameObject.SetActive(true);
		UnityEngine.Object.Destroy(mBg.gameObject.GetComponent<TweenScale>());
		TweenPosition leftTween = TweenPosition.Begin(mDaoleft.gameObject, 0.3f, new Vector3(-126f, 169f, 0f));
		leftTween.method = UITweener.Method.EaseIn;
		swordDurationTaskId = TaskManager.Timeout(delegate
		{
			TweenPosition rightTween = TweenPosition.Begin(mDaoright.gameObject, 0.3f, new Vector3(124f, 174f, 0f));
			rightTween.method = UITweener.Method.EaseIn;
			swordEffectTaskId = TaskManager.Timeout(delegate
			{
				Function.SetParticlePlay(mEffectRight);
				iTween.ShakePosition(base.gameObject, new Vector3(0.1f, 0.1f, 0f), 0.1f);
			}, 250);
			EventDelegate.Add(rightTween.onFinished, SwordEnd);
		}, 250);
		swordEffectTaskId2 = TaskManager.Timeout(delegate
		{
			Function.SetParticlePlay(mEffectLeft);
			iTween.ShakePosition(base.gameObject, new Vector3(0.1f, 0.1f, 0f), 0.1f);
		}, 250);
	}

	/// <summary>
	/// Removes the sword tweens, then shows the grade: monster dungeons reveal stars for
	/// dungeon.startCount, while other dungeons scale in the win icon. Each branch calls End from
	/// its final tween's finish.
	/// </summary>
	private void SwordEnd()
	{
		UnityEngine.Object.Destroy(mDaoleft.gameObject.GetComponent<TweenPosition>());
		UnityEngine.Object.Destroy(mDaoright.gameObject.GetComponent<TweenPosition>());
		if (dungeon.dungeonType == EnumDungeonType.MONSTER)
		{
			mStar.gameObject.SetActive(true);
			int startCount = dungeon.startCount;
			// Star i maps to child star(i-1), and stars above startCount are hidden. Each shown
			// star pops from 2x over 0.4 s after a delay of 0.05 s × i. With startCount 2, star0
			// starts at 0.05 s and star1 at 0.1 s, and only star index startCount, the last to
			// start, calls End.
			for (int i = 1; i <= 3; i++)
			{
				UISprite img = mStar.Find("star" + (i - 1)).GetComponent<UISprite>();
				if (i <= startCount)
				{
					img.gameObject.SetActive(true);
					TweenScale tScaleItem = img.gameObject.AddComponent<TweenScale>();
					tScaleItem.delay = 0.05f * i;
					tScaleItem.method = UITweener.Method.EaseInOut;
					tScaleItem.duration = 0.4f;
					tScaleItem.from = Vector3.one * 2f;
					tScaleItem.to = Vector3.one;
					if (i == startCount)
					{
						EventDelegate.Add(tScaleItem.onFinished, delegate
						{
							UnityEngine.Object.Destroy(tScaleItem);
							End();
						});
					}
					else
					{
						EventDelegate.Add(tScaleItem.onFinished, delegate
						{
							UnityEngine.Object.Destroy(tScaleItem);
						});
					}
				}
				else
				{
					img.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// The win icon pops from 2x over 0.5 s and calls End once its tween is removed.
			mIconWin.gameObject.SetActive(true);
			TweenScale tScaleIcon = mIconWin.gameObject.AddComponent<TweenScale>();
			tScaleIcon.method = UITweener.Method.EaseInOut;
			tScaleIcon.duration = 0.5f;
			tScaleIcon.from = Vector3.one * 2f;
			tScaleIcon.to = Vector3.one;
			EventDelegate.Add(tScaleIcon.onFinished, delegate
			{
				UnityEngine.Object.Destroy(mIconWin.gameObject.GetComponent<TweenScale>());
				End();
			});
		}
	}

	/// <summary>
	/// Replay battles go to the replay page whatever the dungeon type. Otherwise each dungeon type
	/// picks one page, and a type with no case here shows none.
	/// </summary>
	private void End()
	{
		dungeonType = dungeon.dungeonType;
		if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REPLY)
		{
			PvpReplyPage();
			return;
		}
		switch (dungeonType)
		{
		case EnumDungeonType.MONSTER:
			MonsterPage();
			break;
		case EnumDungeonType.ARENA:
			ArenaPage();
			break;
		case EnumDungeonType.ORE:
			OrePage();
			break;
		case EnumDungeonType.FIRENDBOSS:
			FriendBossPage();
			break;
		case EnumDungeonType.WORLDBOSS:
			WorldBossPage();
			break;
		case EnumDungeonType.ACTIVITY:
			ActivityPage();
			break;
		case EnumDungeonType.SKY:
			SkyPage();
			break;
		}
	}

	/// <summary>
	/// Flattens dungeon.drop, an ArrayList of groups holding List&lt;Drop&gt; entries, skipping
	/// null lists and null drops. Gold drops are summed into rewardGold and all others are appended
	/// to dropList. Both fields accumulate, so a second call would add every drop again.
	/// </summary>
	private void CalucDrop()
	{
		ArrayList unusedList = new ArrayList();
		for (int i = 0; i < globe.dungeon.drop.Count; i++)
		{
			ArrayList dropGroup = (ArrayList)globe.dungeon.drop[i];
			for (int j = 0; j < dropGroup.Count; j++)
			{
				List<Drop> drops = (List<Drop>)dropGroup[j];
				if (drops == null)
				{
					continue;
				}
				for (int k = 0; k < drops.Count; k++)
				{
					Drop drop = drops[k];
					if (drop == null)
					{
						continue;
					}
					if (drop.type == ItemType.Gold)
					{
						rewardGold += drop.mum;
					}
					else
					{
						dropList.Add(drop);
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes the UserExp amount from Reward.rewards, using the last match if there are several. The
	/// pre-battle total is current exp minus that amount, so the bar starts where the player was
	/// before the battle.
	/// </summary>
	private void ShowRewardExp()
	{
		int expAmount = 0;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.UserExp)
			{
				expAmount = reward.amount;
			}
		}
		if (expAmount > 0)
		{
			mRewardExp.gameObject.SetActive(true);
			int oldExp = Global.Player.Exp - expAmount;
			// The counter runs from 0 to the amount, and each tick recomputes the level. When the
			// level reaches playerLevelChange, the effect and speech bubble play and the threshold
			// moves up one. Example: starting at level 3 sets the threshold to 4, and crossing
			// into level 4 fires once and raises it to 5.
			playerLevelChange = RefreshExpInfo(oldExp) + 1;
			UIManager.StartTextCounter(mPlayerExp, 0, expAmount, delegate(int exp)
			{
				int totalExp = oldExp + exp;
				int level = RefreshExpInfo(totalExp);
				if (level >= playerLevelChange)
				{
					Function.SetParticlePlay(mParticleLevelUp);
					ActorBattle actorBattle = WinnerSay(string.Format("恭喜你升到了\r\nlv.{0}级!", level));
					actorBattle.PlayActorAnimation(14, 1f);
					AudioManager.PlaySound("UI_SoundNormal14");
					playerLevelChange++;
				}
			}, null, "exp+{0}", 1f);
		}
	}

	/// <summary>
	/// Treats UserLevel column 1 as cumulative exp thresholds: the level is the first row from 1 to
	/// 120 whose threshold exceeds exp. Progress is exp minus the previous row's threshold, and the
	/// bar maximum is the gap between the two. Example: rows 1 and 2 at 100 and 250 with exp 180
	/// give level 2 and a bar of 80 out of 150.
	/// </summary>
	private int RefreshExpInfo(int exp)
	{
		int totalExp = exp;
		int level = 1;
		for (int i = 1; i <= 120; i++)
		{
			if (totalExp < int.Parse(DataBase.SelectWhere("UserLevel", 1, i)))
			{
				level = i;
				break;
			}
		}
		int currentExp = totalExp;
		if (DataBase.ContainsKey("UserLevel", level - 1))
		{
			currentExp = totalExp - int.Parse(DataBase.SelectWhere("UserLevel", 1, level - 1));
		}
		int levelExp = int.Parse(DataBase.SelectWhere("UserLevel", 1, level));
		if (DataBase.ContainsKey("UserLevel", level - 1))
		{
			levelExp = int.Parse(DataBase.SelectWhere("UserLevel", 1, level)) - int.Parse(DataBase.SelectWhere("UserLevel", 1, level - 1));
		}
		mEnemyExpBar.MaxValue = levelExp;
		mEnemyExpBar.Value = currentExp;
		mPlayerLevel.text = string.Format("lv.{0}", level);
		return level;
	}

	/// <summary>
	/// Counts up the last Gold entry of Reward.rewards, independently of rewardGold. The panel
	/// stays hidden when no positive amount is found.
	/// </summary>
	private void ShowRewardGold()
	{
		int goldAmount = 0;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Gold)
			{
				goldAmount = reward.amount;
			}
		}
		if (goldAmount > 0)
		{
			mRewardGold.gameObject.SetActive(true);
			UIManager.StartTextCounter(mPlayerGold, 0, goldAmount, null, null, "+{0}", 1f);
		}
	}

	/// <summary>
	/// Up to five drops use the short list and more use the long one, with the other page hidden.
	/// Each list is cleared, refilled and given an onCellAdded that pops each new cell from 2x over
	/// 0.4 s.
	/// </summary>
	private void ShowRewardItem()
	{
		if (dropList.Count == 0)
		{
			mRewardItem.gameObject.SetActive(false);
			return;
		}
		mRewardItem.gameObject.SetActive(true);
		if (dropList.Count <= 5)
		{
			mPageLess.gameObject.SetActive(true);
			mPageMore.gameObject.SetActive(false);
			mItemLessList.clearDatas(true);
			foreach (Drop drop in dropList)
			{
				mItemLessList.addData(drop);
			}
			int i = 0;
			mItemLessList.onCellAdded = delegate(GameObject go)
			{
				TweenScale tScaleItem = go.AddComponent<TweenScale>();
				// The captured counter adds 0.05 s per cell, so the first cell starts at once and
				// the fifth after 0.2 s; the tween removes itself when done.
				tScaleItem.delay = 0.05f * (float)i++;
				tScaleItem.method = UITweener.Method.EaseInOut;
				tScaleItem.duration = 0.4f;
				tScaleItem.from = Vector3.one * 2f;
				tScaleItem.to = Vector3.one;
				EventDelegate.Add(tScaleItem.onFinished, delegate
				{
					UnityEngine.Object.Destroy(tScaleItem);
				});
			};
			return;
		}
		mPageLess.gameObject.SetActive(false);
		mPageMore.gameObject.SetActive(true);
		mItemMoreList.clearDatas(true);
		foreach (Drop moreDrop in dropList)
		{
			mItemMoreList.addData(moreDrop);
		}
		int j = 0;
		mItemMoreList.onCellAdded = delegate(GameObject go)
		{
			TweenScale tScaleItem = go.AddComponent<TweenScale>();
			tScaleItem.delay = 0.05f * (float)j++;
			tScaleItem.method = UITweener.Method.EaseInOut;
			tScaleItem.duration = 0.4f;
			tScaleItem.from = Vector3.one * 2f;
			tScaleItem.to = Vector3.one;
			EventDelegate.Add(tScaleItem.onFinished, delegate
			{
				UnityEngine.Object.Destroy(tScaleItem);
			});
		};
	}

	private void PvpReplyPage()
	{
		mPvpReply.gameObject.SetActive(true);
		mTxtPlayerName.text = dungeon.battleSelfName;
		mTxtEnemyName.text = dungeon.battleVsName;
		mBattleEndBtn.InitReplay();
	}

	/// <summary>
	/// CalucDrop must run before ShowRewardItem, which reads the dropList that CalucDrop fills.
	/// </summary>
	private void MonsterPage()
	{
		ShowRewardExp();
		ShowRewardGold();
		CalucDrop();
		ShowRewardItem();
		// The buttons and follow-ups wait for the item pops, (count × 0.05 + 0.4) s, so six drops
		// give 700 ms. The callback handed to CheckGradOpenPopup checks backHashTable for boss,
		// sseller and friends in that order and handles only the first key found. Otherwise it
		// runs CheckForUse<UIDungeon>.
		movieEndTaskId = TaskManager.Timeout(delegate
		{
			mBattleEndBtn.InitWin();
			Global.Player.CheckGradOpenPopup(delegate
			{
				if (dungeon.backHashTable.ContainsKey("boss"))
				{
					Hashtable bossTable = (Hashtable)dungeon.backHashTable["boss"];
					UIEncounterBoss encounterBoss = UIManager.Open<UIEncounterBoss>();
					encounterBoss.InitBaseInfo((int)bossTable["bossId"], (int)bossTable["dId"], (int)bossTable["HP"]);
				}
				else if (dungeon.backHashTable.ContainsKey("sseller"))
				{
					Seller seller = new Seller((Hashtable)dungeon.backHashTable["sseller"]);
					Global.Player.AddSeller(seller);
					UIManager.Popup("发现了神秘商人");
					Global.Player.CheckForUse<UIDungeon>();
				}
				else if (dungeon.backHashTable.ContainsKey("friends"))
				{
					if (dungeon.backHashTable["friends"] != null)
					{
						ArrayList friends = (ArrayList)dungeon.backHashTable["friends"];
						Hashtable friendTable = (Hashtable)friends[0];
						string name = (string)friendTable["name"];
						int icon = (int)friendTable["icon"];
						int level = (int)friendTable["level"];
						UIFriendRecommend friendRecommend = UIManager.Open<UIFriendRecommend>();
						friendRecommend.Init(name, icon, level);
					}
					else
					{
						Global.Player.CheckForUse<UIDungeon>();
					}
				}
				else
				{
					Global.Player.CheckForUse<UIDungeon>();
				}
			});
		}, Convert.ToInt32((dropList.Count * 0.05f + 0.4f) * 1000f), true);
	}

	/// <summary>
	/// Shows the first Hero reward in the boss panel. An update value of 0 picks the kill text,
	/// tells the player whose boss it was and adds friendBossId to KillBosses once; any other value
	/// picks the alternate text. Both texts name the boss from column 1 of its FriendBoss row.
	/// </summary>
	private void FriendBossPage()
	{
		ShowRewardExp();
		ShowRewardGold();
		mBoss.gameObject.SetActive(true);
		Reward heroReward = null;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Hero)
			{
				heroReward = reward;
				break;
			}
		}
		if (heroReward != null)
		{
			mFriendBossIconBox.SetIcon(heroReward);
		}
		int update = 0;
		HashUtil.TryGetValue(dungeon.backHashTable, "update", ref update);
		string[] bossRow = DataBase.SelectWhere("FriendBoss", dungeon.friendBossdID);
		if (update == 0)
		{
			int friendBossId = dungeon.friendBossId;
			if (Global.Player.FriendBosses.ContainsKey(friendBossId))
			{
				FriendBoss friendBoss = Global.Player.FriendBosses[friendBossId];
				string text = (friendBoss.CreatorId != Global.Player.Id) ? string.Format("恭喜你击杀了{0}的Boss!", friendBoss.CreatorName) : "恭喜你击杀了自己的Boss!";
				UIManager.Message(text);
			}
			if (!Global.Player.KillBosses.Contains(friendBossId))
			{
				Global.Player.KillBosses.Add(friendBossId);
			}
			mTxtBossName.text = string.Format("你太牛了，击杀了{0}", bossRow[1]);
			mTxtBossDamage.text = string.Format("造成{0}点伤害", dungeon.friendBossStartHp);
		}
		else
		{
			mTxtBossName.text = string.Format("你的最后一击让 {0} 发怒啦！", bossRow[1]);
			mTxtBossDamage.text = string.Format("造成{0}点伤害", dungeon.friendBossStartHp);
		}
		Global.Player.CheckGradOpenPopup(null);
		mBattleEndBtn.InitWin();
	}

	/// <summary>
	/// Names the world boss from column 3 of the WorldBoss row, and the damage line shows
	/// worldStartHp.
	/// </summary>
	private void WorldBossPage()
	{
		ShowRewardExp();
		ShowRewardGold();
		mBoss.gameObject.SetActive(true);
		string[] bossRow = DataBase.SelectWhere("WorldBoss", dungeon.worldBossDid);
		mTxtBossName.text = string.Format("你太牛了，击杀了{0}", bossRow[3]);
		mTxtBossDamage.text = string.Format("造成{0}点伤害", dungeon.worldStartHp);
		Global.Player.CheckGradOpenPopup(null);
		mBattleEndBtn.InitWin();
	}

	/// <summary>
	/// Shows the opponent and AreanInfo.lastScoreDiff, plus the first Hero reward as an icon.
	/// </summary>
	private void ArenaPage()
	{
		ShowRewardGold();
		ShowRewardExp();
		mArena.gameObject.SetActive(true);
		mTxtVsInfo.text = string.Format("你战胜了{0},积分+{1}", dungeon.battleVsName, Global.Player.AreanInfo.lastScoreDiff);
		Reward heroReward = null;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Hero)
			{
				heroReward = reward;
				break;
			}
		}
		if (heroReward != null)
		{
			mArenaIconBox.SetIcon(heroReward);
		}
		mBattleEndBtn.InitWin();
	}

	/// <summary>
	/// Keeps the last Chip reward and the last Hero reward found. On success both icons can show,
	/// and the tip names the pieces from column 1 of the chip's FormulaPieces row. On failure only
	/// the hero icon shows.
	/// </summary>
	private void OrePage()
	{
		ShowRewardExp();
		mOre.gameObject.SetActive(true);
		Reward chipReward = null;
		Reward heroReward = null;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Chip)
			{
				chipReward = reward;
			}
			else if (reward.type == ItemType.Hero)
			{
				heroReward = reward;
			}
		}
		Global.Player.CheckGradOpenPopup(null);
		if (dungeon.oreSuccess)
		{
			mOreLose.gameObject.SetActive(false);
			mOreSuccess.gameObject.SetActive(true);
			if (chipReward != null)
			{
				mOreIconBoxSuccess0.SetIcon(chipReward);
				ShowItemScale(mOreIconBoxSuccess0);
				string[] piecesRow = DataBase.SelectWhere("FormulaPieces", chipReward.entryId);
				mTxtOreSuccessTip.text = string.Format("成功抢夺：{0}碎片", piecesRow[1]);
			}
			if (heroReward != null)
			{
				mOreIconBoxSuccess1.SetIcon(heroReward);
				ShowItemScale(mOreIconBoxSuccess1);
			}
		}
		else
		{
			mOreLose.gameObject.SetActive(true);
			mOreSuccess.gameObject.SetActive(false);
			if (heroReward != null)
			{
				mOreIconBoxLose0.SetIcon(heroReward);
				ShowItemScale(mOreIconBoxLose0);
			}
		}
		mBattleEndBtn.InitWin();
	}

	/// <summary>
	/// Pops an icon from 2x to normal size over 0.4 s, with no delay and no finish handler.
	/// </summary>
	private void ShowItemScale(UIIconBox iconBox)
	{
		TweenScale tweenScale = iconBox.gameObject.AddComponent<TweenScale>();
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.duration = 0.4f;
		tweenScale.from = Vector3.one * 2f;
		tweenScale.to = Vector3.one;
	}

	/// <summary>
	/// Fills rich-text markup with columns 2 and 4 of the SkyTower row for the cleared level.
	/// </summary>
	private void SkyPage()
	{
		ShowRewardExp();
		mSky.gameObject.SetActive(true);
		string[] towerRow = DataBase.SelectWhere("SkyTower", dungeon.skyLevelId);
		mSkyName.text = string.Format("<font color='#e2ba75'>挑战成功！</font><br /><font color='#ffffff'>{0}</font>-<font size='28' color='#00c0ff'>{1}</font><br /><font size='22' color='#51da26'>(赶快返回到通天塔界面领取丰厚的奖励吧)</font>", towerRow[2], towerRow[4]);
		mBattleEndBtn.InitWin();
	}

	private void ActivityPage()
	{
		ShowRewardGold();
		ShowRewardExp();
		CalucDrop();
		ShowRewardItem();
		mBattleEndBtn.InitWin(true);
	}

	/// <summary>
	/// Chooses who speaks: action index 5 means camp 1's machine; otherwise it is camp 1's hero at
	/// that index, falling back to the first loaded, non-empty hero in slots 0 to 4. Returns the
	/// speaker so the caller can animate it.
	/// </summary>
	public ActorBattle WinnerSay(string text)
	{
		ActorBattle actorBattle = null;
		int actionIndex = globe.lasetPlayerActionIndex;
		if (actionIndex == 5)
		{
			actorBattle = BattleGlobe.GetInstance().GetCampMachineActorBattle(1);
			return actorBattle;
		}
		actorBattle = BattleGlobe.GetInstance().GetCampHeroActorBattle(1, actionIndex);
		if (actorBattle == null || actorBattle.Model == null || actorBattle.IsEmpty)
		{
			for (int i = 0; i < 5; i++)
			{
				actorBattle = BattleGlobe.GetInstance().GetCampHeroActorBattle(1, i);
				if (actorBattle != null && actorBattle.Model != null && !actorBattle.IsEmpty)
				{
					break;
				}
			}
		}
		// The FilmSpeak bubble is placed under this window at the speaker's head bone
		// (Machine0head for the machine), converted to UI space plus a small offset. It shows the
		// text as HTML and is destroyed after 3 s.
		GameObject original = Assets.Load("UI/UIBattle/FilmSpeak", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject speakObject = Function.InstantiateChindren(original, base.transform);
		Vector3 headPosition = Vector3.zero;
		headPosition = ((actionIndex != 5) ? actorBattle.Model.transform.Find("head").position : actorBattle.Model.transform.Find("Machine0head").position);
		speakObject.transform.position = Function.WorldPointToUIPoint(headPosition) + new Vector3(0.13f, -0.1f, 0f);
		UIRichText richText = speakObject.transform.Find("txtSpeak").GetComponentInChildren<UIRichText>();
		richText.htmlMode = true;
		richText.text = text;
		UnityEngine.Object.Destroy(speakObject, 3f);
		return actorBattle;
	}
}
