/*
 * Shows a dodge on each target of the round whose aim_status is 1. The constructor moves the start
 * 0.15 earlier and fixes the length at 0.3, so a step scheduled at 1.0 runs from 0.85 to 1.15,
 * centered on its scheduled time.
 */
using System.Collections;

internal class ProcessDodge : ProcessBase
{
	public ProcessDodge(Hashtable data) : base(data)
	{
		this.startTime -= 0.15f;
		this.duration = 0.3f;
	}

	public override void Play()
	{
		base.Play();
		if (this.actorObjects == null)
		{
			this.actorObjects = EffectController.ParseCommandActor(this.commandActor, this.roundIndex);
		}
		int count = this.actorObjects.Length;
		SkillData skillData = EffectController.battleRecord.skillData[this.roundIndex];
		for (int i = 0; i < count; i++)
		{
			// Actor i is paired with aimData[i], which matches the order ParseCommandActor gives
			// for "Defender" commands.
			AimData aimData = skillData.aimData[i];
			int aim_index = aimData.aim_index;
			int aim_status = aimData.aim_status;
			if (aim_status == 1)
			{
				EffectController.battleGlobe.PutDodge(skillData.aim_camp, aim_index);
			}
		}
	}

	public override void Release()
	{
		base.Release();
	}
}
