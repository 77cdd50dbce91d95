/// <summary>
///  对应shopRes.plist的key
/// </summary>
public class ShopKey
{
    /// <summary>
    /// Shop entry ids from the table the summary names. One good can have more than one entry, such
    /// as JIXIEBUJIAN at 1 for the _12 form and at 5 plain.
    /// </summary>
    public const  int JIXIEBUJIAN_12                =   1   ;
    public const  int NEIHELINGJIAN_12              =   4   ;
    public const  int JIXIEBUJIAN                   =   5   ;
    public const  int NEIHELINGJIAN                 =   6   ;
    public const  int BEIBAOGEZI_5                  =   9   ;
    public const  int HUOBANGEZI_5                  =   10  ;
    public const  int MIANBAO                       =   12  ;
    public const  int MONENGYAOJI                   =   13  ;
    public const  int HUOLIYAOSHUI                  =   14  ;
    public const  int YUEKA                         =   18  ;
    public const  int VIPBAOXIANG_1                 =   21  ;
    public const  int VIPBAOXIANG_2                 =   22  ;
    public const  int VIPBAOXIANG_3                 =   23  ;
    public const  int VIPBAOXIANG_4                 =   24  ;
    public const  int VIPBAOXIANG_5                 =   25  ;
    public const  int VIPBAOXIANG_6                 =   26  ;
    public const  int VIPBAOXIANG_7                 =   27  ;
    /// <summary>
    /// Spelled BINGJILIN here but BINJILIN in ItemKey, so a search for one name misses the other.
    /// </summary>
    public const  int BINGJILIN                     =   28  ;
    public const  int TONGHETAO                     =   29  ;
    public const  int XIAOTONGCHUI                  =   30  ;
    public const  int YINHETAO                      =   31  ;
    public const  int XIAOYINCHUI                   =   32  ;
    public const  int JINHETAO                      =   33  ;
    public const  int XIAOJINCHUI                   =   34  ;
    /// <summary>
    /// The _SHENMI entries, 35 to 44, are separate ids for goods that also have plain entries
    /// above.
    /// </summary>
    public const  int TONGHETAO_SHENMI              =   35  ;
    public const  int XIAOTONGCHUI_SHENMI           =   36  ;
    public const  int YINHETAO_SHENMI               =   37  ;
    public const  int XIAOYINCHUI_SHENMI            =   38  ;
    public const  int JINHETAO_SHENMI               =   39  ;
    public const  int XIAOJINCHUI_SHENMI            =   40  ;
    public const  int MONENGYAOJI_SHENMI            =   41  ;
    public const  int HUOLIYAOSHUI_SHENMI           =   42  ;
    public const  int JIXIEBUJIAN_SHENMI            =   43  ;
    public const  int NEIHELINGJIAN_SHENMI          =   44  ;
    public const  int LANGMUJIU                     =   49  ;
    public const  int FUTEJIA                       =   50  ;
    public const  int FENGBAOLIEJIU                 =   51  ;
    /// <summary>
    /// Sits right after FENGBAOLIEJIU as its own id, not as a count applied to 51.
    /// </summary>
    public const  int FENGBAOLIEJIU10               =   52  ;
    public const  int AERFALIHE                     =   55  ;
    public const  int BEITALIHE                     =   56  ;
    public const  int CHENGSETUZHI                  =   57  ;
    //赠送礼包
    public const int HEROEXP_GIFT = 58;   //经验赠送包
    public const int GOLD_GIFT = 59;      //金币大礼包
    public const int LEVELBOX_10 = 60;     //10级礼包(钻石)
    public const int LEVELBOX_20 = 61;     //20级礼包
    public const int LEVELBOX_25 = 62;     //25级礼包
    public const int LEVELBOX_30 = 63;     //30级礼包
    public const int LEVELBOX_35 = 64;     //35级礼包
    public const int LEVELBOX_40 = 65;     //40级礼包
    public const int LEVELBOX_45 = 66;     //45级礼包
    public const int LEVELBOX_50 = 67;     //50级礼包
}
