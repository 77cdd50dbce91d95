/*
 * Queues actions and runs one per TaskManager interval tick, spreading work over time instead of
 * one burst. Start begins the ticking; once the queue is empty the interval stops and the finish
 * callback runs once. Start clears IsReady, and only an outside Ready call sets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Lazy
{
    private static List<System.Action> actionList = new List<Action>();

    private static int taskId = 0;
    private static System.Action finishCallBack = null;

    private static bool isReady = false;

    public static bool IsReady
    {
        get
        {
            return isReady;
        }
    }

    public static void Ready()
    {
        isReady = true;
    }

    /// <summary>
    /// 添加一个action
    /// </summary>
    /// <param name="action"></param>
    public static void AddAction(Action action, bool immediatelyExec = false)
    {
        if(immediatelyExec)
        {
            if (action != null) action();
        }
        else
        {
            // Queued actions, null ones included, wait for Start; a null is skipped when reached.
            actionList.Add(action);
        }
    }

    /// <summary>
    /// 延迟执行
    /// 帧数列表，统一执行
    /// </summary>
    public static void Start(Action callBack)
    {
        isReady = false;
        finishCallBack = callBack;
        taskId = TaskManager.Interval(Exec, 4, true);
    }

    private static void Exec()
    {
        if(actionList.Count == 0)
        {
            TaskManager.Remove(ref taskId);
            if (finishCallBack != null)
            {
                finishCallBack();
                finishCallBack = null;
            }
        }
        else
        {
            Action action = actionList[0];

            if (action != null) action();
            // The head is removed only after it has run.
            actionList.RemoveAt(0);
        }
    }
}
