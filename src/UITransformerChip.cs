/*
 * Lets the player combine chip items into target items. InitChipData parses each row of the
 * "MPComponentFormula" table into a ChipData, and UpdateChipList puts them in the scrolling list
 * and picks one. Selecting a row shows the needed materials and sets the counter's range.
 * Confirming sends a compose request, and a successful reply refreshes both the list and the
 * selection. The chosen recipe's need-item id is saved under "EntryId" on close, and Start reads
 * it back to reselect that recipe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ChipData
{
	public int ID;

	public string Name;

	public int NeedItemId;

	public int NeedItemCount;

	public int NeedGold;

	public int TargetItemId;

	public Item TargetItem;

	public Item NeedItem;

	/// <summary>
	/// Row layout: id, name, "needItemId|needCount", target item id, gold cost.
	/// </summary>
	public ChipData(string[] info)
	{
		this.ID = int.Parse(info[0]);
		this.Name = info[1];
		string[] array = info[2].Split("|"[0]);
		this.NeedItemId = int.Parse(array[0]);
		this.NeedItemCount = int.Parse(array[1]);
		this.TargetItemId = int.Parse(info[3]);
		this.NeedGold = int.Parse(info[4]);
		Hashtable exData = new Hashtable
		{
			{
				"itemId",
				this.TargetItemId
			}
		};
		this.TargetItem = new Item(exData);
		Hashtable exData2 = new Hashtable
		{
			{
				"itemId",
				this.NeedItemId
			}
		};
		this.NeedItem = new Item(exData2);
	}
}

public class UITransformerChip : BaseUITransformerChip, IModal
{
	private int lockEntryId;

	private ChipData _selectedChipData;

	private List<ChipData> ChipDataList = new List<ChipData>();

	private ChipData SelectedChipData
	{
		get
		{
			return this._selectedChipData;
		}
		// When one compose is unaffordable, the counter is hidden and the cost for one is shown.
		// Otherwise the counter range is 1 to owned/need; for example, 7 owned with 3 needed gives
		// a maximum of 2.
		set
		{
			this._selectedChipData = value;
			this.mIconBoxTarget.SetIcon(UIIconBox.IconType.ITEM, this.SelectedChipData.TargetItem.Icon, this.SelectedChipData.TargetItem.Quality, string.Empty, false, null, string.Empty);
			this.mHeroIconBox.SetIcon(UIIconBox.IconType.ITEM, this.SelectedChipData.TargetItem.Quality);
			this.mTxtHeroName.text = this.SelectedChipData.TargetItem.Name;
			int itemCount = Global.Player.GetItemCount(this.SelectedChipData.NeedItemId);
			int gold = Global.Player.Gold;
			if (itemCount < this.SelectedChipData.NeedItemCount)
			{
				this.mTxtEnough.gameObject.SetActive(true);
				this.mCounter.gameObject.SetActive(false);
				this.UpdateChipInfo(1);
			}
			else
			{
				this.mTxtEnough.gameObject.SetActive(false);
				this.mCounter.gameObject.SetActive(true);
				this.mCounter.Max = Mathf.FloorToInt((float)(itemCount / this.SelectedChipData.NeedItemCount));
				this.mCounter.Min = 1;
				this.mCounter.Count = 1;
			}
		}
	}

	/// <summary>
	/// Costs scale with count. With 3 needed per compose and count 2, the player needs 6; holding 5
	/// shows the owned number in red.
	/// </summary>
	private void UpdateChipInfo(int count)
	{
		int itemCount = Global.Player.GetItemCount(this.SelectedChipData.NeedItemId);
		int gold = Global.Player.Gold;
		this.mIconBoxcNeed.SetIcon(UIIconBox.IconType.ITEM, this.SelectedChipData.NeedItem.Icon, this.SelectedChipData.NeedItem.Quality, string.Empty, false, null, string.Empty);
		this.mTxtChipNeed.text = string.Format("{0} <font color='#ffffff'>{1}</font>", this.SelectedChipData.NeedItem.Name, this.SelectedChipData.NeedItemCount * count);
		if (itemCount < this.SelectedChipData.NeedItemCount * count)
		{
			this.mTxtChipHave.text = string.Format("(现有<font color='#ff0000'>{0}</font>)", itemCount);
		}
		else
		{
			this.mTxtChipHave.text = string.Format("(现有<font color='#ffffff'>{0}</font>)", itemCount);
		}
		if (gold < this.SelectedChipData.NeedGold * count)
		{
			this.mTxtCost.text = string.Format("<font color='#ff0000'>{0}</font>", this.SelectedChipData.NeedGold * count);
		}
		else
		{
			this.mTxtCost.text = string.Format("<font color='#00ff00'>{0}</font>", this.SelectedChipData.NeedGold * count);
		}
	}

	protected override void Initialite()
	{
		base.Initialite(UIBase.HomeButtonType.HOME, null);
		this.mHttp.AddEventListener(Protocol.MB_CHIPCOMPOSE, new Action<BaseEvent>(this.HttpRequestEventHandler));
	}

	private void Start()
	{
		this.lockEntryId = RuntimeConfig.GetInt<UITransformerChip>("EntryId", 0);
		this.InitChipData();
		this.UpdateChipList();
	}

	protected override void Terminate()
	{
		if (this.SelectedChipData != null)
		{
			// Stores the need-item id, the same key UpdateChipList matches against, so reopening
			// reselects this recipe.
			RuntimeConfig.Set<UITransformerChip>("EntryId", this.SelectedChipData.NeedItemId);
		}
		this.mHttp.RemoveEventListener(Protocol.MB_CHIPCOMPOSE, new Action<BaseEvent>(this.HttpRequestEventHandler));
		base.Terminate();
	}

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
		if (httpRequestEvent.Type == Protocol.MB_CHIPCOMPOSE)
		{
			UIManager.Message("合成成功！", 3000);
			this.mChipList.refresh(new object[0]);
			// Reassigning the same value reruns the setter, which recomputes owned counts and the
			// counter range after the compose.
			this.SelectedChipData = this.SelectedChipData;
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == this.mBtnOk.gameObject && this.SelectedChipData != null)
		{
			int itemCount = Global.Player.GetItemCount(this.SelectedChipData.NeedItemId);
			int count = this.mCounter.Count;
			// Zero count: if some material is held the player is asked to pick a count, otherwise
			// the shortage message is shown.
			if (count > 0)
			{
				if (itemCount >= this.SelectedChipData.NeedItemCount * count)
				{
					// The request is sent only if the gold check for the full count passes.
					if (FastConsume.CanUseGold<UITransformerChip>(this.SelectedChipData.NeedGold * count))
					{
						this.mHttp.Request(Protocol.PackMbChipCompose(this.SelectedChipData.TargetItemId, count));
					}
				}
				else
				{
					UIManager.Message("材料不足!", 3000);
				}
			}
			else if (itemCount > 0)
			{
				UIManager.Message("请选择数量!", 3000);
			}
			else
			{
				UIManager.Message("材料不足!", 3000);
			}
		}
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Transform x = go.transform;
		ChipData chipData = panel.getData(go) as ChipData;
		if (panel == this.mChipList)
		{
			BaseUITransformerChip.PanelChipList.Cell cell = BaseUITransformerChip.PanelChipList.Get(go);
			cell.iconBox.SetIcon(UIIconBox.IconType.ITEM, chipData.TargetItem.Icon, chipData.TargetItem.Quality, string.Empty, false, null, string.Empty);
			cell.txtName.text = chipData.Name;
			int itemCount = Global.Player.GetItemCount(chipData.NeedItemId);
			cell.txtOwnNum.text = string.Format("拥有数量:{0}", Global.Player.GetItemCount(chipData.TargetItemId));
			// The row background turns red when the player cannot pay for even one compose.
			if (itemCount < chipData.NeedItemCount)
			{
				cell.cellBg.spriteName = "ui_bg_red";
				cell.txtEnough.gameObject.SetActive(true);
			}
			else
			{
				cell.cellBg.spriteName = "haoyou-tiaoxingban";
				cell.txtEnough.gameObject.SetActive(false);
			}
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		Transform x = go.transform;
		ChipData chipData = panel.getData(go) as ChipData;
		if (isSelected && panel == this.mChipList)
		{
			this.SelectedChipData = chipData;
		}
	}

	public void LockItemId(int entryId)
	{
		RuntimeConfig.Set<UITransformerChip>("EntryId", entryId);
	}

	private void InitChipData()
	{
		List<string[]> tabList = DataBase.GetTabList("MPComponentFormula");
		for (int i = 0; i < tabList.Count; i++)
		{
			this.ChipDataList.Add(new ChipData(tabList[i]));
		}
		// Counter changes redraw the material and gold costs for the new count.
		this.mCounter.onCountUpdate = delegate
		{
			this.UpdateChipInfo(this.mCounter.Count);
		};
	}

	private void UpdateChipList()
	{
		this.mChipList.clearDatas(true);
		for (int i = 0; i < this.ChipDataList.Count; i++)
		{
			this.mChipList.addData(this.ChipDataList[i]);
		}
		// With no saved entry the first row is selected. Otherwise the first recipe whose
		// need-item id matches is selected, and if none matches, nothing is selected.
		if (this.lockEntryId == 0)
		{
			this.mChipList.setSelected(new int[1]);
		}
		else
		{
			for (int i = 0; i < this.mChipList.datasCount; i++)
			{
				ChipData data = this.mChipList.getData(i) as ChipData;
				if (data != null && data.NeedItemId == this.lockEntryId)
				{
					this.mChipList.setSelected(new object[]
					{
						data
					});
					break;
				}
			}
		}
	}
}
