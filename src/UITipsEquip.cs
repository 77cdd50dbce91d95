/*
 * Shows an equipment tooltip. Init sets the title and equipment and has to run before Unity calls
 * Start, which builds the view. If any hero has a fate link to this equipment, the multi layout
 * shows the stats and one row per hero, stacked by AddCell through a shared running height.
 * Otherwise the single layout shows the stats alone.
 */
using UnityEngine;

public class UITipsEquip : BaseUITipsEquipOrRune, IForward, IModal
{
    /// <summary>
    /// 数据
    /// </summary>
    private Equip equip;
    private float height;

    public UITipsEquip()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
    }

    public void Init(Equip equip)
    {
        mTxtTitle2.text = mTxtTitle.text = "装备详情";
        this.equip = equip;
    }

    void Start()
    {
        // Fate entries that reference this equipment; any entry at all switches to the multi-row
        // layout.
        var arr = Hero.GetAllFate(1, equip.EntryId);
        if (arr.Count > 0)
        {
            NGUITools.SetActive(mMutiply.gameObject, true);
            NGUITools.SetActive(mSingle.gameObject, false);

            Show(mIconBox, mTxtFp, mTxtEffect, mSprBoard);

            // The collider wraps the stats block, and height starts at its bottom edge: centre y
            // -100 with height 200 gives -200, where the first row goes.
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(mTipsMain.transform);
            var boxCollider = mTipsMain.GetComponent<BoxCollider>();
            if (boxCollider == null)
                boxCollider = mTipsMain.gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
            boxCollider.center = bounds.center;
            boxCollider.size = bounds.size;
            height = bounds.center.y - bounds.size.y * 0.5f;
            for (int i = 0; i < arr.Count; i++)
            {
                var fate = arr[i];
                // The first row hides its divider; rows for heroes the player does not own are
                // grayed out.
                AddCell(mScrollView, ref height, gameObject, fate.HeroId, fate.HeroName, fate.Quality,
                     string.Format("{0} {1}+{2}",fate.SkillName,fate.Effect.name, fate.Effect.valueStr), i == 0, !Global.Player.HaveHeroType(fate.HeroId));
            }
        }
        else
        {
            NGUITools.SetActive(mMutiply.gameObject, false);
            NGUITools.SetActive(mSingle.gameObject, true);

            Show(mIconBox2, mTxtFp2, mTxtEffect2, mSprBoard2);
        }
    }

    void Show(UIIconBox iconBox, UIRichText txtFp, UIRichText txtEffect, UISprite sprBoard)
    {
        iconBox.SetIcon(ItemType.Equip, equip.EntryId, string.Empty);
        var str = string.Empty;
        txtFp.text = string.Format("{0}", equip.FightPower);
        var list = equip.effectList;

        // With two or more effects, the second shows as the extra attribute and any further ones
        // are not shown; with one effect, only the base line appears.
        if (list.Count > 1)
            str += string.Format("基础：" +
                "{0} <font color='#00ff00'>+{1}</font> " +
                "<br/><font color='#4A4A4A'>(每提升一级，基础属性+{4})</font> " +
                "<br/>附加：" +
                "{2} <font color='#00ff00'>+{3}</font>",
                list[0].name, list[0].value,
                list[1].name, list[1].value, equip.BasePropertyGrow);
        else
            str += string.Format("基础：" +
                "{0} <font color='#00ff00'>+{1}</font> " +
                "<br/><font color='#4A4A4A'>(每提升一级，基础属性+{2})</font> ",
                 list[0].name, list[0].value, equip.BasePropertyGrow);
        txtEffect.text = str;
        // The board grows with the text, plus 25 units of padding.
        sprBoard.height = txtEffect.GetTextHeight() + 25;
    }

    /// <summary>
    /// 按钮点击响应
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOk.gameObject || go == mBtnOk2.gameObject)
        {
            UIManager.Close(this);
        }
    }

    public static void AddCell(UIPanel scrollView, ref float height, GameObject go, int entryId, string name, int quality, string desc, bool isFirst = false, bool gray = false)
    {
        // Setting parent keeps world values, so the prefab's local position, scale and rotation
        // are restored afterwards.
        var obj = GameObject.Instantiate(Assets.Load("UI/UIPrefabs/UITipsEquipOrRune_Cell", typeof(GameObject), Global.AssetBundleUI) as GameObject) as GameObject;
        var t = obj.transform;
        var p = t.localPosition;
        var s = t.localScale;
        var r = t.localEulerAngles;
        t.parent = scrollView.transform;
        t.localPosition = p;
        t.localScale = s;
        t.localEulerAngles = r;
        NGUITools.SetLayer(obj, go.layer);

        var icon = obj.GetComponentInChildren<UIIconBox>();
        var label1 = ObjectUtil.Find("txtName", obj).GetComponent<UIRichText>();
        var label2 = ObjectUtil.Find("txtDesc", obj).GetComponent<UIRichText>();
        var split = ObjectUtil.Find("split", obj);
        var sprRelation = ObjectUtil.Find("sprRelation", obj);
        icon.SetIcon(ItemType.Hero, entryId, string.Empty);
        label1.text = name;
        label1.fontColor = Global.GetQuailtyColor(quality);
        label2.text = desc;
        if (isFirst)
        {
            split.gameObject.SetActive(false);
        }
        if (gray)
        {
            Function.SetGray(icon.gameObject, true);
            Function.SetGray(sprRelation, true);
        }
        // Row height is negative, measured downward: the label's bottom less 25, capped at -120 so
        // each row is at least 120 tall. A label at y -40 with text height 100 gives -165.
        var h = Mathf.Min(label2.transform.localPosition.y - label2.GetTextHeight() - 25, -120);
        p = obj.transform.localPosition;
        p.y = height;
        obj.transform.localPosition = p;
        var boxCollider = obj.AddComponent<BoxCollider>();
        // 510 wide, with a centre at h/2, so the collider spans from the row's top down to its
        // bottom.
        boxCollider.size = new Vector3(510, h);
        boxCollider.center = new Vector3(0, h / 2);
        // Adding the negative h moves the next row below this one.
        height += h;
    }
}
