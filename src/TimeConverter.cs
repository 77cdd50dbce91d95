/*
 * Formats second counts into clock strings, relative-age labels and durations, using midnight on
 * 1970-01-01 as the base for absolute times. Some helpers read the shared Now clock and others
 * read the local DateTime.Now. Labels carry Chinese unit suffixes.
 */
using System;
using UnityEngine;

public static class TimeConverter
{
	private const int ONEDAY = 24 * 3600;
	private const int ONEHOUR = 3600;
	private const int ONEMINUTE = 60;
	private static DateTime ms_BasicDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	
	public static string ConvertToTimePoint( int seconds )
	{
		DateTime dt = ms_BasicDateTime.AddSeconds( seconds );
		return dt.ToString( "HH:mm:ss" );
	}
	
	public static string ConvertToLocalTimePoint( int seconds )
	{
		// ToLocalTime treats the unspecified-kind base value as UTC and shifts it into the
		// device's time zone.
		DateTime dt = ms_BasicDateTime.AddSeconds( seconds );
		return dt.ToLocalTime().ToString( "HH:mm:ss" );
	}
	
	public static string ConvertToLocalFullTimePoint(int seconds)
	{
		DateTime dt = ms_BasicDateTime.AddSeconds(seconds);
		return dt.ToLocalTime().ToString("yyyy年MM月dd日HH:mm:ss");
	}
	
	public static string ConvertToTime( int seconds )
	{
		// Picks the largest whole unit and truncates, so 7200 gives 2 hours. Anything under 60,
		// including negative input, falls through to the just-now label.
		if( seconds >= ONEDAY )
		{
			return string.Format( "{0}天前", seconds / ONEDAY );
		}
		if( seconds >= ONEHOUR )
		{
			return string.Format( "{0}小时前", seconds / ONEHOUR );
		}
		if( seconds >= ONEMINUTE )
		{
			return string.Format( "{0}分钟前", seconds / ONEMINUTE );
		}
		return "刚刚";
	}
	
	public static TimeSpan UnixToTimeSpan(string now)
	{
		string nowT = now;
		DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970,1,1));
		// Appending seven zeros multiplies the second count by 10,000,000, turning seconds into
		// ticks; e.g. "90" becomes 900000000 ticks.
		long lTime= long.Parse(nowT+"0000000");
 		TimeSpan toNow = new TimeSpan(lTime); 
		return toNow;
	}
	
	public static string EncountTime(int start, int end)
	{
		// When end is after start, the gap is split into days, hours, minutes and seconds; e.g.
		// start 0 and end 90061 give 1, 1, 1 and 1. Otherwise an empty string is returned.
		if(start < end)
		{
			TimeSpan toNow = TimeConverter.UnixToTimeSpan(end.ToString()).Subtract(
				TimeConverter.UnixToTimeSpan(start.ToString()));
			return string.Format("{0}天{1}小时{2}分{3}秒", toNow.Days, toNow.Hours, 
				toNow.Minutes, toNow.Seconds);
		}
		else
		{
			return string.Empty;
		}
	}
	
	public static string EncountLastAboutTime(int start,int end)
	{
		if(start < end)
		{
			TimeSpan toNow = TimeConverter.UnixToTimeSpan(end.ToString()).Subtract(
				TimeConverter.UnixToTimeSpan(start.ToString()));
			
			// Reports only the largest unit whose count is at least one. Seconds are the fallback.
			if (toNow.Days >= 1) {
				return string.Format ("{0}天", toNow.Days);
			} else if (toNow.Hours >= 1) {
				return string.Format ("{0}小时", toNow.Hours);
			} else if (toNow.Minutes >= 1) {
				return string.Format ("{0}分钟", toNow.Minutes);
			} else {
				return string.Format ("{0}秒", toNow.Seconds);
			}
		}
		else
		{
			return string.Empty;
		}
	}
	
	public static int GetPlanTime(int utcHour)
	{
		// Compares Now.Seconds directly with utcHour*3600. With utcHour 5 and a current value of
		// 20000, the current value is larger, so the result is 86400 - 2000 = 84400. Equal values
		// return a full day.
		int todayTime = utcHour * ONEHOUR;
		int current = Now.Seconds;
		if(current > todayTime)
		{
			return ONEDAY - (current - todayTime);
		}
		else if(current < todayTime)
		{
			return todayTime - current;
		}
		return ONEDAY;
	}
	
	public static string ConvertToTime( int seconds, string endString )
	{
		return ConvertToTime( seconds ) + endString;
	}
	
	public static string ConvertToTimeDuration( int totalSeconds, bool needHour = false )
	{
		// seconds
		int seconds = totalSeconds % ONEMINUTE;
		string secondString = seconds < 10 ? ( "0" + seconds.ToString() ) : seconds.ToString();
			
		// minutes
		totalSeconds = totalSeconds / ONEMINUTE;
		int minutes = totalSeconds % ONEMINUTE;
		string minuteString = minutes < 10 ? ( "0" + minutes.ToString() ) : minutes.ToString();
		
		// hours
		totalSeconds = totalSeconds / ONEMINUTE;
	
		// Without needHour, whole hours are dropped rather than folded into the minutes.
		if( needHour == false )
		{
			return string.Format( "{0}:{1}", minuteString, secondString );
		}
		else
		{
			int hours = totalSeconds % 376680;
			string hourString =  hours.ToString();
			return string.Format( "{0}:{1}:{2}", hourString, minuteString, secondString );
		}
	}
	
	public static int GetNowSeconds()
	{	
		// Uses the local DateTime.Now, so the count includes the device's zone offset, unlike
		// Now.Seconds.
		TimeSpan ts = DateTime.Now - ms_BasicDateTime;
		return ts.Seconds + ts.Minutes * ONEMINUTE + ts.Hours * ONEHOUR + ts.Days * ONEDAY;
	}
		
	public static TimeSpan GetTimeSpan(int seconds)
	{
		// Positive while the given moment still lies ahead of the local wall-clock time, and
		// negative once it has passed.
		DateTime dt = ms_BasicDateTime.AddSeconds( seconds );
		TimeSpan ts = dt - DateTime.Now;
		return ts;
	}
}
