/*
 * Pops an animated emote above an actor's head. Play picks a prefab and sets the sprite and
 * animation prefix from faceOptions. It then schedules the object's destruction after 1.5 seconds,
 * and Update keeps the emote pinned to the head until then.
 */
using UnityEngine;
using System.Collections;

class FilmFace : FilmBase
{
	public FilmFace(Hashtable data) : base(data)
	{
		commandActor = (string) data["actorName"];
		faceIndex = System.Convert.ToInt32(data["faceIndex"]);
	}
	
	/// <summary>
	/// Sprite name prefixes, indexed by faceIndex across the 21 entries, 0 to 20. The first frame
	/// is the prefix plus "1", so entry 12 gives "jingya1". Any other index throws when Play reads
	/// it.
	/// </summary>
	public static string[] faceOptions = new string[]
	{
		"wuyu", "fanu", "handi", "shuohua", "fanzao",
		"wuya", "xinsui", "shuijiao", "xihuan", "wenhao",
		"tanhao", "zhuyi", "jingya", "kaixin", "caimi",
		"xuanyun", "fadai", "keai", "lianhong", "koushui","ganga"	
	}; 

	int faceIndex = 0;
	GameObject faceObject;
	string commandActor = string.Empty;

	public override void Play()
	{
		base.Play();
		
		if(actorObject == null)
		{
			actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
		}

		GameObject sprefab = null;

		// Only this entry uses the FilmFaceB prefab; every other face uses FilmFaceA.
		if(faceOptions[faceIndex] == "jingya"){

			sprefab = Assets.Load("UI/UIBattle/FilmFaceB", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		}else{
			sprefab = Assets.Load("UI/UIBattle/FilmFaceA", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		}

		GameObject faceObj = Function.InstantiateChindrenPerfab(sprefab, UIManager.Get<UIBattle>().transform);
		faceObj.transform.position = Function.WorldPointToUIPoint(actorObject.Model.transform.Find("head").position) + new Vector3(0.15f, 0f, 0f);
		UISprite faceSprite = faceObj.transform.Find("clip").GetComponent<UISprite>();
		faceSprite.spriteName = faceOptions[faceIndex] + "1";
		UISpriteAnimation faceAnimation = faceObj.transform.Find("clip").GetComponent<UISpriteAnimation>();
		faceAnimation.namePrefix = faceOptions[faceIndex];
		GameObject.Destroy(faceObj, 1.5f);

		faceObject = faceObj;
	}

	public override void Update()
	{
		base.Update();

		// Once the timed destroy has run, Unity's overloaded equality makes faceObject compare
		// equal to null, so the tracking stops by itself.
		if(faceObject != null)
		{
			faceObject.transform.position = Function.WorldPointToUIPoint(actorObject.Model.transform.Find("head").position) + new Vector3(0.15f, 0f, 0f);

		}
	}

	public override void Release()
	{
		base.Release();

	}
}
