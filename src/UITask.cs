/*
 * Achievement window that lists the player's achievements, leaving out those in the EARNED or
 * ACCEPTED states and putting claimable ones first. Initialite subscribes to the player's task
 * updates and builds the list, and Terminate unsubscribes. Selecting an accomplished achievement
 * that is not yet sent requests its prize. Every task update rebuilds the list, and a prize reply
 * also requests assistant data and announces the points gained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  成就
/// </summary>
public class UITask : BaseUITask,IModal
{
		public UITask ()
		{
		}
		
		// Use this for initialization
		protected override void Initialite ()
		{
				base.Initialite (UIBase.HomeButtonType.HOME);
				// Terminate removes this handler; without that, the player object would keep
				// calling into this window after it closes.
				Global.Player.onTaskUpdate += OnTaskUpdate;
                initList();
		}
		
		protected override void Terminate ()
		{
				Global.Player.onTaskUpdate -= OnTaskUpdate;
                base.Terminate();
		}

        private void initList()
        {
            NGUITools.SetActive(mAchievementContainer.gameObject, true);
            initAchievementInfo();
            // The point total is refreshed together with the list.
            mTxtAchPoint.text = Global.Player.AchievementPoints.ToString();
          
            mLayout.Layout();
        }

        private void initAchievementInfo()
        {
            // Reset before refilling, because initList runs again on every task update.
            mAchievementList.clearDatas(true);
            List<Task> tasks = new List<Task>();
            foreach (Task task in Global.Player.Achivements.Values)
            {
                if (task.Status != TaskStatus.EARNED && task.Status != TaskStatus.ACCEPTED)
                {
                    tasks.Add(task);
                }
            }
            SortAchievement(ref tasks);
            foreach (Task task in tasks)
            {
                mAchievementList.addData(task);
            }
        }

        private void SortAchievement(ref List<Task> temp)
        {
            // Accomplished tasks come first, then the rest by ascending reward amount and then
            // entry id. Example: A accomplished with 50, B with 10 and C with 10 and a smaller
            // entry id sort as A, C, B. Two different non-accomplished statuses are ordered the
            // same way, by amount and not by status.
            temp.Sort(delegate(Task x, Task y)
            {
                if (x.Status == y.Status)
                {
                    if (x.reward.amount == y.reward.amount)
                    {
                        return x.EntryId.CompareTo(y.EntryId);
                    }
                    return x.reward.amount.CompareTo(y.reward.amount);
                }
                else if (x.Status == TaskStatus.ACCOMPLISHED)
                {
                    return -1;
                }
                else if (y.Status == TaskStatus.ACCOMPLISHED)
                {
                    return 1;
                }
                else
                {
                    if (x.reward.amount == y.reward.amount)
                    {
                        return x.EntryId.CompareTo(y.EntryId);
                    }
                    return x.reward.amount.CompareTo(y.reward.amount);
                }
            });
        }

        protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
        {
            if (panel == mAchievementList)
            {
                Task task = mAchievementList.getData(go) as Task;
                if (task != null)
                {
                    PanelAchievementList.Cell data = BaseUITask.PanelAchievementList.Get(go);
                    data.IconBox.SetIcon(task.reward);
                    data.txtName.text = task.Name;
                    data.txtContent.text = task.Desc;
                    // Progress is clamped to CountMax, and the number turns to the completion
                    // colour only when it reaches it.
                    int num = Mathf.Min(task.Count, task.CountMax);
                    string progress = num == task.CountMax ? string.Format("<font color = '#1f6400'>{0}</font>", num) : string.Format("<font color = '#ff592d'>{0}</font>", num);
                    data.txtProgressNum.text = string.Format("{0}/<font color = '#1f6400'>{1}</font>", progress, task.CountMax);
                    // The marker shows for ACCOMPLISHED tasks, the same state in which selecting a
                    // task requests its prize.
                    NGUITools.SetActive(data.SprEarned.gameObject, task.Status == TaskStatus.ACCOMPLISHED);
                }
            }
        }


        protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
        {
            if (panel == mAchievementList)
            {
                Task task = mAchievementList.getData(go) as Task;

                // The Sent check keeps a prize from being requested twice, and the task's
                // assistant entry is dropped at once.
                if (task != null && task.Status == TaskStatus.ACCOMPLISHED && !task.Sent)
                {
                    mHttp.Request(Protocol.PackMissionGetPrize(task.Id));
                    Global.Player.RemoveAssistant(AssistantType.ACHIEVEMENT, task);
                    
                }
            }
        }

        private void OnTaskUpdate(HttpRequestEvent evt){
            
            // Every update rebuilds the list, whatever the event type.
            initList();
            if (evt.Type == Protocol.MISSION_GETPRIZE)
            {
                mHttp.Request(Protocol.PackMissionGetUserAss());
                // Only the first AchievePoint reward is announced, with a sound and a popup
                // lasting 3000.
                foreach (Reward reward in Reward.rewards)
                {
                    if (reward.type == ItemType.AchievePoint)
                    {
                        AudioManager.PlaySound("UI_SoundNormal22");
						string str = string.Format("恭喜您获得<font color='#53E82B'>{0}</font>点成就", reward.amount);
                        UIManager.Popup(str, 3000);
                        break;
                    }
                }
            }
        }

        protected override void ButtonClickHandler(GameObject go)
        {
            if (go == this.mBtnRank.gameObject)
            {
                // Replaces this window with the ranking window opened on its Achievement tab.
                UIManager.Replace<UITask, UIRank>().Init(UIRank.TabTag.Achievement);
            }
        }

}
