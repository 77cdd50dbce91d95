/*
 * Lists the player's heroes in a chosen sort order and shows the selected one in mHeroInfo, with
 * buttons leading to sell, equip, star, upgrade, rune and compound screens. The sort order and the
 * selected hero id are stored in RuntimeConfig, so SortHeroList can restore both after a re-sort
 * or on reopening. Compounding a hero that is in the team first asks to remove it from the team.
 * The HERO_SETPOSITION reply then re-runs SortHeroList to redraw the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIHeroList : BaseUIHeroList, IModal
{
    private Player player;
    private int sortType; // 英雄排列方式

	private string[] sortSpriteName = new string[] {"品阶排序","星级排序","等级排序","职业排序"};
	
	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME, "heroList");
		
		player = Global.Player;

        // 获取保存的上次英雄排序方式，如果没有直接返回第一个英雄信息
        sortType = RuntimeConfig.GetInt<UIHeroList>("sortType");

        // 排序
        SortHeroList(sortType);

		// 上阵英雄
		if (player.Heros.Count < player.HeroSize)
		{
			// The count shows brown while below HeroSize and red once the roster is full or over.
			mTxtPage.text = string.Format("<font color='#7d3f2d'>{0}/{1}</font>", player.Heros.Count, player.HeroSize);
		}
		else
		{
			mTxtPage.text = string.Format("<font color='#ff0000'>{0}/{1}</font>", player.Heros.Count, player.HeroSize);
		}

        // 各个功能的开启
        mBtnUpgrade.gameObject.SetActive(player.IsGradOpen(GradOpenType.HEROTOUPGRADE));
        // Each button shows only when its feature is open for the player; mLayout.Layout below
        // then repositions the visible ones.
        mBtnStar.gameObject.SetActive(player.IsGradOpen(GradOpenType.HEROUPGRADESTAR));
		mBtnEquip.gameObject.SetActive(player.IsGradOpen(GradOpenType.EQUIPSYSTEM));
		mBtnRune.gameObject.SetActive(player.IsGradOpen(GradOpenType.RUNE));
		mBtnCompound.gameObject.SetActive(player.IsGradOpen(GradOpenType.HEROFORMULA));
		
		mHttp.AddEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		
		// 调整按钮
		mLayout.Layout();
	}
	
	protected override void Terminate()
	{
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		
		base.Terminate();
	}

	public void SetHero(Hero hero)
	{
		mHeroList.setSelected(false, mHeroList.getDataIndex(hero));
		ChooseHero(hero);
	}

    /// <summary>
    /// 根据排序格式做排序显示
    /// </summary>
    private void SortHeroList(int sortType)
    {
		// 切换排序方式 - 最后重新回到第一个排序
		if (sortType >= sortSpriteName.Length)
		{
			// Indexes past the last label wrap to 0, so repeated clicks cycle 0, 1, 2, 3, 0. The
			// click handler passes ++sortType, so 3 becomes 4 and wraps here.
			sortType = 0;
		}

		this.sortType = sortType;

		// 记录当前的排序方式
		RuntimeConfig.Set<UIHeroList>("sortType", sortType);

		// 按钮名字
		mBtnSort.text = sortSpriteName[sortType];

        // 获取英雄列表
        List<Hero> heroList = player.GetSortedHeroList(sortType);

        // 重新排列
        mHeroList.clearDatas(true);
        foreach (Hero hero in heroList)
        {
            mHeroList.addData(hero);
        }

		// 重新获取英雄，如果英雄无效，默认显示英雄选中第一个
		Hero selectHero = Global.Player.GetHero(RuntimeConfig.GetInt<UIHeroList>("heroId"));
		
		if (selectHero == null)
		{
			selectHero = mHeroList.getData(0) as Hero;
		}

		// 设置选中状态，主要是过滤掉其他英雄的显示
        mHeroList.setSelected(false, mHeroList.getDataIndex(selectHero));
		
		ChooseHero(selectHero);
    }

    protected override void ButtonClickHandler(GameObject go)
    {
		// The selected hero is read before the button is identified, so every branch acts on the
		// current selection.
		Hero hero = mHeroList.getData(mHeroList.selects[0]) as Hero;

		if (go == mBtnSell.gameObject)
		{
		    UIManager.Replace<UIHeroList, UIHeroSell>();
		}
		else if (go == mBtnSort.gameObject)
		{
			SortHeroList(++sortType);
		}
		else if (go == mBtnEquip.gameObject)
		{
			if (player.Equips.Count == 0)
			{
				UIManager.Alert("还没有任何装备哦");
			}
			else
			{
                UIManager.Replace<UIHeroList, UIHeroEquip>().SetHero(hero);
			}
		}
		else if (go == mBtnStar.gameObject)
		{
			if (hero.CheckCanUpgradeStar())
			{
				UIManager.Replace<UIHeroList, UIHeroStarUpgrade>().SetHero(hero);
			}
		}
		else if (go == mBtnUpgrade.gameObject)
		{
            if (hero.CheckCanUpgrade())
            {
                UIManager.Replace<UIHeroList, UIHeroUpgrade>().SetHero(hero);
            }

		}
		else if (go == mBtnRune.gameObject)
		{
			UIManager.Replace<UIHeroList, UIHeroRune>().SetHero(hero);
		}
		else if(go == mBtnCompound.gameObject)
		{
			Item composeScroll = null;
			int scrollId = 0;
			bool isLevelEnough = false;
			// Scans every HeroComposeScroll item. HeroFormula column 3 is read as two lists,
			// source at index 0 and result at index 1, each holding a match value and a required
			// star count. Column 2 equal to 2 matches on Quality; any other value matches on
			// HeroId.
			foreach(var item in Global.Player.Items.Values)
			{
				if(item.Type == ItemType.HeroComposeScroll)
				{
					string[] row = DataBase.SelectWhere("HeroFormula",item.EntryId);
					ArrayList split_1 = Function.Split(row[3],";","|");
					ArrayList resourceIds = (ArrayList)split_1[0];
					ArrayList resultIds = (ArrayList)split_1[1];
					bool isNoStars = int.Parse(row[2]) == 2;
					if(isNoStars)
					{
						int resourceQuality1 = int.Parse((string)resourceIds[0]);
						int resourceStar1 = int.Parse((string)resourceIds[1]);
						int resultQuality1 = int.Parse((string)resultIds[0]);
						int resultStar1 = int.Parse((string)resultIds[1]);
						// When stars suffice, a source-side match sets scrollId 0 and a
						// result-side match sets 1. Too few stars sets isLevelEnough, which leads
						// to the star-shortage alert. A later matching scroll overwrites
						// composeScroll.
						if(hero.Quality == resourceQuality1)
						{
							composeScroll = item;
							if(hero.Star >= resourceStar1)
							{
								scrollId = 0;
							}
							else
							{
								isLevelEnough = true;
							}
						}
						else if(hero.Quality == resultQuality1)
						{
							composeScroll = item;
							if(hero.Star >= resultStar1)
							{
								scrollId = 1;
							}
							else
							{
								isLevelEnough = true;
							}
						}
					}
					else
					{
						int resourceId1 = int.Parse((string)resourceIds[0]);
						int resourceStar1 = int.Parse((string)resourceIds[1]);
						int resultId1 = int.Parse((string)resultIds[0]);
						int resultStar1 = int.Parse((string)resultIds[1]);
						if(hero.HeroId == resourceId1)
						{
							composeScroll = item;
							if(hero.Star >= resourceStar1)
							{
								scrollId = 0;
							}
							else
							{
								isLevelEnough = true;
							}
						}
						else if(hero.HeroId == resultId1)
						{
							composeScroll = item;
							if(hero.Star >= resultStar1)
							{
								scrollId = 1;
							}
							else
							{
								isLevelEnough = true;
							}
						}
					}
				}
			}

			if(composeScroll != null)
			{
				if(isLevelEnough)
				{
					UIManager.Alert("伙伴星级不足");
				}
				else
				{
					//阵形上
					if(hero.Position > 0)
					{
						// A hero in the team (Position above 0) must leave it before compounding,
						// and the last remaining team member cannot be removed.
						if(Global.Player.InTeamNum > 1)
						{
							UIManager.Confirm("上阵的伙伴不能用来合成，是否下阵？\n\n<font size='20'>PS：合成后记得设置新的伙伴上阵哦！</font>",(result)=>{
								if(result)
								{
									// Sends position 0 for the hero's slot; the reply rebuilds the
									// list through HttpRequestEventHandler.
									mHttp.Request(Protocol.PackHeroSetPosition(hero.Position,0));
								}
							},"下阵");
						}
						else
						{
							UIManager.Alert("当前阵上仅剩一名伙伴，无法下阵");
						}
					}
					else
					{
						UIManager.Replace<UIHeroList, UIHeroCompound>().SetCompound(composeScroll,hero,scrollId);
					}

				}
			}
			else
			{
				UIManager.Alert("没有符合该伙伴品质的合成图纸，一些指定副本能刷到图纸！");
			}
		}
    }
	
	protected override void OnContentUpdate (UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = mHeroList.getData(go) as Hero;
		
		// Rows whose data is not a Hero are left as they are.
		if (hero == null)
		{
			return;
		}
		
		PanelHeroList.Cell cell = PanelHeroList.Get(go);

		cell.iconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv."+hero.Level);
		cell.txtName.text = hero.Name;
		cell.bmpFight.gameObject.SetActive(hero.InTeam);
		cell.heroStar.Set(hero.StarMax, hero.Star);
		cell.heroJob.job = hero.Job;
	}
	
	protected override void OnContentSelected (UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		ChooseHero(mHeroList.getData(go) as Hero);
	}

    /// <summary>
    /// 选中英雄
    /// </summary>
    private void ChooseHero(Hero hero)
    {
		// 缓存英雄
		RuntimeConfig.Set<UIHeroList>("heroId", hero.Id);

        // 显示英雄信息
        mHeroInfo.ShowHero(hero);
    }
	
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		// Team changes alter InTeam flags and possibly the order, so the list is rebuilt with the
		// current sortType, which also restores the cached selection.
		base.HttpRequestEventHandler(e);

		// 设置上阵
		if (e.Type == Protocol.HERO_SETPOSITION)
		{
			// 设置上阵后会有变化，所以需要刷新英雄列表
			SortHeroList(sortType);
		}
	}
}
