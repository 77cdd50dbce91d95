/*
 * Drives the bag selling screen. It lists only unused goods through BagSort and keeps a running
 * gold total as rows are selected or deselected. On confirmation it sends one sell request that
 * lists the selected entries as type and id pairs. The active tab and each tab's panel state are
 * stored in RuntimeConfig under "Tag" and the tab index, saved when the tab changes or the screen
 * closes and restored in Start. The server's sell response triggers a rebuild from the player's
 * updated collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBagSell : BaseUIBagSell, IModal
{
	/// <summary>
	/// Type codes placed before each id in the sell request.
	/// </summary>
	private const int GOODS_TYPE_EQUIP = 1;
	private const int GOODS_TYPE_ITEM = 2;
	private const int GOODS_TYPE_TOTEM = 20;
	private const int GOODS_TYPE_RUNE = 23;

	/// <summary>
	/// Sum of the prices of the selected rows, kept up to date by OnContentSelected and reset to 0
	/// by Refresh.
	/// </summary>
	private int totalGold;
	
	private int mCurSelectedTab;

	/// <summary>
	/// Panel state restored for the current tab; only applied when Refresh is called with jump
	/// true.
	/// </summary>
	private UILoopDraggablePanel.SaveEntity mSelected;

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME, null);
		
		mTxtEarned.text = "0";
		mTxtTotal.text = "0";

		mBtnOk.disabled = true;

		// Paired with the RemoveEventListener in Terminate.
		mHttp.AddEventListener(Protocol.GOODS_SELL, HttpRequestEventHandler);

		mList.onPageIndexChanged += onPageIndexChanged;
	}

	void Start()
	{
		mCurSelectedTab = RuntimeConfig.GetInt<UIBagSell>("Tag", 0);
		mSelected = RuntimeConfig.GetObject<UIBagSell>(mCurSelectedTab.ToString(), null) as UILoopDraggablePanel.SaveEntity;
		
		Refresh(mCurSelectedTab, mSelected, true);
	}

	// Init
	public void Init(int index)
	{
		RuntimeConfig.Set<UIBagSell>("Tag", index);
	}

	protected override void Terminate()
	{
		RuntimeConfig.Set<UIBagSell>("Tag", mList.pageTag.curPageIndex);
		// Stores the panel state under the current tab's key so the next Start can reopen it with
		// Load.
		RuntimeConfig.Set<UIBagSell>(mList.pageTag.curPageIndex.ToString(), mList.Save());

		mHttp.RemoveEventListener(Protocol.GOODS_SELL, HttpRequestEventHandler);

		base.Terminate();
	}

	/// <summary>
	/// Rebuilds the current tab without calling Load, so the saved panel state is not applied.
	/// </summary>
	public void Refresh()
	{
		Refresh(mCurSelectedTab, RuntimeConfig.GetObject<UIBagSell>(mCurSelectedTab.ToString(), null) as UILoopDraggablePanel.SaveEntity, false);
	}

	public void Refresh(int tagIndex, UILoopDraggablePanel.SaveEntity selected, bool jump)
	{
		mTxtTag.text = BagSort.NAME[tagIndex];

		// Passes include false, so equips, runes and totems that are in use never appear and
		// cannot be sold.
		BagSort.Sort(ref mList, tagIndex, false);

		if (jump) 
		{
			mList.Load(selected);	
		}

		mPageTag.curPageIndex = tagIndex; 
		
		// 数量
		mNumbers.text = string.Format((Global.Player.BagSize < Global.Player.BagSizeMax) ? "{0}/{1}" : "<font color='#ff0000'>{0}</font>/{1}", Global.Player.BagSize, Global.Player.BagSizeMax);

		mTxtEarned.text = "0";
		mTxtTotal.text = "0";

		totalGold = 0;

		mBtnOk.disabled = mList.selects.Length > 0 ? false : true;
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mBtnOk.gameObject)
		{
			UIManager.Confirm(StringUtil.Substitution("出售已选的%1件物品将获得%2金币，是否继续？", mTxtTotal.text, mTxtEarned.text), delegate(bool result) {

				if (result)
				{
					List<string> goodses = new List<string>();
					
					// Each selected row becomes "type,id". For example, rune 5 and totem 9 give
					// "23,5;20,9" after the join below. Rows of any other type are skipped.
					foreach (int index in mList.selects)
					{
						object entity = mList.getData(index);
						
						Rune rune = entity as Rune;
						if (rune != null) 
						{
							goodses.Add(GOODS_TYPE_RUNE + "," + rune.Id);
						} 
						else 
						{
							Totem totem = entity as Totem;
							if (totem != null) 
							{
								goodses.Add(GOODS_TYPE_TOTEM + "," + totem.Id);
							} 
							else 
							{
								Equip equip = entity as Equip;
								if (equip != null) 
								{
									goodses.Add(GOODS_TYPE_EQUIP + "," + equip.Id);
								} 
								else 
								{
									Item item = entity as Item;
									if (item != null) 
									{
										goodses.Add(GOODS_TYPE_ITEM + "," + item.Id);
									}
								}
							}
						}
					}
					
					// No request is sent if none of the selected rows matched a known type.
					if (goodses.Count > 0)
					{
						mHttp.Request(Protocol.PackGoodsSell(string.Join(";", goodses.ToArray())));
					}
				}

			});
		}
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		object entity = mList.getData(go);
		PanelList.Cell cell = PanelList.Get(go);

		Rune rune = entity as Rune;
		if (rune != null)
		{
			cell.IconBox.SetIcon(ItemType.Rune, rune.EntryId, string.Empty, false);
			cell.txtName.text = rune.Name;
			cell.txtLv.text = string.Format("LV.{0}", rune.Level);
			cell.txtProps.text = rune.EffectStr;
			NGUITools.SetActiveSelf(cell.SprFp.gameObject, true);
			cell.txtFp.text = rune.FightPower.ToString();
			cell.txtPrice.text = rune.Price.ToString();
			
			return;
		}
		
		Totem totem = entity as Totem;
		if (totem != null)
		{
			cell.IconBox.SetIcon(ItemType.Totem, totem.EntryId, string.Empty, false);
			cell.txtName.text = totem.Name;
			cell.txtLv.text = string.Format("LV.{0}", totem.Level);
			cell.txtProps.text = string.Empty;
			NGUITools.SetActiveSelf(cell.SprFp.gameObject, false);
			cell.txtFp.text = string.Empty;
			cell.txtPrice.text = totem.Price.ToString();
			
			return;
		}
		
		Equip equip = entity as Equip;
		if (equip != null)
		{
			cell.IconBox.SetIcon(ItemType.Equip, equip.EntryId, string.Empty, false);
			cell.txtName.text = equip.Name;
			cell.txtLv.text = string.Format("LV.{0}", equip.Level);
			cell.txtProps.text = equip.EffectStr;
			NGUITools.SetActiveSelf(cell.SprFp.gameObject, true);
			cell.txtFp.text = equip.FightPower.ToString();
			cell.txtPrice.text = equip.Price.ToString();
			
			return;
		}
		
		Item item = entity as Item;
		if (item != null)
		{
			// Items show their Amount on the icon and their total price, Price times Amount,
			// matching what OnContentSelected adds.
			cell.IconBox.SetIcon(ItemType.Item, item.EntryId, item.Amount.ToString(), false);
			cell.txtName.text = item.Name;
			cell.txtLv.text = string.Empty;
			cell.txtProps.text = item.Desc;
			NGUITools.SetActiveSelf(cell.SprFp.gameObject, false);
			cell.txtFp.text = string.Empty;
			cell.txtPrice.text = (item.Price * item.Amount).ToString();

			return;
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		AbstractItem entity = mList.getData(go) as AbstractItem;

		if (entity != null)
		{
			if (isSelected)
			{
				if (entity is Item)
				{
					// Items count Price times Amount, so an item priced 10 with Amount 3 adds 30.
					// Other goods add Price once.
					totalGold += entity.Price * ((Item)entity).Amount;
				}
				else
				{
					totalGold += entity.Price;
				}
			}
			else
			{
				if (entity is Item)
				{
					totalGold -= entity.Price * ((Item)entity).Amount;
				}
				else
				{
					totalGold -= entity.Price;
				}
			}
		}

		mTxtEarned.text = totalGold.ToString();

		// Updates the count and button even when the row is not an AbstractItem and the gold total
		// is unchanged.
		int num = mList.selects.Length;

		mTxtTotal.text = num.ToString();

		mBtnOk.disabled = num > 0 ? false : true;
	}

	private void onPageIndexChanged(UILoopDraggablePanel panel, int index)
	{
		// Saves the outgoing tab's state under the old key before mCurSelectedTab is overwritten;
		// swapping these lines would file it under the new tab.
		RuntimeConfig.Set<UIBagSell>(mCurSelectedTab.ToString(), panel.Save());

		mCurSelectedTab = index;
		RuntimeConfig.Set<UIBagSell>("Tag", mCurSelectedTab);
		mSelected = RuntimeConfig.GetObject<UIBagSell>(mCurSelectedTab.ToString(), null) as UILoopDraggablePanel.SaveEntity;

		Refresh(mCurSelectedTab, mSelected, true);
	}

	// Http callback
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		AudioManager.PlaySound("UI_SoundNormal1002");
		// Rebuilds from the player's collections after the sale, which also zeroes the totals.
		Refresh(mCurSelectedTab, mSelected, false);
	}
}
