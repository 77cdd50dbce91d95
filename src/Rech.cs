/// <summary>
/// Field-only record filled in by callers; productId starts as an empty string.
/// </summary>
public class Rech
{
		public string name;
		public int rmb;
		public int coin;
		public int coupon;
		public string icon;
		public string productId = string.Empty;
		public string desc;

		public Rech ()
		{
		}
}
