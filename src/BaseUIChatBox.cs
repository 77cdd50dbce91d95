/*
 * Binds the chat box template's widgets, which are found under its own transform rather than in a
 * loaded prefab: an input field, a looping message list, a countdown label and a send button. Each
 * list cell's widgets are found once and cached in a static dictionary, which Terminate clears.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIChatBox : UITemplate {
	protected UIInput mInput;
	protected UILoopDraggablePanel mList;
	protected UIRichText mCountdownLabel;
	protected UIZoomButton mSendButton;

	protected override void Initialite() {
		UnityEngine.Transform parentTransform = this.transform;
		mInput = ObjectUtil.Find("Input", parentTransform).GetComponent<UIInput>();
		mList = ObjectUtil.Find("List", parentTransform).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIChatBox_List_Cell";
		// Unlike the other lists, this one also hooks content clicks. += adds to any existing
		// handlers.
		mList.onContentClick += this.OnContentClick;
		mList.onContentUpdate += this.OnContentUpdate;
		mList.onContentSelected += this.OnContentSelected;
		mCountdownLabel = ObjectUtil.Find("CountdownLabel", parentTransform).GetComponent<UIRichText>();
		mSendButton = ObjectUtil.Find("SendButton", parentTransform).GetComponent<UIZoomButton>();
		// The send button is the only control wired here. Plain assignment replaces any earlier
		// click delegate.
		UIEventListener.Get(mSendButton.gameObject).onClick = this.ButtonClickHandler;
	}
	
	protected override void Terminate() {
		BaseUIChatBox.PanelList.Clear();
		base.Terminate();
	}

	protected static class PanelList {
		public struct Cell {
			public UISprite Background;
			public UIRichText ContentLabel;
			public UIIconBox IconBox;
			public UIZoomButton CopyButton;
		}

		private static Dictionary<GameObject, PanelList.Cell> CellDict = new Dictionary<GameObject, PanelList.Cell>();

		/// <summary>
		/// Returns the cached cell if one exists. Otherwise it looks up four children by name
		/// directly under the cell and caches them.
		/// </summary>
		public static PanelList.Cell Get(GameObject cell) {
			if (PanelList.CellDict.ContainsKey(cell)) {
				return PanelList.CellDict[cell];
			}
			UnityEngine.Transform cellTransform = cell.transform;
			PanelList.Cell data = new PanelList.Cell();
			data.Background = ObjectUtil.Find("Background", cellTransform).GetComponent<UISprite>();
			data.ContentLabel = ObjectUtil.Find("ContentLabel", cellTransform).GetComponent<UIRichText>();
			data.IconBox = ObjectUtil.Find("IconBox", cellTransform).GetComponent<UIIconBox>();
			data.CopyButton = ObjectUtil.Find("CopyButton", cellTransform).GetComponent<UIZoomButton>();
			PanelList.CellDict[cell] = data;
			return data;
		}
		public static void Clear() {
			PanelList.CellDict.Clear();
		}
	}
}
