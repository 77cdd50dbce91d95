/*
 * Lists every owned transformer for the homeworld menu. Choosing a cell moves the menu to that
 * transformer, and any button closes this screen and opens the menu's transformer view.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITransformerSelect : BaseUITransformerSelect, IModal
{
	protected override void Initialite()
	{
		base.Initialite();
		List<Transformer> list = new List<Transformer>(Global.Player.Transformers.Values);
		foreach (Transformer item in list)
		{
			this.mList.addData(item);
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		UIManager.Close(this);
		UIManager.Open<UIHomeworldMenu>().ShowTransformerView();
	}

	/// <summary>
	/// Each cell shows the head icon with level, the name, the core level and an in-team marker.
	/// </summary>
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Transformer transformer = this.mList.getData(go) as Transformer;
		BaseUITransformerSelect.PanelList.Cell cell = BaseUITransformerSelect.PanelList.Get(go);
		cell.iconBox.SetIcon(UIIconBox.IconType.HERO, transformer.IconHead, transformer.Quality, StringUtil.Substitution("LV.%1", new object[]
		{
			transformer.Level
		}), false, null, string.Empty);
		cell.txtName.text = transformer.Name;
		cell.txtCore.text = StringUtil.Substitution("内核等级：%1", new object[]
		{
			Transformer.UpgradeName(transformer.Star)
		});
		NGUITools.SetActiveSelf(cell.sprUsing.gameObject, transformer.InTeam);
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		UIManager.Get<UIHomeworldMenu>().ChangePos(this.mList.getData(go) as Transformer);
	}
}
