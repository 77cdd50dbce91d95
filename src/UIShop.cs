/*
 * Drives the shop screen, which has four tabbed pages: bar, recharge, store and gift packs. Init
 * rebuilds static lists from database tables and CalcNavTips derives the nav badge counts from
 * them. OpenShopPage fills the shared list panel for one page and restores that page's saved
 * scroll position from RuntimeConfig. Clicks either switch pages or send purchase and draw
 * requests. HttpRequestHandler handles the replies, opens result dialogs and calls Refresh to
 * rebuild the current page. The current page and per-page scroll positions are saved before
 * leaving, so Start can reopen the same view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShop : BaseUIShop, IModal
{
	private ShopPage shopPage;

	private UILoopDraggablePanel.SaveEntity mSelected;

	/// <summary>
	/// Shop id to scroll to on the store page; values of 0 or below mean no jump.
	/// </summary>
	private int gotoID;

	/// <summary>
	/// Shop id of the last single purchase; the buy and use-item replies compare it against 18.
	/// </summary>
	private int needBuyItemId;

	/// <summary>
	/// Drop id for the single draw sent once an auto-purchase reply arrives.
	/// </summary>
	private int needDropId;

	private bool isTenDrop;

	/// <summary>
	/// Set when a purchase was started from the bar flow, so the buy reply sends a draw instead of
	/// showing a purchase message.
	/// </summary>
	private bool isAutoUse;

	/// <summary>
	/// Static lists are shared by every instance and by GetShopTipsCount; Init clears and refills
	/// them.
	/// </summary>
	private static List<Bar> BarList = new List<Bar>();

	private static List<Rech> rechList = new List<Rech>();

	private static List<Shop> shopList = new List<Shop>();

	private static List<Shop> packList = new List<Shop>();

	private static int BarTipsCount = 0;

	private static int ShopTipsCount = 0;

	private static int PackTipsCount = 0;

	private int BarFreeCount;

	private int InviteBarId;

	/// <summary>
	/// Handle of the repeating one-second bar refresh; TaskManager.Remove clears it through ref.
	/// </summary>
	private int taskRefreshPage;

	public void InitShopPage(ShopPage newPage)
	{
		this.InitShopPage(newPage, 0);
	}

	/// <summary>
	/// Stores the page in RuntimeConfig, where Start reads it. It must run before Start for the
	/// page and key to take effect.
	/// </summary>
	public void InitShopPage(ShopPage newPage, int key)
	{
		RuntimeConfig.Set<UIShop>("page", (int)newPage);
		this.gotoID = key;
	}

	protected override void Initialite()
	{
		// Listeners are added per protocol here; GOODS_BUY is added separately before each
		// purchase request.
		base.Initialite(UIBase.HomeButtonType.BACK, null);
		this.mHttp.AddEventListener(Protocol.GOODS_GETGOODSINFO, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.AddEventListener(Protocol.GOODS_BAR, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.AddEventListener(Protocol.GOODS_USEITEM, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.AddEventListener(Protocol.GOODS_BARTEN, new Action<BaseEvent>(this.HttpRequestHandler));
		// Init must run before CalcNavTips, because the badge counts are read from the lists it
		// fills.
		UIShop.Init();
		UIShop.CalcNavTips();
		this.mNavList.addData(ShopPage.SHOP_BAR);
		this.mNavList.addData(ShopPage.SHOP_RECH);
		this.mNavList.addData(ShopPage.SHOP_SHOP);
		this.mNavList.addData(ShopPage.SHOP_PACK);
	}

	private static void Init()
	{
		UIShop.BarList.Clear();
		// Loads three bar entries from HeroLottery, with i = 1, 2, 3 matched against column 0.
		for (int i = 1; i < 4; i++)
		{
			Bar item = new Bar(DataBase.SelectWhereInt("HeroLottery", 0, i));
			UIShop.BarList.Add(item);
		}
		UIShop.rechList.Clear();
		List<string[]> tabList = DataBase.GetTabList("Charge");
		foreach (string[] current in tabList)
		{
			Rech item2 = new Rech
			{
				name = current[1],
				rmb = int.Parse(current[2]),
				icon = current[6],
				coin = int.Parse(current[3]),
				coupon = int.Parse(current[4]),
				desc = current[7]
			};
			UIShop.rechList.Add(item2);
		}
		UIShop.shopList.Clear();
		UIShop.packList.Clear();
		List<string[]> tabList2 = DataBase.GetTabList("Shop");
		// Bubble sort of the Shop rows, descending by column 18. Rows are swapped only on strict
		// less-than, so equal rows keep their table order; for example 1,3,2 becomes 3,2,1.
		for (int j = 0; j < tabList2.Count - 1; j++)
		{
			for (int k = 0; k < tabList2.Count - 1 - j; k++)
			{
				if (int.Parse(tabList2[k][18]) < int.Parse(tabList2[k + 1][18]))
				{
					string[] value = tabList2[k];
					tabList2[k] = tabList2[k + 1];
					tabList2[k + 1] = value;
				}
			}
		}
		using (List<string[]>.Enumerator enumerator2 = tabList2.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				string[] current2 = enumerator2.Current;
				Shop shop = new Shop(current2);
				// Rows of any other belong type are dropped.
				if (shop.belong == BelongType.STORE)
				{
					UIShop.shopList.Add(shop);
				}
				else
				{
					if (shop.belong == BelongType.GOLD)
					{
						UIShop.packList.Add(shop);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the lists and badge counts without an open screen, then returns the sum of the
	/// three badges.
	/// </summary>
	public static int GetShopTipsCount()
	{
		UIShop.Init();
		UIShop.CalcNavTips();
		return UIShop.BarTipsCount + UIShop.ShopTipsCount + UIShop.PackTipsCount;
	}

	private void Start()
	{
		// With nothing stored, it falls back to the value 1 cast to ShopPage.
		int @int = RuntimeConfig.GetInt<UIShop>("page", 1);
		this.OpenShopPage((ShopPage)@int);
	}

	public void Refresh()
	{
		UIShop.CalcNavTips();
		this.mNavList.refresh(new object[0]);
		// Saves the scroll position under the current page key before OpenShopPage reloads it, so
		// a refresh keeps the scroll in place.
		RuntimeConfig.Set<ShopPage>(this.shopPage.ToString(), this.mShopList.Save());
		this.OpenShopPage(this.shopPage);
	}

	private static void CalcNavTips()
	{
		// Each call resets all three counters, so repeated calls never add up.
		UIShop.BarTipsCount = 0;
		UIShop.ShopTipsCount = 0;
		UIShop.PackTipsCount = 0;
		foreach (Bar current in UIShop.BarList)
		{
			if (current.isFree)
			{
				UIShop.BarTipsCount++;
			}
		}
		foreach (Shop current2 in UIShop.shopList)
		{
			// An item counts toward the badge only when it is on sale, costs 0, and passes both
			// the VIP and level gates.
			if (current2.status == Status.ON && current2.newPrice == 0 && Global.Player.VipLevel >= current2.vipLimit && Global.Player.Level >= current2.levelLimit)
			{
				Limit limit = Global.Player.GetLimit(LimitType.GOODS_BUY, current2.limit, current2.id);
				// A missing limit record is read as no purchases yet.
				if (limit == null || limit.limitNum < current2.limitCount)
				{
					UIShop.ShopTipsCount++;
				}
			}
		}
		foreach (Shop current3 in UIShop.packList)
		{
			if (current3.status == Status.ON && current3.newPrice == 0 && Global.Player.VipLevel >= current3.vipLimit && Global.Player.Level >= current3.levelLimit)
			{
				Limit limit2 = Global.Player.GetLimit(LimitType.GOODS_BUY, current3.limit, current3.id);
				if (limit2 == null || limit2.limitNum < current3.limitCount)
				{
					UIShop.PackTipsCount++;
				}
			}
		}
	}

	private void OpenShopPage(ShopPage newPage)
	{
		// Clears any earlier interval first, so at most one refresh timer runs, and only the bar
		// page starts a new one.
		TaskManager.Remove(ref this.taskRefreshPage);
		switch (newPage)
		{
		case ShopPage.SHOP_BAR:
			this.RefreshBar();
			// Redraws the bar cells every 1000 ms while the bar page is open.
			this.taskRefreshPage = TaskManager.Interval(delegate
			{
				this.mShopList.refresh(new object[0]);
			}, 1000);
			break;
		case ShopPage.SHOP_RECH:
			this.RefreshRech();
			break;
		case ShopPage.SHOP_SHOP:
			this.RefreshShop();
			break;
		case ShopPage.SHOP_PACK:
			this.RefreshPack();
			break;
		}
		this.RefreshTitle();
		// shopPage is assigned after the Refresh* calls. RefreshShop therefore saves its scroll
		// position under its own page key rather than shopPage.
		this.shopPage = newPage;
		// Loads whatever position was saved under this page name; null is passed to Load when
		// nothing was saved.
		this.mSelected = (RuntimeConfig.GetObject<ShopPage>(this.shopPage.ToString(), null) as UILoopDraggablePanel.SaveEntity);
		this.mShopList.Load(this.mSelected);
		// Keeps the last opened page so Start and InitShopPage-less openings return to it.
		RuntimeConfig.Set<UIShop>("page", (int)newPage);
	}

	protected override void Terminate()
	{
		base.Terminate();
		this.mHttp.RemoveEventListener(Protocol.GOODS_GETGOODSINFO, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.RemoveEventListener(Protocol.GOODS_BAR, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.RemoveEventListener(Protocol.GOODS_BUY, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, new Action<BaseEvent>(this.HttpRequestHandler));
		this.mHttp.RemoveEventListener(Protocol.GOODS_BARTEN, new Action<BaseEvent>(this.HttpRequestHandler));
		UIManager.Close<UIShopCard>();
		UIManager.Close<UIShopRewardBar>();
		// Stops the bar interval so it does not keep firing after the screen closes.
		TaskManager.Remove(ref this.taskRefreshPage);
	}

	private void HttpRequestHandler(BaseEvent e)
	{
		HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
		Hashtable data = (Hashtable)httpRequestEvent.data;
		if (httpRequestEvent.Type == Protocol.GOODS_GETGOODSINFO)
		{
		}
		else
		{
			if (httpRequestEvent.Type == Protocol.GOODS_BAR)
			{
				if (data.ContainsKey("userSelectHero"))
				{
					Hashtable hashtable = (Hashtable)data["userSelectHero"];
					int num = (int)hashtable["type"];
					int time = (int)hashtable["time"];
					int sTime = (int)hashtable["sTime"];
					// The CD entry is updated only for a type already in ShopBarCD; unknown types
					// are ignored.
					if (Global.Player.ShopBarCD.ContainsKey(num))
					{
						Global.Player.ShopBarCD[num].time = time;
						Global.Player.ShopBarCD[num].sTime = sTime;
						this.RefreshBar();
					}
				}
				int sellerId = 0;
				if (data.ContainsKey("userSSeller"))
				{
					// AddSeller's return value becomes the seller id passed to the reward dialog;
					// it stays 0 when the reply has no seller.
					sellerId = Global.Player.AddSeller(new Seller((Hashtable)data["userSSeller"]));
				}
				// InviteBarId was set by ShopPleaseWine before the request was sent.
				UIManager.Open<UIShopRewardBar>().InviteSingleBarId(this.InviteBarId, sellerId);
			}
			else
			{
				if (httpRequestEvent.Type == Protocol.GOODS_BUY)
				{
					// GOODS_BUY is removed after each reply, so every purchase must add it again
					// before requesting.
					this.mHttp.RemoveEventListener(Protocol.GOODS_BUY, new Action<BaseEvent>(this.HttpRequestHandler));
					if (!this.isAutoUse)
					{
						if (this.needBuyItemId == 18)
						{
							UIManager.Confirm("购买成功，你现在要使用月卡吗？\n使用月卡后你可以获得\n1.战斗中由2倍加速提升到3倍\n2.体力上限提升12点\n3.魔能上限提升12点\n4.活力值上限提升12点", "提示", delegate(bool obj)
							{
								if (obj)
								{
									// Uses the entry id of the first reward in Reward.rewards.
									this.mHttp.Request(Protocol.PackGoodsUseItem(Reward.rewards[0].entryId, 1));
								}
							}, "使用", "取消", UIRichText.Direction.Left, 25);
						}
						else
						{
							UIManager.Alert("购买成功");
						}
					}
					else
					{
						// Auto-use follows a purchase from ShopPleaseWine: the bought item is
						// spent at once on the draw the player first asked for.
						this.isAutoUse = false;
						if (!this.isTenDrop)
						{
							this.mHttp.Request(Protocol.PackGoodsBar(this.needDropId, 1));
						}
						else
						{
							this.mHttp.Request(Protocol.PackGoodsBarTen());
						}
					}
				}
				else
				{
					if (httpRequestEvent.Type == Protocol.GOODS_USEITEM)
					{
						if (this.needBuyItemId == 18)
						{
							UIManager.Alert("月卡使用成功");
						}
					}
					else
					{
						if (httpRequestEvent.Type == Protocol.GOODS_BARTEN)
						{
							int sellerId2 = 0;
							if (data.ContainsKey("userSSeller"))
							{
								sellerId2 = Global.Player.AddSeller(new Seller((Hashtable)data["userSSeller"]));
							}
							UIManager.Open<UIShopRewardBar>().InviteTen(sellerId2);
						}
					}
				}
			}
		}
		// Every reply, whichever protocol, ends with a full refresh of badges, nav cells and the
		// current page.
		this.Refresh();
	}

	protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
	{
		if (panel == this.mShopList)
		{
			BaseUIShop.PanelShopList.Cell cell = BaseUIShop.PanelShopList.Get(go);
			if (this.shopPage == ShopPage.SHOP_BAR)
			{
				if (target.gameObject == cell.barBtn.gameObject)
				{
					Bar bar = (Bar)this.mShopList.getData(go);
					// Nothing happens when isHeroFull returns true.
					if (!UIFullAlert.isHeroFull(null))
					{
						// The bar with id 3 opens UIShopCard instead of drawing directly.
						if (bar.id == 3)
						{
							UIManager.Open<UIShopCard>();
						}
						else
						{
							this.ShopPleaseWine(bar, null);
						}
					}
				}
			}
			else
			{
				if (this.shopPage == ShopPage.SHOP_RECH)
				{
					if (target.gameObject == cell.rechBtn.gameObject)
					{
						UIManager.Alert("功能暂未开通!");
					}
				}
				else
				{
					if (this.shopPage == ShopPage.SHOP_SHOP)
					{
						if (target.gameObject == cell.rechBtn.gameObject)
						{
							Shop shop = (Shop)this.mShopList.getData(go);
							this.BuyShopAndPack(shop);
						}
					}
					else
					{
						if (this.shopPage == ShopPage.SHOP_PACK)
						{
							if (target.gameObject == cell.rechBtn.gameObject)
							{
								Shop shop2 = (Shop)this.mShopList.getData(go);
								this.BuyShopAndPack(shop2);
							}
						}
					}
				}
			}
		}
		else
		{
			if (panel == this.mNavList)
			{
				TaskManager.Remove(ref this.taskRefreshPage);
				BaseUIShop.PanelNavList.Cell nav = BaseUIShop.PanelNavList.Get(go);
				ShopPage shopPage = (ShopPage)this.mNavList.getData(go);
				// Saves the scroll position under the outgoing page before switching. Clicking the
				// tab already open only saves it.
				RuntimeConfig.Set<ShopPage>(this.shopPage.ToString(), this.mShopList.Save());
				if (this.shopPage != shopPage)
				{
					this.OpenShopPage(shopPage);
					// The nav is redrawn so the selected-tab sprite moves to the new page.
					this.mNavList.refresh(new object[0]);
				}
			}
		}
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		if (panel == this.mShopList)
		{
			BaseUIShop.PanelShopList.Cell cell = BaseUIShop.PanelShopList.Get(go);
			if (this.shopPage == ShopPage.SHOP_BAR)
			{
				cell.other.gameObject.SetActive(false);
				cell.bar.gameObject.SetActive(true);
				Bar bar = (Bar)this.mShopList.getData(go);
				cell.shoptext.text = bar.name;
				cell.barBtn.text = bar.name;
				cell.logo.gameObject.SetActive(false);
				// The invite banner shows only on a bar's first use, and only for quality 3 or 4;
				// qualities 1 and 2 hide it.
				if (bar.isFirst)
				{
					if (bar.quality == 1)
					{
						cell.inviteBar.gameObject.SetActive(false);
						cell.inviteDesc.gameObject.SetActive(false);
					}
					if (bar.quality == 2)
					{
						cell.inviteBar.gameObject.SetActive(false);
						cell.inviteDesc.gameObject.SetActive(false);
					}
					if (bar.quality == 3)
					{
						cell.inviteBar.gameObject.SetActive(true);
						cell.inviteDesc.gameObject.SetActive(true);
						cell.inviteDesc.text = "首次请酒必得<effect color= '#ffffff'><font color = '#00c6ff'>蓝色伙伴</font></effect>";
					}
					if (bar.quality == 4)
					{
						cell.inviteBar.gameObject.SetActive(true);
						cell.inviteDesc.gameObject.SetActive(true);
						cell.inviteDesc.text = "首次请酒必得<effect color= '#ffffff'><font color = '#e56bff'>紫色伙伴</font></effect>";
					}
				}
				else
				{
					cell.inviteBar.gameObject.SetActive(false);
					cell.inviteDesc.gameObject.SetActive(false);
				}
				cell.barDesc.text = string.Format(" <effect color= '#f8e9b5'><font color = '#5f2714'>他会送你</font></effect><font color = '#ffffff'>{0}</font>", bar.freeHero);
				cell.text.text = bar.desc;
				cell.shopdiscount.gameObject.SetActive(false);
				cell.coinicon.spriteName = "zjm_tubiao_zuanshi";
				cell.coinicon.MakePixelPerfect();
				// Each bar's own picture comes from the UI bundle under UI/Pictures, named by its
				// icon field.
				cell.hua.mainTexture = (Assets.Load("UI/Pictures/" + bar.icon + ".png", typeof(Texture), Global.AssetBundleUI) as Texture);
				cell.hua.MakePixelPerfect();
				cell.hua.transform.localScale = Vector3.one;
				cell.hua.transform.localPosition = new Vector3(15f, -36f, 0f);
				cell.buyCount.text = bar.descText;
				cell.tips.gameObject.SetActive(false);
				cell.icon.RemoveTips();
			}
			else
			{
				if (this.shopPage == ShopPage.SHOP_RECH)
				{
					cell.buyCount.text = string.Empty;
					cell.other.gameObject.SetActive(true);
					cell.bar.gameObject.SetActive(false);
					Rech rech = (Rech)this.mShopList.getData(go);
					cell.text.text = rech.desc;
					cell.icon.SetIcon(UIIconBox.IconType.OTHER, rech.icon, 4, string.Empty, false, null, string.Empty);
					cell.shoptext.text = rech.name;
					cell.hua.mainTexture = (Assets.Load("UI/Pictures/ui-flower.png", typeof(Texture), Global.AssetBundleUI) as Texture);
					cell.hua.MakePixelPerfect();
					cell.hua.transform.localScale = Vector3.one * 0.8f;
					cell.hua.transform.localPosition = new Vector3(15f, 53f, 0f);
					cell.coinicon.spriteName = "sc_tubiao_rmb";
					cell.coinicon.MakePixelPerfect();
					cell.tips.gameObject.SetActive(false);
					cell.logo.gameObject.SetActive(false);
					// Cells are reused across pages, so the button state that UpdateLimit may have
					// disabled is reset here.
					cell.rechBtn.disabled = false;
					Function.SetGary(cell.rechBtn.transform, false);
					cell.shopdiscount.gameObject.SetActive(false);
					cell.rechBtn.text = rech.rmb + string.Empty;
					cell.icon.RemoveTips();
				}
				else
				{
					if (this.shopPage == ShopPage.SHOP_SHOP || this.shopPage == ShopPage.SHOP_PACK)
					{
						cell.other.gameObject.SetActive(true);
						cell.bar.gameObject.SetActive(false);
						cell.logo.gameObject.SetActive(true);
						Shop shop = (Shop)this.mShopList.getData(go);
						cell.rechBtn.text = shop.newPrice + string.Empty;
						cell.shoptext.text = shop.itemName;
						cell.logo.spriteName = shop.logoSpriteName;
						cell.text.text = shop.decription;
						cell.icon.SetIcon(shop.category, shop.itemid, string.Empty, false);
						cell.coinicon.spriteName = shop.coinName;
						cell.coinicon.MakePixelPerfect();
						cell.hua.mainTexture = (Assets.Load("UI/Pictures/ui-flower.png", typeof(Texture), Global.AssetBundleUI) as Texture);
						cell.hua.MakePixelPerfect();
						cell.hua.transform.localScale = Vector3.one * 0.8f;
						cell.hua.transform.localPosition = new Vector3(15f, 53f, 0f);
						cell.tips.gameObject.SetActive(true);
						cell.icon.SetTips(new Reward(shop.category, shop.itemid, 1, null));
						// For coupon items, the original price is shown in the discount badge next
						// to newPrice.
						if (shop.isCoupon)
						{
							cell.shopdiscount.gameObject.SetActive(true);
							cell.shopDisNum.text = shop.price + string.Empty;
						}
						else
						{
							cell.shopdiscount.gameObject.SetActive(false);
						}
						this.UpdateLimit(shop, ref cell.buyCount, ref cell.rechBtn);
					}
				}
			}
		}
		else
		{
			if (panel == this.mNavList)
			{
				BaseUIShop.PanelNavList.Cell cell2 = BaseUIShop.PanelNavList.Get(go);
				ShopPage shopPage = (ShopPage)this.mNavList.getData(go);
				// Badges appear only for nonzero counts; the recharge tab never shows one.
				switch (shopPage)
				{
				case ShopPage.SHOP_BAR:
					cell2.image.spriteName = "sc_tubiao_jiuguan";
					cell2.text.text = "酒馆";
					cell2.tip.gameObject.SetActive(false);
					if (UIShop.BarTipsCount > 0)
					{
						cell2.tips.gameObject.SetActive(true);
						cell2.tips.text = UIShop.BarTipsCount.ToString();
					}
					else
					{
						cell2.tips.gameObject.SetActive(false);
					}
					break;
				case ShopPage.SHOP_RECH:
					cell2.image.spriteName = "sc_tubiao_chongzhi";
					cell2.text.text = "充值";
					cell2.tip.gameObject.SetActive(true);
					cell2.tipimage.spriteName = "sc_biaoqian_2";
					cell2.tiptext.text = "三倍";
					cell2.tips.gameObject.SetActive(false);
					break;
				case ShopPage.SHOP_SHOP:
					cell2.image.spriteName = "sc_tubiao_shangdian";
					cell2.text.text = "商店";
					cell2.tip.gameObject.SetActive(true);
					cell2.tipimage.spriteName = "sc_biaoqian_1";
					cell2.tiptext.text = "NEW";
					if (UIShop.ShopTipsCount > 0)
					{
						cell2.tips.gameObject.SetActive(true);
						cell2.tips.text = UIShop.ShopTipsCount.ToString();
					}
					else
					{
						cell2.tips.gameObject.SetActive(false);
					}
					break;
				case ShopPage.SHOP_PACK:
					cell2.image.spriteName = "sc_tubiao_libao";
					cell2.text.text = "礼包";
					cell2.tip.gameObject.SetActive(false);
					if (UIShop.PackTipsCount > 0)
					{
						cell2.tips.gameObject.SetActive(true);
						cell2.tips.text = UIShop.PackTipsCount.ToString();
					}
					else
					{
						cell2.tips.gameObject.SetActive(false);
					}
					break;
				}
				// The selected sprite is chosen by comparing against the current page, so
				// refreshing the nav moves it.
				if (this.shopPage == shopPage)
				{
					cell2.select.spriteName = "shop_bq_2";
				}
				else
				{
					cell2.select.spriteName = "shop_bq_1";
				}
				cell2.select.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Picks how to draw, in order. A free CD bar sends a draw with flag 0. A CD bar with at least
	/// one item in the bag sends a draw with flag 1. A non-CD bar with 10 or more items sends the
	/// ten-draw. Any other case asks to buy one item with diamonds. The callback runs after each
	/// request is sent, or after the recharge page opens; it does not run if the player declines.
	/// </summary>
	public void ShopPleaseWine(Bar bar, Action callback = null)
	{
		// Saved for the GOODS_BAR reply, which passes it to the reward dialog.
		this.InviteBarId = bar.id;
		if (bar.isUseCD && bar.isFree)
		{
			this.mHttp.Request(Protocol.PackGoodsBar(bar.dropid, 0));
			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			if (bar.isUseCD && Global.Player.GetItemCount(bar.itemid) > 0)
			{
				this.mHttp.Request(Protocol.PackGoodsBar(bar.dropid, 1));
				if (callback != null)
				{
					callback();
				}
			}
			else
			{
				if (!bar.isUseCD && Global.Player.GetItemCount(bar.itemid) >= 10)
				{
					this.isTenDrop = true;
					this.mHttp.Request(Protocol.PackGoodsBarTen());
					if (callback != null)
					{
						callback();
					}
				}
				else
				{
					UIManager.Confirm(string.Format("{0}已经用完了，您是否要花费钻石<img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />{1}购买1瓶{0}并使用吗？", bar.name, bar.needMoney), delegate(bool obj)
					{
						if (obj)
						{
							// Compares the Money balance against needMoney before a purchase
							// request is sent.
							if (Global.Player.Money < bar.needMoney)
							{
								UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！", "钻石不足", delegate(bool nobj)
								{
									if (nobj)
									{
										UIManager.Close<UIShopCard>();
										this.OpenShopPage(ShopPage.SHOP_RECH);
										if (callback != null)
										{
											callback();
										}
									}
								}, "充值", "取消", UIRichText.Direction.Left);
							}
							else
							{
								// The listener is added just before the request;
								// HttpRequestHandler removes it on the reply.
								this.mHttp.AddEventListener(Protocol.GOODS_BUY, new Action<BaseEvent>(this.HttpRequestHandler));
								this.mHttp.Request(Protocol.PackGoodsBuy(bar.shopid, 1, bar.needMoney));
								this.isAutoUse = true;
								// These flags tell the buy reply which draw to send next: a single
								// draw with needDropId for CD bars, otherwise the ten-draw.
								if (bar.isUseCD)
								{
									this.isTenDrop = false;
									this.needDropId = bar.dropid;
								}
								else
								{
									this.isTenDrop = true;
								}
								if (callback != null)
								{
									callback();
								}
							}
						}
					});
				}
			}
		}
	}

	private void BuyShopAndPack(Shop shop)
	{
		// Shop ids 9 and 10 skip the bag-full check; for other items a full bag stops the
		// purchase, and the check's callback closes this screen.
		if (shop.id != 9 && shop.id != 10)
		{
			if (UIFullAlert.IsBagFull(delegate
			{
				UIManager.Close(this);
			}))
			{
				return;
			}
		}
		// Only the balance for the item's price type is checked: Money for INGOT, Gold for GOLD.
		if (Global.Player.Money < shop.newPrice && shop.priceType == PriceType.INGOT)
		{
			UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！", "钻石不足", delegate(bool nobj)
			{
				if (nobj)
				{
					this.OpenShopPage(ShopPage.SHOP_RECH);
				}
			}, "充值", "取消", UIRichText.Direction.Left);
		}
		else
		{
			if (Global.Player.Gold < shop.newPrice && shop.priceType == PriceType.GOLD)
			{
				UIManager.Confirm("您当前金币不足是否前往充值？", delegate(bool obj)
				{
					if (obj)
					{
						this.OpenShopPage(ShopPage.SHOP_RECH);
					}
				});
			}
			else
			{
				// Items with isBatch 0 are bought one at a time after a confirm; others open
				// UIShopBatch to pick a quantity.
				if (shop.isBatch == 0)
				{
					UIManager.Confirm(string.Format("是否花费<img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />{0}购买{1}", shop.newPrice, shop.itemName), delegate(bool obj)
					{
						if (obj)
						{
							// Clearing isAutoUse makes the buy reply show a message instead of
							// starting a draw.
							this.isAutoUse = false;
							this.needBuyItemId = shop.id;
							this.mHttp.AddEventListener(Protocol.GOODS_BUY, new Action<BaseEvent>(this.HttpRequestHandler));
							this.mHttp.Request(Protocol.PackGoodsBuy(shop.id, 1, shop.newPrice));
						}
					});
				}
				else
				{
					UIManager.Open<UIShopBatch>().Buy(shop);
				}
			}
		}
	}

	/// <summary>
	/// Sets the cell's caption and button state. The VIP gate is checked first, then the level
	/// gate, then the purchase limit; only the first failing gate is shown.
	/// </summary>
	private void UpdateLimit(Shop shop, ref UILabel text, ref UIZoomButton button)
	{
		text.text = string.Empty;
		button.disabled = false;
		if (Global.Player.VipLevel < shop.vipLimit)
		{
			button.disabled = true;
			text.text = string.Format("VIP{0}级可购买", shop.vipLimit);
		}
		else
		{
			if (Global.Player.Level < shop.levelLimit)
			{
				button.disabled = true;
				text.text = string.Format("等级{0}级可购买", shop.levelLimit);
			}
			else
			{
				if (shop.limit == BuyLimit.NONE)
				{
					// With no purchase limit, only Item-category goods show how many the player
					// owns; other categories leave the caption empty.
					if (shop.category == ItemType.Item)
					{
						text.text = string.Format("拥有{0}个", Global.Player.GetItemCount(shop.itemid));
					}
				}
				else
				{
					Limit limit = Global.Player.GetLimit(LimitType.GOODS_BUY, shop.limit, shop.id);
					// Remaining count is limitCount minus purchases, floored at 0. For example,
					// limitCount 5 with limitNum 3 gives 2, and limitNum 7 gives 0. With no
					// record, or limitCount 0, num stays limitCount.
					int num = shop.limitCount;
					if (limit != null && num > 0)
					{
						num -= limit.limitNum;
						if (num < 0)
						{
							num = 0;
						}
						// The button is disabled only when purchases equal limitCount exactly.
						if (shop.limitCount == limit.limitNum)
						{
							button.disabled = true;
						}
					}
					if (shop.limit == BuyLimit.DAY)
					{
						text.text = string.Format("今日还可购买{0}次", num);
					}
					else
					{
						if (shop.limit == BuyLimit.WEEK)
						{
							text.text = string.Format("本周还可购买{0}次", num);
						}
						else
						{
							if (shop.limit == BuyLimit.LIFEON)
							{
								text.text = string.Format("还可购买{0}次", num);
							}
						}
					}
				}
			}
		}
	}

	private void RefreshBar()
	{
		this.mRechSprite.gameObject.SetActive(false);
		this.mTitleExpBar.gameObject.SetActive(true);
		// Each page refresh clears the shared panel before adding its own data type, since cells
		// cast getData to that page's type.
		this.mShopList.clearDatas(true);
		foreach (Bar current in UIShop.BarList)
		{
			this.mShopList.addData(current);
		}
	}

	private void RefreshRech()
	{
		this.mRechSprite.gameObject.SetActive(true);
		this.mTitleExpBar.gameObject.SetActive(false);
		this.mShopList.clearDatas(true);
		foreach (Rech current in UIShop.rechList)
		{
			this.mShopList.addData(current);
		}
	}

	private void RefreshShop()
	{
		this.mRechSprite.gameObject.SetActive(false);
		this.mTitleExpBar.gameObject.SetActive(true);
		this.mShopList.clearDatas(true);
		Shop shop = null;
		foreach (Shop current in UIShop.shopList)
		{
			// Items not ON are never shown on the store page, even though Init kept them.
			if (current.status == Status.ON)
			{
				// If several items match gotoID, the last one wins.
				if (this.gotoID > 0 && current.id == this.gotoID)
				{
					shop = current;
				}
				this.mShopList.addData(current);
			}
		}
		if (shop != null)
		{
			this.mShopList.gotoData(shop);
			// Saved under the SHOP_SHOP key, because OpenShopPage loads the position after this
			// call and would otherwise restore an old one.
			RuntimeConfig.Set<ShopPage>(ShopPage.SHOP_SHOP.ToString(), this.mShopList.Save());
		}
	}

	private void RefreshPack()
	{
		this.mRechSprite.gameObject.SetActive(false);
		this.mTitleExpBar.gameObject.SetActive(true);
		this.mShopList.clearDatas(true);
		List<Shop> list = new List<Shop>();
		List<Shop> list2 = new List<Shop>();
		List<Shop> list3 = new List<Shop>();
		List<Shop> list4 = new List<Shop>();
		// Sorts on-sale packs into four buckets. list holds packs with a VIP gate that is met,
		// list2 packs with a level gate other than 1 that is met, list3 packs with no gate (VIP 0
		// and level 1), and list4 the rest. For example, vipLimit 2 at VIP 1 with levelLimit 1
		// lands in list4.
		foreach (Shop current in UIShop.packList)
		{
			if (current.status == Status.ON)
			{
				if (current.vipLimit != 0 && Global.Player.VipLevel >= current.vipLimit)
				{
					list.Add(current);
				}
				else
				{
					if (current.levelLimit != 1 && Global.Player.Level >= current.levelLimit)
					{
						list2.Add(current);
					}
					else
					{
						if (current.vipLimit == 0 && current.levelLimit == 1)
						{
							list3.Add(current);
						}
						else
						{
							list4.Add(current);
						}
					}
				}
			}
		}
		// Display order is ungated, then level-unlocked, then VIP-unlocked, then still-locked
		// packs.
		foreach (Shop current2 in list3)
		{
			this.mShopList.addData(current2);
		}
		foreach (Shop current3 in list2)
		{
			this.mShopList.addData(current3);
		}
		foreach (Shop current4 in list)
		{
			this.mShopList.addData(current4);
		}
		foreach (Shop current5 in list4)
		{
			this.mShopList.addData(current5);
		}
	}

	private void RefreshTitle()
	{
		// Levels above 7 are capped. For example, at VIP 3 the target is 4, and its exp need is
		// read from column 3 of the VIP table. If that is 500 and VipExp is 120, the remaining
		// amount shown is 380.
		int nextLevel = Global.Player.VipLevel + 1;
		if (nextLevel > 7)
		{
			nextLevel = 7;
			this.mExpBar.SetValue(7f, 7f);
			this.mVipSubCount.text = "VIP已升至最高等级";
			this.mMoney.text = "0";
			this.mTxtProgressNum.gameObject.SetActive(false);
			this.mCoin.gameObject.SetActive(false);
			this.mMoney.gameObject.SetActive(false);
			this.mVipInfo.gameObject.SetActive(false);
			this.mTitleLable.gameObject.SetActive(false);
		}
		else
		{
			this.mCoin.gameObject.SetActive(true);
			this.mMoney.gameObject.SetActive(true);
			this.mVipInfo.gameObject.SetActive(true);
			this.mTitleLable.gameObject.SetActive(true);
			int nextExp = DataBase.SelectWhereInt("VIP", 3, nextLevel);
			this.mVipSubCount.text = "VIP." + nextLevel;
			this.mExpBar.SetValue((float)Global.Player.VipExp, (float)nextExp);
			this.mMoney.text = string.Empty + (nextExp - Global.Player.VipExp);
			this.mTxtProgressNum.gameObject.SetActive(true);
			this.mTxtProgressNum.text = string.Format("{0}/{1}", Global.Player.VipExp, nextExp);
		}
		this.mVipCount.text = "VIP." + Global.Player.VipLevel;
		this.mTitle.Layout();
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		// Scroll position is saved before replacing this screen, so coming back restores it.
		RuntimeConfig.Set<ShopPage>(this.shopPage.ToString(), this.mShopList.Save());
		if (go == this.mVipBtn.gameObject)
		{
			UIManager.Replace<UIShop, UIVip>();
		}
		else
		{
			if (go == this.mBagBtn.gameObject)
			{
				UIManager.Replace<UIShop, UIBagUse>();
			}
		}
	}

	private bool isBagMax(Shop shop)
	{
		// Only chests, equipment and items count, and only when the player has no empty slot.
		return (shop.category == ItemType.Chest || shop.category == ItemType.Equip || shop.category == ItemType.Item) && !Global.Player.HasEmptySlot();
	}

	protected override bool IsReadyToHome()
	{
		// Stores the page and scroll position before going home, and always allows it.
		RuntimeConfig.Set<UIShop>("page", (int)this.shopPage);
		RuntimeConfig.Set<ShopPage>(this.shopPage.ToString(), this.mShopList.Save());
		return true;
	}
}
