/// <summary>
/// 属性加成效果
/// </summary>
public struct PropertyEffect
{
	public int type;
	public int value;

	/// <summary>
	/// Row from the "Property" table, fetched on first use of name, valueStr or realValue; since
	/// this is a struct, each copy fills its own cache.
	/// </summary>
	private string[] info;

	public PropertyEffect(int type, int value)
	{
		info = null;
		this.type = type;
		this.value = value;
	}

	public string name
	{
		get
		{
			InitInfo();
			return info[1];
		}
	}

	public string valueStr
	{
		get
		{
			InitInfo();
			// When column 3 is 2, the value is in hundredths and is shown as a percent using
			// integer division, so 1550 gives "15%".
			if (int.Parse(info[3]) == 2)
			{
				return value / 100 + "%";
			}
			return value.ToString();
		}
	}

	public float realValue
	{
		get
		{
			InitInfo();
			if (int.Parse(info[3]) == 2)
			{
				// The same column 3 test applies, but float division keeps the fraction, so 1550
				// gives 15.5.
				return value / 100f;
			}
			return value;
		}
	}

	private void InitInfo()
	{
		if (info == null)
		{
			info = DataBase.SelectWhere("Property", type);
		}
	}

}
