/*
 * Shows a full-screen mask sized to App width and height, with a label that fades in from
 * transparent over 0.2 seconds; Init can replace the text.
 */
using UnityEngine;

public class UIBattleSkip : BaseUIBattleSkip, IForward
{
    Color color;
    string message;
    protected override void Initialite()
    {
        base.Initialite();

        mTxtLabel.text = "系统正在扔硬币，猜谁会赢？";
        color = mTxtLabel.color;
        color.a = 0;
        mTxtLabel.color = color;

        UIWidget mask = mMask.GetComponent<UIWidget>();
        mask.width = App.width;
        mask.height = App.height;

        color.a = 1;
        TweenColor.Begin(mTxtLabel.gameObject, 0.2f, color);

    }

    public void Init(string message)
    {
        mTxtLabel.text = message;
    }

    protected override void Terminate()
    {
        base.Terminate();
    }
}
