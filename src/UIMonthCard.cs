/*
 * Month card window that fills its text from the MoonCard table and, on back, returns to the
 * player info screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMonthCard : BaseUIMonthCard, IModal
{
    protected override void Initialite()
    {
        base.Initialite();
        mTxtContent2.text = MonthCardContent();
    }

    /// <summary>
    /// Player info is opened before this window closes.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnBack.gameObject)
        {
            UIManager.Open<UIPlayerInfo>();
            UIManager.Close(this);
        }
    }
    /// <summary>
    /// Joins column 4 of every MoonCard row, each followed by a newline; an empty table yields an
    /// empty string.
    /// </summary>
    public static string MonthCardContent()
    {
        List<string[]> temp = DataBase.GetTabList("MoonCard");
        string amendDescri = string.Empty;
        for (int i = 0; i < temp.Count; i++)
        {
            amendDescri = amendDescri + temp[i][4] + "\n";
        }
        return amendDescri;
    }
}
