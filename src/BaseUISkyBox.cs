/*
 * Loads the sky box prefab under this object's transform, binds its box sprite, then finishes with
 * the base initialisation.
 */
using UnityEngine;

public class BaseUISkyBox : UIBase
{
    protected UISprite mBox;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform baseTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UISkyBox", baseTransform, false);

        mBox = ObjectUtil.Find("box", baseTransform).GetComponent<UISprite>();
        base.Initialite(buttonType, tips);
    }
}
