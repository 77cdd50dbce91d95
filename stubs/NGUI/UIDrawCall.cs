// Stand-in for NGUI's UIDrawCall: only its clipping modes, which panels keep (nothing is drawn).
public static class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}
