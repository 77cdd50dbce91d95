/*
 * Rune tooltip. Init stores the rune and sets both title labels; Init must run before Start,
 * because Start reads the rune. Start asks Hero.GetAllFate(3, EntryId) for the rune's fates. With
 * fates, it shows the multi layout, fits a trigger BoxCollider to the main panel's bounds and
 * stacks one cell per fate below it through UITipsEquip.AddCell. Without fates, it shows the
 * single layout. Show fills the icon, fight power and effect text of whichever layout is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITipsRune : BaseUITipsEquipOrRune, IForward, IModal {
    Rune rune;
    float height;
    protected override void Initialite() {
		base.Initialite ();
	}

	public void Init(Rune rune) {
        mTxtTitle2.text = mTxtTitle.text = "符文详情";
        this.rune = rune;
	}
    
    void Start() {
        var fates = Hero.GetAllFate(3, rune.EntryId);
        if (fates.Count > 0) {
            NGUITools.SetActive(mMutiply.gameObject, true);
            NGUITools.SetActive(mSingle.gameObject, false);
            Show(mIconBox, mTxtFp, mTxtEffect, mSprBoard);
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(mTipsMain.transform);
            BoxCollider collider = mTipsMain.GetComponent<BoxCollider>();
            // Reuses an existing collider so that repeated runs do not add a second one.
            if (collider == null) {
                collider = mTipsMain.gameObject.AddComponent<BoxCollider>();
            }
            collider.isTrigger = true;
            collider.center = bounds.center;
            collider.size = bounds.size;
            // Stacking starts at the panel's bottom edge, and height is passed by ref to every
            // AddCell call; a center y of -20 with a size y of 100 gives -70.
            height = bounds.center.y - bounds.size.y * 0.5f;
            for (int i = 0; i < fates.Count; ++i) {
                var fate = fates[i];
                // The cell for the first fate gets the i == 0 flag, and the last argument is true
                // when the player does not own that hero type.
                UITipsEquip.AddCell(mScrollView,ref height, gameObject, fate.HeroId ,fate.HeroName, fate.Quality, string.Format("{0} {1}+{2}", fate.SkillName, fate.Effect.name, fate.Effect.valueStr), i == 0, !Global.Player.HaveHeroType(fate.HeroId));
            }
        }
        else {
            NGUITools.SetActive(mMutiply.gameObject, false);
            NGUITools.SetActive(mSingle.gameObject, true);
            Show(mIconBox2, mTxtFp2, mTxtEffect2, mSprBoard2);
        }
    }
    private void Show(UIIconBox iconBox, UIRichText txtFp, UIRichText txtEffect, UISprite sprBoard) {
        iconBox.SetIcon(ItemType.Rune, rune.EntryId, string.Empty, false);
        var baseValue = string.Empty;

        txtFp.text = string.Format("{0}", rune.FightPower);
        List<PropertyEffect> effect = rune.effectList;
        // With two or more effects, the first is shown as base and the second as extra. The extra
        // growth line is omitted when BasePropertyGrow is approximately zero and otherwise shows
        // AddPropertyGrow.
        if (effect.Count > 1) {
            string grow = Mathf.Approximately(rune.BasePropertyGrow, 0f) ? string.Empty : string.Format("<br/><font color='#4A4A4A'>每提升一级，附加属性+{0}</font>", rune.AddPropertyGrow);
            baseValue = string.Format("基础：{0} <font color='#00ff00'>+{1}</font> <br/><font color='#4A4A4A'>每提升一级，基础属性+{4}</font> <br/>附加：{2} <font color='#00ff00'>+{3}</font>{5}", effect[0].name, effect[0].value, effect[1].name, effect[1].value, rune.BasePropertyGrow, grow);
        }
        else {
            // Only effect[0] is read here, so the list needs at least one entry.
            baseValue = string.Format("基础：{0} <font color='#00ff00'>+{1}</font> <br/><font color='#4A4A4A'>每提升一级，基础属性+{2}</font> ", effect[0].name, effect[0].value, rune.BasePropertyGrow);
        }
        txtEffect.text = baseValue;
        // The board is 25 units taller than the rendered text; text 80 high gives 105.
        sprBoard.height = txtEffect.GetTextHeight() + 25;
    }

    protected override void ButtonClickHandler(GameObject go) {
        // The OK button of either layout closes the tooltip.
        if (go == mBtnOk.gameObject || go == mBtnOk2.gameObject) {
            UIManager.Close(this);
        }
    }
}
