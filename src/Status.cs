/// <summary>
/// On/off flag as uint with ON = 1 and OFF = 0, so a default-initialised value reads as OFF.
/// </summary>
public enum Status : uint
{
    ON = 1,
    OFF = 0
}
