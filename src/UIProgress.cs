/*
 * Sizes NGUI sprites to show a value against a maximum, with an optional extra segment for a
 * change amount. Setting Value, MaxValue or ChangeValue, or calling SetValue, redraws the bar
 * through UpdateProgress. SetValue sets all three values first, so the bar is redrawn only once.
 */
using UnityEngine;

/// <summary>
/// 滚动条
///
/// uimap上没配预制体
///
/// </summary>
[ExecuteInEditMode]
public class UIProgress : MonoBehaviour
{
    [SerializeField] private UISprite ProgressBar;//进度条
    [SerializeField] private UISprite ProgressBar2;
    [SerializeField] private UISprite ChangeBar;
    [SerializeField] private UISprite ChangeBar2;

    /// <summary>
    /// 进度条长度
    /// </summary>
    [SerializeField] private int barMinWidth =  31;//当前血量进度条长度SteadyBar最小值
    /// <summary>
    /// 进度条长度
    /// </summary>
	[SerializeField] private int barMaxWidth = 236;//进度条总长度
    /// <summary>
    /// 空白长度
    /// </summary>
	[SerializeField] private int barLeftWidth = 13;//血槽的左边起始图片间隔
    /// <summary>
    /// 空白长度
    /// </summary>
	[SerializeField] private int barRightWidth = 18;//血槽右边结束图片间隔

    [SerializeField] private float _maxValue;//当前的最大值 传给滚动条从starttovalue

    /// <summary>
    /// 最大值
    /// </summary>
    public float MaxValue
    {
        get
        {
            return _maxValue;
        }
        set
        {
            _maxValue = value;
            UpdateProgress();
        }
    }

    [SerializeField] private float _value;//当前所达到的值

    /// <summary>
    /// 当前值
    /// </summary>
    public float Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            UpdateProgress();
        }
    }
    /// <summary>
    /// 是否有变化以及变化的百分比
    /// </summary>
    public float ChangeValue
    {
        get
        {
            return _changeValue;
        }
        set
        {
            _changeValue = value;
            UpdateProgress();
        }
    }

    [SerializeField] private float _changeValue;//绿色或红色血条显示比例



    [SerializeField]
    private bool IsGenerate = false;

    /// <summary>
    /// 设置滚动条的值
    /// </summary>
    public void SetValue(float value, float maxValue)
    {
        // The two-value form clears any change segment.
        SetValue(value, 0, maxValue);
    }

    /// <summary>
    /// 设置滚动条的值
    /// </summary>
    public void SetValue(float value, float changeValue, float maxValue)
    {

        this._value = value;
        this._maxValue = maxValue;
        this._changeValue = changeValue;
        UpdateProgress();
    }


    private void UpdateProgress()
    {
        // Nothing is drawn without the main bar; a change amount above 0 also needs ChangeBar,
        // ChangeBar2 and ProgressBar2.
        if (ProgressBar == null)
            return;

        // Only a value above 0 counts as present; 0 or less hides the value segment.
        bool ActiveValue = _value > 0;
        if (_changeValue > 0)
        {
            if (ChangeBar == null || ChangeBar2 == null || ProgressBar2 == null)
                return;

            ProgressBar.gameObject.SetActive(false);
            ChangeBar.gameObject.SetActive(!ActiveValue);
            ChangeBar2.gameObject.SetActive(ActiveValue);
            ProgressBar2.gameObject.SetActive(ActiveValue);

            // With a value, ProgressBar2 shows the value and ChangeBar2 shows the change right
            // after it; with no value, only ChangeBar shows the change on its own.
            if (ActiveValue)
            {
                int w1 = Mathf.FloorToInt(Mathf.Max(barLeftWidth, Mathf.Min((_value / _maxValue) * barMaxWidth,barMaxWidth - barRightWidth)));
                // Widths come from the scaled value, with w1 kept between barLeftWidth and
                // barMaxWidth - barRightWidth. With value 50, change 20, max 100 and barMaxWidth
                // 236, w1 is 118 and the end is floor(165.2) = 165, so w2 is 47.
                int w2 = Mathf.FloorToInt(Mathf.Min(((_value + _changeValue) / _maxValue) * barMaxWidth, barMaxWidth)) - w1;

                ProgressBar2.width = w1;
                ChangeBar2.width = w2;

                Vector3 localPosition = ChangeBar2.transform.localPosition;
                // Starts the change segment where the value segment ends.
                localPosition.x = w1 + ProgressBar2.transform.localPosition.x;

                ChangeBar2.transform.localPosition = localPosition;

            }
            else
            {
                ChangeBar.width = Mathf.FloorToInt(Mathf.Max(barMinWidth, Mathf.Min(barMaxWidth, (_changeValue / _maxValue) * barMaxWidth)));
            }
        }
        else
        {
            if (ChangeBar != null)
                ChangeBar.gameObject.SetActive(false);

            if (ChangeBar2 != null)
                ChangeBar2.gameObject.SetActive(false);

            if (ProgressBar2 != null)
                ProgressBar2.gameObject.SetActive(false);

            ProgressBar.gameObject.SetActive(ActiveValue);

            if (ProgressBar.gameObject.activeSelf)
            {
                // Scales to barMaxWidth and keeps at least barMinWidth: 50 of 100 gives 118, while
                // 5 of 100 gives 11.8, which is raised to 31.
                int w = Mathf.FloorToInt(Mathf.Max(barMinWidth, Mathf.Min(barMaxWidth, (_value / _maxValue) * barMaxWidth)));
                ProgressBar.width = w;
            }
        }
    }

}
