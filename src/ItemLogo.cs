/// <summary>
/// NONE is zero, so an unset logo shows nothing.
/// </summary>
public enum ItemLogo : uint
{
    NONE = 0,   //无
    Hot,//热销
    NEW,//新品
}
