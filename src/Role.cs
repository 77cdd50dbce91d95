/// <summary>
/// Holds a player role with a five-slot hero team. Setting IconId to a new value looks it up in the
/// "Hero" table and, when the id is found, copies the head icon and quality from that row; an
/// unknown id changes only IconId.
/// </summary>
public class Role{
	
	public int Id;
	public int AccountId;
	public string Name;
	public Hero[] Team;
	/// <summary>
	/// 头像ID
	/// </summary>
	public string HeadIconId;
	/// <summary>
	/// 头像颜色
	/// </summary>
	public int HeadQuality;
	/// <summary>
	/// 头像英雄ID
	/// </summary>
	protected int mIconId;

	public Role()
	{
		Team = new Hero[5];
	}

	/// <summary>
	/// 头像英雄ID
	/// </summary>
	public int IconId
	{
		get
		{
			return mIconId;
		}
		set
		{
			if (mIconId == value)
			{
				return;
			}
			mIconId = value;
			if(DataBase.ContainsKey("Hero", value))
			{
				string[] arr = DataBase.SelectWhere("Hero", value);
				HeadIconId = arr[3];
				HeadQuality = int.Parse(arr[6]);
			}
		}
	}

}
