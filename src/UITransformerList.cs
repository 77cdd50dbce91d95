/*
 * Lists the player's transformers and routes the selected one to the level-up, evolution, star,
 * sell and chip screens. SortedList rebuilds the list with team members first and always appends a
 * false entry, which draws as an empty cell. Selecting that empty cell opens the star screen
 * without a transformer. A selection change updates the shared info panel and the join button. The
 * join response re-sorts the list and reselects the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITransformerList : BaseUITransformerList, IModal
{
	/// <summary>
	/// Info panel shown beside the list, exposed to other screens.
	/// </summary>
	public UITransformerInfo TransformerInfo
	{
		get
		{
			return this.mTempTranformerInfo;
		}
	}

	protected override void Initialite()
	{
		base.Initialite(UIBase.HomeButtonType.HOME, null);
		this.SortedList();
		// Preselects the battle transformer. Otherwise index 0 is selected.
		Transformer battleTrans = Global.Player.BattleTrans;
		if (battleTrans != null)
		{
			this.mTList.setSelected(new object[]
			{
				Global.Player.BattleTrans
			});
			this.mTempTranformerInfo.InitBaseInfo(Global.Player.BattleTrans, false);
		}
		else
		{
			this.mTList.setSelected(new int[1]);
			// More than one entry means at least one transformer is listed, since the list always
			// ends with the false placeholder.
			if (this.mTList.datasCount > 1)
			{
				Transformer transformer = this.mTList.getData(0) as Transformer;
				if (transformer != null)
				{
					this.mTempTranformerInfo.InitBaseInfo(transformer, false);
				}
				else
				{
					this.mTempTranformerInfo.InitBaseInfo(null, false);
				}
			}
			else
			{
				this.mTempTranformerInfo.InitBaseInfo(null, false);
			}
		}
		this.mHttp.AddEventListener(Protocol.MB_CHOICEUSERMB, new Action<BaseEvent>(this.HttpRequestEventHandler));
	}

	private void SortedList()
	{
		this.mTList.clearDatas(true);
		List<Transformer> list = new List<Transformer>();
		foreach (Transformer item in Global.Player.Transformers.Values)
		{
			list.Add(item);
		}
		// Order: team members first, then higher Quality, higher StarExp, higher Exp, and lastly
		// lower Id, so equal stats still sort in a fixed order.
		list.Sort(delegate(Transformer x, Transformer y)
		{
			if (x.InTeam != y.InTeam)
			{
				return (!x.InTeam) ? 1 : -1;
			}
			if (x.Quality == y.Quality)
			{
				if (x.StarExp == y.StarExp)
				{
					if (x.Exp == y.Exp)
					{
						return x.Id.CompareTo(y.Id);
					}
					return y.Exp.CompareTo(x.Exp);
				}
				else
				{
					return y.StarExp.CompareTo(x.StarExp);
				}
			}
			else
			{
				return y.Quality.CompareTo(x.Quality);
			}
		});
		foreach (Transformer value in list)
		{
			this.mTList.addData(value);
		}
		// Trailing non-Transformer entry. OnContentUpdate draws it as the empty cell, and
		// OnContentSelected sends it to the star screen.
		this.mTList.addData(false);
	}

	protected override void Terminate()
	{
		this.mHttp.RemoveEventListener(Protocol.MB_CHOICEUSERMB, new Action<BaseEvent>(this.HttpRequestEventHandler));
		base.Terminate();
	}

	/// <summary>
	/// Shows a prompt and returns true when no transformer is selected.
	/// </summary>
	private bool IsTNull(Transformer t)
	{
		if (t == null)
		{
			UIManager.Message("请选择一个机械兽进行此操作", 3000);
			return true;
		}
		return false;
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == this.mBtnCombine.gameObject)
		{
			if (Global.Player.IsGradOpen(GradOpenType.MPCOMPONENTFORMULA))
			{
				UIManager.Replace<UITransformerList, UITransformerChip>();
			}
			else
			{
				UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.MPCOMPONENTFORMULA), 3000);
			}
		}
		else if (go == this.mBtnStar.gameObject)
		{
			this.OpenStarUI();
		}
		else if (go == this.mBtnLevelup.gameObject)
		{
			if (this.mTList.datasCount > 0)
			{
				// Uses the first selected index. The placeholder casts to null, and IsTNull
				// catches it.
				Transformer transformer = this.mTList.getData(this.mTList.selects[0]) as Transformer;
				if (!this.IsTNull(transformer) && transformer.CheckCanLevelUp())
				{
					UIManager.Replace<UITransformerList, UITransformerLevelUp>().Init(transformer);
				}
			}
		}
		else if (go == this.mBtnUpdate.gameObject)
		{
			if (this.mTList.datasCount > 0)
			{
				Transformer transformer2 = this.mTList.getData(this.mTList.selects[0]) as Transformer;
				if (!this.IsTNull(transformer2) && transformer2.CheckCanEvolution())
				{
					this.mTempTranformerInfo.setModel(false);
					UIManager.Replace<UITransformerList, UITransformerEvolution>().Init(transformer2);
				}
			}
		}
		else if (go == this.mBtnSell.gameObject)
		{
			// Selling is offered only when more than one transformer is owned.
			if (Global.Player.Transformers.Count > 1)
			{
				UIManager.Replace<UITransformerList, UITransformerSell>();
			}
			else
			{
				UIManager.Message("暂无多余的机械兽~", 3000);
			}
		}
		else if (go == this.mBtnJoinin.gameObject && this.mTList.datasCount > 0)
		{
			Transformer transformer3 = this.mTList.getData(this.mTList.selects[0]) as Transformer;
			if (!this.IsTNull(transformer3))
			{
				// No request is sent when the selection is already the battle transformer.
				if (Global.Player.BattleTrans != transformer3)
				{
					this.mHttp.Request(Protocol.PackMbChoiceUserMb(transformer3.Id));
				}
				else
				{
					UIManager.Message("已出战!", 3000);
				}
			}
		}
	}

	private void OpenStarUI()
	{
		// For a transformer, the star screen opens only if CheckCanStar passes. For the
		// placeholder, it opens with no transformer.
		Transformer transformer = this.mTList.getData(this.mTList.selects[0]) as Transformer;
		if (transformer != null)
		{
			if (transformer.CheckCanStar())
			{
				UIManager.Replace<UITransformerList, UITransformerStar>().Init(transformer);
			}
		}
		else
		{
			UIManager.Replace<UITransformerList, UITransformerStar>().Init();
		}
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		if (panel == this.mTList)
		{
			BaseUITransformerList.PanelTList.Cell cell = BaseUITransformerList.PanelTList.Get(go);
			Transformer transformer = this.mTList.getData(go) as Transformer;
			if (transformer != null)
			{
				// The join button state changes only when the drawn cell holds the current
				// selection.
				if (this.mTList.curSelectedData == transformer)
				{
					this.mBtnJoinin.disabled = transformer.InTeam;
				}
				cell.iconBox.SetIcon(UIIconBox.IconType.HERO, transformer.IconHead, transformer.Quality, "Lv." + transformer.Level.ToString(), false, null, string.Empty);
				NGUITools.SetActive(cell.txtCore.gameObject, true);
				NGUITools.SetActive(cell.txtName.gameObject, true);
				NGUITools.SetActive(cell.sprUsing.gameObject, transformer.InTeam);
				cell.txtCore.text = string.Format("内核等级:{0}", Transformer.UpgradeName(transformer.Star));
				cell.txtName.text = transformer.Name;
				NGUITools.SetActive(cell.sprWhite.gameObject, false);
				NGUITools.SetActive(cell.txtWhite.gameObject, false);
			}
			else
			{
				// Placeholder cell: an empty icon, with the white sprite and text in place of the
				// name and core level.
				cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty, false, null, string.Empty);
				NGUITools.SetActive(cell.sprUsing.gameObject, false);
				NGUITools.SetActive(cell.txtCore.gameObject, false);
				NGUITools.SetActive(cell.txtName.gameObject, false);
				NGUITools.SetActive(cell.sprWhite.gameObject, true);
				NGUITools.SetActive(cell.txtWhite.gameObject, true);
			}
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		if (panel == this.mTList)
		{
			Transformer transformer = this.mTList.getData(go) as Transformer;
			if (transformer != null)
			{
				this.mBtnJoinin.disabled = transformer.InTeam;
				this.mTempTranformerInfo.InitBaseInfo(transformer, false);
			}
			else
			{
				this.OpenStarUI();
			}
		}
	}

	public void Refresh()
	{
		Transformer transformer = this.mTList.curSelectedData as Transformer;
		if (transformer != null)
		{
			this.mTempTranformerInfo.InitBaseInfo(transformer, false);
		}
		this.mTList.refresh(new object[0]);
	}

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		// The selection is kept by object reference across the rebuild.
		object curSelectedData = this.mTList.curSelectedData;
		this.SortedList();
		this.mTList.setSelected(new object[]
		{
			curSelectedData
		});
	}
}
