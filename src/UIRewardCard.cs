/*
 * Pops up one reward icon, closes itself when the UI lock's callback runs, then runs an optional
 * callback. Both Show overloads store the callback in actionCall, draw the icon through SetIcon
 * and lock the UI with a closing callback. The second overload also schedules the same close on a
 * timer and can animate a text tip.
 */
using UnityEngine;
using System;


public class UIRewardCard : BaseUIRewardCard, IForward
{
    

    private Action actionCall;

	// Use this for initialization
	protected override void Initialite () 
    {
        base.Initialite();
       

    }

    /// <summary>
    /// Hero rewards show a level instead of the amount. An entryId with five or more digits is
    /// split by Function.ParseHeroStr: part 0 replaces reward.entryId on the passed object, and
    /// part 1 becomes the level text. A shorter id takes its level from a Hero in reward.obj, if
    /// one is present.
    /// </summary>
    private void SetIcon(Reward reward)
    {
        string amount_ = reward.amount.ToString();

        if (reward.type == ItemType.Hero)
        {

            if (reward.entryId.ToString().Length >= 5)
            {
                int[] heroInfo = Function.ParseHeroStr(reward.entryId);
                amount_ = "lv." + heroInfo[1];
                reward.entryId = heroInfo[0];
            }
            else if (reward.obj != null)
            {
                amount_ = "lv." + ((Hero)reward.obj).Level;
            }

        }

        mIconBox.SetIcon(reward.type, reward.entryId, amount_, false);
    }


    /// <summary>
    /// 卡牌抽完属性提示 没有特效
    /// </summary>
    /// <param name="reward"></param>
    /// <param name="callBack"></param>
    public void Show(Reward reward,Action callBack = null)
    {
        AudioManager.PlaySound("UI_SoundNormal1");
        actionCall = callBack;
        SetIcon(reward);

        UIManager.Lock(new Callback(() =>
        {
            UIManager.Unlock();

            UIManager.Close(this);
            if (actionCall != null)
            {

                actionCall();


            }
        }));

   
    }

    /// <summary>
    /// 卡牌抽完确认属性提示 有特效
    /// </summary>
    /// <param name="reward"></param>
    /// <param name="durationTime"></param>
    /// <param name="callBack"></param>
    public void Show(Reward reward, int durationTime,string rewardText = "",Action callBack = null)
    {
        // A duration of 0 is replaced by 4000 before it is handed to TaskManager.Timeout.
        if (durationTime == 0)
        {
            durationTime = 4000;
        }

        AudioManager.PlaySound("UI_SoundNormal1");
        actionCall = callBack;
        SetIcon(reward);

       int taskId = TaskManager.Timeout(() =>
                                            {
                                              
                                                UIManager.Unlock();
                                                UIManager.Close(this);

                                                if (actionCall != null)
                                                {
                                                    actionCall();
                                                }

                                            
                                            }, durationTime);

        UIManager.Lock(new Callback(() =>
                                    {
                                        // The lock path cancels the pending timeout first, so the
                                        // close and actionCall are not run again when the timer
                                        // fires.
                                        TaskManager.Remove(ref taskId);
                                        UIManager.Unlock();

                                        UIManager.Close(this);

                                        if (actionCall != null)
                                        {

                                            actionCall();
                                        }
                                    }));

        // Text that is empty or a single space leaves the tip untouched. Otherwise the tip grows
        // to twice its size over 0.3 seconds and shrinks back to normal size when that tween
        // finishes.
        if (rewardText != string.Empty && rewardText != " ")
        {
            NGUITools.SetActive(mTxtTip.gameObject, true);
            mTxtTip.text = rewardText;

            TweenScale tweenScale = TweenScale.Begin(mTxtTip.gameObject, 0.3f, Vector3.one * 2);
            tweenScale.method = UITweener.Method.EaseInOut;

            EventDelegate.Add(tweenScale.onFinished, () =>
                                                     {
                                                         TweenScale.Begin(mTxtTip.gameObject, 0.3f, Vector3.one);
                                                     });
            
        }
       
    }
	
}
