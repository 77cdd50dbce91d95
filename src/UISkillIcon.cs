/*
 * Battle skill icon that reads one hero's skill or fit skill from BattleGlobe by camp and id on
 * every access. It draws the skill icon and cooldown mask and pops the icon when the cooldown
 * completes. Load must run first; UpdateIcon does nothing while skillMask is null.
 */
using UnityEngine;

public class UISkillIcon : MonoBehaviour 
{
	public int camp ;
	public int id ;
	public SkillIconType type;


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
			 return globe.GetRealityCampHeroBattleData(camp ,id);
		}
	}


	public Skill skill
	{
		get
		{
			 if (type == SkillIconType.SKILL)
			 	return battleData.skill;
			 else
			 	return battleData.fitSkill;
		}
	}

	private UISprite skillMask ;

	public void Load () 
	{
		skillMask = gameObject.transform.FindChild("skillmask").GetComponent<UISprite>();
		skillMask.fillAmount = 0;
		string command = skill.iconName;
		UIIconBox iconBox = GetComponentInChildren<UIIconBox>();
		iconBox.SetIcon(UIIconBox.IconType.SKILL,command);
	}

	float lastFillAmount = 0;

	public void UpdateIcon()
	{
		if (skillMask != null )
		{
			// The pop runs only when fillAmount changed since the last call and the skill reports
			// cooldown complete, so it does not replay every frame.
			if (lastFillAmount != skill.skillfillAmount)
			{
				skillMask.fillAmount = skill.skillfillAmount;
				if (skill.isCDComplete)
				{
					CDComplete();
				}
			}

			lastFillAmount = skillMask.fillAmount;
		}
	}

	private void CDComplete()
	{
		// Grows to 1.2 and back to 1; camp 0 icons use 0.7 and 0.5 instead. FinishEnd then removes
		// the tween component.
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
		if (camp == 0)
		{
			ts.to = new Vector3(0.7f, 0.7f, 0.7f);
		}
		EventDelegate.Add(ts.onFinished, OnFinished, true);
	}
	
	private void OnFinished()
	{
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f, new Vector3(1, 1, 1));
		if (camp == 0)
		{
			ts.to = new Vector3(0.5f, 0.5f, 0.5f);
		}
		EventDelegate.Add(ts.onFinished, FinishEnd, true);
	}
	
	private void FinishEnd()
	{
		Destroy(gameObject.GetComponent<TweenScale>());
	}


}
