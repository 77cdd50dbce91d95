/*
 * Totem tooltip. Init stores the totem, and Start, which reads it, asks Hero.GetAllFate(2,
 * EntryId) for its fates. With fates, it shows the multi layout, fits a trigger BoxCollider to the
 * main panel and stacks one fate cell per entry below it. Without fates, it shows the single
 * layout. Show sets the icon, the fight power and the effect name and value rows in the layout it
 * is given.
 */
using UnityEngine;

public class UITipsTotem : BaseUITipsTotem, IForward, IModal {
    Totem mTotem;
    float height;

    protected override void Initialite() {
		base.Initialite ();
	}

    public void Init(Totem t) {
        // Must be called before Start runs, since Start dereferences mTotem.
        mTotem = t;
    }

	void Start() {
        var fates = Hero.GetAllFate(2, mTotem.EntryId);
        if (fates.Count > 0) {
            NGUITools.SetActive(mMutiply.gameObject, true);
            NGUITools.SetActive(mSingle.gameObject, false);
            Show(mIconBox, mTxtEffect, mTotemInfo);
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(mTipsMain.transform);
            BoxCollider collider = mTipsMain.GetComponent<BoxCollider>();
            // Adds a collider only when the panel lacks one, so repeated runs reuse the same one.
            if (collider == null) {
                collider = mTipsMain.gameObject.AddComponent<BoxCollider>();
            }
            collider.isTrigger = true;
            collider.center = bounds.center;
            collider.size = bounds.size;
            // Stacking starts at the panel's bottom edge, which is the center y minus half the
            // height.
            height = bounds.center.y - bounds.size.y * 0.5f;
            for (int i = 0; i < fates.Count; ++i) {
                var fate = fates[i];
                UITipsEquip.AddCell(mScrollView,ref height, gameObject, fate.HeroId ,fate.HeroName, fate.Quality, string.Format("{0} {1}+{2}", fate.SkillName, fate.Effect.name, fate.Effect.valueStr), i == 0, !Global.Player.HaveHeroType(fate.HeroId));
            }
        }
        else {
            NGUITools.SetActive(mMutiply.gameObject, false);
            NGUITools.SetActive(mSingle.gameObject, true);
            Show(mIconBox2, mTxtEffect2, mTotemInfo2); 
        }
    }

    private void Show(UIIconBox iconBox, UIRichText txtEffect, Transform totemInfo) {
        iconBox.SetIcon(ItemType.Totem, mTotem.EntryId, string.Empty, false);
        // This label holds the fight power; the effects go into the rows below.
        txtEffect.text = string.Format("{0}", mTotem.FightPower);

        // The loop runs once per team slot, not once per effect; slots past the totem's effects
        // stay empty. Children named txtName0, txtValue0 and onward must exist in the layout's info.
        for (int i = 0; i < Global.Player.Team.Length; ++i) {
            var nameTransform = totemInfo.Find("txtName" + i);
            var valueTransform = totemInfo.Find("txtValue" + i);
            var nameRichText = nameTransform.GetComponent<UIRichText>();
            var valueRichText = valueTransform.GetComponent<UIRichText>();

            // Example: with two effects and a team of five, rows 0 and 1 get a name and a "+value"
            // and rows 2 to 4 are blanked.
            if (mTotem != null && i < mTotem.effectList.Count) {
                nameRichText.text = mTotem.effectList[i].name;
                valueRichText.text = "+" + mTotem.effectList[i].value;
            }
            else {
                nameRichText.text = valueRichText.text = string.Empty;
            }
        }
    }

    protected override void ButtonClickHandler(GameObject go) {
        // The OK button of either layout closes the tooltip.
        if (go == mBtnOk.gameObject || go == mBtnOk2.gameObject) {
            UIManager.Close(this);
        }
    }
}
