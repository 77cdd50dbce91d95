/*
 * Holds film steps that act on the battle scene: rewards and healing, drop props, shaking and
 * moving controlled objects, running actors, path following, aiming, ending the film, placing
 * roles, speech bubbles, click-to-continue buttons and sounds. Each step reads its settings from a
 * Hashtable in its constructor. When Play runs, it resolves named actors and reference objects
 * through FilmManager. Target points come from FilmManager.GetCommandOffset, which combines a
 * reference object with an offset. Steps that wait for the player set the manager's break flag,
 * and a click or callback clears it again.
 */
using UnityEngine;
using System.Collections;

class FilmReward : FilmBase
{
	public FilmReward(Hashtable data) : base(data)
	{
		rewardIndex = System.Convert.ToInt32(data["rewardIndex"]);
		rewardCount = System.Convert.ToInt32(data["rewardCount"]);
		rewardID = System.Convert.ToInt32(data["rewardID"]);
	}

	int rewardIndex;
	int rewardCount;
	int rewardID;

	public override void Play()
	{
		base.Play();

		string rewards = FilmManager.GetInstance().filmRewards;

		// A filmRewards value of "4" replaces the item reward with healing. In that case
		// rewardIndex, rewardID and rewardCount are not read.
		if(rewards == "4")
		{
			// Slots 0 to 4 of camp 1 are scanned. Each occupied, living hero gains hpMax minus
			// current hp, so a hero at 640 of 1000 gains 360 and ends at full health.
			for(int i = 0; i < 5; i++)
			{
				BattleData bd = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(1, i);
				if(!bd.IsEmpty && !bd.isActorDeath){
					BattleGlobe.GetInstance().AddHP(1, i, bd.hpMax-(int)bd.hp, false, EnumGainType.ACTIVITY_DUNGEON_FILM_REWARD);
				}	
			}
		}
		else
		{
			// rewardIndex is cast straight to ItemType, so the data must store the enum's numeric
			// value.
			ItemType rewardType = (ItemType)rewardIndex;
			Reward reward = new Reward(rewardType, rewardID, rewardCount);
			// The break flag stays set until the reward card's callback runs.
			FilmManager.GetInstance().SetBreak(true);
			UIManager.Open<UIRewardCard>().Show(reward, 4000, string.Empty, 
			delegate{
				// The first argument to ShowResourceAdd is 0 for heroes, 1 for gold and 2 for
				// every other item type.
				if (rewardType == ItemType.Hero)
				{
					UIManager.Get<UIBattle>().ShowResourceAdd(0, rewardCount);
				}
				else if (rewardType == ItemType.Gold)
				{
					UIManager.Get<UIBattle>().ShowResourceAdd(1, rewardCount);
				}
				else
				{
					UIManager.Get<UIBattle>().ShowResourceAdd(2, rewardCount);
				}
				
				FilmManager.GetInstance().SetBreak(false);
			});
		}
	}

	public override void Release()
	{
		base.Release();
	}
}

/// <summary>
/// Spawns a drop prop at a reference point and keeps it until Release destroys it.
/// </summary>
class FilmRewardItem : FilmBase
{
	public FilmRewardItem(Hashtable data) : base(data)
	{
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
		rewardItemIndex = System.Convert.ToInt32(data["rewardItemIndex"]);
	}

	int rewardItemIndex;

	string commandRelative;
	Vector3 offset;
	GameObject modelObject;

	public override void Play()
	{
		base.Play();

		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}

