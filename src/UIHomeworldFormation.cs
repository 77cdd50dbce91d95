/*
 * Builds the homeworld formation scene: slot objects pos1 to pos7 and a floor under a root named
 * Gos, then actors for the team, the machine pet and the totem. It also keeps the slot markers in
 * step with what the player has unlocked. Actors are named after their slot number, which
 * StageCancel and IntertractWithModel read back, and only the player's own heroes get an
 * IntertractWithModel so they can be dragged. onModelClick must be set before MyLoad, because
 * slots and actors copy its value when they are created.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UIHomeworldFormation : BaseUIHomeworldFormation
{
	const int DEFAULT_ONEHERO = 1;
	
	internal HomeworldCameraController CamCtrl;

		
	/// <summary>
	/// the actor prefabs to place in the scene.
	/// </summary>
	internal GameObject[] PlayerActorPrefabs;
	internal GameObject MachineMonster;
	internal GameObject Totem;
	
	GameObject mMap;
	public GameObject Map {
		get { 
			return mMap;
		} 
	}
	
	/// <summary>
	/// Root for the slots, floor and totem; it is placed at the origin, so slot local positions are
	/// also world positions.
	/// </summary>
	internal  GameObject Gos; 
	/// <summary>
	/// Holds slots 1 to 5 at indexes 0 to 4. Slot 6 is tPos, and slot 7, created only for a
	/// friend's home, is totemPos.
	/// </summary>
	internal  List<GameObject> HeroPosGroup;
	
	GameObject tPos;
	GameObject totemPos;

	bool isFriend;
	public UIEventListener.VoidDelegate onModelClick;

	

	internal void MyLoad (Hero[] team, Transformer t = null, Totem totem = null, bool isFriend = false)
	{
		this.isFriend = isFriend;

		Gos = new GameObject ("Gos");
		Gos.transform.localPosition = new Vector3 (0, 0, 0);
		HeroPosGroup = new List<GameObject> ();

		int initNum = 0;
		if (isFriend) {
			// Friends get all 7 slots; the player's own home gets the five hero slots and the
			// machine slot, so totemPos stays null.
			initNum = 7;
		}else 
			initNum = 6;
		for (int i = 1; i <= initNum; i++) {
			GameObject go;
			// Slot 6 is open for a friend or once the machine pet is unlocked, and it is only
			// clickable in the player's own home.
			if (i == 6) {
				go = CreatePos(i);
				tPos = go;
				SetPosChild(ref go, isFriend || Global.Player.IsGradOpen(GradOpenType.MACHINEPET), !isFriend);
				
			} else if (i == 7) {
				go = CreatePos(i);
				totemPos = go;
				SetPosChild (ref go, true, false);
			} else {
				go = CreatePos(i);
				HeroPosGroup.Add (go);
			}
		}

		// The player's own hero slots are opened or locked from team size; a friend's hero slots
		// keep their prefab state.
		if(!isFriend)
			HeroPosCheck ();

		GameObject floor = Instantiate(Assets.Load("UI/Homeworld/floor", Global.AssetBundleUI)) as GameObject;
		floor.name = "floor";
		floor.transform.parent = Gos.transform;
		floor.layer = Gos.layer;
		// StartCoroutine runs LoadHero up to its first yield at once, so all actors exist before
		// MyLoad continues.
		StartCoroutine (LoadHero(team, t, totem));
		
		CamCtrl = Camera.main.gameObject.GetComponent<HomeworldCameraController>();
		
		if (CamCtrl == null) {
						CamCtrl = Camera.main.gameObject.AddComponent<HomeworldCameraController> ();
				}

		if (!isFriend) {
			// Unlock events re-evaluate the slots while this view is alive; Terminate removes the
			// handler.
			Global.Player.AddGradOpenedHandler (OnGradOpen);
		}
		
		if (mMap != null) {
			NGUITools.SetActive(mMap, true);
		}else 
		{
			mMap = GameObject.Find ("Map");
			NGUITools.SetActive (mMap, true);
		}
		

	}

	GameObject CreatePos(int i){
		GameObject go;
		go = Instantiate(Assets.Load("UI/Homeworld/pos" + i.ToString(), Global.AssetBundleUI)) as GameObject;
		go.name = "pos" + i.ToString();
		go.transform.parent = Gos.transform;
		go.layer = Gos.layer;
		return go;
	}

	public void HeroPosCheck ()
	{
		// A full team locks every empty slot; otherwise all five stay open. Team index i maps to
		// HeroPosGroup[i], so Team must not be longer than the slot list.
		if (Global.Player.InTeamNum >= Global.Player.InTeamLimit) {
			for (int i = 0; i < Global.Player.Team.Length; i++) {
				GameObject go = HeroPosGroup [i];
				SetPosChild (ref go, Global.Player.Team [i] != null);
			}
		} else {
			for (int i = 0; i < HeroPosGroup.Count; i++) {
				GameObject go = HeroPosGroup [i];
				SetPosChild (ref go, true);
				
			}
		}
	}

	void SetPosChild (ref GameObject go, bool isOpen, bool needClick = true)
	{
		// Open slots hide the paizi child and show XuanZe, and locked slots do the reverse; in a
		// friend's home, slots 6 and 7 hide both.
		NGUITools.SetActiveSelf (Function.GetChindrenTransform ("paizi", go.transform).gameObject, isFriend && (go == tPos || go == totemPos) ? false : !isOpen);
		NGUITools.SetActiveSelf (Function.GetChindrenTransform ("XuanZe", go.transform).gameObject, isFriend && (go == tPos || go == totemPos) ? false : isOpen);
		if (needClick) {		
			UIEventListener.Get (go).onClick = onModelClick;
			// The listener is enabled only when the slot is open and a handler exists, and it is
			// disabled when the slot is locked.
			if (isOpen)
			{			
				if (onModelClick != null) 
				{
					go.GetComponent<UIEventListener> ().enabled = true;
				}
				
			} else 
			{
				go.GetComponent<UIEventListener> ().enabled = false;
			}
		}
	}

	void OnGradOpen (GradOpenType type)
	{
		if (type == GradOpenType.TWOHERO
		    || type == GradOpenType.THREEHERO
		    || type == GradOpenType.FOURHERO
		    || type == GradOpenType.FIVEHERO) {
			HeroPosCheck ();
		} else if (type == GradOpenType.MACHINEPET) {
			SetPosChild (ref tPos, Global.Player.IsGradOpen (GradOpenType.MACHINEPET));
		}
	}

	protected IEnumerator LoadHero(Hero[] team, Transformer t, Totem totem)
	{
		CreateAllHeroes(team);
		
		if(t != null) CreateTransformer(t);
		if(totem != null) CreateTotem(totem);
		
		yield return 0;		
		
	}
	
	/// <summary>
	/// create hero actors based on the playerHeroData result
	/// </summary>
	internal void CreateAllHeroes(Hero[] heroteam)
	{
		if (PlayerActorPrefabs == null) {
						PlayerActorPrefabs = new GameObject[5];
				}
        for (int i = 0; i < heroteam.Length; i++)
        {
			// Column 29 of the Hero record is parsed as the movement id; team index i goes to slot
			// i+1, so a five-entry team fills slots 1 to 5.
			if(heroteam[i] != null)
            	PlayerActorPrefabs[i] = CreateActor(int.Parse(DataBase.SelectWhere("Hero", heroteam[i].HeroId)[29]), i + 1, isFriend);
        }
	}


	internal void CreateTransformer (Transformer t)
	{
		if (t != null)
		{
			// Passing true as isFriend leaves the machine pet without IntertractWithModel, so it
			// cannot be dragged; it takes slot 6 and the name 6.
			int movementId = int.Parse (DataBase.SelectWhere ("MachinePet", t.EntryId)[10]);
			MachineMonster = CreateActor (movementId, 6, true);
			MachineMonster.animation.Play ();
			if (onModelClick != null) {
				UIEventListener.Get(MachineMonster).onClick = onModelClick;
			}

		}
	}

	internal void CreateTotem (Totem totem)
	{
		if (totem != null) {

			// Needs totemPos, which only a friend's home creates. The name 7 lets StageCancel
			// route clicks on the totem to onTotem.
			GameObject prefab = Assets.Load (totem.ModelName, typeof(GameObject), Global.AssetBundleBattle) as GameObject;	
			Totem = GameObject.Instantiate(prefab) as GameObject;
			if(Totem != null)
			{
				GameObject go = totemPos;
				Totem.transform.localPosition = go.transform.localPosition;
				Totem.name = "7";
				Totem.transform.parent = go.transform.parent;
				Totem.transform.localEulerAngles = new Vector3(270,0,Totem.transform.localEulerAngles.z);	
				Totem.transform.localScale = new Vector3(4f, 4f, 4f);
				Totem.layer = LayerMask.NameToLayer ("battle_hero");
				Function.SetModleOutLine(EnumModleOutLine.MODLE_HOME, Totem);
				Function.SetActorAlpha(Totem, 1f);
				BoxCollider col = Totem.GetComponent<BoxCollider> ();
				if (col == null) {
					col = Totem.AddComponent<BoxCollider> ();
				}
				col.center = new Vector3 (0, 1.5f, 0);
				col.size = new Vector3 (1.5f, 3f, 4.5f);
				col.isTrigger = true;
				if (onModelClick != null) {
					UIEventListener.Get(Totem).onClick = onModelClick;
				}
			}
		}	
	}

	/// <summary>
	/// create a hero actor
	/// </summary>
	/// <param name="isFriend">
	/// 是否是好友
	/// </param>
	internal GameObject CreateActor(int movementId, int posIndex, bool isFriend)
	{
		GameObject go = Assets.Load("Actor/"+DataBase.SelectWhere("Heromovement", 2, movementId), typeof(GameObject), Global.AssetBundleActor) as GameObject;		
		GameObject player = Instantiate(go) as GameObject;
		GameObject pos;
		// posIndex 6 uses tPos; any other value indexes HeroPosGroup[posIndex-1].
		if (posIndex != 6) {
			pos = HeroPosGroup [posIndex - 1];
		} else {
			pos = tPos;
		}
		player.transform.localPosition = pos.transform.localPosition;
		player.name = posIndex.ToString ();
		// Setting the parent after the local position keeps the world position, which matches the
		// slot because Gos sits at the origin.
		player.transform.parent = pos.transform.parent;
		player.transform.localScale = pos.transform.localScale;
		player.layer = LayerMask.NameToLayer ("battle_hero");
		Function.SetModleOutLine(EnumModleOutLine.MODLE_HOME, player);
		Function.SetActorAlpha(player, 1f);

		// Only the player's own heroes get a drag handler bound to their slot.
		if (!isFriend) {
			IntertractWithModel iwm = player.GetComponent <IntertractWithModel>();
			if(iwm == null)
				iwm = player.AddComponent <IntertractWithModel>();
			iwm.curPos = pos;
		}
		

		BoxCollider col = player.GetComponent<BoxCollider> ();
		if (col == null) {
			col = player.AddComponent<BoxCollider> ();
		}
		col.center = new Vector3 (0, 1.5f, 0);
		col.size = new Vector3 (2.5f, 3f, 4.5f);
		col.isTrigger = true;
		player.AddComponent <AnimationController>().MovementId = movementId;
		if (onModelClick != null) {
			UIEventListener.Get(player).onClick = onModelClick;
		}


		return player;
	}
		
	internal void RemoveActor(int posIndex) {
		// Index 6 removes the machine pet; other indexes destroy PlayerActorPrefabs[posIndex-1]
		// without clearing the entry, which RemoveAllHeroes does.
		if (posIndex != 6) {
			GameObject go = PlayerActorPrefabs [posIndex - 1];
			if (go != null) {
				Destroy (go);
			}
		} else {
			if(MachineMonster != null)
			{
				Destroy(MachineMonster);
			}
		}
    }
    internal void RemoveAllHeroes() {
        for (int i = 1; i <= 5; i++)
		{
            RemoveActor(i);
			PlayerActorPrefabs[i-1] = null;
        }
    }

	internal void SetActorsActive (bool active)
	{
		SetActorsActive (null, active);
	}

	/// <summary>
	/// index is zero-based into PlayerActorPrefabs.
	/// </summary>
	internal void SetActorsActive( int index, bool active){
		SetActorsActive (PlayerActorPrefabs [index], active);
	}
	/// <summary>
	/// Every actor except noInculde is set to active, and noInculde to the opposite; e.g. passing
	/// false hides the others and shows noInculde. A null noInculde sets all actors.
	/// </summary>
	internal void SetActorsActive (GameObject noInculde, bool active)
	{
		if (PlayerActorPrefabs != null) {
			foreach (GameObject go in PlayerActorPrefabs) {
				if (noInculde != null) {
					if (noInculde != go) {
						if (go != null && go.activeSelf != active) {
							NGUITools.SetActive (go, active);
						}
					} else 
					{
						NGUITools.SetActive (noInculde, !active);
					}
				} else if (go != null && go.activeSelf != active){
					NGUITools.SetActive(go, active);
				}
			}
		}
	}


	public void SetOutLine ()
	{
		foreach (GameObject go in PlayerActorPrefabs) {
			if (go != null) {
				Function.SetModleOutLine (EnumModleOutLine.MODLE_HOME, go);
			}
		}
	}
	
	protected override void Terminate ()
	{
		if (!isFriend) {
			Global.Player.RemoveGradOpenedHandler(OnGradOpen);
		}
		
		// The totem is not destroyed here; it goes with Gos, its parent.
		foreach (GameObject actor in PlayerActorPrefabs) {
			DestroyImmediate(actor);
		}
		DestroyImmediate(MachineMonster);
		

		if (mMap != null) {
			NGUITools.SetActive(mMap, true);
		}
		
		if (Gos != null) {
			DestroyImmediate(Gos);
		}
		
		CamCtrl.Terminate();
		CamCtrl = null;

		base.Terminate();
		
	}


	internal void SetAlphaf (GameObject go, float a)
	{
		Function.SetActorAlpha(go, a);
	}

	internal void SetAllAlphaf (float a)
	{
		SetAllAlphaf (null, a);
	}
	/// <summary>
	/// Applies the same exclusion rule to alpha and also covers the machine pet, but not the totem:
	/// noInclude gets 1 and the rest get a.
	/// </summary>
	internal void SetAllAlphaf (GameObject noInclude, float a)
	{

		if (PlayerActorPrefabs != null) {
			foreach (GameObject go in PlayerActorPrefabs) 
			{
				if (noInclude != null) {
					if (noInclude != go) {
						if (go != null) {
							SetAlphaf(go, a);
						}
					} else {
						SetAlphaf(go, 1);
					}
				}else if (go != null) {
					SetAlphaf(go, a);
				}
			}
		}
		if (MachineMonster != null) {
			if (noInclude != null) {
				if (noInclude != MachineMonster) {
					if (MachineMonster != null) {
						SetAlphaf(MachineMonster, a);
					}
				} else {
					SetAlphaf(MachineMonster, 1);
				}
			}else if (MachineMonster != null) {
				SetAlphaf(MachineMonster, a);
			}

		}
	}

	/// <summary>
	/// True when hero's id is in the team, except when selectedHero has that same id; e.g. a team
	/// hero passed as both arguments gives false.
	/// </summary>
	public static bool IsSameHeroInTeam (Hero hero, Hero selectedHero)
	{
		if(hero != null)
		{
			foreach(Hero tep in Global.Player.Team)
			{
				if(tep != null && hero.HeroId == tep.HeroId)
				{
					if (selectedHero == null) {
						return true;
					}
					if (selectedHero.HeroId == hero.HeroId) {
						return false;
					}else 
						return true;		
				}
			}
		}
		return false;
	}

	public static bool IsLastHero ()
	{
		int count = 0;
		foreach(Hero tep in Global.Player.Team)
		{
			if(tep != null)
				count++;
		}
		// True only when exactly one team entry is non-null.
		return count == DEFAULT_ONEHERO ? true : false;
	}
}
