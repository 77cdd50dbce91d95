/*
 * Loads the UIFilm prefab under this object's transform and keeps its down and up transforms for
 * subclasses, then runs the base setup.
 */
using UnityEngine;

public class BaseUIFilm : UIBase, IFix
{
	protected Transform mDown;
	protected Transform mUp;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{		
		Transform parent = this.transform;
		LoadUIPrefab("UI/UIPrefabs/UIFilm", parent);
		
		mDown = ObjectUtil.Find("down", parent).GetComponent<Transform>();
		mUp = ObjectUtil.Find("up", parent).GetComponent<Transform>();

		base.Initialite(buttonType, tips);
	}
}
