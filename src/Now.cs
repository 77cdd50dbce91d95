/*
 * Keeps a server-corrected clock. CorrectTime stores the gap between a server-supplied second
 * count and the local UTC clock. Every getter adds that gap to the current UTC seconds, which are
 * counted from a reference eight hours after the Unix epoch. Date and ServerDate rebuild a
 * DateTime from those seconds, and ServerDate adds ZoneOffset first.
 */
using System;
using UnityEngine;

public static class Now
{
	public static int RefreshDiffSeconds;
	
	public static int ZoneOffset;
	
	private static float runTime;

	private static int currentTime;
	
	private static int diffTime;

	private static DateTime STDTIME = new DateTime(1970, 1, 1,08, 0, 0,  DateTimeKind.Utc);
	
	public static int Seconds
	{
		get
		{
			return (int)GetCurrentTime();
		}
	}

	public static long Milliseconds
	{
		get
		{
			double now = GetCurrentTime();
			return (long)(now * 1000);
		}
	}
	
	public static DateTime Date
	{
		get
		{	
			return new DateTime(new DateTime(1970, 1, 1).Ticks + (long)(GetCurrentTime() * 10000000 ));
		}
	}

	public static DateTime ServerDate
	{
		get
		{
			return new DateTime(new DateTime(1970, 1, 1).Ticks + ((long)((GetCurrentTime() + ZoneOffset) * 10000000)));
		}
	}
	
	public static void CorrectTime(int time)
	{
		int now = System.Convert.ToInt32( (DateTime.UtcNow - STDTIME).TotalSeconds);
		// For example, server time 1000 against a local 990 stores 10, so later reads run 10
		// seconds ahead of the local clock.
		diffTime = time - now;
	}
	
	
	static double GetCurrentTime()
	{
		return (DateTime.UtcNow - STDTIME).TotalSeconds + diffTime;
	}
}
