/*
 * Binds the loading screen's progress bar sprite, progress text and model widget to protected
 * fields once the UILoginLoading prefab is loaded under this transform, then runs the base
 * initialisation.
 */
using UnityEngine;

public class BaseUILoginLoading : UIBase
{
    protected UISprite mProgressBar = null;
    protected UIRichText mProgressLabel = null;
    protected UIModel mJianshen = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginLoading", root, true);

        mProgressBar = ObjectUtil.Find("ProgressBar", root).GetComponent<UISprite>();
        mProgressLabel = ObjectUtil.Find("ProgressLabel", root).GetComponent<UIRichText>();
        mJianshen = ObjectUtil.Find("jianshen", root).GetComponent<UIModel>();

        base.Initialite(buttonType, tips);
    }
}
