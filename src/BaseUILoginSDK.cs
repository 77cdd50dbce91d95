/*
 * Loads the UILoginSDK prefab under this transform and binds no child widgets before running base
 * initialisation.
 */
using UnityEngine;

public class BaseUILoginSDK : UIBase
{
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginSDK", root, false);


        base.Initialite(buttonType, tips);
    }
}
