// Stand-in for NGUI's RealTime: time that ignores Time.timeScale (a paused or sped-up game).
using UnityEngine;

public static class RealTime
{
	/// <summary>The last frame's length, unscaled.</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
