/*
 * Sells machines that are not in the team. The list is sorted by quality, then experience, then
 * id. The selected count and gold total are kept only as text in two labels and updated on each
 * selection. OK sends the selected ids, and the reply reloads the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITransformerSell : BaseUITransformerSell, IModal {
	protected override void Initialite() {
		base.Initialite(UIBase.HomeButtonType.HOME, null);
		InitBaseInfo();

		mHttp.AddEventListener(Protocol.MB_SELLUSERMB, HttpRequestEventHandler);
	}

	public void InitBaseInfo() {
		mList.clearDatas(true);

		List<Transformer> temp = new List<Transformer>();
		foreach (Transformer t in Global.Player.Transformers.Values) {
			temp.Add(t);
		}
		temp.Sort(delegate(Transformer x, Transformer y) {
			if (x.InTeam == y.InTeam) {
				if (x.Quality == y.Quality) {
					if (x.Exp == y.Exp) {
						return x.Id.CompareTo(y.Id);	
					} else {
						return x.Exp.CompareTo(y.Exp);
					}
				} else {
					return x.Quality.CompareTo(y.Quality);
				}
			} else {
				// Team members sort last, although the loop below leaves them out anyway.
				return x.InTeam ? 1 : -1;
			}
		});

		foreach (Transformer t in temp) {
			if (!t.InTeam)
				mList.addData(t);
		}

		// The totals must be reset here because clearing the list drops all selections.
		mTxtEarned.text = "0";
		mTxtSelectedNum.text = "0";
		mTempTranformerInfo.InitBaseInfo(null, false);
		CheckNone();
	}

	private void CheckNone()
	{
		// The detail pane is shown only while at least one item is selected, and a placeholder
		// replaces it otherwise.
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
		mHttp.RemoveEventListener(Protocol.MB_SELLUSERMB, HttpRequestEventHandler);
		base.Terminate();
	}
	
	protected override void HttpRequestEventHandler(BaseEvent e) {
		AudioManager.PlaySound("UI_SoundNormal1002");
		InitBaseInfo();
	}

	protected override void ButtonClickHandler(GameObject go) {
		if (go == mBtnOk.gameObject) {
			List<string> mbIds = new List<string>();
			foreach (int index in mList.selects) {
				Transformer t = mList.getData(index) as Transformer;
				if (t != null)
					mbIds.Add(t.Id.ToString());
			}

			if (mbIds.Count > 0)
				mHttp.Request(Protocol.PackMbSellUserMb(string.Join(",", mbIds.ToArray())));
		}
	}
	
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
		if (panel == mList) {
			UITransformerSell.PanelList.Cell cell = UITransformerSell.PanelList.Get(go);
			
			Transformer t = mList.getData(go) as Transformer;

			cell.iconBox.SetIcon(UIIconBox.IconType.HERO, t.IconHead, t.Quality, "Lv." + t.Level.ToString(), false);
			cell.txtCore.text = string.Format("内核等级:{0}", Transformer.UpgradeName(t.Star));
			cell.txtName.text = t.Name;
			cell.txtGold.text = t.Price.ToString();
		}
	}
	
	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected) {
		Transformer t = mList.getData(go) as Transformer;
		mTempTranformerInfo.InitBaseInfo(t, false);
		CheckNone();
		if (isSelected) {
			// The totals are parsed back from the labels. For example, "2" and "300" become "3"
			// and "450" when an item priced 150 is selected. The count is clamped at zero on
			// deselect.
			mTxtSelectedNum.text = (int.Parse(mTxtSelectedNum.text) + 1).ToString();
			mTxtEarned.text = (int.Parse(mTxtEarned.text) + t.Price).ToString();
		} else {
			mTxtEarned.text = (int.Parse(mTxtEarned.text) - t.Price).ToString();
			mTxtSelectedNum.text = Mathf.Max(0, (int.Parse(mTxtSelectedNum.text) - 1)).ToString();
		}
	}
}
