/*
 * Stacked toast popups: Show queues each popup in a shared static list and opens it after a delay
 * that grows with list length, Open sizes the background to the text and slides earlier popups up
 * to make room, and timers later fade the popup and destroy it. Close cancels all three timers and
 * removes the popup from the list, guarded by closed so it runs once.
 */
using System.Collections.Generic;
using UnityEngine;

class Popup : MonoBehaviour
{
    private bool closed = false;
    /// <summary>
    /// Shared by every popup; list order is display order, so Open shifts entries up to and
    /// including the current one.
    /// </summary>
    static List<Popup> Popups = new List<Popup>();

    private string text;
    private int delay;

    private int handleId = 0;
    private int transHandleId = 0;
    private int delayHandleId = 0;

    protected void OnDestroy()
    {
        Close();
    }

    public void Show(string text, int delay)
    {
        if (!closed)
        {
            int tm = 100;
            this.text = text;
            this.delay = delay;
            Popups.Add(this);
            gameObject.SetActive(false);
            // Staggers opening by 100 ms per queued popup: the first opens after 10 ms, the second
            // after 110 ms, the third after 210 ms.
            delayHandleId = TaskManager.Timeout(Open, Popups.Count * tm - (tm - 10));
        }
    }

    public void Open()
    {
        if (!closed)
        {
            gameObject.SetActive(true);
            var componontRich = ObjectUtil.Find("txtContent", transform).GetComponent<UIRichText>();
            var componontBg = ObjectUtil.Find("bg", transform).GetComponent<UISprite>();
            componontRich.text = text;
            // Background is at least 330 by 80 and otherwise the text size plus 20 on each axis.
            componontBg.width = Mathf.Max(330, componontRich.GetTextWidth() + 20);
            componontBg.height = Mathf.Max(80, componontRich.GetTextHeight() + 20);
            componontBg.MakePixelPerfect();

            var off = 10;
            var height = componontBg.height + off;
            var tm = 0.1f;

            TweenAlpha.Begin(gameObject, tm, 1f);
            // Starts one height below the origin; since this popup is in the list, the loop below
            // moves it back to y 0 while pushing earlier popups up by the same height.
            transform.localPosition = new Vector3(0, -height);

            foreach (var p in Popups)
            {
                var ppos = p.transform.localPosition;
                ppos.y += height;
                TweenPosition.Begin(p.gameObject, tm, ppos);
                if (p == this)
                {
                    break;
                }
            }

            transHandleId =
                TaskManager.Timeout(Hide, delay);

            // Destroys the popup 200 ms after Hide starts, twice the 0.1 s tween time.
            handleId =
                TaskManager.Timeout(Close, delay + (int)(tm * 1000 * 2));
        }
    }


    public void Hide()
    {
        float tm = 0.1f;

        TweenAlpha.Begin(gameObject, tm, 0f);
        var y = gameObject.transform.localPosition.x;

        TweenPosition.Begin(gameObject, tm, new Vector3(y, 320));
    }

    public void Close()
    {
        if (!closed)
        {
            // closed is set before DestroyImmediate so the OnDestroy call it triggers finds closed
            // true and returns at once.
            closed = true;
            TaskManager.Remove(ref handleId);
            TaskManager.Remove(ref transHandleId);
            TaskManager.Remove(ref delayHandleId);
            DestroyImmediate(gameObject);
            Popups.Remove(this);
        }
    }
}
