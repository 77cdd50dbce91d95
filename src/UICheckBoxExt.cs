using UnityEngine;

/// <summary>
/// This script allows you to make a widget into a checkbox, and have it be part of a radio button group if another check script is under the same parent.
/// </summary>

[AddComponentMenu("NGUI/Interaction/CheckBox Ext")]
public class UICheckBoxExt : MonoBehaviour
{
	public delegate void OnStateChange (UICheckBoxExt target, bool state);
	
	public static UICheckBoxExt current;
	
	public UISprite checkSprite;
	public string NormalName;
	public string CheckedName;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public OnStateChange onStateChange;
	
	[HideInInspector][SerializeField] private bool option = false;
	
	private Transform mTrans;
	private bool mStarted = false;
	private bool mChecked = true;
	
	/// <summary>
	/// Whether the checkbox is currently checked.
	/// </summary>
	
	public bool isChecked
	{
		get
		{
			return mChecked;
		}
		set
		{
			// In a radio group a checked box cannot be unchecked directly once started, unless
			// optionCanBeNone allows none to be selected.
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
			{
				Set(value);
			}
		}
	}
	
	void Awake ()
	{
		mTrans = transform;
		
		if (checkSprite != null){
			checkSprite.spriteName = (startsChecked ? CheckedName : NormalName);
		}
		if (option)
		{
			option = false;
			if (radioButtonRoot == null)
			{
				radioButtonRoot = mTrans.parent;
			}
		}
	}
	
	void Start ()
	{
		// Ensure that the callback gets activated
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}
	
	void OnClick ()
	{
		if (enabled) isChecked = !isChecked;
	}
	
	void Set (bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			
			if (checkSprite != null){
				checkSprite.spriteName = (state ? CheckedName : NormalName);
			}
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckBoxExt[] boxes = radioButtonRoot.GetComponentsInChildren<UICheckBoxExt>(true);

				for (int i = 0, imax = boxes.Length; i < imax; ++i)
				{
					UICheckBoxExt rb = boxes[i];
					// Only boxes sharing this exact root are cleared, even when nested under it.
					if (rb != this && rb.radioButtonRoot == radioButtonRoot) rb.Set(false);
				}
			}

			mChecked = state;
			
			if (checkSprite != null) {
				checkSprite.spriteName = (mChecked ? CheckedName : NormalName);
			}

			// current points at the sender only while the callback runs.
			current = this;
			if (onStateChange != null) onStateChange(this, mChecked);
			gameObject.SendMessage("OnActivate", mChecked, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}