		// rewardItemIndex selects one of these five prefab names, 0 to 4; for example, 3 loads
		// Battle/gold2. Any other value throws.
		string[] itemPath = new string[]{"DropCard", "DropBox", "gold1", "gold2", "gold3"};		
		// The scene must contain a Datapoints/Film object; otherwise Find returns null and reading
		// transform throws.
		Transform parent = GameObject.Find("Datapoints" + "/" + "Film").transform;	
		GameObject perfab = Assets.Load("Battle/"+itemPath[rewardItemIndex], typeof(GameObject), Global.AssetBundleBattle) as GameObject;	
		modelObject = Function.InstantiateChindrenPerfab(perfab, parent);
		modelObject.transform.position = FilmManager.GetCommandOffset(relativeObject, offset);
	}

	public override void Release()
	{
		base.Release();
		
		GameObject.Destroy(modelObject);
	}
}

class FilmShake : FilmBase
{
	public FilmShake(Hashtable data) : base(data)
	{
		commandControl = (string) data["commanderName"];
		shakeAmount = FilmManager.ParseVector((ArrayList) data["shakeAmount"]);
	}
	
	string commandControl;
	Vector3 shakeAmount;
	
	public override void Play()
	{
		base.Play();

		// Unlike the other steps, this one resolves the control object again on every Play, not
		// only when it is null.
		controlObject = FilmManager.GetInstance().ParseCommandControl(commandControl);
		// iTween shakes the object by shakeAmount for the step's duration.
		iTween.ShakePosition(controlObject, shakeAmount, duration);
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmPosition : FilmBase
{
	public FilmPosition(Hashtable data) : base(data)
	{
		commandControl = (string) data["commanderName"];
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
	}

	string commandControl;
	string commandRelative;
	Vector3 offset;
	
	public override void Play()
	{
		base.Play();
		
		if(controlObject == null)
		{
			controlObject = FilmManager.GetInstance().ParseCommandControl(commandControl);
		}
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}
		
		// A linear MoveTo reaches the target at constant speed over duration. The target is
		// computed once here, so later movement of the reference object is not followed.
		Hashtable moveHs = new Hashtable();
		moveHs["easeType"] = iTween.EaseType.linear;
		moveHs["time"] = duration;
		moveHs["position"] = FilmManager.GetCommandOffset(relativeObject, offset);

		iTween.MoveTo(controlObject, moveHs);
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmRun : FilmBase
{
	public FilmRun(Hashtable data) : base(data)
	{
		commandActor = (string) data["actorName"];
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
	}
	
	/// <summary>
	/// Mirrors the offset on x, so (2, 0, 1) becomes (-2, 0, 1). It must run before Play to change
	/// where the actor runs, and it also changes the point faced on Release. Calling it twice
	/// restores the original offset.
	/// </summary>
	public void ReverseOffsetXForBuffConfusion()
	{
		offset.x = -offset.x;
	}

	string commandActor;
	string commandRelative;
	Vector3 offset;
	
	public override void Play()
	{
		base.Play();
		
		if(actorObject == null)
		{
			actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
		}
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}

		// The run animation starts first, and the model is turned toward the target so it runs
		// facing it.
		actorObject.PlayActorAnimation(DB.HEROMOVEMENT_RUN, 1f);

		Vector3 targetPos = FilmManager.GetCommandOffset(relativeObject, offset);
		actorObject.Model.transform.LookAt(targetPos);

		Hashtable moveHs = new Hashtable();
		moveHs["easeType"] = iTween.EaseType.linear;
		moveHs["time"] = duration;
		moveHs["position"] = targetPos;
		
		iTween.MoveTo(actorObject.Model, moveHs);
	}

	public override void Release()
	{
		base.Release();

		if(actorObject == null)
		{
			return;
		}

		// On release the actor faces the same target point again and returns to idle. The Model
		// check skips this when the model has already been destroyed.
		Vector3 relavePos = FilmManager.GetCommandOffset(relativeObject, offset);
	 
		if(actorObject.Model != null){

			actorObject.Model.transform.LookAt(relavePos);
			actorObject.PlayActorAnimation(DB.HEROMOVEMENT_IDLE, 1f);
		}
	}
}

class FilmPath : FilmBase
{
	public FilmPath(Hashtable data) : base(data)
	{
		commandControl = (string) data["commanderName"];
		commandRelative = (string) data["referenceName"];
		
		ArrayList listOffset = (ArrayList) data["referenceOffsets"];
		offset = new Vector3[listOffset.Count];
		
		for(int i = 0; i < listOffset.Count; i++)
		{
			offset[i] = FilmManager.ParseVector((ArrayList) listOffset[i]);
		}
	}
	
	string commandControl;
	string commandRelative;
	Vector3[] offset;
	Vector3[] movePath;
	
	public override void Play()
	{
		base.Play();
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}

		if(controlObject == null)
		{
			controlObject = FilmManager.GetInstance().ParseCommandControl(commandControl);
		}

		// Each offset is turned into a world point now, so the path is fixed at Play time even if
		// the reference object moves afterwards.
		int pathLength = offset.Length;
		movePath = new Vector3[offset.Length];

		for(int i = 0; i < pathLength; i++)
		{
			movePath[i] = FilmManager.GetCommandOffset(relativeObject, offset[i]);
		}

		// Calling Update here places the object at the path point for the current percentage
		// straight away.
		Update();
	}

	public override void Update()
	{
		// iTween.PutOnPath places the object at fraction percentage along movePath.
		iTween.PutOnPath(controlObject, movePath, percentage);
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmLookAt : FilmBase
{
	public FilmLookAt(Hashtable data) : base(data)
	{
		commandControl = (string) data["commanderName"];
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
	}
	
	string commandControl;
	string commandRelative;
	Vector3 offset;
	
	public override void Play()
	{
		base.Play();
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}
		
		if(controlObject == null)
		{
			controlObject = FilmManager.GetInstance().ParseCommandControl(commandControl);
		}

		Update();
	}

	public override void Update()
	{
		// Re-aiming on every Update keeps the object facing the reference point as either of them
		// moves.
		controlObject.transform.LookAt(FilmManager.GetCommandOffset(relativeObject, offset));
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmFinish : FilmBase
{
	public FilmFinish(Hashtable data) : base(data)
	{

	}

	public override void Play()
	{
		base.Play();

		// Reaching this step ends the film through the manager.
		FilmManager.GetInstance().End();
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmRoleAdd : FilmBase
{
	public FilmRoleAdd(Hashtable data) : base(data)
	{
		// roleScale is optional. It falls back to 1 and is applied as a uniform scale on the
		// model.
		if(data.ContainsKey("roleScale"))
		{
			roleScale = (float)System.Convert.ToDouble(data["roleScale"]);
		}

		movementId = System.Convert.ToInt32(data["movementId"]);
		roleIndex = System.Convert.ToInt32(data["roleIndex"]);
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
	}
	
	int movementId;
	int roleIndex;
	string commandRelative;
	Vector3 offset;
	float roleScale = 1.0f;

	public override void Play()
	{
		base.Play();
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}
		
		// roleIndex indexes the manager's roleActorBattles, which must already hold an actor at
		// that index. The actor's root object is moved, while the scale goes on its model before
		// the model is shown.
		FilmManager.GetInstance().roleActorBattles[roleIndex].gameObject.transform.position = FilmManager.GetCommandOffset(relativeObject, offset);

		FilmManager.GetInstance().roleActorBattles[roleIndex].Model.transform.localScale = new Vector3(roleScale, roleScale, roleScale);
		FilmManager.GetInstance().roleActorBattles[roleIndex].Model.SetActive(true);
	}

	public override void Release()
	{
		base.Release();
		
		// Release calls ReleaseModel on the same role actor that Play showed.
		FilmManager.GetInstance().roleActorBattles[roleIndex].ReleaseModel();
	}
}

class FilmSpeak : FilmBase
{
	public FilmSpeak(Hashtable data) : base(data)
	{
		commandActor = (string) data["actorName"];
		speakBgIndex = System.Convert.ToInt32(data["speakBgIndex"]);
		speakBreak = System.Convert.ToBoolean(data["speakBreak"]);
		speakLabel = System.Convert.ToString(data["speakLabel"]);

		// Only speeches that wait for a click set autoRelease; timed speeches do not.
		if(speakBreak)
		{
			autoRelease = true;
		}
	}
	
	bool speakBreak = false;
	int speakBgIndex;
	string speakLabel = string.Empty;
	GameObject speakObject;

	/// <summary>
	/// The four tables below are parallel and indexed by speakBgIndex, 0 to 3. Index 2, for
	/// example, uses background zd_duihua_1, text at (-0.06, 4.24, 0), a maximum width of 65 and at
	/// most 2 lines.
	/// </summary>
	static string[] SpeakBgNames = new string[]
	{
		"zd_hanhua_1",	
		"zd_hanhua_2",	
		"zd_duihua_1",	
		"zd_duihua_2",		
	};

	static Vector3[] SpeakPos = new Vector3[]
	{
		new Vector3(-4f, 0f, 0f),	
		new Vector3(-5f, 2f, 0f),
		new Vector3(-0.06f, 4.24f, 0f),
		new Vector3(3f, -9f, 0f),	
	};

	static int[] SpeakMaxWidth = new int[]
	{
		130,
		185,
		65,
		209
	};

	static int[] SpeakMaxLine = new int[]
	{
		3,
		4,
		2,
		4
	};

	static Vector3[] SpeakPosOffset = new Vector3[]
	{
		new Vector3(0.2f, 0.2f, 0f),	
		new Vector3(0.2f, 0.2f, 0f),
		new Vector3(0.2f, 0.2f, 0f),
		new Vector3(0.2f, 0.2f, 0f),	
	};

	string commandActor = string.Empty;

	public override void Play()
	{
		base.Play();

		if(actorObject == null)
		{
			actorObject = FilmManager.GetInstance().ParseCommandActor(commandActor);
		}	

		GameObject perfab = Assets.Load("UI/UIBattle/FilmSpeak", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject speakObj = Function.InstantiateChindrenPerfab(perfab, UIManager.Get<UIBattle>().transform);
		// The bubble sits at the actor's head in UI space plus a per-background offset. The text
		// layout then comes from the same index.
		speakObj.transform.position = Function.WorldPointToUIPoint(actorObject.Model.transform.Find("head").position) + SpeakPosOffset[speakBgIndex];
		UIRichText speakText = speakObj.transform.Find("txtSpeak").GetComponentInChildren<UIRichText>();
		speakText.transform.localPosition = SpeakPos[speakBgIndex];
		speakText.maxWidth = SpeakMaxWidth[speakBgIndex];
		speakText.maxLines = SpeakMaxLine[speakBgIndex];
		speakText.text = speakLabel;

		UISprite speakSprite = speakObj.transform.Find("spBg").GetComponent<UISprite>();
		speakSprite.spriteName = SpeakBgNames[speakBgIndex];
		// MakePixelPerfect resizes the sprite to its source size once the new sprite name is set.
		speakSprite.MakePixelPerfect();
		speakObject = speakObj;
		NGUITools.SetLayer(speakObj, LayerMask.NameToLayer("UIForward"));

		// Click-to-continue speech sets the break flag and adds a mask and a tip. Clicking the
		// mask clears the flag and destroys all three objects. Otherwise the bubble is simply
		// destroyed after duration.
		if(speakBreak)
		{
			FilmManager.GetInstance().SetBreak(true);

			GameObject tperfab = Assets.Load("UI/UIBattle/FilmMask", typeof(GameObject), Global.AssetBundleUI) as GameObject;
			GameObject maskObj = Function.InstantiateChindrenPerfab(tperfab, UIManager.Get<UIBattle>().transform);

			GameObject bperfab = Assets.Load("UI/UIBattle/FilmSpeakTip", typeof(GameObject), Global.AssetBundleUI) as GameObject;
			GameObject tipObj = Function.InstantiateChindrenPerfab(bperfab, UIManager.Get<UIBattle>().transform);
			tipObj.transform.localPosition = new Vector3(-108f, 302f, 0f);

			UIEventListener.Get(maskObj).onClick = delegate(GameObject go){
				FilmManager.GetInstance().SetBreak(false);
				GameObject.Destroy(maskObj);
				GameObject.Destroy(speakObj);
				GameObject.Destroy(tipObj);
			};
		}
		else
		{
			GameObject.Destroy(speakObj, duration);
		}
	}

	public override void Update()
	{
		base.Update();
		
		// After the timed destroy, speakObject compares equal to null, which stops the tracking;
		// the actor and model checks cover actors that are gone.
		if(speakObject != null && 
		   actorObject != null && 
		   actorObject.Model != null)
		{
			speakObject.transform.position = Function.WorldPointToUIPoint(actorObject.Model.transform.Find("head").position) + SpeakPosOffset[speakBgIndex];

		}
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmButtonBreak : FilmBase
{
	public FilmButtonBreak(Hashtable data) : base(data)
	{
		buttonLabel = System.Convert.ToString(data["buttonLabel"]);
	}

	string buttonLabel = string.Empty;

	public override void Play()
	{
		base.Play();

		// Only a click on the button clears the break flag; the mask gets no click handler here.
		FilmManager.GetInstance().SetBreak(true);
		
		GameObject tperfab = Assets.Load("UI/UIBattle/FilmMask", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject maskObj = Function.InstantiateChindrenPerfab(tperfab, UIManager.Get<UIBattle>().transform);
		
		GameObject bperfab = Assets.Load("UI/UIBattle/FilmButton", typeof(GameObject), Global.AssetBundleUI) as GameObject;
		GameObject btnObj = Function.InstantiateChindrenPerfab(bperfab, UIManager.Get<UIBattle>().transform);
		
		UIRichText btnText = btnObj.GetComponentInChildren<UIRichText>();
		btnText.text = buttonLabel;
		
		UIEventListener.Get(btnObj).onClick = delegate(GameObject go){
			FilmManager.GetInstance().SetBreak(false);
			GameObject.Destroy(maskObj);
			GameObject.Destroy(btnObj);
		};
	}

	public override void Release()
	{
		base.Release();
	}
}

class FilmSound : FilmBase
{
	public FilmSound(Hashtable data) : base(data)
	{
		commandRelative = (string) data["referenceName"];
		offset = FilmManager.ParseVector((ArrayList) data["referenceOffset"]);
		// soundBinding and soundLoop are direct casts, so the data must hold real booleans, while
		// soundVolume accepts any convertible number.
		soundBinding = (bool) data["soundBinding"];
		soundName = (string) data["soundName"];
		soundLoop = (bool) data["soundLoop"]; 
		soundVolume = (float)System.Convert.ToDouble(data["soundVolume"]); 

		// One-shot sounds set autoRelease. Looping sounds keep playing until Release destroys
		// their source.
		if(!soundLoop)
		{
			autoRelease = true;
		}
	}

	string commandRelative;
	Vector3 offset;

	string soundName;
	bool soundBinding;
	bool soundLoop;
	float soundVolume;
	AudioSource audioObjesct;

	public override void Play()
	{
		base.Play();
		
		if(relativeObject == null)
		{
			relativeObject = FilmManager.GetInstance().ParseCommandRelative(commandRelative);
		}
		
		audioObjesct  = new AudioSource();

		// AudioManager.PlaySound returns the AudioSource that Release later destroys.
		audioObjesct = AudioManager.PlaySound(soundName, soundLoop, false, soundVolume, 1f);
	}

	public override void Release()
	{
		base.Release();

		if(audioObjesct == null){
			return;
		}

		// Destroy on a component removes only the AudioSource, not the GameObject it sits on.
		GameObject.Destroy(audioObjesct);
	}
}
