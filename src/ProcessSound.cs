/*
 * Plays a named sound once for each relative object resolved from the reference command. Release
 * destroys the AudioSource components that were returned. A non-looping sound marks itself
 * autoRelease in the constructor; a looping one is destroyed only by an explicit Release.
 */
using System;
using System.Collections;
using UnityEngine;

internal class ProcessSound : ProcessBase
{
	private string soundName;

	private bool soundBinding;

	private bool soundLoop;

	private float soundVolume;

	private AudioSource[] audioObjescts;

	public ProcessSound(Hashtable data) : base(data)
	{
		this.soundBinding = (bool)data["soundBinding"];
		this.soundName = (string)data["soundName"];
		this.soundLoop = (bool)data["soundLoop"];
		this.soundVolume = (float)Convert.ToDouble(data["soundVolume"]);
		if (!this.soundLoop)
		{
			this.autoRelease = true;
		}
	}

	public override void Play()
	{
		base.Play();
		if (this.relativeObjects == null)
		{
			this.relativeObjects = EffectController.ParseCommandRelative(this.commandRelative, this.roundIndex);
		}
		this.audioObjescts = new AudioSource[this.relativeObjects.Length];
		for (int i = 0; i < this.relativeObjects.Length; i++)
		{
			// The relative objects only set how many sounds play; their transforms are not passed
			// to PlaySound.
			this.audioObjescts[i] = AudioManager.PlaySound(this.soundName, this.soundLoop, false, this.soundVolume, 1f);
		}
	}

	public override void Release()
	{
		base.Release();
		if (this.audioObjescts == null)
		{
			return;
		}
		foreach (AudioSource obj in this.audioObjescts)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}
}
