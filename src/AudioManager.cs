/*
 * Plays background music and one-shot or looping sound effects through AudioSource components
 * added to the main camera. A single music source is created on first use and then reused. Each
 * sound gets a new source, recorded in soundList with its ignore-time-scale flag so that
 * TimeScaleChanged can retune it. Non-looping sounds are removed and destroyed once their clip
 * length has passed. Mute state comes from the Music and Audio PlayerPrefs keys, where 0 means
 * muted.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager
{
	private static AudioSource audioSourceMusic;
	/// <summary>
	/// Maps each live sound source to whether it ignores Time.timeScale; entries are added by
	/// PlaySound and removed only by its timeout callback.
	/// </summary>
	private static Dictionary<AudioSource, bool> soundList = new Dictionary<AudioSource, bool>();
	private static List<AudioSource> audioList = new List<AudioSource>();

	public static AudioSource PlayMusic(string musicName)
	{
		if(audioSourceMusic == null)
		{
			audioSourceMusic = Camera.main.gameObject.AddComponent<AudioSource>();
		}

		// When the clip name matches, Play is called again on the existing source without
		// reloading, and the method returns before the mute and loop settings below are reapplied.
		if(audioSourceMusic.clip != null && audioSourceMusic.clip.name == musicName)
		{
			audioSourceMusic.Play();
			return audioSourceMusic;
		}

		AudioClip clip = Assets.Load("Audio/" + musicName + ".mp3", typeof(AudioClip), Global.AssetBundleAudio) as AudioClip;
		if(clip != null)
		{
			audioSourceMusic.clip = clip;
			audioSourceMusic.Play();
		}

		audioSourceMusic.mute = PlayerPrefs.GetInt("Music", 1) == 0;
		audioSourceMusic.loop = true;
		return audioSourceMusic;
	}

	public static void StopMusic()
	{
		if(audioSourceMusic != null)
		{
			audioSourceMusic.Stop();
		}
	}

	public static bool IsMusicPlaying(string musicName)
	{
		if(audioSourceMusic != null)
		{
			return audioSourceMusic.clip != null && audioSourceMusic.clip.name == musicName;
		}
		return false;
	}

	public static void TimeScaleChanged()
	{
		foreach(AudioSource item in soundList.Keys)
		{
			if(item != null)
			{
				// Sources that ignore time scale go back to pitch 1; the others take the current
				// Time.timeScale, for example 0.5 in slow motion.
				item.pitch = soundList[item] ? 1 : Time.timeScale;
			}
		}
	}

	public static void MuteChanged()
	{
		AudioSource[] audios = Camera.main.gameObject.GetComponents<AudioSource>();
		foreach(AudioSource source in audios)
		{
			// The music source is skipped here because it follows the Music key instead of the
			// Audio key.
			if(source != audioSourceMusic)
			{
				source.mute = PlayerPrefs.GetInt("Audio", 1) == 0;
			}
		}

		if(audioSourceMusic != null)
		{
			audioSourceMusic.mute = PlayerPrefs.GetInt("Music", 1) == 0;
		}
	}

	public static bool IsSoundPlaying(string soundName)
	{
		AudioSource[] audios = Camera.main.GetComponents<AudioSource>();
		foreach(AudioSource item in audios)
		{
			if(null != item && item.clip != null && item.clip.name == soundName)
			{
				return true;
			}
		}
		return false;
	}

	public static AudioSource PlaySound(string soundName)
	{
		return PlaySound(soundName, false, false);
	}

	public static AudioSource PlaySound(string soundName, bool loop, bool IgnoreTimeScale)
	{
		return PlaySound(soundName, loop, IgnoreTimeScale, 1, 1);
	}

	public static AudioSource PlaySound(string soundName, bool loop, bool IgnoreTimeScale, float volume, float pitch)
	{
		AudioClip clip = Assets.Load("Audio/" + soundName + ".mp3", typeof(AudioClip), Global.AssetBundleAudio) as AudioClip;
		if(null != clip)
		{
			AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.pitch = pitch;
			source.loop = loop;
			source.rolloffMode = AudioRolloffMode.Linear;
			// The pitch argument set above is scaled by game speed unless IgnoreTimeScale is set.
			source.pitch = pitch * (IgnoreTimeScale ?  1 : Time.timeScale);
			source.mute = PlayerPrefs.GetInt("Audio", 1) == 0;
			source.Play();
			soundList.Add(source, IgnoreTimeScale);
			if(!loop)
			{
				// The clip length in seconds becomes milliseconds for the timeout; for example, a
				// 2.5 s clip gives 2500.
				int length = System.Convert.ToInt32(clip.length * 1000);
				TaskManager.Timeout(()=>
				{
					if(soundList.ContainsKey(source))
					{
						soundList.Remove(source);
						Object.Destroy(source);
					}
				}, length);
			}
			return source;
		}
		return null;
	}
}
