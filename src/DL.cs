/// <summary>
/// Text lookup by number. The numbers are codes of the Error table, so K returns that table's text
/// for the code, or the code itself when the table has no such row.
/// </summary>
public static class DL
{
	public static string K(int key)
	{
		return Global.GetErrorMsg(key.ToString());
	}
}
