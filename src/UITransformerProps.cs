/*
 * Shows a transformer's properties, with CurProps in the left list and SavedProps in the right
 * list. Each list is padded with null entries to three slots. Init stores the transformer id in
 * RuntimeConfig, and Start reads it back and fills both lists. mBtnDoIt sends the change-property
 * request and mBtnChange sends the save request. Both responses rebuild the lists, and the save
 * response first clears SavedProps. Empty slots beyond the PropertyLV unlock count draw a lock and
 * a quality requirement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITransformerProps : BaseUITransformerProps, IModal
{
	private Transformer t;

	/// <summary>
	/// Display labels for property type keys. A type not listed here is drawn with an empty label.
	/// </summary>
	public static Dictionary<string, string> TYPENAMES = new Dictionary<string, string>
	{
		{
			"hp",
			"血量"
		},
		{
			"att",
			"攻击"
		},
		{
			"def",
			"防御"
		},
		{
			"broken",
			"破防"
		},
		{
			"hit",
			"命中"
		},
		{
			"dodge",
			"闪避"
		},
		{
			"crit",
			"暴击"
		},
		{
			"critDef",
			"韧性"
		},
		{
			"withstand",
			"招架"
		},
		{
			"accurate",
			"穿透"
		}
	};

	protected override void Initialite()
	{
		base.Initialite(UIBase.HomeButtonType.BACK, null);
		this.mHttp.AddEventListener(Protocol.MB_CHANGEPROPERTY, new Action<BaseEvent>(this.HttpRequestEventHandler));
		this.mHttp.AddEventListener(Protocol.MB_SAVEPROPERTY, new Action<BaseEvent>(this.HttpRequestEventHandler));
	}

	private void Start()
	{
		int transformerId = RuntimeConfig.GetInt<UITransformerProps>("tId", 0);
		// The id written by Init is looked up directly in the player's transformers.
		this.t = Global.Player.Transformers[transformerId];
		if (this.t != null)
		{
			this.RefreshList();
			this.mTxtName.text = this.t.Name;
			this.mTxtLv.text = string.Format("LV.{0}", this.t.Level);
		}
		else
		{
			UIManager.Alert("未选择洗炼的机械兽", "提示", delegate
			{
				UIManager.Close<UITransformerProps>();
			});
		}
	}

	private void RefreshList()
	{
		this.mLeftList.clearDatas(false);
		this.mRightList.clearDatas(false);
		foreach (Transformer.TProperty data in this.t.CurProps)
		{
			this.mLeftList.addData(data);
		}
		// Padding to three rows gives every slot, locked or not, its own cell.
		while (this.mLeftList.datasCount < 3)
		{
			Transformer.TProperty tProperty = new Transformer.TProperty();
			tProperty.SetNull();
			this.mLeftList.addData(tProperty);
		}
		foreach (Transformer.TProperty data2 in this.t.SavedProps)
		{
			this.mRightList.addData(data2);
		}
		while (this.mRightList.datasCount < 3)
		{
			Transformer.TProperty tProperty2 = new Transformer.TProperty();
			tProperty2.SetNull();
			this.mRightList.addData(tProperty2);
		}
		// The cost comes from column 20 of TransInfo and turns red when gold is short. mBtnDoIt
		// later parses this label as the price.
		string cost = this.t.TransInfo[20];
		this.mTxtCost.text = cost;
		this.mTxtCost.fontColor = ((int.Parse(cost) <= Global.Player.Gold) ? new Color(1f, 1f, 1f) : new Color(1f, 0f, 0f));
	}

	public void Init(Transformer t)
	{
		RuntimeConfig.Set<UITransformerProps>("tId", t.Id);
	}

	protected override void Terminate()
	{
		this.mHttp.RemoveEventListener(Protocol.MB_CHANGEPROPERTY, new Action<BaseEvent>(this.HttpRequestEventHandler));
		this.mHttp.RemoveEventListener(Protocol.MB_SAVEPROPERTY, new Action<BaseEvent>(this.HttpRequestEventHandler));
		base.Terminate();
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		if (panel == this.mLeftList)
		{
			BaseUITransformerProps.PanelLeftList.Cell cell = BaseUITransformerProps.PanelLeftList.Get(go);
			Transformer.TProperty tProperty = panel.getData(go) as Transformer.TProperty;
			if (tProperty != null && !tProperty.IsNull)
			{
				string key = string.Empty;
				if (UITransformerProps.TYPENAMES.ContainsKey(tProperty.Type))
				{
					key = UITransformerProps.TYPENAMES[tProperty.Type];
				}
				string jobName = Hero.GetJobName(tProperty.Job);
				cell.txt.text = string.Format("{0} {1}+{2} ({3})", new object[]
				{
					jobName,
					key,
					tProperty.Value,
					"LV." + tProperty.Level
				});
				cell.job.job = tProperty.Job;
				cell.propsBg.spriteName = "transformer_prop_1";
				cell.propsBg.MakePixelPerfect();
				NGUITools.SetActive(cell.job.gameObject, true);
				NGUITools.SetActive(cell.sprLock.gameObject, false);
			}
			else
			{
				cell.propsBg.spriteName = "transformer_prop_3";
				cell.propsBg.MakePixelPerfect();
				NGUITools.SetActive(cell.job.gameObject, false);
				int index = panel.getDataIndex(tProperty);
				// PropertyLV counts unlocked slots. For example, PropertyLV 2 gives an
				// unlockedIndex of 1, so slot 1 is open and slot 2 is locked.
				int unlockedIndex = this.t.PropertyLV - 1;
				// Locked slots 2 and 1 each show their own quality requirement. Open empty slots
				// show the not-yet-changed text.
				if (index == 2 && index > unlockedIndex)
				{
					NGUITools.SetActive(cell.sprLock.gameObject, true);
					cell.txt.text = string.Format("机械兽达到<font color='{0}'>紫色品质</font>开启", Global.GetQualityHexColor(4));
				}
				else if (index == 1 && index > unlockedIndex)
				{
					NGUITools.SetActive(cell.sprLock.gameObject, true);
					cell.txt.text = string.Format("机械兽达到<font color='{0}'>绿色品质</font>开启", Global.GetQualityHexColor(2));
				}
				else
				{
					NGUITools.SetActive(cell.sprLock.gameObject, false);
					cell.txt.text = "未洗炼";
					cell.txt.fontColor = new Color(1f, 1f, 1f);
				}
			}
		}
		else if (panel == this.mRightList)
		{
			// Same slot rules as the left list, but with different background sprites, and open
			// empty slots prompt for the change button.
			BaseUITransformerProps.PanelRightList.Cell cell2 = BaseUITransformerProps.PanelRightList.Get(go);
			Transformer.TProperty tProperty2 = panel.getData(go) as Transformer.TProperty;
			if (tProperty2 != null && !tProperty2.IsNull)
			{
				string key2 = string.Empty;
				if (UITransformerProps.TYPENAMES.ContainsKey(tProperty2.Type))
				{
					key2 = UITransformerProps.TYPENAMES[tProperty2.Type];
				}
				string jobName2 = Hero.GetJobName(tProperty2.Job);
				cell2.txt.text = string.Format("{0} {1}+{2} ({3})", new object[]
				{
					jobName2,
					key2,
					tProperty2.Value,
					"LV." + tProperty2.Level
				});
				cell2.job.job = tProperty2.Job;
				cell2.propsBg.spriteName = "transformer_prop_2";
				cell2.propsBg.MakePixelPerfect();
				NGUITools.SetActive(cell2.job.gameObject, true);
				NGUITools.SetActive(cell2.sprLock.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(cell2.job.gameObject, false);
				int rightIndex = panel.getDataIndex(tProperty2);
				int rightUnlockedIndex = this.t.PropertyLV - 1;
				if (rightIndex == 2 && rightIndex > rightUnlockedIndex)
				{
					NGUITools.SetActive(cell2.sprLock.gameObject, true);
					cell2.propsBg.spriteName = "transformer_prop_3";
					cell2.propsBg.MakePixelPerfect();
					cell2.txt.text = string.Format("机械兽达到<font color='{0}'>紫色品质</font>开启", Global.GetQualityHexColor(4));
				}
				else if (rightIndex == 1 && rightIndex > rightUnlockedIndex)
				{
					NGUITools.SetActive(cell2.sprLock.gameObject, true);
					cell2.propsBg.spriteName = "transformer_prop_3";
					cell2.propsBg.MakePixelPerfect();
					cell2.txt.text = string.Format("机械兽达到<font color='{0}'>绿色品质</font>开启", Global.GetQualityHexColor(2));
				}
				else
				{
					NGUITools.SetActive(cell2.sprLock.gameObject, false);
					cell2.propsBg.spriteName = "transformer_prop_1";
					cell2.propsBg.MakePixelPerfect();
					cell2.txt.text = "点击‘洗炼’获取新属性";
					cell2.txt.fontColor = new Color(1f, 1f, 1f);
				}
			}
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (this.t == null)
		{
			return;
		}
		if (this.mBtnChange.gameObject == go)
		{
			// Saving requires properties waiting in SavedProps.
			if (this.t.SavedProps.Count > 0)
			{
				this.mHttp.Request(Protocol.PackMbSaveProperty(this.t.Id));
			}
			else
			{
				UIManager.Message("请点击'洗炼'按钮获得新的属性", 3000);
			}
		}
		else if (this.mBtnDoIt.gameObject == go && FastConsume.CanUseGold<UITransformerProps>(int.Parse(this.mTxtCost.text)))
		{
			this.mHttp.Request(Protocol.PackMbChangeProperty(this.t.Id));
		}
	}

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent httpRequestEvent = e as HttpRequestEvent;
		if (httpRequestEvent != null)
		{
			if (httpRequestEvent.Type == Protocol.MB_CHANGEPROPERTY)
			{
				this.RefreshList();
			}
			else if (httpRequestEvent.Type == Protocol.MB_SAVEPROPERTY)
			{
				// After a save, the pending properties are cleared locally before redrawing, so
				// the right list shows empty slots.
				this.t.ClearSavedProps();
				this.RefreshList();
			}
		}
	}
}
