/*
 * Builds a reward or entity icon box (frame, icon, background, cover, value label and name label)
 * from serialized state. The public SetIcon overloads resolve an item type and entry id through
 * one database row into a sprite name, quality level, background and cover names. They then funnel
 * into the private SetIcon, which writes every backing field and calls UpdateIcon once. Each
 * property setter changes one field and redraws only when the value differs. SetTips stores one
 * entity plus a type tag and adds a collider and click handler, so that ClickHandler can open the
 * matching tips window.
 */
using System;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class UIIconBox : MonoBehaviour
{
    public enum BoxStyle
    {
        BAR,
        PAGE,
        PLANE,
        SOLID,
        SOLID_MARK,
        CELL_SOLID,
        CELL_SOLID_MARK,
        POINT
    }

    public enum IconType
    {
        HERO,
        ITEM,
        SKILL,
        EMPTY,
        CLOSED,
        QUESTION,
        SYSTEM,
        SHOP,
        OTHER,
        QQ,
        WEIXIN,
        WEIBO
    }

    /// <summary>
    /// Width given to the frame only in PAGE style, where the frame sprite is sliced instead of
    /// shown at native size.
    /// </summary>
    [SerializeField]
    private int _boxSize = 100;

    /// <summary>
    /// Each setter here and below redraws through UpdateIcon, so assigning several properties in a
    /// row redraws once per changed value. The private SetIcon writes the fields directly and
    /// redraws only once.
    /// </summary>
    public BoxStyle boxStyle
    {
        get 
        {
            return _boxStyle; 
        }
        set 
        {
            if (_boxStyle == value)
                return;
            _boxStyle = value;
            UpdateIcon();
        }
    }

    public IconType iconType
    {
        get 
        { 
            return _iconType; 
        }
        set 
        {
            if (_iconType == value)
                return;
            _iconType = value;
            UpdateIcon();
        }
    }
    public int quality
    {
        get 
        { 
            return _quality; 
        }
        set 
        {
            if (_quality == value)
                return;
            _quality = value;
            UpdateIcon();
        }
    }

    public string icon
    {
        get 
        { 
            return _icon; 
        }
        set 
        {
            if (_icon == value)
                return;
            _icon = value;
            UpdateIcon();
        }
    }
    public string cover
    {
        get
        {
            return _cover;
        }
        set
        {
            if (_cover == value)
                return;
            _cover = value;
            UpdateIcon();
        }
    }
    /// <summary>
    /// Backs _value, the string shown in the value label, or in the tip label when the icon type is
    /// EMPTY.
    /// </summary>
    public string text
    {
        get
        {
            return _value;
        }
        set
        {
            if (_value == value)
                return;
            _value = value;
            UpdateIcon();
        }
    }

    [SerializeField]
    private UIRichText txtQuality;
    [SerializeField]
    private UISprite iconSprite;
    [SerializeField]
    private UISprite coverSprite;
    [SerializeField]
    private UISprite iconBgSprite;
    [SerializeField]
    private UISprite iconBoxSprite;
    [SerializeField]
    private UILabel txtValue;
    [SerializeField]
    private UIRichText txtTip;
    [SerializeField]
    private UIRichText txtEntityName;

    [SerializeField]
    private string _icon;
    [SerializeField]
    private string _cover;
    /// <summary>
    /// Only the ItemType path of SetIcon assigns this, so the IconType overloads keep whatever
    /// background the last item lookup left.
    /// </summary>
    [SerializeField]
    private string _iconBg;
    [SerializeField]
    private bool _isGray = false;
    [SerializeField]
    private BoxStyle _boxStyle = BoxStyle.SOLID;
    [SerializeField]
    private IconType _iconType = IconType.EMPTY;
    [SerializeField]
    private int _quality = 0;
    [SerializeField]
    private string _value;
    [SerializeField]
    private string _entityName;
    [SerializeField]
    private bool IsGenerate;

    /// <summary>
    /// Casts the raw number to ItemType; value and isGray pass through unchanged.
    /// </summary>
    public void SetIcon(int type, int entryId, string value = "", bool isGray=false)
    {
        SetIcon((ItemType)type, entryId, value, isGray);
    }
    /// <summary>
    /// The label defaults to the reward amount. For heroes it becomes a level text instead. isGray
    /// is not passed on, so the icon is never grayed by this overload.
    /// </summary>
    public void SetIcon(Reward reward)
    {
        string value = reward.amount.ToString();
        if (reward.type == ItemType.Hero)
        {
            // Hero ids with five or more digits carry extra data. For example, 10012 has five
            // digits and goes through Function.ParseHeroStr, while 1001 does not. ids[1] becomes
            // the level text and ids[0] replaces entryId before the lookup.
            if (reward.entryId.ToString().Length >= 5)
            {
                int[] ids = Function.ParseHeroStr(reward.entryId);
                value = "lv." + ids[1];
                reward.entryId = ids[0];
            }
            else if (reward.obj != null)
            {
                value = "lv." + ((Hero)reward.obj).Level; 
            }
        }
        SetIcon(reward.type, reward.entryId, value);
    }

    /// <summary>
    /// Hero and Transformer get SOLID_MARK and every other type gets SOLID, so this path overrides
    /// any box style set through the property.
    /// </summary>
    public void SetIcon(ItemType type, int entryId, string value = "",bool isGray=false)
    {
        BoxStyle style = BoxStyle.SOLID;
        if (type == ItemType.Hero || type == ItemType.Transformer)
        {
            style = BoxStyle.SOLID_MARK;
        }

        SetIcon(style, type, entryId, value,isGray);
    }

    /// <summary>
    /// 设置奖励图表
    /// </summary>
    private void SetIcon(BoxStyle boxStyle, ItemType type, int entryId, string value = "",bool isGray=false)
    {
        // colorless is the quality level read from the entity row; it ends up in _quality and
        // picks the frame sprite and the quality color.
        int colorless = 0;
        string spriteName = string.Empty;
        string iconBg = string.Empty;
        string cover = string.Empty;
        string entityName =null;
        // The name is only looked up when a name label exists. Otherwise entityName stays null and
        // UpdateIcon leaves the label text alone.
        bool isUsedEntityName = txtEntityName!=null;
        IconType iconType = IconType.ITEM;
        // Each case reads one row with DataBase.SelectWhere(table, entryId) and picks columns by
        // fixed index. int.Parse throws FormatException on a non-numeric cell. A type with no case
        // keeps an empty sprite name, quality 0 and IconType.ITEM.
        switch (type)
        {
            case ItemType.Equip:
                {
                    // icon background spriteName of entity
                    string[] sqlResult = DataBase.SelectWhere("Equip", entryId);
                    spriteName = sqlResult[11];
                    colorless = int.Parse(sqlResult[3]);
                    if (isUsedEntityName)
                        entityName = sqlResult[1];
                    break;
                }
            case ItemType.Item:
            case ItemType.Chest:
            case ItemType.ChestKey:
            case ItemType.TransUpgradeStuff:
            case ItemType.TransCoreStuff:
            case ItemType.TransRemakeStuff:
            case ItemType.HeroComposeScroll:
                {
                    // icon background spriteName of entity
                    string[] sqlResult = DataBase.SelectWhere("Props", entryId);
                    spriteName = sqlResult[11];
                    colorless = int.Parse(sqlResult[6]);
                    if (isUsedEntityName)
                        entityName = sqlResult[2];
                    break;
                }
            case ItemType.Chip:
                {
                    //icon background spriteName of entity
                    string[] results = DataBase.SelectWhere("FormulaPieces", entryId);
                    // Chips pick a background by subType: 3 gives the rune color set and 2 the
                    // totem color set, and any other value gives no background. For example,
                    // subType 3 with quality 4 yields "0_runecolor_4".
                    int subType = int.Parse(results[5]);
                    spriteName = results[3];
                    colorless = int.Parse(results[2]);
                    if (subType == 3)
                    {
                        iconBg = "0_runecolor_" + colorless;
                    }
                    else if (subType == 2)
                    {
                        iconBg = "0_totemcolor_" + colorless;
                    }
                    cover = results[4];
                    if (isUsedEntityName)
                        entityName = results[1];

                    break;
                }
            
            case ItemType.Coin://钻石
                {
                    // This case uses a fixed sprite and quality 4 without a row lookup, so entryId
                    // is ignored.
                    iconType = IconType.OTHER;
                    spriteName = "0_zuanshi";
                    if (isUsedEntityName)
                        entityName = string.Format("钻石*{0}", value);
                    colorless = 4;
                    break;
                }
            case ItemType.AchievePoint://成就点
                {
                    // value must parse as an integer and is baked into the sprite name, so "5"
                    // gives "0_5point". It is then cleared so no number label appears. An empty
                    // value throws here.
                    int point = int.Parse(value);
                    spriteName = "0_" + point + "point";
                    iconType = IconType.OTHER;
                    value = string.Empty;
                    break;
                }
            case ItemType.BagSlot: // 这些货币以商品表为基础
            case ItemType.Gold:
            case ItemType.Energy:
            case ItemType.Magicka:
            case ItemType.MonthCard:
            case ItemType.HeroSlot:
            case ItemType.PK:
            case ItemType.ArenaTimes:
                {
                    iconType = IconType.SHOP;
                    // Only gold with entry id 0 skips the Shop table. Its value must parse as an
                    // integer and is reformatted by Global.NumberFormat before display. Other
                    // currencies, and gold with a non-zero id, read their sprite and quality from
                    // the Shop row.
                    if ((type == ItemType.Gold) && entryId == 0)
                    {
                        spriteName = "0_jinbi";
                        colorless = 1;
                        value = Global.NumberFormat(int.Parse(value));
                        if (isUsedEntityName)
                            entityName = string.Format("金币{0}", value);
                    }
                    else
                    {
                        string[] results = DataBase.SelectWhere("Shop", entryId);
                        spriteName = results[3];
                        colorless = int.Parse(results[4]);
                        if (isUsedEntityName)
                            entityName = results[2];
                    }
                    break;
                }
            case ItemType.Hero:
                {
                    // icon background spriteName of entity
                    string[] sqlResult = DataBase.SelectWhere("Hero", entryId);
                    spriteName = sqlResult[3];
                    colorless = int.Parse(sqlResult[6]);

                    if (isUsedEntityName)
                        entityName = sqlResult[2];

                    // HERO makes UpdateIcon load the sprite from the hero head atlas instead of
                    // the item atlas. Transformer below does the same.
                    iconType = IconType.HERO;
                    break;
                }
            case ItemType.Transformer:
                {
                    string[] results = DataBase.SelectWhere("MachinePet", entryId);
                    spriteName = results[3];
                    colorless = int.Parse(results[2]);
                    if (isUsedEntityName)
                        entityName = results[1];

                    iconType = IconType.HERO;
                    break;
                }
            case ItemType.Rune:
                {
                    string[] sqlResult = DataBase.SelectWhere("Rune", entryId);
                    spriteName = sqlResult[2];
                    colorless = int.Parse(sqlResult[3]);
                    if (isUsedEntityName)
                        entityName = sqlResult[1];

                    // The background name appends the raw column text that was also parsed as the
                    // quality, so both follow the same cell.
                    iconBg = "0_runecolor_" + sqlResult[3];
                    break;
                }
            case ItemType.Totem:
                {
                    string[] sqlResult = DataBase.SelectWhere("Totems", entryId);
                    spriteName = sqlResult[2];
                    colorless = int.Parse(sqlResult[3]);
                    if (isUsedEntityName)
                        entityName = sqlResult[1];

                    iconBg = "0_totemcolor_" + sqlResult[3];
                    break;
                }
            // Skills read no quality column, so colorless stays 0, and iconType stays ITEM, so the
            // item atlas is used.
            case ItemType.Skill:
                {
                    string[] results = DataBase.SelectWhere("Skill", entryId);
                    spriteName = results[8];
                    if (isUsedEntityName)
                        entityName = results[5];
                    break;
                }
        }
        // The private SetIcon below takes no background argument, so _iconBg must be set before it
        // runs UpdateIcon.
        _iconBg = iconBg;
        SetIcon(boxStyle, iconType, spriteName, colorless, value,isGray,entityName,cover);
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    /// <param name="quality"></param>
    public void SetIcon(int quality)
    {
        // Shows the empty placeholder frame at the given quality under the current box style. The
        // empty value hides the tip label, and the empty cover hides the cover sprite.
        SetIcon(_boxStyle, IconType.EMPTY, string.Empty, quality, string.Empty);
    }
    public void SetIcon(IconType iconType, int quality)
    {
        SetIcon(_boxStyle, iconType, string.Empty, quality, string.Empty);
    }
    public void SetIcon(IconType iconType, string icon = "", int quality = 0 , string value = "", bool isGray = false, string entityName = null ,string cover="" )
    {
        // Keeps the current box style. A null entityName leaves the name label showing its
        // previous text.
        SetIcon(_boxStyle, iconType, icon, quality, value,isGray,entityName,cover);
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    private void SetIcon(BoxStyle boxStyle, IconType iconType, string spriteName = "", int colorless = 0, string value = "",bool isGray=false,string entityName = null,string cover="")
    {
        // Assigns the fields directly, bypassing the property setters, so there is exactly one
        // redraw even when nothing changed.
        _boxStyle = boxStyle;
        _iconType = iconType;
        _icon = spriteName;
        _quality = colorless;
        _value = value;
        _isGray = isGray;
        _entityName = entityName;
        _cover = cover;
        UpdateIcon();
    }

    private void UpdateIcon()
    {
        #region code
        // Offset of the value label from the icon centre, 32 right and 30 down. Its right pivot
        // makes the text end at that point.
        int tipDE = 32;
        int tipY = -30;

        UIWidget.Pivot pivot = UIWidget.Pivot.Right;

        // The frame sprite name is a style prefix plus the quality number. With quality 3, PAGE
        // gives "biaoqian_2_3" and any other style gives "T-3". MakePixelPerfect on a Simple
        // sprite sizes it to the sprite's native size. PAGE then switches to Sliced so the fixed
        // _boxSize width stretches it from the left edge. addPos stays 0, so the frame always
        // returns to the local origin.
        if (iconBoxSprite != null)
        {
            
            string iconBoxSpriteName = string.Empty;
            bool typeLeft = false;
            int addPos = 0;
            UIWidget.Pivot defaultPivot = iconBoxSprite.pivot;
            switch (_boxStyle)
            {
                case BoxStyle.PAGE:
                    iconBoxSpriteName = "biaoqian_2_";
                    typeLeft = true;
                    break;
                default:
                    iconBoxSpriteName = "T-";
                    break;

            }
            iconBoxSprite.spriteName = iconBoxSpriteName + _quality;
            iconBoxSprite.atlas = Assets.Load("UI/Common/LayoutAtlas", typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
            iconBoxSprite.type = UISprite.Type.Simple;
            iconBoxSprite.MakePixelPerfect();
            if (typeLeft)
            {
                iconBoxSprite.type = UISprite.Type.Sliced;
                iconBoxSprite.width = _boxSize;
                iconBoxSprite.pivot = UIWidget.Pivot.Left;
            }
            else
            {
                iconBoxSprite.pivot = UIWidget.Pivot.Center;
            }
            iconBoxSprite.transform.localPosition = new Vector3(addPos, 0);
        }

        if (txtQuality != null)
        {
            txtQuality.fontColor = Global.GetQuailtyColor(_quality);
        }

        // The default branch covers SOLID, SOLID_MARK, PLANE, CELL_SOLID and CELL_SOLID_MARK. BAR,
        // PAGE and POINT show only the frame and name.
        switch (_boxStyle)
        {
            default:
                string bundle = string.Empty;
                string path = string.Empty;
                // An empty box shows a placeholder sprite and hides the value label. A non-empty
                // _value goes to the tip label near the centre instead.
                if (_iconType == IconType.EMPTY)
                {
                    bundle = "UI/Common/LayoutAtlas";
                    path = "kuang_di";
                    if (txtValue != null)
                    {
                        txtValue.gameObject.SetActive(false);
                    }
                    if (txtTip != null)
                    {
                        if (string.IsNullOrEmpty(_value))
                        {
                            txtTip.gameObject.SetActive(false);
                        }
                        else
                        {
                            txtTip.gameObject.SetActive(true);
                            txtTip.text = _value;
                            txtTip.transform.localPosition = new Vector3(0, -2);
                        }
                    }
                }
                else
                {
                    // A local copy lets CLOSED and SYSTEM suppress the label without clearing
                    // _value.
                    string value = _value;
                    switch (_iconType)
                    {
                        case IconType.HERO:
                            // The atlas bundle is chosen by the part of the icon name before the
                            // first underscore. For example, "0_zuanshi" in an item type loads
                            // "UI/Common/IconItemAtlas0". A name without an underscore appends the
                            // whole name.
                            bundle = "UI/Common/IconHeroHeadAtlas" + _icon.Split('_')[0];
                            break;
                        case IconType.ITEM:
                        case IconType.SKILL:
                        case IconType.SHOP:
                        case IconType.OTHER:
                            bundle = "UI/Common/IconItemAtlas" + _icon.Split('_')[0];
                            break;
                        case IconType.CLOSED:
                            bundle = "UI/Common/LayoutAtlas";
                            path = "zjm_zhikong";
                            value = string.Empty;
                            break;
                        case IconType.SYSTEM:
                            bundle = "UI/Common/LayoutAtlas";
                            path = "haoyou-xitong";
                            value = string.Empty;
                            break;
                        case IconType.QUESTION:
                        case IconType.QQ:
                        case IconType.WEIXIN:
                        case IconType.WEIBO:
                            bundle = "UI/Common/LayoutAtlas";
                            path = "kuang_di";
                            break;
                        default:
                            break;
                    }
                    if (txtTip != null)
                    {
                        txtTip.gameObject.SetActive(false);
                    }
                    if (txtValue != null)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            txtValue.gameObject.SetActive(false);
                        }
                        else
                        {
                            txtValue.gameObject.SetActive(true);
                            txtValue.text = value;
                            txtValue.pivot = pivot;
                            txtValue.transform.localPosition = new Vector3(tipDE, tipY);
                        }
                    }
                }
                
                // Types that set no fixed sprite use the icon name itself as the sprite name.
                if (string.IsNullOrEmpty(path))
                {
                    path = _icon;
                }
                iconSprite.gameObject.SetActive(true);
                iconSprite.spriteName = path;
                iconSprite.atlas = Assets.Load(bundle, typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
                // The icon is forced to 80 by 80 whatever the sprite's size. InitSprite uses the
                // same size so the background and cover line up with it.
                iconSprite.width = iconSprite.height = 80;
                Function.SetGray(iconSprite.gameObject, _isGray);
                // The background sits one depth below the icon, and the cover sits one below the
                // frame. A name that is empty or null hides the matching sprite.
                InitSprite(ref iconBgSprite, _iconBg, iconSprite.depth - 1, "iconBgSprite");
                InitSprite(ref coverSprite, _cover, iconBoxSprite.depth-1, "coverSprite");
                break;
            case BoxStyle.BAR:
            case BoxStyle.PAGE:
            case BoxStyle.POINT:
                if (iconSprite != null)
                {
                    iconSprite.gameObject.SetActive(false);
                }
                if (txtValue != null)
                {
                    txtValue.gameObject.SetActive(false);
                }
                if (txtTip != null)
                {
                    txtTip.gameObject.SetActive(false);
                }
                if (coverSprite != null)
                {
                    coverSprite.gameObject.SetActive(false);
                }
                if (iconBgSprite != null)
                {
                    iconBgSprite.gameObject.SetActive(false);
                }
                break;
        }

        // A null name keeps the label's previous text, so callers that want to clear it must pass
        // an empty string.
        if (txtEntityName != null && _entityName != null)
        {
            txtEntityName.text = _entityName;
        }
        #endregion
    }

    /// <summary>
    /// Shows the named sprite or hides it. On first use it creates the sprite as a child widget
    /// with IconItemAtlas0 and writes it back through ref, so the field keeps it and later calls
    /// reuse it. A reused sprite only gets that atlas if it has none, so a preset atlas is kept.
    /// identifier becomes the created object's name.
    /// </summary>
    private void InitSprite(ref UISprite sprite, string spriteName, int depth, string identifier)
    {
        #region
        if (!string.IsNullOrEmpty(spriteName))
        {
            if (sprite == null)
            {
                sprite = NGUITools.AddSprite(gameObject, Assets.Load("UI/Common/IconItemAtlas0", typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas, spriteName);
                sprite.name = identifier;
            }
            else
            {
                sprite.gameObject.SetActive(true);
                if (sprite.atlas == null)
                {
                    sprite.atlas = Assets.Load("UI/Common/IconItemAtlas0", typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
                }
                sprite.spriteName = spriteName;
            }

            // MakePixelPerfect runs before the fixed 80 by 80 size, so the final size never
            // depends on the sprite's native size.
            sprite.MakePixelPerfect();
            sprite.width = sprite.height = 80;
            sprite.depth = depth;
        }
        else
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// State for the tips window. ClickHandler reads only the field that matches mType.
    /// </summary>
    private Item mItem;
    private Equip mEquip;
    private Rune mRune;
    private Hero mHero;
    private Totem mTotem;
    private ItemType mType;

    /// <summary>
    /// 设置图标提示框
    /// </summary>
    public void SetTips(Reward r)
    {
        mItem = null;
        mEquip = null;
        mRune = null;
        mHero = null;
        mTotem = null;
        mType = ItemType.None;
        switch (r.type)
        {
            case ItemType.Item:
                SetTips(new Item(r.entryId, r.amount));
                break;
            case ItemType.Equip:
                SetTips(new Equip(r.entryId));
                break;
            case ItemType.Rune:
                SetTips(new Rune(r.entryId));
                break;
            case ItemType.Hero:
                if (r.obj != null && r.obj is Hero)
                {
                    // A hero carried in the reward is reused. Otherwise a new one is built from
                    // the entry id.
                    SetTips(r.obj as Hero);
                }
                else
                {
                    SetTips(new Hero(r.entryId, 1, 1));
                }
                break;
            case ItemType.Totem:
                SetTips(new Totem(r.entryId));
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 道具提示框
    /// </summary>
    /// <param name="item"></param>
    public void SetTips(Item item)
    {
        mItem = item;
        mType = ItemType.Item;
        CreateBoxCollider();
    }

    /// <summary>
    /// 装备提示框
    /// </summary>
    /// <param name="equip"></param>
    public void SetTips(Equip equip)
    {
        mEquip = equip;
        mType = ItemType.Equip;
        CreateBoxCollider();
    }

    /// <summary>
    /// 符文提示框
    /// </summary>
    /// <param name="rune"></param>
    public void SetTips(Rune rune)
    {
        mRune = rune;
        mType = ItemType.Rune;
        CreateBoxCollider();
    }

    /// <summary>
    /// 伙伴提示
    /// </summary>
    /// <param name="hero"></param>
       public void SetTips(Hero hero)
    {
        mHero = hero;
        mType = ItemType.Hero;
        CreateBoxCollider();
    }

    /// <summary>
    /// 图腾提示
    /// </summary>
    /// <param name="totem"></param>
    public void SetTips(Totem totem)
    {
        mTotem = totem;
        mType = ItemType.Totem;
        CreateBoxCollider();
    }

    /// <summary>
    /// Disables the collider and clears the click handler but leaves both components in place, so a
    /// later SetTips re-enables them through CreateBoxCollider.
    /// </summary>
    public void RemoveTips()
    {
        if (collider != null)
        {
            collider.enabled = false;
            UIEventListener.Get(gameObject).onClick = null;
        }
    }

    /// <summary>
    /// On the first call, sizes a new BoxCollider to the bounds of all child widgets and adds a
    /// UIWidget whose depth is above every enabled child. Later calls only re-enable the existing
    /// collider and reattach the handler, so the collider is never resized.
    /// </summary>
    private void CreateBoxCollider()
    {
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        // Add a box collider
        if (bc == null)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform , true);
            bc = gameObject.AddComponent<BoxCollider>();
            bc.center = b.center;
            bc.size = b.size;

            UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
            int depth = 1;
            if (widgets.Length > 0)
            {
                for (int i = 0, imax = widgets.Length; i < imax; i++)
                {
                    // Each enabled widget raises depth past itself. For depths 3 and 5, the steps
                    // are max(1,3)+1 = 4, then max(4,5)+1 = 6.
                    if (widgets[i].enabled)
                        depth = Mathf.Max(depth, widgets[i].depth) + 1;
                }
            }
            UIEventListener.Get(gameObject).onClick = ClickHandler;
            UIWidget uiWidget = gameObject.AddComponent<UIWidget>();
            uiWidget.width = uiWidget.minWidth;
            uiWidget.height = uiWidget.minHeight;
            uiWidget.depth = depth;
        }
        else
        {
            if (!bc.enabled)
            {
                bc.enabled = true;
            }
            UIEventListener.Get(gameObject).onClick = ClickHandler;
        }
    }

    /// <summary>
    /// Every path that opens a window plays the same click sound first. Transformer and None do
    /// nothing.
    /// </summary>
    public void ClickHandler(GameObject go)
    {
        switch (mType)
        {
            case ItemType.Equip:
                AudioManager.PlaySound("UI_SoundNormal1000");
                UIManager.Open<UITipsEquip>().Init(mEquip);
                break;
            case ItemType.Item:
                AudioManager.PlaySound("UI_SoundNormal1000");
                switch(mItem.Type)
                {
                    case ItemType.Chest:
                        // A chest of SubType 1 closes the reward window and opens the chest
                        // screen. Any other chest falls back to the plain item tips.
                        if (mItem.SubType == 1)
                        {
                            UIManager.Close<UIReward>();
                            UIManager.Open<UIChest>().InitBaseInfo(mItem);
                        }
                        else
                        {
                            UIManager.Open<UITipsItem>().Init(mItem);
                        }
                        break;
                    default:
                        UIManager.Open<UITipsItem>().Init(mItem);
                        break;
                }
               
                break;
            case ItemType.Hero:
                AudioManager.PlaySound("UI_SoundNormal1000");
                UIManager.Open<UITipsHero>().Init(mHero);
                break;
            case ItemType.Transformer:
                break;
            case ItemType.Rune:
                AudioManager.PlaySound("UI_SoundNormal1000");
                UIManager.Open<UITipsRune>().Init(mRune);
                break;
            case ItemType.Totem:
                AudioManager.PlaySound("UI_SoundNormal1000");
                UIManager.Open<UITipsTotem>().Init(mTotem);
                break;
        }
    }
}
