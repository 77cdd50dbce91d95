using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class AssetBundleManager {
	
	class AssetBundleRef {
		public AssetBundle assetBundle;
		public int version;
		public string url;
		public AssetBundleRef(string strUrlIn, int intVersionIn) {
			url = strUrlIn;
			version = intVersionIn;
		}
	};
	
	public class Versions{
		public string resourcesName ;
		public string bundleName ;
		public string  url ;
		public string[] baseUrls;
		public int version;

		public Versions(Hashtable data){
			resourcesName = (string)data["resName"];
			bundleName = (string)data["bundleName"];
			url = string.Format((string)data["url"], Application.dataPath);
			if(data.ContainsKey("baseUrl")){
				ArrayList baseUrlJsons = (ArrayList)data["baseUrl"];
				baseUrls = new String[baseUrlJsons.Count];
				for (int i = 0; i < baseUrls.Length ; i++) {
					baseUrls[i] = string.Format((string)baseUrlJsons[i], Application.dataPath);
				}
			}
			version = (int)data["version"];
		}
	}

	static Dictionary<string, Versions> VersionsInfo;
	static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;
	static AssetBundleManager(){
		dictAssetBundleRefs = new Dictionary<String, AssetBundleRef>();
		VersionsInfo = new Dictionary<string, Versions>();
	}
	
	static void AddVersion(Hashtable data){
		Versions newInfo = new Versions(data);
		VersionsInfo.Add(newInfo.resourcesName , newInfo);
	}
	
	public static Versions GetVersion(string resourceName){
		if(VersionsInfo.ContainsKey(resourceName)){
			return VersionsInfo[resourceName];
		}
		return null;
	}
	
	public static AssetBundle GetAssetBundle(string resourceName){
		if(VersionsInfo.ContainsKey(resourceName)){
			Versions version = VersionsInfo[resourceName];
			return getAssetBundle(version.url, version.version);
		}
		return null;
	}
	
	public static bool ContainsAssetbundle(Versions version){
		if(version.baseUrls!=null){
			foreach(string baseUrl in version.baseUrls){
				if(!dictAssetBundleRefs.ContainsKey(baseUrl + version.version)){
					return false;
				}
			}
		}
		if(!dictAssetBundleRefs.ContainsKey(version.url + version.version)){
			return false;
		}
		return true;
	}
	static public IEnumerator DownloadAssetList(){

		//Ver o local do version.txt
		#if (UNITY_ANDROID && !UNITY_EDITOR)
		string PathURL = "jar:file://" + Application.dataPath + "!/assets/" + "Android" + "/";
		#else
		string PathURL = "file://" + Application.streamingAssetsPath + "/" + "Android" + "/";
		#endif

		WWW version = new WWW(PathURL + "/version.txt");
		yield return version;

		string[] versionTexts = version.text.Split("&"[0]);

		foreach(string vText in versionTexts){
			Hashtable data = (Hashtable)JsonSerializer.Decode(vText.Trim());

			if(data==null||!data.ContainsKey("resName"))
				continue;
				
			AddVersion(data);
		}

		yield return null;
	}

	static public string[] GetAllAssetbundleName(){
		List<string> names = new List<string>();

		foreach(Versions ver in VersionsInfo.Values){
			names.Add(ver.resourcesName);
		}
		return names.ToArray();
	}
	
	
	static public IEnumerator DownloadAssetBundle(string resourceName) {
		Dictionary<string, int> downResources = new Dictionary<string, int>();
		if(VersionsInfo.ContainsKey(resourceName)){
			Versions version = VersionsInfo[resourceName];
			if(version.baseUrls!=null){
				foreach(string baseUrl in version.baseUrls){
					if(!dictAssetBundleRefs.ContainsKey(baseUrl + version.version)){
						downResources.Add(baseUrl, version.version);
					}
				}
			}
			if(!dictAssetBundleRefs.ContainsKey(version.url + version.version)){
				downResources.Add(version.url, version.version);
			}
			foreach(string url in downResources.Keys) 
			{
				string keyName = url + downResources[url];
				using (WWW www = WWW.LoadFromCacheOrDownload(url, downResources[url]))  
				{        
					yield return www;
					if (www.error != null) {
						throw new Exception("WWW download:" + www.error);   
					}
                
					while (!www.isDone) {
						yield return null;
					}

					AssetBundleRef abRef = new AssetBundleRef(url, downResources[url]);
					
					abRef.assetBundle = www.assetBundle;
					
					dictAssetBundleRefs.Add(keyName, abRef);
				}
			}
		}
		yield return null;
	}
	static public void Unload(Versions version, bool allObjects){
		if(version.baseUrls!=null){
			foreach(string baseUrl in version.baseUrls){
				Unload(baseUrl, version.version, allObjects);
			}
		}
		Unload(version.url, version.version, allObjects);
	}

	static public void CleanAll(bool allObjects){
		foreach(AssetBundleRef assetbundle in dictAssetBundleRefs.Values)
			assetbundle.assetBundle.Unload(allObjects);

		VersionsInfo.Clear();
		dictAssetBundleRefs.Clear();
	}

	// Returns null if unavailable
	static AssetBundle getAssetBundle(string url, int version) {
		string keyName = url + version.ToString();
		AssetBundleRef abRef;
		if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))   
			return abRef.assetBundle;
		else
			return null;
	}
	
	
	static IEnumerator downloadAssetBundle(string url, int version) {
		string keyName = url + version.ToString();
		if (dictAssetBundleRefs.ContainsKey(keyName))
			yield return null;
		else
		{
			using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
			{        
				yield return www;
				if (www.error != null) {
					throw new Exception("WWW download:" + www.error);   
				}
				AssetBundleRef abRef = new AssetBundleRef(url, version);
				abRef.assetBundle = www.assetBundle;
				dictAssetBundleRefs.Add(keyName, abRef);
			}
		}
	}
	
	
	// Unload an asset bundle
	static void Unload(string url, int version, bool allObjects) {
		string keyName = url + version.ToString();
		AssetBundleRef abRef;
		if (dictAssetBundleRefs.TryGetValue(keyName, out abRef)){
			abRef.assetBundle.Unload(allObjects);
			abRef.assetBundle = null;
			dictAssetBundleRefs.Remove(keyName);
		}
	}

}
