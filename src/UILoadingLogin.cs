/*
 * Runs the update check before login. On initialisation a coroutine fetches a JSON manifest for
 * the current market and platform. It adds up the sizes of listed bundles not yet in Unity's cache
 * and asks the player to confirm when anything must be downloaded. StartUpdate then walks the same
 * list in order, loading each bundle from cache or network, while Update redraws the progress bar
 * from loaded, fileSize, total and the active www request. The csv bundle is loaded into the
 * database and unloaded as soon as it arrives; if every bundle succeeds the game is entered, and
 * an error leads through an alert back to the main screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// UI等待
/// </summary>
public class UILoadingLogin : BaseUILoading
{
	public ArrayList resList;
	public string version;
	public string url;
	public int loaded;
	public int total;
	public WWW www;
	public bool needDownload;
	public int fileSize;
	private readonly string RES_VERSION = "0.0.1";
	protected override void Initialite()
	{
		base.Initialite ();

		//检查是否需要更新游戏:(资源、版本等)
		StartCoroutine (CheckVersion ());
		mContentLabel.text = "happy loading ...";
		SDK.TryToggleToolBar (false);
	}
	protected override void Terminate()
	{
		base.Terminate ();
	}
	private IEnumerator CheckVersion()
	{
		mContentLabel.text = string.Empty;
		UIManager.Open <UILoadingMessage>().Init("正在检查更新，请稍候……");
		// The random query value makes each request URL differ, so a cached copy of the manifest
		// is not reused.
		WWW www = new WWW ("https://update.game.example/" + App.market + "_"+App.platform+".txt?r=" + UnityEngine.Random.value);
		yield return www;
		// The waiting message is closed whether the request succeeded or failed.
		TaskManager.Timeout (delegate() {
			UIManager.Close<UILoadingMessage>();
		});
		if (www.isDone && string.IsNullOrEmpty (www.error))
		{
			Hashtable data = null;
			try {
				data = JsonSerializer.Decode (www.text.Trim ()) as Hashtable;
			}
			catch (Exception e)
			{
				Debug.LogWarning (e);
			}
			if (data == null)
			{
				UIManager.Alert ("检测更新失败，重试一下？", delegate()
				                 {
					Global.LogoutAndReturnToMain (false);
				});
				yield break;
			}
			// The manifest's url is the base used by GetUrl, and res is the bundle list whose
			// entries carry file, ver, size, crc and optionally num.
			url = data ["url"] as string;
			version = data ["ver"] as string;
			resList = data ["res"] as ArrayList;
			if (data.ContainsKey("check"))
			{
				Http.verCheckStr = (string)data ["check"];
			}
			total = 0;
			int needTotal = 0;
			foreach (object o in resList)
			{
				Hashtable res = o as Hashtable;
				int size = Convert.ToInt32 (res ["size"]);
				// A bundle adds to needTotal only when its URL and cache version (num, default 1)
				// are not cached, but total counts every bundle; sizes 300 and 700 with only the
				// second missing give needTotal 700 and total 1000.
				if (!Caching.IsVersionCached (GetUrl((string)res ["file"], (string)res ["ver"]), (res.ContainsKey ("num") ? Convert.ToInt32 (res ["num"]) : 1)))
				{
					needTotal += size;
				}
				total += size;
			}
			if (needTotal > 0)
			{
				// Bytes become megabytes, so 1048576 bytes is shown as 1.000 MB.
				float mb = (float)needTotal / 1024 / 1024;
				UIManager.Alert ("有新的资源包版本可更新，更新包大小：" + mb.ToString("F3") + " MB", delegate() {
					needDownload = true;
					StartCoroutine (StartUpdate ());
				}, "更新");
			}
			else
			{
				StartCoroutine (StartUpdate ());
			}
		} else
		{
			UIManager.Alert ("检测更新失败，重试一下？", delegate()
			                 {
				Global.LogoutAndReturnToMain (false);
			});
		}
	}
	public void Update()
	{
		if (needDownload && www != null)
		{
			// Reports finished bytes plus the current request's share of its own size: loaded 300,
			// fileSize 700 and progress 0.5 give 650.
			UpdateProgress(loaded + (int)(www.progress * fileSize), total);
		}
	}
	public IEnumerator StartUpdate()
	{
		bool error = false;
		loaded = 0;
		foreach (object o in resList)
		{
			Hashtable res = o as Hashtable;
			string file = (string)res ["file"];
			fileSize = Convert.ToInt32 (res ["size"]);
			uint crc = Convert.ToUInt32 (res ["crc"]);
			www = WWW.LoadFromCacheOrDownload (GetUrl(file, (string)res ["ver"]), (res.ContainsKey ("num") ? Convert.ToInt32 (res ["num"]) : 1), crc);
			// Polls once per frame until the bundle finishes or reports an error; the crc passed
			// above lets Unity reject a bundle whose checksum does not match.
			while (!www.isDone && string.IsNullOrEmpty (www.error))
			{
				yield return 0;
			}
			if (!string.IsNullOrEmpty (www.error))
			{
				error = true;
				break;
			}
			loaded += fileSize;
			if (file == "csv.assetbundle")
			{
				// The bundle is placed on Global only while the database loads from it, then
				// unloaded with its assets and the reference cleared.
				Global.AssetBundleCsv = www.assetBundle;
				DataBase.LoadDataBase ();
				Global.AssetBundleCsv.Unload (true);
				Global.AssetBundleCsv = null;
			}
		}
		if (!error)
		{
			TaskManager.Timeout (delegate()
			                     {
				MainGlobe.GetInstance ().EnterGame ();
			});
		}
		else
		{
			UIManager.Alert ("WWW Error", delegate()
			                 {
				Global.LogoutAndReturnToMain (true);
			});
		}
	}
	public string GetUrl(string file, string ver)
	{
		// url "base", ver "2" and file "csv.assetbundle" give "base/2/csv.assetbundle".
		return url + "/" + ver + "/" + file;
	}
	public void UpdateProgress(float loaded, float total)
	{
		//0-560
		mProgress.width = (int)(loaded / total * 560);

		Vector3 pos = mSnail.transform.localPosition;
		pos.x = mProgress.transform.localPosition.x + mProgress.width;
		mSnail.transform.localPosition = pos;

		float progress = 100 * loaded / total;
		mContentLabel.text = "正在下载新资源（" + loaded + "/" + total + " " + progress.ToString ("F2") + "%）";
	}
}
