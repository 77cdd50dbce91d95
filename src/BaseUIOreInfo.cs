/*
 * Loads the ore info prefab under this object and caches five display rows, each a name, an icon
 * and a rate label found under 'ui/0' to 'ui/4'. Unlike the ore screen, it wires no buttons and
 * holds no models. Its rate labels also start with their own fixed text.
 */
using UnityEngine;

public class BaseUIOreInfo : UIBase {
	#region Members
	protected Transform				mUi;
	protected UIRichText			mName;
	protected UIIconBox				mOreicon;
	protected UILabel				mRate;
	protected UIRichText			mName1;
	protected UIIconBox				mOreicon1;
	protected UILabel				mRate1;
	protected UIRichText			mName2;
	protected UIIconBox				mOreicon2;
	protected UILabel				mRate2;
	protected UIRichText			mName3;
	protected UIIconBox				mOreicon3;
	protected UILabel				mRate3;
	protected UIRichText			mName4;
	protected UIIconBox				mOreicon4;
	protected UILabel				mRate4;
	#endregion

	/// <summary>
	/// The prefab load must precede the lookups because every Find searches from rootTransform.
	/// base.Initialite is called only after all fields are set.
	/// </summary>
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var rootTransform = this.transform;

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIOreInfo", rootTransform, false);

		// mUi is kept as a bare Transform, the parent of the five rows, rather than as a panel
		// component.
		mUi = ObjectUtil.Find( "ui", rootTransform).GetComponent<Transform>();

		mName = ObjectUtil.Find( "ui/0/name", rootTransform).GetComponent<UIRichText>();

		mOreicon = ObjectUtil.Find( "ui/0/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate = ObjectUtil.Find( "ui/0/rate", rootTransform).GetComponent<UILabel>();
		// Each of the five rate labels gets this same starting text, and no other code here
		// changes it.
		mRate.text = "100%概率";

		mName1 = ObjectUtil.Find( "ui/1/name", rootTransform).GetComponent<UIRichText>();

		mOreicon1 = ObjectUtil.Find( "ui/1/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate1 = ObjectUtil.Find( "ui/1/rate", rootTransform).GetComponent<UILabel>();
		mRate1.text = "100%概率";

		mName2 = ObjectUtil.Find( "ui/2/name", rootTransform).GetComponent<UIRichText>();

		mOreicon2 = ObjectUtil.Find( "ui/2/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate2 = ObjectUtil.Find( "ui/2/rate", rootTransform).GetComponent<UILabel>();
		mRate2.text = "100%概率";

		mName3 = ObjectUtil.Find( "ui/3/name", rootTransform).GetComponent<UIRichText>();

		mOreicon3 = ObjectUtil.Find( "ui/3/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate3 = ObjectUtil.Find( "ui/3/rate", rootTransform).GetComponent<UILabel>();
		mRate3.text = "100%概率";

		mName4 = ObjectUtil.Find( "ui/4/name", rootTransform).GetComponent<UIRichText>();

		mOreicon4 = ObjectUtil.Find( "ui/4/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate4 = ObjectUtil.Find( "ui/4/rate", rootTransform).GetComponent<UILabel>();
		mRate4.text = "100%概率";

		base.Initialite(buttonType, tips);
	}
}
