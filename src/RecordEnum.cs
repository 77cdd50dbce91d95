/// <summary>
/// Record kind as uint, where ORE is zero and AREAN is 1.
/// </summary>
public enum RecordEnum : uint
{
    ORE = 0,
    AREAN = 1,
}
