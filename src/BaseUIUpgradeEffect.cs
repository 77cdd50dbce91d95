/*
 * Loads the upgrade effect prefab under the panel's root and keeps references to a tip text, a
 * text sprite and three particle nodes (machine, success and fail) held as Transforms, all set
 * before the base setup runs. No button is wired here.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUIUpgradeEffect : UIBase, IFix
{
	protected Transform mParticleMachine;
	protected UIRichText mTxtTip;
	protected UISprite mSpText;
	protected Transform mParticleSuccess;
	protected Transform mParticleFail;
	
	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		var root = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIUpgradeEffect", root, false);
		this.mParticleMachine = ObjectUtil.Find("particleMachine", root).GetComponent<Transform>();
		this.mTxtTip = ObjectUtil.Find("txtTip", root).GetComponent<UIRichText>();
		this.mSpText = ObjectUtil.Find("spText", root).GetComponent<UISprite>();
		this.mParticleSuccess = ObjectUtil.Find("particleSuccess", root).GetComponent<Transform>();
		this.mParticleFail = ObjectUtil.Find("particleFail", root).GetComponent<Transform>();
		base.Initialite(buttonType, tips);
	}
}
