/*
 * Base for the timed steps of a battle effect sequence. The Hashtable constructor reads timing,
 * round, attacker, offset and the actor, relative and control command names. Subclasses turn those
 * names into objects through EffectController, unless the Set methods already supplied the
 * objects. Play sets enable and Release clears active.
 */
using System;
using System.Collections;
using UnityEngine;

internal abstract class ProcessBase
{
	public bool enable;

	public bool autoRelease;

	public bool active = true;

	public float startTime;

	public float duration;

	public float passTime;

	public int roundIndex;

	public int attackerIndex;

	protected ActorBattle[] actorObjects;

	protected Transform[] relativeObjects;

	protected GameObject[] controlObjects;

	protected Vector3 offset = Vector3.zero;

	public string commandActor = string.Empty;

	public string commandRelative = string.Empty;

	public string commandControl = string.Empty;

	/// <summary>
	/// Fraction of the step that has elapsed. With a zero duration, float division gives infinity
	/// or NaN instead of throwing.
	/// </summary>
	protected float percentage
	{
		get
		{
			return this.passTime / this.duration;
		}
	}

	public ProcessBase()
	{
	}

	public ProcessBase(Hashtable data)
	{
		if (data.ContainsKey("startTime"))
		{
			this.startTime = (float)Convert.ToDouble(data["startTime"]);
		}
		if (data.ContainsKey("durationTime"))
		{
			this.duration = (float)Convert.ToDouble(data["durationTime"]);
		}
		if (data.ContainsKey("roundIndex"))
		{
			this.roundIndex = Convert.ToInt32(data["roundIndex"]);
		}
		if (data.ContainsKey("attackerIndex"))
		{
			this.attackerIndex = Convert.ToInt32(data["attackerIndex"]);
		}
		if (data.ContainsKey("actorName"))
		{
			this.commandActor = (string)data["actorName"];
		}
		if (data.ContainsKey("referenceName"))
		{
			this.commandRelative = (string)data["referenceName"];
		}
		if (data.ContainsKey("commanderName"))
		{
			this.commandControl = (string)data["commanderName"];
		}
		if (data.ContainsKey("referenceOffset"))
		{
			this.offset = EffectController.ParseVector((ArrayList)data["referenceOffset"]);
		}
		// Any value equal to "Camera", such as a control command, turns off camera operation as
		// soon as the step is built.
		if (data.ContainsValue("Camera"))
		{
			BattleCameraController.GetInstance().SetCameraOpreate(false);
		}
	}

	public virtual void Play()
	{
		this.enable = true;
	}

	public virtual void Update()
	{
	}

	public virtual void Release()
	{
		this.active = false;
	}

	public void SetActorObjects(ActorBattle[] objects)
	{
		this.actorObjects = objects;
	}

	public void SetRelativeObjects(Transform[] objects)
	{
		this.relativeObjects = objects;
	}

	public void SetControlObjects(GameObject[] objects)
	{
		this.controlObjects = objects;
	}

	public void ReverseOffsetX()
	{
		this.offset.x = -this.offset.x;
	}
}
