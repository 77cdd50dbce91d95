/*
 * Holds one seller slot read from server data. CanGet is true once Now.Seconds reaches ten seconds
 * past expire, or once goodsNum has reached goodsMaxNum; for example, expire 1000 becomes gettable
 * at second 1010.
 */
using System.Collections;

public class Seller
{
	public int sellerId;
	public int goodsId;
	public int goodsNum;
	public int goodsMaxNum;
	public int expire;

	public Seller(Hashtable data)
	{
		sellerId = (int)data["sellerId"];
		goodsId = (int)data["goodsId"];
		goodsNum = (int)data["goodsNum"];
		goodsMaxNum = (int)data["goodsMaxNum"];
		expire = (int)data["expire"];
	}

	public bool CanGet()
	{
		int test = expire + 10;
		return test <= Now.Seconds || goodsNum >= goodsMaxNum;
	}
}
