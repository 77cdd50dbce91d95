/*
 * Holds distribution channel identifiers as static read-only lowercase strings, and App.market
 * returns one of them as the current build's channel.
 */
using UnityEngine;

public static class Market
{
	public static readonly string Test = "test";
	public static readonly string KL = "kl";
	public static readonly string ND91 = "nd91";
	public static readonly string PP = "pp";
	public static readonly string TBT = "tbt";
	public static readonly string KY = "ky";
	public static readonly string APPSTORE = "appstore";
	public static readonly string UC = "uc";
	public static readonly string QIHOO = "qihoo";
	public static readonly string MI = "mi";
	public static readonly string DUOKU = "duoku";
	public static readonly string DOWNJOY = "downjoy";
	public static readonly string WDJ = "wdj";
}
