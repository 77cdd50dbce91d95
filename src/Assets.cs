/*
 * Loads Unity assets by path, from a given asset bundle when one is passed or from Resources
 * otherwise, with fonts always coming from Resources.
 */
using System;
using UnityEngine;

public static class Assets
{
	public static Font LoadFont(string name) {
		return Resources.Load (name, typeof(Font)) as Font;
	}

	public static UnityEngine.Object Load(string path, AssetBundle assetBoundle) {
		return Load (path, typeof(UnityEngine.Object), assetBoundle);
	}

	public static UnityEngine.Object Load(string path, System.Type systemTypeInstance, AssetBundle assetBoundle)
	{
		UnityEngine.Object obj = null;
		
		string ext = ".prefab";		
		// Strips any extension after the last dot, so "ui/button.prefab" becomes "ui/button"; a
		// bundle then gets only "button", the name after the last slash.
		int index = path.LastIndexOf (".");
		if (index > 0) {
			ext = path.Substring(index);
			path = path.Substring(0, index);
		}

		if (assetBoundle != null) {
			obj=assetBoundle.Load(path.Substring(path.LastIndexOf("/")+1),
			                      systemTypeInstance);

		} else {
			obj = Resources.Load(path,systemTypeInstance);
		}
		
		return obj;
	}
}
