///<summary>标签类型</summary>
public enum ShopPage : uint
{
    SHOP_NONE = 0, //无     
    SHOP_BAR = 1,  //酒馆     
    SHOP_RECH = 2, //充值     
    SHOP_SHOP = 3,  //道具商城
    SHOP_PACK = 4, //情报
}
