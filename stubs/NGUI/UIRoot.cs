// Stand-in for NGUI's UIRoot: the top of the UI, whose height in UI units is fixed (manualHeight).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>The UI's height in UI units: manualHeight, or the screen's pixels when none is set.</summary>
	public int activeHeight
	{
		get { return manualHeight > 0 ? manualHeight : Screen.height; }
	}
}
