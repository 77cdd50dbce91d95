// Stand-in for NGUI's UITweener: the base of the Tween* components. Each frame (Update) it moves a
// factor from 0 to 1 over its duration, after its delay, shaped by its method, and hands it to the
// subclass; a Once tween then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;

	/// <summary>Tweens run on real time, so a changed Time.timeScale does not speed them up.</summary>
	[SerializeField] internal bool ignoreTimeScale = true;

	public float delay = 0f;
	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[System.NonSerialized] private bool mStarted;
	[System.NonSerialized] private float mDelayLeft;
	[System.NonSerialized] private float mFactor;
	[System.NonSerialized] private float mDirection = 1f;

	private void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		Advance(delta);
	}

	private void Advance(float delta)
	{
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		bool reachedEnd = mDirection > 0f ? mFactor > 0.9999f : mFactor < 0.0001f;
		if (style == Style.Once && (duration <= 0f || reachedEnd))
		{
			mFactor = mDirection > 0f ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Plays toward the end (forward) or back toward the start.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Advance(0f);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>Goes back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	private void Sample(float factor, bool isFinished)
	{
		OnUpdate(Shape(Mathf.Clamp01(factor)), isFinished);
	}

	private float Shape(float f)
	{
		switch (method)
		{
			case Method.EaseIn:
				return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
			case Method.EaseOut:
				return Mathf.Sin(0.5f * Mathf.PI * f);
			case Method.EaseInOut:
				return 0.5f - 0.5f * Mathf.Cos(Mathf.PI * f);
			case Method.BounceIn:
				return Bounce(f);
			case Method.BounceOut:
				return 1f - Bounce(1f - f);
			default:
				return f;
		}
	}

	/// <summary>Rises to 1 with three shrinking rebounds on the way.</summary>
	private static float Bounce(float f)
	{
		if (f < 1f / 2.75f) return 7.5625f * f * f;
		if (f < 2f / 2.75f)
		{
			f -= 1.5f / 2.75f;
			return 7.5625f * f * f + 0.75f;
		}
		if (f < 2.5f / 2.75f)
		{
			f -= 2.25f / 2.75f;
			return 7.5625f * f * f + 0.9375f;
		}
		f -= 2.625f / 2.75f;
		return 7.5625f * f * f + 0.984375f;
	}

	/// <summary>Applies the shaped factor (0 = from, 1 = to) to the target.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>The tween of type T on the object (added when missing), set to play from the start over the duration.</summary>
	protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>Ends the Begin helpers once from and to are set: a tween of no duration jumps to its end.</summary>
	protected void Launch()
	{
		if (duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}
}
