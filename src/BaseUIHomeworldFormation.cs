/*
 * Loads the homeworld-formation prefab under this transform and hands over to the base
 * initialisation; it keeps no child references.
 */
using UnityEngine;

public class BaseUIHomeworldFormation : UIBase {


	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIHomeworldFormation", t, false);
		base.Initialite(buttonType, tips);
	}
}
