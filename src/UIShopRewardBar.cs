/*
 * Result dialog after a lottery draw; it shows rewards from Reward.rewards and, when a seller id
 * is given, chains to a seller offer. InviteSingleBarId shows one extra hero and InviteTen lists
 * every extra hero. Both leave out the gift hero named in the entry's column 13, which showText
 * describes in the message. barType records which view is open, so OK and Cancel act on the
 * reward, switch to the seller view, open the seller window or close.
 */
using UnityEngine;
public class UIShopRewardBar : BaseUIShopRewardBar, IModal
{
		private int SSellID;//记录酒吧招商员的Id
		private RewardBarType barType = RewardBarType.BAR;
		public UIShopRewardBar ()
		{
		}
		
		// Use this for initialization
		protected override void Initialite ()
		{
				base.Initialite ();
		}
	
		protected override void Terminate ()
		{
				base.Terminate ();
		}
		
		//请客邀请后缀含英雄的引荐
		public void InviteSingleBarId (int barid, int sellid = 0)
		{
				barType = RewardBarType.BAR;
				SSellID = sellid;
				// The first value from ParseHeroStr is the gift hero's id; it is skipped below so
				// that hero is not shown twice.
				int id = Function.ParseHeroStr (DataBase.SelectWhereInt ("HeroLottery", 13, barid))[0];
				mSingle.gameObject.SetActive (true);
				mBtnOk.gameObject.SetActive (false);
				mBtnCancel.gameObject.SetActive (true);
				mList.gameObject.SetActive (false);
				// Only the first matching hero is displayed, and a hero carrying an object shows
				// its level instead of the amount.
				foreach (Reward reward in Reward.rewards) {
						if (reward.type == ItemType.Hero && reward.entryId != id) {
								string msg = reward.amount.ToString ();
								if (reward.obj != null) {
										msg = "lv." + ((Hero)reward.obj).Level;
								}
								mIconBox.SetIcon (reward.type, reward.entryId, msg, false);
								mIconBox.SetTips (reward);
								break;
				}
				}
				mLayout.Layout ();
				mButtonLayout.Layout ();
				showText (barid);
		}
		
		//请客服务专有
		public void InviteTen (int sellid = 0)
		{
				barType = RewardBarType.BAR;
				SSellID = sellid;
				mSingle.gameObject.SetActive (false);
				mBtnOk.gameObject.SetActive (false);
				mBtnCancel.gameObject.SetActive (true);
				mList.gameObject.SetActive (true);
				// Uses entry 4's gift hero because this view always describes that entry, matching
				// showText(4).
				int id = Function.ParseHeroStr (DataBase.SelectWhereInt ("HeroLottery", 13, 4))[0];//10连抽的英雄特权
				foreach (Reward reward in Reward.rewards) {
						if (reward.type == ItemType.Hero && reward.entryId != id) {
								mList.addData (reward);
						}
				}
				int j = 0;
				// Each new cell shrinks from 1.5 to normal scale, with a delay that grows by 0.05
				// s per cell. j is captured and keeps counting across cells, and each tween
				// removes itself when it finishes.
				mList.onCellAdded = delegate(GameObject go) {
						TweenScale tScaleItem = go.AddComponent<TweenScale> ();
						tScaleItem.delay = 0.05f * (j++);
						tScaleItem.method = UITweener.Method.EaseInOut;
						tScaleItem.duration = 0.2f;
						tScaleItem.from = Vector3.one * 1.5f;
						tScaleItem.to = Vector3.one;
						EventDelegate.Add (tScaleItem.onFinished, () => {
								GameObject.Destroy (tScaleItem);
						});
				};
				showText (4);
				mLayout.Layout ();
				mButtonLayout.Layout ();
		}
		
		//神秘商人入口
		public void ssellBusinessman ()
		{
				// Does nothing without a seller id, so the dialog then stays in its current view.
				if (SSellID > 0) {
						barType = RewardBarType.SELL;
						mSingle.gameObject.SetActive (true);
						mBtnOk.gameObject.SetActive (true);
						mBtnCancel.gameObject.SetActive (true);
						mList.gameObject.SetActive (false);
						// The seller's goods id selects a Shop row; columns 8, 9 and 10 give the
						// item type, entry id and count, the same columns the Shop class reads.
						string[] SellItemData = DataBase.SelectWhere ("Shop", Global.Player.Sellers [SSellID].goodsId);
						ItemType type = (ItemType)int.Parse (SellItemData [8]);
						int entryId = int.Parse (SellItemData [9]);
						int count = int.Parse (SellItemData [10]);
						Reward reward = new Reward (type, entryId, count, null);
						mIconBox.SetIcon (reward);
						mIconBox.SetTips (reward);
			mTxtTitle.text = "神秘商人";
			mTxtContent.text = "    眼前出现一个神秘人，凑过来对你轻声说：“放心，不是发票，这可是好东西，瞧瞧吧”";
			mBtnOk.text = "去看看";
						mLayout.Layout ();
						mButtonLayout.Layout ();
				}
		}

		private void showText (int id)
		{
				// Column 13 parses into the gift hero id and its level, and column 2 gives the
				// entry's display name.
				int[] datas = Function.ParseHeroStr (DataBase.SelectWhereInt ("HeroLottery", 13, id));
				string heroName = DataBase.SelectWhere ("Hero", 2, datas [0]);
				string barName = DataBase.SelectWhere ("HeroLottery", 2, id);
				
		mTxtContent.text = string.Format ("{0}很高兴，赠你一个{1}(lv{2})！！\n还给你引荐：", barName, heroName, datas [1]);
				
			mTxtTitle.text = "请酒成功";

		}

		protected override void OnContentUpdate (UILoopDraggablePanel panel, GameObject go)
		{
				PanelList.Cell data = BaseUIShopRewardBar.PanelList.Get (go);
				Reward reward = panel.getData (go) as Reward;
				string msg = string.Empty;
				if (reward.type == ItemType.Hero && reward.obj != null) {
						Hero hero = (Hero)reward.obj;
						msg = "lv." + hero.Level;
				} else {
						msg = reward.amount.ToString ();
				}
				data.IconBox.SetIcon (reward.type, reward.entryId, msg, false);
				data.IconBox.SetTips (reward);
		}

		protected override void ButtonClickHandler (GameObject go)
		{
				base.ButtonClickHandler (go);
				if (go == mBtnOk.gameObject) {
						if (barType == RewardBarType.BAR) {
								mIconBox.ClickHandler (mIconBox.gameObject);
						} else if (barType == RewardBarType.SELL) {
								UIManager.Close (this);
								UIManager.Replace <UIShop, UIAdventureSeller> ().Init (SSellID);
						}
				} else if (go == mBtnCancel.gameObject) {
						// With a seller pending and the reward view still open, Cancel switches to
						// the seller view first; a second Cancel closes the dialog.
						if (SSellID > 0 && barType != RewardBarType.SELL) {
								ssellBusinessman ();
						} else {
								UIManager.Close (this);
						}
				}
		}

		private enum RewardBarType {
			BAR=1,//邀请英雄
			SELL,//神秘商人
		}
}
