using UnityEngine;

/// <summary>
/// A helper class that allows you to easily control the specified target's active state using the attached checkbox.
/// </summary>

[AddComponentMenu("NGUI/Controls/CheckBox Control Ext")]
public class UICheckBoxControlExt : MonoBehaviour
{
	public GameObject target;
	public bool inverse = false;
	
	/// <summary>
	/// Re-applies the checkbox state on enable, so the target matches even if the checkbox changed
	/// while this was disabled.
	/// </summary>
	void OnEnable()
	{
		UICheckBoxExt cb = GetComponent<UICheckBoxExt>();
		if (cb != null) OnActivate(cb.isChecked);
	}
	
	void OnActivate (bool isActive)
	{
		if (target != null)
		{
			// With inverse set, the target is shown while the box is unchecked.
			NGUITools.SetActive(target, inverse ? !isActive : isActive);
			
			UIPanel panel = NGUITools.FindInParents<UIPanel>(target);
			
			if (panel != null)
			{
				panel.Refresh();
			}
		}
	}
}
