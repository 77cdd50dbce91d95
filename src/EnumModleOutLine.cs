/// <summary>
/// Outline contexts as uint, with MODLE_BATTLE 1, MODLE_HOME 2 and MODLE_UI 3.
/// </summary>
public enum EnumModleOutLine : uint
{
    MODLE_BATTLE = 1,
    MODLE_HOME,
    MODLE_UI

}
