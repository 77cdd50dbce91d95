/// <summary>
/// ui遇见boss代码
/// </summary>
public class BaseUIEncounterBoss : UIBase, IFix
{
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnAttack;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnAttackAndAskHelp;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnCancel;
    /// <summary>
    /// Loads the UIEncounterBoss prefab and finds its three buttons under the Function node:
    /// BtnAttack, BtnAttackAndAskHelp and BtnCancel. All three are wired to the single
    /// ButtonClickHandler by assignment, which replaces any earlier onClick delegate, so the
    /// handler has to tell them apart by the clicked object it receives. The base initialisation
    /// runs once they are set.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIEncounterBoss", curTransform, false);
        mBtnAttack = ObjectUtil.Find("Function/BtnAttack", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnAttack.gameObject).onClick = ButtonClickHandler;
        mBtnAttackAndAskHelp = ObjectUtil.Find("Function/BtnAttackAndAskHelp", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnAttackAndAskHelp.gameObject).onClick = ButtonClickHandler;
        mBtnCancel = ObjectUtil.Find("Function/BtnCancel", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        base.Initialite(buttonType, tips);
    }
}
