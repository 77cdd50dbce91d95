/*
 * Reforms a machine by recipe. The machine id is stored in RuntimeConfig by Init before opening
 * and again by Terminate, and Start reads it back to choose the material. Recipes are filtered to
 * the material's quality. Choosing one shows a preview and the cost. OK checks items, core level
 * and gold before sending the request. The reply plays effects with the UI locked, then forces a
 * return home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITransformerStar : BaseUITransformerStar, IModal {
	private Transformer materialTransformer = null;

	protected override void Initialite() {
		base.Initialite(UIBase.HomeButtonType.HOME, "machinePetReform");
		mTxtCost.text = "0";
		mHttp.AddEventListener(Protocol.MB_UPDATEUSERMBCOLOR, HttpRequestEventHandler);
	}

	private void Start() {
		int transformerId = RuntimeConfig.GetInt<UITransformerStar>("transformerId", 0);
		if (transformerId != 0) {
			if (Global.Player.Transformers.ContainsKey(transformerId)) {
				materialTransformer = Global.Player.Transformers[transformerId];
			}
		} else {
			materialTransformer = null;
		}
		Refresh();
	}

	public void Init() {
		Init(null);
	}

	public void Init(Transformer t) {
		if (t != null) {
			RuntimeConfig.Set<UITransformerStar>("transformerId", t.Id);
		} else {
			RuntimeConfig.Set<UITransformerStar>("transformerId", 0);
		}
	}

	private void Refresh() {
		// The selected index is saved before clearing and reselected by position afterwards.
		int index = -1;
		if (mList.selects.Length > 0) {
			index = mList.curSelectedIndex;
		}
		mList.clearDatas(true);

		List<string[]> dataList = DataBase.GetTabList("MachinePetReform");
		foreach (string[] info in dataList) {
			// Column 2 is the recipe's quality. Quality 0 recipes are the only ones offered when
			// there is no material.
			int quality = int.Parse(info[2]);
			ArrayList array_MatItem = Function.Split(info[4] , "|");        
			int ItemHaveCount = Global.Player.GetItemCount(int.Parse(array_MatItem[0] as string));
			int ItemCount = int.Parse(array_MatItem[1] as string);
			if(materialTransformer != null) {
				if (materialTransformer.Quality == quality) {
					mList.addData(info);
				}
			} else {
				if (quality == 0) {
					mList.addData(info);
				}
			}
		}

		if (index != -1) {
			mList.setSelected(new int[] { index });
		}
		mTxtCost.text = "0";

		CheckNone();
	}

	private void CheckNone()
	{
		if (mList.selects.Length == 0)
		{
			NGUITools.SetActiveSelf(mTempTranformerInfo.gameObject, false);
			NGUITools.SetActiveSelf(mNone.gameObject, true);
		}
		else
		{
			NGUITools.SetActiveSelf(mTempTranformerInfo.gameObject, true);
			NGUITools.SetActiveSelf(mNone.gameObject, false);
		}
	}
	
	protected override void Terminate() {
		// The id is saved so that reopening the screen restores the same material.
		if (materialTransformer != null) {
			RuntimeConfig.Set<UITransformerStar>("transformerId", materialTransformer.Id);
		} else {
			RuntimeConfig.Set<UITransformerStar>("transformerId", 0);
		}
		mHttp.RemoveEventListener(Protocol.MB_UPDATEUSERMBCOLOR, HttpRequestEventHandler);
		base.Terminate();
	}

	protected override void HttpRequestEventHandler(BaseEvent e) {
		UIManager.Lock();
		HttpRequestEvent evt = e as HttpRequestEvent;
		if (materialTransformer != null) {
			UIHomeworldMenu uihm = UIManager.Get<UIHomeworldMenu>();
			// Flags the homeworld menu to refresh only when the reformed machine is in the team.
			if (materialTransformer.InTeam && uihm != null){
				uihm.RefreshTransformer = true;
			}
		}
		AudioManager.PlaySound("UI_SoundNormal13");
		// The lock stays on until the effect's callback, which unlocks and forces a return even if
		// the button type is not BACK.
		Function.PlayParticle("UI_tkz_gaizao", mEffPos, true, delegate() {
			UIManager.Unlock();
			ReturnToHome(true);
		});
		Function.PlayParticle("UI_TKZ_GZ_GX_01", mEffPos, true, null);
	}
	
	protected override void ButtonClickHandler(GameObject go) {
		if (go == mBtnOk.gameObject) {
			if(mList.selects.Length > 0) {
				string[] allInfo = mList.curSelectedData as string[];
				// Column 4 holds "itemId|count", column 5 the gold cost, column 3 the required
				// core level, and column 0 the recipe id sent to the server.
				ArrayList array_Mat = Function.Split(allInfo[4],"|");
				if(allInfo != null) {
					int Eat_Money = int.Parse(allInfo[5]);
					int colorSellLv = int.Parse(allInfo[3]);
					int itemId = int.Parse(array_Mat[0] as string);
					int itemNum = int.Parse(array_Mat[1] as string);
					if(FastConsume.CanUseItem(itemId, itemNum)) {
						if(materialTransformer != null) {
							if(materialTransformer.Star < colorSellLv) {
								UIManager.Message(string.Format("机械兽内核等级到达{0}级时方可进行改造!", Transformer.UpgradeName(colorSellLv)), 3000);
							} else if(FastConsume.CanUseGold<UITransformerStar>(Eat_Money)) {
								mHttp.Request(Protocol.PackMbUpdateUserMbColor(materialTransformer.Id, int.Parse((mList.getData(mList.selects[0]) as string[])[0])));
							}
						} else {
							// With no material, only quality 0 recipes can be sent, and they are
							// sent with machine id 0.
							string[] col = mList.getData(mList.selects[0]) as string[];
							int quality = int.Parse(col[2]);
							if (quality == 0) {
								if(FastConsume.CanUseGold<UITransformerStar>(Eat_Money)) {
									mHttp.Request(Protocol.PackMbUpdateUserMbColor(0, int.Parse(col[0])));
								}
							}
						}
					} else {
						UIManager.Confirm(string.Format("背包中没有足够的兽魂，是否前往商城购买兽魂礼盒？\n<font color='#53E82B' size='20'>PS：兽魂礼盒有概率开出高品质的机械兽改造兽魂</font>"), "提示", delegate(bool flag) {
							if (flag) {
								// Replaces this screen with the shop opened on a fixed page.
								UIManager.Replace<UITransformerStar, UIShop>().InitShopPage(ShopPage.SHOP_SHOP, 55);
							}
						}, "前往", "关闭", UIRichText.Direction.Left);
					}
				}
			} else {
				UIManager.Message("请在右侧点击选择一个机械兽合成配方", 3000);
			}
		}
	}
	
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
		if (panel == mList) {	
			string[] mbInfo = mList.getData(go) as string[];
			UITransformerStar.PanelList.Cell cell = UITransformerStar.PanelList.Get(go);
			
			cell.txtName.text = mbInfo[1];
			cell.iconBox.SetIcon(ItemType.Transformer, int.Parse(mbInfo[6]), string.Empty, false);
			
			ArrayList array_MatItem = Function.Split(mbInfo[4] , "|");
			int ItemHaveCount = Global.Player.GetItemCount(int.Parse(array_MatItem[0] as string));
			int ItemCount = int.Parse(array_MatItem[1] as string);
			// Shows held over needed, for example "2/5", and switches to the disabled sprite while
			// held is below needed.
			cell.txtPiecesNum.text = ItemHaveCount.ToString() + "/" + ItemCount.ToString();
			if(ItemHaveCount < ItemCount) {
				NGUITools.SetActive(cell.Disabled.gameObject, true);
				NGUITools.SetActive(cell.SprNormal.gameObject, false);
			} else {
				NGUITools.SetActive(cell.Disabled.gameObject, false);
				NGUITools.SetActive(cell.SprNormal.gameObject, true);
			}
		}
	}
	
	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected) {
		string[] mbInfo = mList.getData(go) as string[];
		//预览界面
		string[] dataMbStar = DataBase.SelectWhere("MachinePet", int.Parse(mbInfo[6]));
		// Builds a preview machine from the MachinePet row in column 6, at core level 0 with 0 of
		// 100 experience.
		Transformer t = new Transformer(int.Parse(dataMbStar[0]));
		t.Star = 0;
		t.Exp = 0;
		string[] MbBaseInfo = DataBase.SelectWhere("MachinePet", t.EntryId);
		t.Quality = int.Parse(MbBaseInfo[2]);
		t.ExpMax = 100;
		mTempTranformerInfo.InitBaseInfo(t, true);
		
		int Eat_Money = int.Parse(mbInfo[5]);
		mTxtCost.text = Eat_Money.ToString();

		RefreshColor();
		CheckNone();
	}

	private void RefreshColor() {
		// The cost is drawn in white when the player's gold covers it and in red otherwise.
		mTxtCost.fontColor = Global.Player.Gold >= int.Parse(mTxtCost.text) ? new Color32(255, 255, 255, 255) : new Color32(192, 22, 0, 255);
		mTxtCost.effectColor = Global.Player.Gold >= int.Parse(mTxtCost.text) ? new Color32(40, 163, 210, 255) : new Color32(255, 255, 255, 255);
	}
}
