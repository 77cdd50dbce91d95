/*
 * Lists the lottery entries 3 and 4 and redraws the list on a repeating timer, so the cooldown
 * countdowns from descText stay current. Each cell shows the entry's name, invite banner, gift
 * hero and picture. Clicking a cell hands its Bar to the shop window unless the hero roster is
 * full.
 */
using UnityEngine;

public class UIShopCard : BaseUIShopCard,IModal
{
		private int taskRefreshPage;
		public UIShopCard ()
		{
		}
		
		// Use this for initialization
		protected override void Initialite ()
		{
				base.Initialite ();
				mShopCardList.addData (new Bar (3));
				mShopCardList.addData (new Bar (4));

				// The handle is kept so Terminate can cancel this repeating refresh.
				this.taskRefreshPage = TaskManager.Interval(delegate {
			this.mShopCardList.refresh();
			return;
		}, 1000);
		}
		
		protected override void OnContentUpdate (UILoopDraggablePanel panel, GameObject go)
		{
				Bar bar = (Bar)panel.getData (go);
				PanelShopCardList.Cell data = BaseUIShopCard.PanelShopCardList.Get (go);
				data.barBtn.text = bar.name;
		
				//首次
				if (bar.isFirst && bar.id == 3) {
						data.inviteBar.gameObject.SetActive (true);
						data.inviteDesc.gameObject.SetActive (true);
			data.inviteDesc.text = "首次请酒必得<effect color= '#ffffff'><font color = '#e56bff'>紫色伙伴</font></effect>";
				} else if (bar.id == 4) {
						data.inviteBar.gameObject.SetActive (true);
						data.inviteDesc.gameObject.SetActive (true);
			data.inviteDesc.text = "请酒必得<effect color= '#ffffff'><font color = '#e56bff'>紫色伙伴</font></effect>";
				} else {
						data.inviteBar.gameObject.SetActive (false);
						data.inviteDesc.gameObject.SetActive (false);
				}
				data.barDesc.text = string.Format(" <effect color= '#f8e9b5'><font color = '#5f2714'>他会送你</font></effect><font color = '#ffffff'>{0}</font>",bar.freeHero);
				// The picture is loaded by the row's icon name, then reset to native size, unit
				// scale and a fixed offset.
				data.hua.mainTexture = Assets.Load ("UI/Pictures/" + bar.icon + ".png", typeof(Texture), Global.AssetBundleUI) as Texture;

				data.hua.MakePixelPerfect ();
				data.hua.transform.localScale = Vector3.one;
				data.hua.transform.localPosition = new Vector3 (15, -36, 0);
				
				data.buyCount.text = bar.descText;
		}
		
		protected override void OnContentClick (UILoopDraggablePanel panel, GameObject go, GameObject target)
		{
				if (UIFullAlert.isHeroFull()) {
						return;
				}
				UIManager.Get<UIShop> ().ShopPleaseWine ((Bar)panel.getData (go));
		}
	
		protected override void ButtonClickHandler (GameObject go)
		{
				base.ButtonClickHandler (go);
				if (go == mCancel.gameObject) {
						UIManager.Close (this);
				}
		}
		protected override void Terminate ()
		{
				base.Terminate ();
		
				TaskManager.Remove(ref this.taskRefreshPage);
		}
}
