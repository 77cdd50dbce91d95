/*
 * Spawns one pooled particle effect per resolved relative transform and shows them on Play. The
 * constructor resolves the relatives and queues one creation action per relative through Lazy. A
 * bound effect is parented to its relative; a free one is parented to the "Battle" object, with
 * position and rotation set from the relative and the prefab. Play resolves the relatives again
 * unless AdjustEffectRelativeChanged was called, then positions and activates the effects. Release
 * returns them to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ProcessEffect : ProcessBase
{
	private List<GameObject> effectObjects;

	public string id;

	private string effectName;

	private bool binding;

	private bool relativeNeedAdjust = true;

	/// <summary>
	/// The data must hold an "effectBinding" value, because unboxing a missing entry to bool
	/// throws.
	/// </summary>
	public ProcessEffect(Hashtable data, bool immediatelyInstantiateEffect) : base(data)
	{
		this.binding = (bool)data["effectBinding"];
		this.id = (string)data["effectId"];
		this.effectName = (string)data["effectName"];
		if (this.relativeObjects == null)
		{
			this.relativeObjects = EffectController.ParseCommandRelative(this.commandRelative, this.roundIndex);
		}
		int count = this.relativeObjects.Length;
		this.effectObjects = new List<GameObject>();
		for (int i = 0; i < count; i++)
		{
			GameObject prefab = Assets.Load("Effect/" + this.effectName, typeof(GameObject), Global.AssetBundleEffect) as GameObject;
			Transform relative = this.relativeObjects[i];
			if (this.binding)
			{
				Lazy.AddAction(delegate
				{
					// Release sets effectObjects to null, so an action still queued after a
					// release creates nothing.
					if (this.effectObjects == null)
					{
						return;
					}
					GameObject effectObject = ObjectPool.ObtainObject("Effect/" + this.effectName, Global.AssetBundleEffect, 1, relative, true).gameObject;
					effectObject.gameObject.SetActive(false);
					this.effectObjects.Add(effectObject);
				}, immediatelyInstantiateEffect);
			}
			else
			{
				Lazy.AddAction(delegate
				{
					if (this.effectObjects == null)
					{
						return;
					}
					Vector3 eulerAngles = prefab.transform.rotation.eulerAngles;
					ParticleReverseSetting component = prefab.GetComponent<ParticleReverseSetting>();
					// When the attacking camp is not the player's and the prefab has a
					// ParticleReverseSetting, its reverseRotation replaces the prefab rotation.
					if (!EffectController.battleGlobe.isPlayerCamp(EffectController.battleRecord.self_camp) && component != null)
					{
						eulerAngles = component.reverseRotation;
					}
					GameObject effectObject = ObjectPool.ObtainObject("Effect/" + this.effectName, Global.AssetBundleEffect, 1, GameObject.Find("Battle").transform, true).gameObject;
					effectObject.gameObject.SetActive(false);
					effectObject.transform.localScale = Vector3.one;
					effectObject.transform.localPosition = EffectController.GetCommandOffset(relative, this.offset);
					effectObject.transform.localRotation = Quaternion.Euler(eulerAngles);
					this.effectObjects.Add(effectObject);
				}, immediatelyInstantiateEffect);
			}
		}
	}

	/// <summary>
	/// Called before Play, this keeps the relatives resolved at construction instead of resolving
	/// them again.
	/// </summary>
	public void AdjustEffectRelativeChanged()
	{
		this.relativeNeedAdjust = false;
	}

	public GameObject[] GetEffectObject()
	{
		return this.effectObjects.ToArray();
	}

	public override void Play()
	{
		base.Play();
		// Counts only the effects whose queued actions have already run. They pair with
		// relativeObjects by index, in creation order.
		int count = this.effectObjects.Count;
		if (this.relativeNeedAdjust)
		{
			this.relativeObjects = EffectController.ParseCommandRelative(this.commandRelative, this.roundIndex);
		}
		for (int i = 0; i < count; i++)
		{
			GameObject effectObject = this.effectObjects[i];
			if (!this.binding)
			{
				effectObject.transform.position = EffectController.GetCommandOffset(this.relativeObjects[i], this.offset);
			}
			else
			{
				// The offset is added on every Play, so a bound effect played twice moves by twice
				// the offset.
				effectObject.transform.localPosition += this.offset;
			}
			effectObject.gameObject.SetActive(true);
			Function.SetParticlePlay(effectObject.transform);
		}
	}

	public override void Release()
	{
		base.Release();
		if (this.effectObjects == null)
		{
			return;
		}
		for (int i = 0; i < this.effectObjects.Count; i++)
		{
			if (this.effectObjects[i] != null)
			{
				ObjectPool.RecycleObject("Effect/" + this.effectName, this.effectObjects[i].transform);
			}
		}
		this.effectObjects = null;
	}
}
