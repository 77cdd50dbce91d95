/*
 * Serves fixed build identifiers and screen-derived values as static properties. Width and height
 * are rescaled to the UIRoot's active height when a UIRoot is in the scene, and the camera FOV
 * helper scales by the UIRoot's manual height over 640.
 */
using System;
using UnityEngine;

public static class App
{
	public static string version
	{
		get
		{
			return "1.0.1";
		}
	}
	
	public static string market
	{
		get
		{
			//客户端应该在不同的渠道做不同的PackageTag
			return Market.DOWNJOY;
		}
	}

	public static string platform
	{
		get
		{
			return Platform.Android;
		}
	}
	
	public static int width
	{
		get
		{
			UIRoot root = GameObject.FindObjectOfType<UIRoot>();
			if(root!=null)
			{
				// Both dimensions use the same height ratio, so the aspect is kept; e.g.
				// activeHeight 640 on a 1280x720 screen gives width ceil(1280*640/720) = 1138.
				float hRate = (float)root.activeHeight / (float)Screen.height;
				return Mathf.CeilToInt(Screen.width * hRate);
			}
			return Screen.width;
		}
	}
	
	public static int height
	{
		get
		{
			UIRoot root = GameObject.FindObjectOfType<UIRoot>();
			if(root!=null)
			{
				float hRate = (float)root.activeHeight / (float)Screen.height;
				return Mathf.CeilToInt(Screen.height * hRate);
			}
			return Screen.height;
		}
	}
	
	public static int DefaultFPS
	{
		get
		{
			if(Global.Player != null)
			{
				// Odd player ids get 30 and even ids get 60; with no player the result is 30.
				if( Global.Player.Id % 2 == 1)
				{
					return 30;
				}
				return 60;
			}
			return 30;
		}
	}
	
	public static float mainCameraFOV(float currentFOV)
	{
		UIRoot root = GameObject.FindObjectOfType<UIRoot>();
		float hRate = Convert.ToSingle(root.manualHeight / 640.0f);
		return currentFOV * hRate;
	}
}
