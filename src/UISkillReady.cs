/*
 * Ready slot that holds one queued skill for a hero and shows its icon, cooldown mask, name and
 * ready particles. When the skill fires, the slot animates the icon flying off. LoadSkill takes
 * the skill from BattleGlobe by camp and id. SkillReadyMoveToFire plays the flight and then calls
 * HideSkill to clear the slot. While the battle is skipped these methods change readySkill without
 * touching visuals. Camp 1 also gets the name label, particles, skill tip and a click that cancels
 * the ready skill. Child objects are found by name on each property access.
 */
using UnityEngine;

public class UISkillReady : MonoBehaviour 
{
	
	private int      id;
	private int      camp;
	private SkillIconType  type;
	private Skill readySkill ;

	/// <summary>
	/// Re-read from battle data on each access. PHYSICS and MAGIC choose gold or light blue names
	/// and the matching particle set; any other value shows neither.
	/// </summary>
	public EnumBattleHurtType DefenderType
	{
		get
		{
			BattleData  battleData         = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, id);
			return (EnumBattleHurtType)battleData.defenderType;
		}
	}
	
	void Start()
	{
		// Starts with every child effect hidden and the particle objects on the UIForward layer,
		// so LoadSkill only has to switch on what it needs.
		iconBox.gameObject.SetActive(false);
		skillMask.gameObject.SetActive(false);
		txtSkillName.gameObject.SetActive(false);
		particleReadyPhy.gameObject.SetActive(false);
		particleReadyMag.gameObject.SetActive(false);
		moveToFire.gameObject.SetActive(false);

		Transform particleMovePhy = moveToFire.transform.Find("particleMovePhy");
		Transform particleFirePhy = moveToFire.transform.Find("particleFirePhy");
		Transform particleMoveMag = moveToFire.transform.Find("particleMoveMag");
		Transform particleFireMag = moveToFire.transform.Find("particleFireMag");
		NGUITools.SetLayer( particleMovePhy.gameObject, LayerMask.NameToLayer("UIForward"));
		NGUITools.SetLayer( particleFirePhy.gameObject, LayerMask.NameToLayer("UIForward"));
		NGUITools.SetLayer( particleMoveMag.gameObject, LayerMask.NameToLayer("UIForward"));
		NGUITools.SetLayer( particleFireMag.gameObject, LayerMask.NameToLayer("UIForward"));

		NGUITools.SetLayer( particleReadyPhy.gameObject, LayerMask.NameToLayer("UIForward"));
		NGUITools.SetLayer( particleReadyMag.gameObject, LayerMask.NameToLayer("UIForward"));

		NGUITools.SetLayer( particleReadyPhy.gameObject, LayerMask.NameToLayer("UIForward"));
		NGUITools.SetLayer( particleReadyPhy.gameObject, LayerMask.NameToLayer("UIForward"));
	}
	

	private UIBattle uiBattle
	{
		get
		{
			return UIManager.Get<UIBattle>();
		}
	}

	private BattleGlobe globe
	{
		get
		{
			return BattleGlobe.GetInstance();
		}
	}

	private BattleData battleData
	{
		get
		{
			return globe.GetRealityCampHeroBattleData(camp, id);
		}
	}


	private UIRichText txtSkillName
	{
		get
		{
			return transform.Find("txtReadySkillName").GetComponent<UIRichText>();
		}
	}

	private UIRichText txtMoveSkillName
	{
		get
		{
			return moveToFire.Find("txtSkillName").GetComponent<UIRichText>();
		}
	}

	private Transform particleReadyPhy
	{
		get
		{
			return transform.Find("particleReadyPhy");
		}
	}

	
	private Transform particleReadyMag
	{
		get
		{
			return transform.Find("particleReadyMag");
		}
	}

	
	private Transform particleSkillRelease
	{
		get
		{
			return transform.Find("particleSkillRelease");
		}
	}

	
	private Transform moveToFire
	{
		get
		{
			return transform.Find("moveToFire");
		}
	}

	
	private UISprite iconSkillMoveToFire
	{
		get
		{
			return moveToFire.Find("iconSkillMoveToFire").GetComponent<UISprite>();
		}
	}

	private UIIconBox iconBox
	{
		get
		{
			 return transform.Find("IconBox").GetComponent<UIIconBox>();
		}
	}
	
	private UISprite skillMask
	{
		get
		{
			 return transform.Find("skillmask").GetComponent<UISprite>();
		}
	}

	public Skill ReadySkill
	{
		get
		{
			return readySkill;
		}
		set
		{
			readySkill = value;
		}
	}

	/// <summary>
	/// True only when a non-empty skill is held and its cooldown is complete.
	/// </summary>
	public bool CanFire
	{
		get
		{
			return HasReady && readySkill.isCDComplete;
		}
	}
	
	public bool HasReady
	{
		get
		{
			return readySkill != null && !readySkill.IsEmpty;
		}
	}

	public void LoadSkill(int actorCamp, int actorId, SkillIconType type)
	{
		Skill SKill = null;
		this.id = actorId;
		this.camp = actorCamp;
		if (type == SkillIconType.SKILL)
			SKill = battleData.skill;
		else
			SKill = battleData.fitSkill;

		// On skip only the skill is stored, so HasReady and CanFire still work with no visuals.
		if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
		{
			this.readySkill = SKill;
			return ;
		}

		iconBox.gameObject.SetActive(true);
		skillMask.gameObject.SetActive(true);

		this.transform.localScale = Vector3.one;
		iconBox.SetIcon(UIIconBox.IconType.SKILL,SKill.iconName);
		skillMask.alpha = 1;
		skillMask.fillAmount = SKill.skillfillAmount;

		this.UpdateReady();

		if (actorCamp == 1) 
		{
			if (UIManager.Get<UIBattle>() != null)
			{
				UIManager.Get<UIBattle>().ShowSkillTip(SKill.explainName);
			}
			// Assigning onClick replaces any earlier handler, so repeated loads do not stack
			// cancels; the click cancels camp 1's ready skill through UIBattle.
			UIEventListener.Get(gameObject).onClick = delegate(GameObject go){
				if (this.readySkill != null)
				{
					uiBattle.CancelSkillReady(1);
				}
			};
			
			txtSkillName.gameObject.SetActive(true);
			string textName = string.Empty;
			if (this.DefenderType == EnumBattleHurtType.PHYSICS)
			{
				textName = string.Format("<font color='#fff286'>{0}</font>", SKill.textName);
			}
			else if (this.DefenderType == EnumBattleHurtType.MAGIC)
			{
				textName = string.Format("<font color='#aaddff'>{0}</font>", SKill.textName);
			}
			// The same coloured name goes on the ready label and on the label inside moveToFire.
			txtSkillName.text = txtMoveSkillName.text = textName;

			// Both particles are switched off first, so at most one of them stays active after a
			// type change.
			particleReadyPhy.gameObject.SetActive(false);
			particleReadyMag.gameObject.SetActive(false);
			
			if (this.DefenderType == EnumBattleHurtType.PHYSICS)
			{
				particleReadyPhy.gameObject.SetActive(true);
				Function.SetParticlePlay(particleReadyPhy);
			}
			else if (this.DefenderType == EnumBattleHurtType.MAGIC)
			{
				particleReadyMag.gameObject.SetActive(true);
				Function.SetParticlePlay(particleReadyMag);
			}
		}

		this.readySkill = SKill;
	}

	/// <summary>
	/// Visuals are hidden only outside skip, and the release particle plays only for camp 1 with
	/// showRelease; readySkill is cleared in every case.
	/// </summary>
	public void HideSkill(bool showRelease = false)
	{
		if (BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP)
		{
			if (camp == 1)
			{
				txtSkillName.gameObject.SetActive(false);
				Function.SetParticleStop(particleReadyPhy);
				Function.SetParticleStop(particleReadyMag);
				particleReadyPhy.gameObject.SetActive(false);
				particleReadyMag.gameObject.SetActive(false);
				BattleGlobe.GetInstance().UpdateSkillReadyEffectState(true);
				if (showRelease)
				{
					Function.SetParticlePlay(particleSkillRelease);
				}
			}
			iconBox.gameObject.SetActive(false);
			skillMask.gameObject.SetActive(false);
		}
		this.readySkill = null;
	}

	public void SkillReadyMoveToFire()
	{
		if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
		{
			return ;
		}

		txtMoveSkillName.gameObject.SetActive(false);
		
		Transform moveEffect = null;
		Transform fireEffect = null;
		// For other defender types both effects stay null, so no particles play but the icon still
		// flies.
		if (DefenderType == EnumBattleHurtType.PHYSICS)
		{
			moveEffect = moveToFire.transform.Find("particleMovePhy");
			fireEffect = moveToFire.transform.Find("particleFirePhy");
		}
		else if (DefenderType == EnumBattleHurtType.MAGIC)
		{
			moveEffect = moveToFire.transform.Find("particleMoveMag");
			fireEffect = moveToFire.transform.Find("particleFireMag");
		}

		if (moveEffect != null)
		{
			moveEffect.gameObject.SetActive(true);
			fireEffect.gameObject.SetActive(true);
			Function.SetParticlePlay(moveEffect);
		}
		AudioManager.PlaySound("UI_SoundNormal7");

		// Must come before HideSkill, because the movie reads readySkill.iconName at once and
		// HideSkill sets readySkill to null.
		ShowSkillReadyMovie(fireEffect, moveEffect);
		HideSkill(true);
	}

	private void ShowSkillReadyMovie(Transform fireEffect, Transform moveEffect)
	{
		// The atlas suffix is the iconName text before the first underscore; for example X_12
		// loads UI/Common/IconItemAtlasX.
		UIAtlas skillIconAtlas = Assets.Load("UI/Common/IconItemAtlas" + readySkill.iconName.Split('_')[0] , typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
		iconSkillMoveToFire.atlas = skillIconAtlas;
		iconSkillMoveToFire.spriteName = readySkill.iconName;
		iconSkillMoveToFire.transform.localPosition = Vector3.zero;
		iconSkillMoveToFire.transform.localScale = Vector3.one;
		iconSkillMoveToFire.alpha = 1;
		iconSkillMoveToFire.gameObject.SetActive(true);
		
		moveToFire.gameObject.SetActive(true);
		moveToFire.transform.localPosition = Vector3.zero;
		moveToFire.transform.localScale = Vector3.one;
		
		// Slides the group to x = -App.width/2 + 40 in 0.3 s. On arrival the move particle stops,
		// the fire particle starts, the tip hides, and 200 ms later MoveIconEnd runs.
		TweenPosition tp = TweenPosition.Begin(moveToFire.gameObject,0.3f,new Vector3(-App.width / 2 + 40,0,0));
		EventDelegate.Add(tp.onFinished,()=>{
			if (moveEffect != null) Function.SetParticleStop(moveEffect);
			if (fireEffect != null) Function.SetParticlePlay(fireEffect);
			TaskManager.Timeout(()=>{
				MoveIconEnd(fireEffect);
			},200);
			UIManager.Get<UIBattle>().HideSkillTip();
		},true);
	}

	void MoveIconEnd(Transform fireEffect)
	{
		// Scales the icon to 3x while fading it out over 0.3 s, then stops the fire particle and
		// hides the icon.
		TweenScale.Begin(iconSkillMoveToFire.gameObject,0.3f,Vector3.one * 3);
		TweenAlpha ta = TweenAlpha.Begin(iconSkillMoveToFire.gameObject,0.3f,0f);
		EventDelegate.Add(ta.onFinished,()=>{
			if (fireEffect != null) Function.SetParticleStop(fireEffect);
			iconSkillMoveToFire.gameObject.SetActive(false);
		},true);
	}
	
	void Update()
	{
		if (!HasReady)
			return ;

		// Keeps the mask in step with the cooldown every frame while a skill is held.
		skillMask.fillAmount = readySkill.skillfillAmount;
	}

	public void UpdateReady()
	{
		if(HasReady)
		{
			// A skill flagged isLimit is removed from this camp's ready slot in UIBattle; camp 1
			// also hides its skill tip.
			if (readySkill.isLimit)
			{
				uiBattle.RemoveSkillReady(camp);
				if (camp == 1)
				{
					UIManager.Get<UIBattle>().HideSkillTip();
				}
			}
		}
	}


}
