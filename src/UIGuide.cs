/*
 * Drives a step-by-step tutorial overlay. Each frame, Update calls the guide methods registered in
 * Initialite, from last to first. Each guide checks which UI screen is on top and the player's
 * stored progress, then records an arrow target, a talk bubble, a click step or a screen state in
 * the current* fields. The first guide that calls SetStep (directly, or through AddOnClick or
 * AddBallGuide) stops the scan, and Refresh then applies those values to mArrow, mTalk, the state
 * objects and the mask. Progress for each guide lives in Global.Player.Guides: positive values
 * count forward steps, negative values count return steps, and 0 means done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIGuide : BaseUIGuide
{
	/// <summary>
	/// Fixed ids that the guides below compare against Global.Player data and list-row data; each
	/// is used only as a lookup key or in an equality test.
	/// </summary>
	private const int DUNGEON_UPGRADE_ID = 16;
	private const int DUNGEON_ASSISTANT_ID = 43;
	private const int MISSON_HERO_UPGRADE = 65;
	private const int EQUIP_ID = 209;
	private const int HERO_ID = 703;
	private const int GOLD_ID = 68;
    private const int ITEM_ID = 6;
    private const int SHOP_ID = 49;
    private const int UPGRADE_PART_ID = 2;
    private const int REFORM_PART_ID = 14;

	/// <summary>
	/// Single live instance: Open creates it only when this is null, and Close destroys it and
	/// resets it to null.
	/// </summary>
	private static UIGuide Guide = null;

	/// <summary>
	/// Both anchors are looked up once, when the class is first initialized, so they keep pointing
	/// at whatever objects existed at that moment.
	/// </summary>
	private static GameObject Root = GameObject.Find("UI Root (2D)/Camera/Anchor");
	private static GameObject Forward = GameObject.Find("UI Root (2D)/CameraForward/Anchor");

	/// <summary>
	/// Creates the overlay under Root, then moves it under Forward and switches on Forward's
	/// parent. Depth 10000 is one above the 9999 that Initialite gives the mask panel. The layer is
	/// set after reparenting so every child takes Forward's layer.
	/// </summary>
	public static void Open()
	{
		if (Guide == null)
		{
			UIPanel panel = NGUITools.AddChild<UIPanel>(Root);
			Guide = panel.gameObject.AddComponent<UIGuide>();
			Guide.depth = 10000;
			Guide.transform.parent = Forward.transform;
			Forward.transform.parent.gameObject.SetActive(true);
			NGUITools.SetLayer(Guide.gameObject, Forward.layer);
		}
	}

	public static void Close()
	{
		if (Guide != null)
		{
			// DestroyImmediate removes the object within the same frame, so a following Open
			// builds a fresh instance rather than reusing the old one.
			UnityEngine.Object.DestroyImmediate(Guide.gameObject);
			Guide = null;
		}
	}

	/// <summary>
	/// The five state objects from the base class; ChangeState shows the one whose index equals the
	/// requested state and hides the rest.
	/// </summary>
	protected List<GameObject> States;
	/// <summary>
	/// A full-screen dimming quad with a trigger collider, shown by Refresh only while a guide
	/// holds currentDungeon.
	/// </summary>
	protected GameObject Mask;
	protected Camera GUICamera;
	protected Camera ModelCamera;

	/// <summary>
	/// Guides keeps the guide methods in priority order, and GuideMap gives each one its numeric
	/// id, which is its key in Global.Player.Guides.
	/// </summary>
	protected List<Action> Guides;
	protected Dictionary<Action, int> GuideMap;
	/// <summary>
	/// Click handlers added by AddOnClick, keyed by target, then guide id, then step. The same
	/// button can carry separate handlers for different guides or steps, and each can be detached
	/// by its exact key.
	/// </summary>
	protected Dictionary<Transform, Dictionary<int, Dictionary<int, UIEventListener.VoidDelegate>>> OnClickMap;

	protected override void Initialite()
	{
		base.Initialite();

		GuideMap = new Dictionary<Action, int>();
		OnClickMap = new Dictionary<Transform, Dictionary<int, Dictionary<int, UIEventListener.VoidDelegate>>>();

		GUICamera = GameObject.Find("/UI Root (2D)/Camera").GetComponent<Camera>();
		ModelCamera = GameObject.Find("/UI Root (2D)/ModelCamera").GetComponent<Camera>();

		// 新手指引流程
		Guides = new List<Action>();
		// Order matters in two ways. Position plus one is the id under which progress is saved, so
		// inserting or reordering entries changes which saved value each guide reads. Update also
		// scans from the end, so later entries take precedence.
		Guides.Add(GuideLoop);
		Guides.Add(GuideStart);
		Guides.Add(GuideDungeon);
		Guides.Add(GuideBattleSkill);
		Guides.Add(GuideBattleOperate);
		Guides.Add(GuideBattleSpeedX2);
		Guides.Add(GuideBattleSpeedX3);
		Guides.Add(GuideBattleAuto);
		Guides.Add(GuideHeroEquip);
		Guides.Add(GuideHeroEquipUpgrade);
		Guides.Add(GuideHeroFormationX2);
		Guides.Add(GuideHeroFormationX3);
		Guides.Add(GuideHeroLottery);
		Guides.Add(GuideMission);
		Guides.Add(GuideBagUse);
		Guides.Add(GuideHeroUpgrade);
		Guides.Add(GuideHeroUpgrade2);
		Guides.Add(GuideHeroStarUpgrade);
		Guides.Add(GuideForMula);
		Guides.Add(GuidePiecesOfWar);
		Guides.Add(GuideAssistant);
        Guides.Add(GuideRune);
        Guides.Add(GuideMachinePetUpgrade);
        Guides.Add(GuideMachinePetReform);
        Guides.Add(GuideMachinePetProps);
        Guides.Add(GuideFriendBoss);
        Guides.Add(GuideArena);
        Guides.Add(GuideSkyTower);
        Guides.Add(GuideActivity);
        Guides.Add(GuideFriendSend);
        Guides.Add(GuideHeroLotteryDiamond);

		for (int index = 0; index < Guides.Count; index++)
		{
			// Ids start at 1, so GuideLoop is 1 and GuideStart is 2. Delegates built from the same
			// method on the same instance compare equal, which is why lookups such as GuideMap[new
			// Action(GuideStart)] find these entries.
			GuideMap[Guides[index]] = index + 1;
		}

		States = new List<GameObject>();
		States.Add(mState0.gameObject);
		States.Add(mState1.gameObject);
		States.Add(mState2.gameObject);
		States.Add(mState3.gameObject);
		States.Add(mState4.gameObject);
		
		// 新手指引遮罩
		Color lightGray = new Color(0F, 0F, 0F);
		// A 2x2 black texture drawn with white at 0.6 alpha and stretched to App.width by
		// App.height gives a uniform translucent dark layer.
		Texture2D texture = new Texture2D(2, 2);
		texture.SetPixels(new Color[]{lightGray, lightGray, lightGray, lightGray});
		texture.Apply();
		UIPanel panel = NGUITools.AddChild<UIPanel>(gameObject);
		panel.depth = 9999;
		UITexture sprite = panel.gameObject.AddComponent<UITexture>();
		sprite.mainTexture = texture;
		sprite.shader = Shader.Find("Unlit/Transparent Colored");
		sprite.color = new Color(1F, 1F, 1F, 0.6F);
		Transform transform = sprite.transform;
		transform.localScale = new Vector3(App.width, App.height);
		Mask = transform.gameObject;
		Mask.AddComponent<BoxCollider>().isTrigger = true;
		Mask.name = "Mask";
		Mask.layer = gameObject.layer;
		// Kept out of the hierarchy view and inactive until Refresh turns it on for a masked
		// dungeon step.
		Mask.hideFlags = HideFlags.HideInHierarchy;
		Mask.SetActive(false);

		mTalk.gameObject.SetActive(false);
		mArrow.gameObject.SetActive(false);

		// Starts in state 0, which matches lastState's initial value, so Refresh does nothing here
		// until a guide asks for another state.
		ChangeState(0);
	}

	/// <summary>
	/// An index outside 0 to 4, such as 5, leaves all five state objects hidden.
	/// </summary>
	protected void ChangeState(int state)
	{
		for (int index = 0; index < States.Count; index++)
		{
			States[index].SetActive(index == state);
		}
	}

	protected override void Terminate()
	{
		base.Terminate();
	}

	/// <summary>
	/// Hooks the battle screen's skill-icon callback once; the first skill click clears the
	/// callback and stores 0 for this guide. The arrow on the skill icons appears only once
	/// duplicateProgress exceeds 1.
	/// </summary>
	private void GuideBattleSkill()
	{
		if (!IsFinish())
		{
			UIBattle ui = UIManager.OnTop<UIBattle>() ? UIManager.Get<UIBattle>() : null;

			if (IsActived(ui))
			{
				if (ui.SkillIconClick == null)
				{
					// The guide field is overwritten for every guide in each frame, so the id is
					// copied before the closure captures it.
					int guide = this.guide;
					ui.SkillIconClick = delegate(GameObject go)
					{
						ui.SkillIconClick = null;
						SetGuide(guide, 0);
					};
				}

				if (BattleGlobe.GetInstance().duplicateProgress > 1)
				{
					AddListGuide<UIBattle>(0, "playerSkillicons");

					// mArrow is switched on by Refresh at the end of a frame. This check therefore
					// sees the previous frame's arrow, and the bubble appears one frame after the
					// arrow.
					if (IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "点击技能试试吧！", true);
					}
				}
			}
		}
	}

	private void GuideBattleOperate()
	{
		if (!IsFinish())
		{
            if (UIManager.OnTop<UIBattle>() && BattleGlobe.GetInstance().dungeon.IsCanSuperStrikeDungeon)
			{
				// Single-step guide: clicking btnOperate stores 0 and ends it. It only shows in
				// dungeons whose IsCanSuperStrikeDungeon is true.
				AddButtonGuide<UIBattle>(0, "btnOperate");
			}
		}
	}

	private void GuideBattleSpeedX2()
	{
		if (!IsFinish())
		{
			if (UIManager.OnTop<UIBattle>() && (Global.Player.IsGradOpen(GradOpenType.TWOSPEED) && BattleGlobe.GetInstance().timeScalValue == EnumBattleTimeType.ONE))
			{
				AddButtonGuide<UIBattle>(0, "TimeScaleButton");
			}
		}
	}

	private void GuideBattleSpeedX3()
	{
	}

	/// <summary>
	/// Ends itself as soon as the battle speed is already AUTO; otherwise it only points at the
	/// speed button. SetButtonArrow does not call SetStep, so the Update scan goes on and a
	/// lower-priority guide can replace this arrow in the same frame.
	/// </summary>
	private void GuideBattleAuto()
	{
		if (!IsFinish())
		{
			if (UIManager.OnTop<UIBattle>() && (Global.Player.IsGradOpen(GradOpenType.AUTOFIGHT)))
			{
				if (BattleGlobe.GetInstance().timeScalValue == EnumBattleTimeType.AUTO)
				{
					SetGuide(guide, 0);
				}
				else
				{
					SetButtonArrow<UIBattle>("TimeScaleButton");
				}
			}
		}
	}

	private void GuideLoop()
	{
		// Repeating guide that starts only after GuideStart has stored 0 and points toward the
		// next difficulty-1 dungeon. Its list steps 1 and 2 are not gated by IsFinish and never
		// store 0, so the arrows return on every visit.
		if (!IsFinish() && IsFinishGuide(GuideMap[new Action(GuideStart)]))
		{
			if(Global.Player.IsGradOpen(GradOpenType.PIECESOFWAR))
			{
				// Once PIECESOFWAR is open, this guide is stored as 0 and stops for good.
				SetGuide(guide, 0);
				return;
			}

			int difficult = 1;
			int dungeonid = 0;
			int dungeonGId = 0;
			// Walks nextBattleids from the end and takes the first id whose group exists in
			// DungeonGroup and reads 1 in column 3. dungeonGId keeps the group of that id. If no
			// id matches, dungeonid stays 0, and only the lose-screen arrow below can apply.
			for (int i = Global.Player.nextBattleids.Count - 1; i >= 0; i--)
			{
				int NextBattleId = Global.Player.nextBattleids[i];
				dungeonGId = DataBase.SelectWhereInt("Dungeon", 3, NextBattleId);

				if (DataBase.ContainsKey("DungeonGroup", dungeonGId))
				{
					difficult = DataBase.SelectWhereInt("DungeonGroup", 3, dungeonGId);
					if (difficult == 1)
					{
						dungeonid = NextBattleId;
						break;
					}
				}
			}

			if (dungeonid > 0)
			{
				int dungeonGroup = DataBase.SelectWhereInt("DungeonGroup", 6, dungeonGId);

				// These arrows come from SetButtonArrow, so they register no click and do not stop
				// the Update scan.
				if (UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					SetButtonArrow<UIHomeworldMenu>("btnBattle");
				}

				if (UIManager.OnTop<UIDungeon, UIHomeworldProps>()) 
				{
					SetButtonArrow<UIDungeon>("fuben" + dungeonGroup);
				}

				if (UIManager.OnTop<UIDungeonSelect>())
				{
					// The tab last used for this group is saved in PlayerPrefs under
					// "dungeonBuild" plus the group value, defaulting to 1. An arrow goes to a tab
					// only when that saved value differs, with 1, 2 and 3 mapped to fb_normal,
					// fb_hard and fb_vhard.
					int currDiff = PlayerPrefsX.GetInt("dungeonBuild" + dungeonGroup, 1);
					if (currDiff != difficult)
					{
						string _name = "fb_normal";
						if (difficult == 2)
						{
							_name = "fb_hard";
						}
						else if (difficult == 3)
						{
							_name = "fb_vhard";
						}
						
						SetButtonArrow<UIDungeonSelect>(_name);
					}
				}
				
				if (UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					// Both list guides match the same dungeon row. The second runs later, so its
					// arrow on the row's go button replaces the first one.
					AddListGuide<UIDungeonSelect>(1, "heroList", null, delegate(object data)
					{
						DungeonData dungeondata = data as DungeonData;
						return dungeondata != null && dungeondata.dungeonid == dungeonid;
					});
				}
				
				if (UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddListGuide<UIDungeonSelect>(2, "heroList", "go", delegate(object data)
					{
						DungeonData dungeondata = data as DungeonData;
						return dungeondata != null && dungeondata.dungeonid == dungeonid;
					});
				}
			}

			if (UIManager.OnTop<UIBattleLose>())
			{
				// On the lose screen the arrow tries btn2, then btn3, then btn4, and keeps the
				// first one that is found.
				Transform back = GetUIChild<UIBattleLose>("btn2");
				if (back == null)
				{
					back = GetUIChild<UIBattleLose>("btn3");
					if(back == null)
						back = GetUIChild<UIBattleLose>("btn4");
				}

				if (IsActived(back))
				{
					SetArrow(back, GUICamera);
				}
			}
		}
	}

	private void GuideStart()
	{
		// Ball step 0 means a click on the fuben0 ball stores 0 and ends this guide at once, which
		// in turn lets GuideLoop start.
		if (!IsFinish() && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
		{
			AddBallGuide(0, "fuben0");

			if(IsActived(mArrow))
			{
				SetTalk(mArrow, GUICamera, 120, "糖果森林里有各种怪物，点击开始你的冒险之旅吧", false);
			}
		}
	}
	
	private void GuideDungeon()
	{
		if (!IsFinish())
		{
			// Step 2 points at the battle button. Steps 3 and 4 show states 1 and 2 with the mask
			// up and the dungeon's focus disabled. Both advance when Refresh sees a touch end and
			// stores guideStep, first 3 and then 0.
			int step = 1;

			if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
			{
				AddButtonGuide<UIHomeworldMenu>(step, "btnBattle");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 120, "别愣着了，我们去看看野外什么样！", true);
				}
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
			{
				UIDungeon ui = UIManager.Get<UIDungeon>();
				if (IsActived(ui))
				{
					currentDungeon = ui;
					currentState = 1;
					SetStep(step);
				}
			}

			// IsFinish(step - 1) makes state 2 wait until the touch in state 1 has stored 3.
			if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
			{
				UIDungeon ui = UIManager.Get<UIDungeon>();
				if (IsActived(ui))
				{
					currentDungeon = ui;
					currentState = 2;
					SetStep(0);
				}
			}
		}
	}

	private void GuideHeroUpgrade()
	{
		if (!IsFinish())
		{
			// Forward steps 2 to 5 lead from the dungeon screens to the homeworld hero and the
			// hero list. AddHeroUpgrade then adds steps 6 and 7 and ends the forward phase with
			// -1. The return phase stores -2 on the upgrade screen and 0 on the hero list.
			int step = 1;

			if (Global.Player.IsGradOpen(GradOpenType.HEROTOUPGRADE))
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "快去升级伙伴吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeon>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "伙伴，奇遇，阵型等功能都在主营地，去看看吧", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					// The target is a scene object seen by Camera.main, which Refresh maps into
					// GUI space. If no team hero object is found, AddOnClick skips the null target
					// but still claims the step.
					Transform transform = GetHomeworldHero();
					SetArrow(transform, Camera.main);
					AddOnClick(step, transform);

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "点击给我升级", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnLook");
				}

				AddHeroUpgrade(step, -1);
			}

			// The negative steps are checked whatever the forward branch did. While progress is
			// absent or positive, IsFinish reports them done, so they only show once -1 has been
			// stored.
			step = -1;
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroUpgrade>())
			{
				AddButtonGuide<UIHeroUpgrade>(step, "btnHome");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 120, "完成升级任务快去领奖吧！", true);
				}
			}

			if (!IsFinish(--step) && UIManager.OnTop<UIHeroList>())
			{
				AddButtonGuide<UIHeroList>(0, "btnHome");
			}
		}
	}

	private void GuideHeroUpgrade2()
	{
		if (!IsFinish())
		{
			// Runs the same upgrade path from the team screen once dungeon DUNGEON_UPGRADE_ID has
			// been fought. Steps 2 and 3 come first, AddHeroUpgrade adds 4 and 5, and the return
			// phase stores -2, -3 and finally 0 on the team screen.
			int step = 1;

			if (Global.Player.InstancesFighted.ContainsKey(DUNGEON_UPGRADE_ID))
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "campbtn");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
				{
					AddButtonGuide<UIHeroTeam>(step, "btnHero");
				}

				AddHeroUpgrade(step, -1);
			}

			step = -1;
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroUpgrade>())
			{
				AddButtonGuide<UIHeroUpgrade>(step, "btnHome");
			}
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroList>())
			{
				AddButtonGuide<UIHeroList>(step, "btnHome");
			}
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroTeam>())
			{
				AddButtonGuide<UIHeroTeam>(0, "btnHome");
			}
		}
	}

	private void AddHeroUpgrade(int step, int finishstep)
	{
		// Adds two forward steps after the given one, plus the confirm button. With step 5: 6
		// points at btnUpgrade on the hero list, and btnOk on the upgrade screen stores
		// finishstep. Step 7 either guides the HERO_ID row, reusing 6 so a click does not raise
		// progress, or stores 7 directly when no upgrade is possible.
		if (!IsFinish(++step) && UIManager.OnTop<UIHeroList>())
		{
			AddButtonGuide<UIHeroList>(step, "btnUpgrade");
		}

		// Not gated by IsFinish, so btnOk carries the finishstep handler whenever the upgrade
		// screen is on top.
		if (UIManager.OnTop<UIHeroUpgrade>())
		{
			AddButtonGuide<UIHeroUpgrade>(finishstep, "btnOk");
		}

		if (!IsFinish(++step) && UIManager.OnTop<UIHeroUpgrade>())
		{
			UIHeroUpgrade ui = UIManager.Get<UIHeroUpgrade>();

			if (ui.upgradeHero != null)
			{
				if (ui.CanUpgrade())
				{
                    AddListGuide<UIHeroUpgrade>(step - 1, "heroList", null, delegate(object data)
					{
						Hero hero = data as Hero;
						return hero != null && hero.HeroId == HERO_ID;
					});
				}
				else
				{
					// 完全升级时只有才列表引导
					SetGuide(guide, step);
				}
			}
		}
	}

	private void GuideMission()
	{
		if (!IsFinish())
		{
			// Starts once mission MISSON_HERO_UPGRADE reads ACCOMPLISHED. Step 2 opens the
			// adventure menu, and the CanGet button on that mission's row stores -1. The reward
			// confirm then stores -2, and the adventure home button stores -3.
			int step = 1;

			if (Global.Player.Missions.ContainsKey(MISSON_HERO_UPGRADE) && Global.Player.Missions[MISSON_HERO_UPGRADE].Status == TaskStatus.ACCOMPLISHED)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuQiYu");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIAdventure>())
				{
					AddListGuide<UIAdventure>(-1, "List", "CanGet", delegate(object data)
					{
						AdventureItem adventureItem = data as AdventureItem;
						return adventureItem != null && adventureItem.task != null && adventureItem.task.EntryId == MISSON_HERO_UPGRADE;
					});
				}
			}

			step = -1;

			if (!IsFinish(--step) && UIManager.OnTop<UIReward>())
			{
				AddButtonGuide<UIReward>(step, "btnOk");
			}

			if (!IsFinish(--step) && UIManager.OnTop<UIAdventure>())
			{
				AddButtonGuide<UIAdventure>(step, "btnHome");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 120, "继续去冒险吧！", true);
				}
			}
		}
	}

	private void GuideBagUse()
	{
		if (!IsFinish())
		{
			// Runs while at least one GOLD_ID item is held. Steps 2 to 4 lead home and into the
			// bag, and the btnUse of the GOLD_ID row stores -1. The reward confirm then stores -2,
			// and the bag's home button stores 0.
			int step = 1;

			if (Global.Player.GetItemCount(GOLD_ID) > 0)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "获得金砖，快去背包使用吧，有惊喜哟！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeon>(step, "btnHome");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuBag");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIBagUse>())
				{
					AddListGuide<UIBagUse>(-1, "List", "btnUse", delegate(object data) 
					{
						Item item = data as Item;
						return item != null && item.EntryId == GOLD_ID;
					});
				}
			}

			step = -1;

			if (!IsFinish(--step) && UIManager.OnTop<UIReward>())
			{
				AddButtonGuide<UIReward>(step, "btnOk");
			}

			if (!IsFinish(--step) && UIManager.OnTop<UIBagUse>())
			{
				AddButtonGuide<UIBagUse>(0, "btnHome");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 120, "哇，变成高富帅了好开心！继续去冒险吧！", true);
				}
			}
		}
	}

	private void GuideHeroLottery()
	{
		if (!IsFinish())
		{
			// Starting from 0 makes the first step 1. Step 4 accepts any tab in navList. The
			// barBtn of the row whose shopid is SHOP_ID stores -1, and leaving the shop then
			// stores 0.
			int step = 0;

			if (Global.Player.IsGradOpen(GradOpenType.HEROLOTTERY) && Global.Player.GetItemCount(ITEM_ID) > 0)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "可以上阵新的小伙伴，快去招募一个吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeon>(step, "btnHome");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuShop");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIShop>()) 
				{
					AddListGuide<UIShop>(step, "navList");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIShop>()) 
				{
					AddListGuide<UIShop>(-1, "shopList", "barBtn", delegate(object data)
					{
						Bar bar = data as Bar;
						return bar != null && bar.shopid == SHOP_ID;
					});
				}
			}

			step = -1;

			if (!IsFinish(--step) && UIManager.OnTop<UIShop>())
			{
				AddButtonGuide<UIShop>(0, "btnHome");
			}
		}
	}

	private void GuideHeroLotteryDiamond()
	{
		if (!IsFinish())
		{
			// Opens once Money is at least 300. Steps 1 to 3 lead to the shop, and 4 takes any nav
			// tab. Steps 5 and 6 pick the entry with id 3 in the shop list and the card list. Step
			// 7 runs only after 6 and confirms the dialog with -1. Cancel on the card screen
			// stores -2, and the shop home button stores 0.
			int step = 0;

			if(Global.Player.IsGradOpen(GradOpenType.HEROLOTTERY) && Global.Player.Money >= 300)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "btnHome");
					
					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "恭喜你赚够300钻石，快去抽取紫伙伴吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeon>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "恭喜你赚够300钻石，快去抽取紫伙伴吧！", true);
					}
				}
								
				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuShop");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "恭喜你拥有300钻石，首次高级请酒必得紫伙伴！", false);
					}
				}
				
				if (!IsFinish(++step) && UIManager.OnTop<UIShop>()) 
				{
					AddListGuide<UIShop>(step, "navList");
				}
				
				if (!IsFinish(++step) && UIManager.OnTop<UIShop>()) 
				{
					AddListGuide<UIShop>(step, "shopList", "barBtn", delegate(object data)
					                     {
						Bar bar = data as Bar;
						return bar != null && bar.id == 3;
					});
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIShopCard>()) 
				{
					AddListGuide<UIShopCard>(step, "shopCardList", "barBtn", delegate(object data)
					{
						Bar bar = data as Bar;
						return bar != null && bar.id == 3;
					});
				}
				
				if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIDialog>())
				{
					AddButtonGuide<UIDialog>(-1, "btnOk");
				}
			}

			step = -1;
			
			if (!IsFinish(--step) && UIManager.OnTop<UIShopCard>())
			{
				AddButtonGuide<UIShopCard>(step, "cancel");
			}
			
			if (!IsFinish(--step) && UIManager.OnTop<UIShop>())
			{
				AddButtonGuide<UIShop>(0, "btnHome");
			}
		}
	}

	private void GuideHeroFormationX2()
	{
		// Both formation guides share AddHeroFormation. They differ only in the grade check and in
		// the id held in the guide field, so each keeps its own progress.
		if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.TWOHERO))
		{
			AddHeroFormation();
		}
	}
	
	private void GuideHeroFormationX3()
	{
		if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.THREEHERO))
		{
			AddHeroFormation();
		}
	}

	// 上阵引导
	private void AddHeroFormation()
	{
		// Needs more than one owned hero. Step 1 opens formation, 2 the camp, 3 a free team slot,
		// 4 (after 3) the team list and 5 the hero select list; steps 4 and 5 both store -1. The
		// return phase stores 0 on whichever of the two screens is on top.
		int step = 0;

		if (Global.Player.Heros.Count > 1)
		{
			if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
			{
				AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuFormation");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
			{
				AddButtonGuide<UIDungeonSelect>(step, "campbtn");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
			{
				UIHeroTeam team = UIManager.Get<UIHeroTeam>();
				Transform[] targets = new Transform[5];
				// A slot counts as free when its iconBox child is not active. Every free slot's
				// hero child gets the click handler, and the arrow goes to the lowest-numbered
				// one. Example: if iconBox0 is active and iconBox1 is hidden, the arrow lands on
				// hero1.
				for (int index = 0; index < 5; index++)
				{
					if (!IsActived(Function.GetChindrenTransform("iconBox" + index, team.transform)))
					{
						targets[index] = Function.GetChindrenTransform("hero" + index, team.transform);
					}
				}
				
				AddOnClick(step, targets);
				for (int index = 0; index < 5; index++)
				{
					if (targets[index] != null)
					{
						SetArrow(targets[index], GUICamera);
						break;
					}
				}
			}

			if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIHeroTeam>())
			{
				AddListGuide<UIHeroTeam>(-1, "List");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIHeroSelect>())
			{
				AddListGuide<UIHeroSelect>(-1, "List");
			}
		}

		// Both return steps pass 0, so leaving either screen ends the guide.
		step = -1;

		if (!IsFinish(--step) && UIManager.OnTop<UIHeroTeam>())
		{
			AddButtonGuide<UIHeroTeam>(0, "btnHome");

			if(IsActived(mArrow))
			{
				SetTalk(mArrow, GUICamera, 120, "带着强力小伙伴继续战斗吧！", true);
			}
		}

		if (!IsFinish(--step) && UIManager.OnTop<UIHeroSelect>())
		{
			AddButtonGuide<UIHeroSelect>(0, "btnHome");

			if(IsActived(mArrow))
			{
				SetTalk(mArrow, GUICamera, 120, "带着强力小伙伴继续战斗吧！", true);
			}
		}
	}

	// 装备流程
	private void GuideHeroEquip()
	{
		if (!IsFinish())
		{
			// Runs steps 1 to 6 while the equip system is open and equipment is owned. The
			// homeworld hero gets a talk bubble placed through Camera.main, and a click in
			// equipList stores 0. There is no return phase.
			int step = 0;

			if (Global.Player.IsGradOpen(GradOpenType.EQUIPSYSTEM) && Global.Player.Equips.Count > 0)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "btnHome");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "获得装备，快去装备上吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeon>(step, "btnHome");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					Transform transform = GetHomeworldHero();

					SetTalk(transform, Camera.main, 200, "有装备就赶紧给我吧，别这么小气...", false);
					SetArrow(transform, Camera.main);
					AddOnClick(step, transform);
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnLook");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroList>())
				{
					AddButtonGuide<UIHeroList>(step, "btnEquip");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroEquip>())
				{
					AddListGuide<UIHeroEquip>(0, "equipList");
				}
			}
		}
	}

	private void GuideHeroEquipUpgrade()
	{
		if (!IsFinish())
		{
			// Starts only after GuideHeroEquip has stored 0. On the upgrade screen, a positive
			// disableType switches the target to btnHome, which stores -1. Otherwise btnUpgrade
			// reuses step 1 and leaves progress unchanged. The return phase stores -2, -3 and
			// finally 0 on the hero list.
			int step = 0;
			
			if (IsFinishGuide(GuideMap[GuideHeroEquip]))
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIHeroEquip>())
				{
					AddButtonGuide<UIHeroEquip>(step, "btnUpgrade");
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroEquipUpgrade>())
				{
					UIHeroEquipUpgrade ui = UIManager.Get<UIHeroEquipUpgrade>();
					if (ui.disableType > 0)
					{
						AddButtonGuide<UIHeroEquipUpgrade>(-1, "btnHome");
					}
					else
					{
						AddButtonGuide<UIHeroEquipUpgrade>(step - 1, "btnUpgrade");
					}
				}
			}

			step = -1;

			if (!IsFinish(--step) && UIManager.OnTop<UIHeroEquipUpgrade>())
			{
				AddButtonGuide<UIHeroEquipUpgrade>(step, "btnHome");
			}
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroEquip>())
			{
				AddButtonGuide<UIHeroEquip>(step, "btnHome");
			}

			if (!IsFinish(--step) && UIManager.OnTop<UIHeroList>())
			{
				AddButtonGuide<UIHeroList>(0, "btnHome");
			}
		}
	}

	private void GuideHeroStarUpgrade()
	{
		if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.HEROUPGRADESTAR))
		{
			// Forward steps 2 to 8 run as follows. Step 5 picks a hero whose CanUpgradeStar is
			// true, steps 6 and 8 each wait for the step before, and btnOk stores -1. Return steps
			// -2 and -3 leave the star and list screens. With more than one team hero, the player
			// is then led to the lowest-quality team hero, BtnChange, and a hero above 1 star,
			// which stores 0.
			int step = 1;

			if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
			{
				AddButtonGuide<UIDungeonSelect>(step, "btnHome");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 160, "快去升星伙伴吧！", true);
				}
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
			{
				AddButtonGuide<UIDungeon>(step, "btnHome");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
			{
				AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuHero");

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 160, "有两只小伙伴静静的等待你去升星呢", true);
				}
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIHeroList>())
			{
				AddListGuide<UIHeroList>(step, "heroList", null, delegate(object data)
				{
					Hero hero = data as Hero;
					return hero != null && hero.CanUpgradeStar();
				});

				if(IsActived(mArrow))
				{
					SetTalk(mArrow, GUICamera, 100, "白色伙伴只有达到10级才能升星", true);
				}
			}

			if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIHeroList>())
			{
				AddButtonGuide<UIHeroList>(step, "btnStar");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIHeroStarUpgrade>())
			{
				AddListGuide<UIHeroStarUpgrade>(step, "heroList");
			}

			if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIHeroStarUpgrade>())
			{
				AddButtonGuide<UIHeroStarUpgrade>(-1, "btnOk");
			}

			step = -1;

			if (!IsFinish(--step) && UIManager.OnTop<UIHeroStarUpgrade>())
			{
				AddButtonGuide<UIHeroStarUpgrade>(step, "btnHome");
			}

			if (!IsFinish(--step) && UIManager.OnTop<UIHeroList>())
			{
				AddButtonGuide<UIHeroList>(step, "btnHome");
			}

			// With one hero or none in the five team slots, the guide is stored as 0 at once, in
			// whichever phase it is.
			if (GetTeamHeroCount() > 1)
			{
				if (!IsFinish(--step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					// Sorting by ascending Quality puts the arrow on the lowest-quality team
					// hero's homeworld object.
					Transform transform = GetHomeworldHero(delegate(Hero hero, Hero next)
					{
						return hero.Quality.CompareTo(next.Quality);
					});

					if (transform != null)
					{
						SetArrow(transform, Camera.main);
						AddOnClick(step, transform);
					}
				}

				if (!IsFinish(--step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnChange");
				}

				if (!IsFinish(--step) && UIManager.OnTop<UIHeroSelect, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddListGuide<UIHeroSelect>(0, "List", null, delegate(object data)
					{
						Hero hero = data as Hero;
						return hero != null && hero.Star > 1;
					});
				}
			}
			else
			{
				SetGuide(guide, 0);
			}
		}
	}

	/// <summary>
	/// Counts the non-null entries in the first five Team slots.
	/// </summary>
	private int GetTeamHeroCount()
	{
		int count = 0;
		for (int index = 0; index < 5; index++)
		{
			if (Global.Player.Team[index] != null)
			{
				count++;
			}
		}
		return count;
	}

	// 合成流程引导
	private void GuideForMula()
	{
		if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.HEROFORMULA))
		{
			// Forward steps 2 to 8 lead through the camp or homeworld into the bag and to the
			// item's use button. They then pick both candidate heroes in order, and btnOk stores
			// -1. The return phase leaves the compound and bag screens.
			int step = 1;
			
			// Candidates are heroes with Star and StarMax both 2 and Position 0, in the
			// enumeration order of Global.Player.Heros.Values. heros[0] and heros[1] are the two
			// that steps 6 and 7 point at.
			List<Hero> heros = new List<Hero>();
			foreach (Hero hero in Global.Player.Heros.Values)
			{
				if (hero.Star == 2 && hero.StarMax == 2 && hero.Position == 0)
				{
					heros.Add(hero);
				}
			}

			bool nav = false;
			// nav is true when any owned item has EntryId 69, the same item whose use button step
			// 5 points at.
			foreach (Item item in Global.Player.Items.Values)
			{
				if (item.EntryId == 69)
				{
					nav = true;
					break;
				}
			}

			if (heros.Count >= 2 && nav)
			{
				if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
				{
					AddButtonGuide<UIDungeonSelect>(step, "campbtn");

					if(IsActived(mArrow))
					{
						SetTalk(mArrow, GUICamera, 120, "快去合成伙伴吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
				{
					AddButtonGuide<UIHeroTeam>(step, "btnBag");

					if(IsActived(mArrow.transform))
					{
						SetTalk(mArrow.transform, GUICamera, 160, "已达到合成条件，快去合成一个绿色伙伴吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
				{
					AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuBag");

					if(IsActived(mArrow.transform))
					{
						SetTalk(mArrow.transform, GUICamera, 160, "已达到合成条件，快去合成一个绿色伙伴吧！", true);
					}
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIBagUse>())
				{
					AddListGuide<UIBagUse>(step, "List", "btnUse", delegate(object data)
					{
						Item item = data as Item;
						return item != null && item.EntryId == 69;
					});
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroCompound>())
				{
					AddListGuide<UIHeroCompound>(step, "heroList", null, delegate(object data)
					{
						Hero hero = data as Hero;
						return hero != null && hero == heros[0];
					});
				}

				// The second pick waits until the first is stored, so the two list guides never
				// compete for the arrow.
				if (!IsFinish(++step) && IsFinish(step - 1) && UIManager.OnTop<UIHeroCompound>())
				{
					AddListGuide<UIHeroCompound>(step, "heroList", null, delegate(object data)
					{
						Hero hero = data as Hero;
						return hero != null && hero == heros[1];
					});
				}

				if (!IsFinish(++step) && UIManager.OnTop<UIHeroCompound>())
				{
					AddButtonGuide<UIHeroCompound>(-1, "btnOk");
				}
			}

			// 通用
			step = -1;
			
			if (!IsFinish(--step) && UIManager.OnTop<UIHeroCompound>())
			{
				AddButtonGuide<UIHeroCompound>(step, "btnHome");
			}
			
			if (!IsFinish(--step) && UIManager.OnTop<UIBagUse>())
			{
				AddButtonGuide<UIBagUse>(step, "btnHome");
			}
		}
	}

	private void GuidePiecesOfWar()
	{
		if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.PIECESOFWAR))
		{
			// AddBuildingGuide uses steps 1 to 3 and returns 3. Step 4 picks a formula. btnFight
			// and the ore list both reuse 4, so neither raises progress, and btnCompose stores 0.
			int step = AddBuildingGuide(0, "suipianzhan", "飞艇建筑已开启！");
			
			if (!IsFinish(++step) && UIManager.OnTop<UIFormula>())
			{
				AddListGuide<UIFormula>(step, "formulaList", "txtName");
			}
			
			if (!IsFinish(++step) && UIManager.OnTop<UIFormula>())
			{
				AddButtonGuide<UIFormula>(step - 1, "btnFight");
			}
			
			if (!IsFinish(++step) && UIManager.OnTop<UIOre>())
			{
				AddListGuide<UIOre>(step - 2, "ui");
			}
			
			if (!IsFinish(++step) && UIManager.OnTop<UIFormula>())
			{
				AddButtonGuide<UIFormula>(0, "btnCompose");
			}
		}
	}

	private void GuideAssistant()
	{
		if (!IsFinish() && Global.Player.InstancesFighted.ContainsKey(DUNGEON_ASSISTANT_ID))
		{
			// Starts once dungeon DUNGEON_ASSISTANT_ID has been fought. Step 2 is btnNews on the
			// props screen, and the GoButton of any assistant row stores 0.
			int step = 1;

			if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldProps, UIHomeworldMenu, UIHomeworldFormation>())
			{
				AddButtonGuide<UIHomeworldProps>(step, "btnNews");
			}

			if (!IsFinish(++step) && UIManager.OnTop<UIAssistant>())
			{
				AddListGuide<UIAssistant>(0, "List", "GoButton");
			}
		}
	}

    private void GuideRune()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.RUNE))
        {
            // Runs steps 1 to 7 while runes exist. Step 6 selects list entry 0 only when another
            // entry is selected, and a click on any runeList entry stores 0.
            int step = 0;
            if (Global.Player.Runes.Count > 0)
            {
                if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
                {
                    AddButtonGuide<UIDungeonSelect>(step, "campbtn");
                    if(IsActived(mArrow))
                    {
                        SetTalk(mArrow, GUICamera, 120, "快去装备符文吧，伙伴分分钟变强力！", true);
                    }
                }

                if(!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
                {
                    // Comparing next to hero sorts by descending Quality, so the highest-quality
                    // team hero comes first.
                    Transform transform = GetHomeworldHero(delegate(Hero hero, Hero next)
                    {
                        return next.Quality.CompareTo(hero.Quality);
                    });
                    
                    SetTalk(transform, Camera.main, 200, "给我装上符文吧！", false);
                    SetArrow(transform, Camera.main);
                    AddOnClick(step, transform);
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
                {
                    AddButtonGuide<UIHomeworldMenu>(step, "BtnLook");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
                {
                    AddButtonGuide<UIHeroTeam>(step, "btnHero");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroList>())
                {
                    AddButtonGuide<UIHeroList>(step, "btnRune");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroList>())
                {
                    // getDataIndex maps a row's data to its index, so the condition keeps only the
                    // row holding data index 0.
                    UILoopDraggablePanel list = GetUIChild<UIHeroList>("heroList").GetComponent<UILoopDraggablePanel>();
                    if (list.curSelectedIndex != 0)
                    {
                        AddListGuide<UIHeroList>(step, "heroList", null, delegate(object data)
                        {
                            return list.getDataIndex(data) == 0;
                        });
                    }
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroRune>())
                {
                    AddListGuide<UIHeroRune>(0, "runeList");
                }
            }
        }
    }

    // 机械兽升级
    private void GuideMachinePetUpgrade()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.MACHINEPETLEVEL))
        {
            // Six steps while at least one UPGRADE_PART_ID item is owned: camp, formation menu,
            // the machine, btnLevelup, btnPlus, and btnOk, which stores 0.
            int step = 0;
            if (Global.Player.GetItemCount(UPGRADE_PART_ID) > 0)
            {
                if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
                {
                    AddButtonGuide<UIDungeonSelect>(step, "campbtn");
                    if (IsActived(mArrow))
                    {
                        SetTalk(mArrow, GUICamera, 120, "拥有机械部件，快去升级机械兽吧！", true);
                    }
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
                {
                    AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuFormation");
                    if (IsActived(mArrow))
                    {
                        SetTalk(mArrow, GUICamera, 120, "拥有机械部件，快去升级机械兽吧！", true);
                    }
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
                {
                    AddButtonGuide<UIHeroTeam>(step, "clickMachine");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UITransformerList>())
                {
                    AddButtonGuide<UITransformerList>(step, "btnLevelup");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UITransformerLevelUp>())
                {
                    AddButtonGuide<UITransformerLevelUp>(step, "btnPlus");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UITransformerLevelUp>())
                {
                    AddButtonGuide<UITransformerLevelUp>(0, "btnOk");
                }
            }
        }
    }

    // 机械兽进化
    private void GuideMachinePetReform()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.MACHINEPETREFORM))
        {
            // Steps 1 to 4 match the upgrade guide. On the evolution screen, state 4 is shown, and
            // an onGuide callback is installed once. The callback clears itself, resets the state
            // and stores 0. This step does not call SetStep, so the Update scan continues.
            int step = 0;
            if (Global.Player.GetItemCount(REFORM_PART_ID) > 0)
            {
                if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
                {
                    AddButtonGuide<UIDungeonSelect>(step, "campbtn");
                    if (IsActived(mArrow))
                    {
                        SetTalk(mArrow, GUICamera, 120, "拥有内核零件，快去进化机械兽吧！", true);
                    }
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
                {
                    AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuFormation");
                    if (IsActived(mArrow))
                    {
                        SetTalk(mArrow, GUICamera, 120, "拥有内核零件，快去进化机械兽吧！", true);
                    }
                }

                if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
                {
                    AddButtonGuide<UIHeroTeam>(step, "clickMachine");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UITransformerList>())
                {
                    AddButtonGuide<UITransformerList>(step, "btnUpdate");
                }

                if (!IsFinish(++step) && UIManager.OnTop<UITransformerEvolution>())
                {
                    currentState = 4;

                    UITransformerEvolution TransformerEvolution = UIManager.Get<UITransformerEvolution>();
                    if (IsActived(TransformerEvolution) && TransformerEvolution.onGuide == null)
                    {
                        int guide = this.guide;
                        TransformerEvolution.onGuide = delegate()
                        {
                            TransformerEvolution.onGuide = null;
                            currentState = 0;
                            SetGuide(guide, 0);
                        };
                    }
                }
            }
        }
    }

    // 机械兽属性
    private void GuideMachinePetProps()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.MACHINEPETREFORM))
        {
            // Uses the reform guide's grade check and no item check. Step 4 registers both the
            // list rows and the Props button under one step, so clicking either advances. Step 7
            // waits for 6 and points back at btnChange to store 0.
            int step = 0;

            if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
            {
                AddButtonGuide<UIDungeonSelect>(step, "campbtn");
            }

            if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
            {
                AddButtonGuide<UIHomeworldMenu>(step, "BtnMenuFormation");
            }

            if (!IsFinish(++step) && UIManager.OnTop<UIHeroTeam>())
            {
                AddButtonGuide<UIHeroTeam>(step, "clickMachine");
            }

            if (!IsFinish(++step) && UIManager.OnTop<UITransformerList>())
            {
                AddListGuide<UITransformerList>(step, "List");
                AddButtonGuide<UITransformerList>(step, "Props");
            }

            if (!IsFinish(++step) && UIManager.OnTop<UITransformerProps>())
            {
                AddButtonGuide<UITransformerProps>(step, "btnChange");
            }

            if (!IsFinish(++step) && UIManager.OnTop<UITransformerProps>())
            {
                AddButtonGuide<UITransformerProps>(step, "btnDoIt");
            }

            if (!IsFinish(++step) & IsFinish(step - 1) && UIManager.OnTop<UITransformerProps>())
            {
                AddButtonGuide<UITransformerProps>(0, "btnChange");
            }
        }
    }

    private void GuideFriendBoss()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS))
        {
            if (UIManager.OnTop<UIEncounterBoss>())
            {
                // Single step: the attack-and-ask-help button stores 0.
                AddButtonGuide<UIEncounterBoss>(0, "BtnAttackAndAskHelp");

                if (IsActived(mArrow))
                {
                    SetTalk(mArrow, GUICamera, 120, "你发现了魔王，击败魔王能得到大量奖励哦！", true);
                }
            }
        }
    }

    // 乱斗学院
    private void GuideArena()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.ARENA))
        {
            // Building steps 1 to 3 lead to the jingjichang ball, then any entry in the arena's ui
            // list stores 0.
            int step = AddBuildingGuide(0, "jingjichang", "乱斗学院建筑已开启，快进去乱斗一下吧！");
            
            if (!IsFinish(++step) && UIManager.OnTop<UIArena, UIHomeworldProps>())
            {
                AddListGuide<UIArena>(0, "ui");
            }
        }
    }

    // 通天塔
    private void GuideSkyTower()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.SKYTOWER))
        {
            int step = AddBuildingGuide(0, "tongtianta", "通天塔建筑已开启，开始你的冒险之旅吧！");

            if (!IsFinish(++step) && UIManager.OnTop<UISkyTower>())
            {
                AddButtonGuide<UISkyTower>(0, "btnFight");

                if (IsActived(mArrow))
                {
                    SetTalk(mArrow, GUICamera, 100, "点击挑战开始你的冒险吧!", false);
                }
            }
        }
    }

    // 建筑副本
    private int AddBuildingGuide(int step, string building, string text)
    {
        // Shared three-step lead-in to a building on the dungeon map. With step 0: step 1 is the
        // home button with a talk line. Step 2 only shows state 3 while the arrow is off or more
        // than 300 units above or below centre, and it stores nothing. Step 3 points at the
        // building ball, whose click stores 3 and skips over 2. Returns 3.
        if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
        {
            AddButtonGuide<UIDungeonSelect>(step, "btnHome");

            if (IsActived(mArrow))
            {
                SetTalk(mArrow, GUICamera, 160, text, true);
            }
        }
        
        if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
        {
            if(!IsActived(mArrow) || (mArrow.localPosition.y > 300 || mArrow.localPosition.y < -300))
            {
                currentState = 3;
            }
        }

        if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
        {
            AddBallGuide(step, building);
            
            if (IsActived(mArrow))
            {
                SetTalk(mArrow, GUICamera, 120, text, false);
            }
        }

        return step;
    }

    // 日常副本建筑
    private void GuideActivity()
    {
        if (!IsFinish() && Global.Player.IsGradOpen(GradOpenType.ACTIVITYOFDUNGEON))
        {
            // Two steps: the home button, then the meiriweituo ball with step 0, so the ball click
            // ends the guide.
            int step = 0;
            
            if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
            {
                AddButtonGuide<UIDungeonSelect>(step, "btnHome");
                
                if (IsActived(mArrow))
                {
                    SetTalk(mArrow, GUICamera, 160, "日常副本建筑已开启", true);
                }
            }
            
            if (!IsFinish(++step) && UIManager.OnTop<UIDungeon, UIHomeworldProps>())
            {
                AddBallGuide(0, "meiriweituo");
                
                if (IsActived(mArrow))
                {
                    SetTalk(mArrow, GUICamera, 160, "日常副本建筑已开启！", true);
                }
            }
        }
    }

    // 伙伴赠送
    private void GuideFriendSend()
    {
        // There is no grade check. Whenever friends exist and the friend screen is on top, any
        // row's btnSend stores 0.
        if (!IsFinish() && Global.Player.Friends.Count > 0 && UIManager.OnTop<UIFriend>())
        {
            AddListGuide<UIFriend>(0, "AllList", "btnSend");
        }
    }
	
	private void Update()
	{
		// clear guide each frame
		currentState = 0;
		currentDungeon = null;
		currentArrow = null;
		currentTalk = null;

		// Counting down runs the last-registered guide first. An earlier guide runs only when
		// every later one left guideFlag false, and SetStep is what sets that flag.
		for (int index = Guides.Count; --index >= 0;)
		{
			guide = GuideMap[Guides[index]];
			guideFlag = false;
			Guides[index].Invoke();
			if (guideFlag)
			{
				break;
			}
		}
		
		// Refresh uses the guide and guideStep left by the scan. That is the guide that broke the
		// loop, or GuideLoop's id 1 when none did.
		Refresh();

        // 全部完成后，关闭新手指引界面
		bool flag = true;
		// This second pass reuses the guide field to test each guide with IsFinish(), which is
		// true only for a stored 0. The overlay closes once every guide has reached 0.
		foreach (Action action in Guides)
		{
			guide = GuideMap[action];
			if(!IsFinish())
			{
				flag = false;
				break;
			}
		}
		if(flag)
			UIManager.Close(this);
	}

	// 副本引导
	private void AddDungeonGuide(int step, int finishstep, int dungeonid)
	{
		// Five steps after the given one lead from the battle button to one dungeon. They cover
		// the map ball named fuben plus the group's column 6, and the difficulty tab when the
		// saved tab differs. They then cover the row whose dungeonid matches and its go button,
		// which stores finishstep.
		if (!IsFinish(++step) && UIManager.OnTop<UIHomeworldMenu, UIHomeworldProps, UIHomeworldFormation>())
		{
			AddButtonGuide<UIHomeworldMenu>(step, "btnBattle");
		}
		
		if (!IsFinish(++step))
		{
			int dungeonGid = DataBase.SelectWhereInt("Dungeon", 3, dungeonid);
			AddBallGuide(step, "fuben" + DataBase.SelectWhereInt("DungeonGroup", 6, dungeonGid));
		}
		
		if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect>())
		{
			int dungeonGid = DataBase.SelectWhereInt("Dungeon", 3, dungeonid);
			string[] data = DataBase.SelectWhere("DungeonGroup", dungeonGid);
			// data holds the DungeonGroup row as strings. Column 6 builds the PlayerPrefs key, and
			// column 3 is parsed as the target tab, with 1, 2 and 3 mapped to fb_normal, fb_hard
			// and fb_vhard.
			int difficult = PlayerPrefsX.GetInt("dungeonBuild" + data[6], 1);
			int currDifficult = int.Parse(data[3]);
			if (currDifficult != difficult)
			{
				string _name = "fb_normal";
				if (currDifficult == 2)
				{
					_name = "fb_hard";
				}
				else if (currDifficult == 3)
				{
					_name = "fb_vhard";
				}
				AddButtonGuide<UIDungeonSelect>(step, _name);
			}
		}
		
		if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
		{
			AddListGuide<UIDungeonSelect>(step, "heroList", null, delegate(object data)
			{
				DungeonData dungeondata = data as DungeonData;
				return dungeondata != null && dungeondata.dungeonid == dungeonid;
			});
		}
		
		if (!IsFinish(++step) && UIManager.OnTop<UIDungeonSelect, UIHomeworldProps>())
		{
			AddListGuide<UIDungeonSelect>(finishstep, "heroList", "go", delegate(object data)
			{
				DungeonData dungeondata = data as DungeonData;
				return dungeondata != null && dungeondata.dungeonid == dungeonid;
			});
		}
	}
	
	private void AddBallGuide(int step, string name)
	{
		// Claims the step even when the named ball is inactive, which stops the scan with no arrow
		// drawn. ballClick is installed only when empty, so only one guide owns it at a time. It
		// reacts only to a click on the matching name, then clears itself and stores step for the
		// captured guide id.
		if (UIManager.OnTop<UIDungeon, UIHomeworldProps>())
		{
			UIDungeon dungeon = UIManager.Get<UIDungeon>();
			if (IsActived(dungeon))
			{
				SetStep(step);

				Transform transform = Function.GetChindrenTransform(name, dungeon.transform);
				if (IsActived(transform))
				{
					SetArrow(transform, GUICamera);
				}
				
				if (dungeon.ballClick == null)
				{
					int guide = this.guide;
					dungeon.ballClick = delegate(string dungeonName)
					{
						if (dungeonName == name)
                        {
						    dungeon.ballClick = null;
                            SetGuide(guide, step);
                        }
					};
				}
			}
		}
	}
	
	private void AddListGuide<T>(int step, string list, string item = null, Func<object, bool> condition = null) where T:UIBase
	{
		// Resolves T's root transform, or null when it is not found, and passes it to the
		// Transform overload.
		UIBase ui = UIManager.Get<T>();
		AddListGuide(step, ui != null ? ui.transform : null, list, item, condition);
	}
	
	private void AddListGuide(int step, Transform transform, string list, string item = null, Func<object, bool> condition = null)
	{
		// Collects clickable candidates from a list. Rows come from the UILoopDraggablePanel's
		// Grid when one is attached, otherwise from the holder's own children. A condition is
		// evaluated only through the panel's row data, so a condition with no panel drops every
		// row. With item set, the named child is used if it has a BoxCollider and the row
		// otherwise; rows without an active item child are skipped.
		if (IsActived(transform))
		{
			Transform holder = Function.GetChindrenTransform(list, transform);
			if (IsActived(holder))
			{
				UILoopDraggablePanel _panel = holder.GetComponent<UILoopDraggablePanel>();
				Transform target = _panel == null ? holder : _panel.Grid.transform;
				if (target.childCount > 0)
				{
					List<Transform> transforms = new List<Transform>();
					for (int index = 0; index < target.childCount; index++)
					{
						Transform child = target.GetChild(index);
						if (IsActived(child))
						{
							if (condition == null || (_panel != null && condition.Invoke(_panel.getData(child.gameObject))))
							{
								if (item == null)
								{
									transforms.Add(child);
								}
								else
								{
									Transform itemChild = Function.GetChindrenTransform(item, child);
									if (IsActived(itemChild))
									{
										if (itemChild.GetComponent<BoxCollider>())
										{
											transforms.Add(itemChild);
										}
										else
										{
											transforms.Add(child);
										}
									}
								}
							}
						}
					}
					
					// Candidates sort by name as strings, so "item10" comes before "item2". The
					// arrow goes to the first candidate the panel reports visible, while every
					// candidate, visible or not, gets the click handler.
					transforms.Sort(new Comparison<Transform>(Comparison));
					foreach (Transform child in transforms)
					{
						if (_panel == null || _panel.panel.IsVisible(child.position))
						{
							SetArrow(child, GUICamera);
							break;
						}
					}
					
					// An empty candidate list still reaches AddOnClick, which claims the step and
					// stops the scan without an arrow.
					AddOnClick(step, transforms.ToArray());
				}
			}
		}
	}

	/// <summary>
	/// String CompareTo on the two names, used as the sort order above.
	/// </summary>
	private int Comparison(Transform obj1, Transform obj2)
	{
		return obj1.name.CompareTo(obj2.name);
	}
	
	private void AddButtonGuide<T>(int step, string button) where T:UIBase
	{
		UIBase ui = UIManager.Get<T>();
		AddButtonGuide(step, ui != null ? ui.transform : null, button);
	}
	
	private void AddButtonGuide(int step, Transform target, string button)
	{
		// With button null, the UI root itself becomes the target. Nothing is registered and no
		// step is claimed when the UI or the named child is inactive or is a disabled
		// UIZoomButton; the scan then moves on.
		if (IsActived(target))
		{
			if(button != null)
				target = Function.GetChindrenTransform(button, target);

			if (IsActived(target))
			{
				AddOnClick(step, target);
				SetArrow(target, GUICamera);
			}
		}
	}
	
	private void AddOnClick(int step, params Transform[] targets)
	{
		// Claims the step, then attaches one handler per target unless that target already has one
		// for this guide and step. Calling it every frame therefore does not stack handlers. A
		// click stores step, then detaches and forgets the handlers on all the targets, so a group
		// of alternatives fires only once.
		SetStep(step);

		// The guide field changes for every guide during Update, so the id is copied before the
		// closures capture it.
		int guide = this.guide;
		foreach (Transform target in targets)
		{
			if(target != null && GetOnClick(target, guide, step) == null)
			{
				UIEventListener.VoidDelegate action = delegate(GameObject go)
				{
					SetGuide(guide, step);
					foreach (Transform _target in targets)
					{
						if (_target != null && GetOnClick(_target, guide, step) != null)
						{
							UIEventListener.Get(_target.gameObject).onClick -= GetOnClick(_target, guide, step);
							RemoveOnClick(_target, guide, step);
						}
					}
				};

				SetOnClick(target, guide, step, action);
				UIEventListener.Get(target.gameObject).onClick += action;
			}
		}
	}

	/// <summary>
	/// Removes only the innermost entry; the per-target and per-guide dictionaries remain even when
	/// they are empty.
	/// </summary>
	private void RemoveOnClick(Transform target, int guide, int step)
	{
		if (OnClickMap.ContainsKey(target) && OnClickMap[target].ContainsKey(guide) && OnClickMap[target][guide].ContainsKey(step))
		{
			OnClickMap[target][guide].Remove(step);
		}
	}
	
	/// <summary>
	/// Returns null when any of the three keys is missing, which AddOnClick treats as no handler
	/// yet.
	/// </summary>
	private UIEventListener.VoidDelegate GetOnClick(Transform target, int guide, int step)
	{
		if (OnClickMap.ContainsKey(target) && OnClickMap[target].ContainsKey(guide) && OnClickMap[target][guide].ContainsKey(step))
		{
			return OnClickMap[target][guide][step];
		}
		return null;
	}
	
	/// <summary>
	/// Creates the nested dictionaries on demand and overwrites an existing entry for the same
	/// step.
	/// </summary>
	private void SetOnClick(Transform target, int guide, int step, UIEventListener.VoidDelegate action)
	{
		if (!OnClickMap.ContainsKey(target))
		{
			OnClickMap[target] = new Dictionary<int, Dictionary<int, UIEventListener.VoidDelegate>>(); 
		}
		
		if (!OnClickMap[target].ContainsKey(guide))
		{
			OnClickMap[target][guide] = new Dictionary<int, UIEventListener.VoidDelegate>(); 
		}
		
		if (!OnClickMap[target][guide].ContainsKey(step))
		{
			OnClickMap[target][guide].Add(step, action);
		}
		else
		{
			OnClickMap[target][guide][step] = action;
		}
	}

	/// <summary>
	/// Choices made by the guides in the current frame. Update clears the dungeon, arrow, talk and
	/// state at the start of each frame, and Refresh reads all of them.
	/// </summary>
	protected UIDungeon currentDungeon;
	protected Transform currentArrow;
	protected Camera currentArrowCamera;
	protected Transform currentTalk;
	protected Camera currentTalkCamera;
	protected float currentTalkOffset;
	protected string currentTalkText;
	protected bool currentTalkFlip;
	protected int currentState;
	
	/// <summary>
	/// Values last applied to the scene. Refresh compares them with the current* fields so the
	/// label, bubble flip, state objects, mask and dungeon focus are touched only on a change.
	/// </summary>
	protected int lastState = 0;
	protected UIDungeon lastDungeon;
	protected Transform lastArrow;
	protected Camera lastArrowCamera;
	protected Transform lastTalk;
	protected Camera lastTalkCamera;
	protected float lastTalkOffset;
	protected string lastTalkText;
	protected bool lastTalkFlip;

	/// <summary>
	/// guide is the id of the guide being run or tested, guideStep is the step last claimed through
	/// SetStep, and guideFlag tells whether the running guide claimed one.
	/// </summary>
	protected int guide;
	protected int guideStep;
	protected bool guideFlag;

	private void Refresh()
	{
		// When the guided dungeon changes, the old one gets EnableFocus and the mask is hidden, or
		// the new one gets DisableFocus and the mask is shown.
		if (lastDungeon != currentDungeon)
		{
			if (currentDungeon == null)
			{
				lastDungeon.EnableFocus();
				Mask.SetActive(false);
			}

			lastDungeon = currentDungeon;

			if (currentDungeon != null)
			{
				lastDungeon.DisableFocus();
				Mask.SetActive(true);
			}
		}

		// While a dungeon is held, any touch end stores guideStep for the current guide, which is
		// how GuideDungeon's masked steps advance.
		if (lastDungeon != null && Function.TouchEnd())
		{
			SetGuide(guide, guideStep);
		}

		if (lastState != currentState)
		{
			lastState = currentState;
			ChangeState(lastState);
		}

		if (lastArrowCamera != currentArrowCamera)
		{
			lastArrowCamera = currentArrowCamera;
		}
		
		if (lastArrow != currentArrow)
		{
			lastArrow = currentArrow;
		}

		// The arrow is repositioned every frame, not only on a change, so it follows targets that
		// move or scroll.
		if (lastArrow != null)
		{
			Vector3 guiPosition = GetGUIPosition(lastArrowCamera, lastArrow.transform.position);
			mArrow.transform.position = guiPosition;
			mArrow.gameObject.SetActive(true);
		}
		else
		{
			mArrow.gameObject.SetActive(false);
		}

		if (lastTalkCamera != currentTalkCamera)
		{
			lastTalkCamera = currentTalkCamera;
		}

		if (lastTalkOffset != currentTalkOffset)
		{
			lastTalkOffset = currentTalkOffset;
		}

		if (lastTalkText != currentTalkText)
		{
			lastTalkText = currentTalkText;
			// The label is rewritten only when the text actually changes.
			mTalkLabel.text = lastTalkText;
		}

		if (lastTalkFlip != currentTalkFlip)
		{
			lastTalkFlip = currentTalkFlip;
			mTalkBackground.transform.localScale = new Vector3(lastTalkFlip ? -1 : 1, 1, 1);
		}

		if (lastTalk != currentTalk)
		{
			lastTalk = currentTalk;
		}

		if (lastTalk != null)
		{
			// The bubble is first placed on the target, then shifted in local space by 120 left or
			// right (depending on flip) and by the talk offset vertically. For example, flip true
			// with offset 160 gives (-120, 160).
			Vector3 offset = new Vector3(lastTalkFlip ? -120 : 120, lastTalkOffset, 0);
			mTalk.transform.position = GetGUIPosition(lastTalkCamera, lastTalk.transform.position);
			mTalk.transform.localPosition += offset;
			mTalk.gameObject.SetActive(true);
		}
		else
		{
			mTalk.gameObject.SetActive(false);
		}
	}

	private Transform GetUIChild<T>(string name) where T:UIBase
	{
        return GetUIChild(UIManager.Get<T>(), name);
	}
	
	private Transform GetUIChild(UIBase ui, string name)
	{
		// Returns null when the UI is missing or inactive, otherwise the named descendant.
		if (ui != null && IsActived(ui))
		{
			return Function.GetChindrenTransform(name, ui.transform);
		}
		return null;
	}
	
	private Hero GetHero(Comparison<Hero> sort = null, Predicate<Hero> find = null)
	{
		// Gathers the non-null heroes in the first five Team slots, sorts them if a sort is given,
		// and returns the first match of find, or else the first hero. Returns null when the team
		// is empty, or when find is set and List.Find matches nothing.
		List<Hero> heros = new List<Hero>();
		for (int index = 0; index < 5; index++)
		{
			Hero hero = Global.Player.Team[index];
			if (hero != null)
			{
				heros.Add(hero);
			}
		}
		
		if (heros.Count > 0)
		{
			if (sort != null)
			{
				heros.Sort(sort);
			}
			
			if (find != null)
			{
				return heros.Find(find);
			}

			return heros[0];
		}
		
		return null;
	}

	private Transform GetHomeworldHero(Comparison<Hero> sort = null, Predicate<Hero> find = null)
	{
		// Maps the chosen hero to the scene object named after its Position under Gos; Position 2
		// finds "Gos/2". Returns null when there is no hero or the object is inactive.
		Hero hero = GetHero(sort, find);
		if (hero != null)
		{
			GameObject go = GameObject.Find("Gos/" + hero.Position);
			if (IsActived(go))
			{
				return go.transform;
			}
		}
		return null;
	}

    private Transform GetHomeworldMachine()
    {
        // Returns the object Gos/6 only when it is active.
        GameObject go = GameObject.Find("Gos/6");
        if (IsActived(go))
        {
            return go.transform;
        }
        return null;
    }
	
	private Vector3 GetGUIPosition(Camera camera, Vector3 position)
	{
		// A position from another camera goes through viewport space: world to viewport with that
		// camera, then viewport to world with GUICamera, with z flattened to 0. GUI-camera
		// positions pass through unchanged.
		if (camera != GUICamera)
		{
			position = camera.WorldToViewportPoint(position);
			position = GUICamera.ViewportToWorldPoint(position);
			position.z = 0;
		}
		
		return position;
	}

	private void SetButtonArrow<T>(string name) where T:UIBase
	{
		// Only sets the arrow; it registers no click and does not call SetStep.
		Transform transform = GetUIChild<T>(name);
		if (transform != null)
		{
			SetArrow(transform, GUICamera);
		}
	}

    private void SetArrow(Transform target, Camera camera)
	{
		// Only records the target for Refresh, and a later call in the same frame replaces it.
		currentArrow = target;
		currentArrowCamera = camera;
	}
	
	private void SetTalk(Transform target, Camera camera, float offset, string text, bool flip)
	{
		// Records the bubble for Refresh. A null target hides the bubble, and a later call in the
		// same frame wins.
		currentTalk = target;
		currentTalkCamera = camera;
		currentTalkOffset = offset;
		currentTalkText = text;
		currentTalkFlip = flip;
	}

	private void SetStep(int step)
	{
		guideStep = step;
		// Setting guideFlag is what makes Update stop after the current guide.
		guideFlag = true;
	}

	private bool IsFinish(int step = 0)
	{
		// Reads the stored progress p for the current guide. If p is absent, only negative steps
		// count as done, and p = 0 means everything is done. For step > 0, a step is done when p
		// is negative or step <= p; for step < 0, when p is positive or step >= p. Step 0 is done
		// only at p = 0. Example: p = 3 makes 2 done and 4 open; p = -2 makes -2 done and -3 open.
		if (!Global.Player.Guides.ContainsKey(guide))
		{
			return step < 0;
		}
		
		if (Global.Player.Guides[guide] == 0)
		{
			return true;
		}
		
		if (step > 0)
		{
			if (Global.Player.Guides[guide] < 0)
			{
				return true;
			}
			return step <= Global.Player.Guides[guide];
		}
		else if (step < 0)
		{
			if (Global.Player.Guides[guide] >  0)
			{
				return true;
			}
			return step >= Global.Player.Guides[guide];
		}
		
		return false;
	}

	private bool IsFinishGuide(int guide)
	{
		// Tests another guide by id, independent of the guide field, and returns true only for a
		// stored 0.
		if (Global.Player.Guides.ContainsKey(guide) && Global.Player.Guides[guide] == 0)
		{
			return true;
		}
		return false;
	}

	private void SetGuide(int guide, int step)
	{
		// Progress only moves one way. From a positive value, a larger step replaces it, and a
		// step of 0 or below replaces it and sends PackUserAddNewGuide. From a negative value,
		// only 0 or a more negative step replaces it, with no request sent. A stored 0 never
		// changes. Example: from 3, step 5 gives 5, step 2 keeps 3, and step -1 gives -1 with a
		// request.
		if (Global.Player.Guides.ContainsKey(guide))
		{
			int origin = Global.Player.Guides[guide];
			if (origin > 0)
			{
				if (step > origin)
				{
					Global.Player.Guides[guide] = step;
				}
				else if (step <= 0)
				{
					Global.Player.Guides[guide] = step;
					mHttp.Request(Protocol.PackUserAddNewGuide(guide));
				}
			}
			else if (origin < 0)
			{
				if (step == 0 || step < origin)
				{
					Global.Player.Guides[guide] = step;
				}
			}
		}
		else
		{
			// A first write stores any step, and a step of 0 or below also sends the request.
			Global.Player.Guides.Add(guide, step);
			if (step <= 0)
			{
				mHttp.Request(Protocol.PackUserAddNewGuide(guide));
			}
		}
	}

	private void RemoveGuide(int guide)
	{
		// Deletes the stored progress, so IsFinish then treats the guide as never started.
		if (Global.Player.Guides.ContainsKey(guide))
		{
			Global.Player.Guides.Remove(guide);
		}
	}
	
	private bool IsActived<T>() where T:UIBase
	{
		return IsActived(UIManager.Get<T>());
	}

	private bool IsActived(UIBase ui)
	{
        return ui != null && IsActived(ui.gameObject);
	}
	
	private bool IsActived(Transform transform)
	{
		return transform != null && IsActived(transform.gameObject);
	}
	
	private bool IsActived(GameObject go)
	{
		if (go != null)
		{
			// A disabled UIZoomButton counts as inactive even when its object is active, so
			// disabled buttons get neither an arrow nor a handler.
			UIZoomButton _zoom = go.GetComponent<UIZoomButton>();
			if (_zoom != null && _zoom.disabled)
			{
				return false;
			}
			return go.activeInHierarchy;
		}
		return false;
	}
}
