/*
 * A counter with plus, minus and max buttons and a text label. Every change goes through the Count
 * setter, which updates the label, enables or disables the buttons against mMin and mMax, and
 * raises onCountUpdate. Holding plus or minus for more than half a second keeps stepping the value
 * in Update until the button is released.
 */
using UnityEngine;

/// <summary>
/// 带加减按钮和一个位图字体计数牌的UI组件。
/// </summary>
public class UICounter : MonoBehaviour {
	private enum PressedType
	{
		None,
		PressedPlus,
		pressedMinus
	}
	
	public delegate void OnCountUpdate();
	
	//按钮控制器
	[SerializeField] UIZoomButton BtnPlus;
	[SerializeField] UIZoomButton BtnMinus;
	[SerializeField] UIZoomButton BtnMax;
	
	//文本
	[SerializeField] UIRichText label;
	
	//计数器上限
	[SerializeField] int mMax = 99;
	//计数器下限
	[SerializeField] int mMin = 0;
	//单次计数变化量
	[SerializeField] int mDelta = 1;
	
	//显示的值
	private int mCount;
	
	/// <summary>
	/// Tracks which button is held and when the press began. A release clears both.
	/// </summary>
	private PressedType type = PressedType.None;
	private float PressedTime = 0;
	
	//事件更新
	public OnCountUpdate onCountUpdate;
	
	//属性
	public int Count
	{
		get
		{
			return mCount;
		}
		set
		{
			if(mCount != value)
			{
				label.text = value.ToString();
			}
			mCount = value;
			
			// When min equals max, no change is possible, so all three buttons are disabled.
			if(mMin == mMax)
			{
				BtnMinus.disabled=true;
				BtnPlus.disabled = true;
				BtnMax.disabled = true;
			}
			else 
			{
				if(mCount == mMin)
				{
					BtnMinus.disabled=true;
				}else
				{
					if(BtnMinus.disabled)
					{
						BtnMinus.disabled=false;
					}
				}
				if(mCount == mMax)
				{
					BtnPlus.disabled = true;
					BtnMax.disabled = true;
				}else
				{
					if(BtnPlus.disabled)
					{
						BtnPlus.disabled = false;
					}
					if(BtnMax.disabled)
					{
						BtnMax.disabled = false;
					}
				}
			}
			// This fires on every assignment, including those that do not change the value.
			if(onCountUpdate != null)
			{
				onCountUpdate.Invoke();
			}
		}
	}

	/// <summary>
	/// Setting Min or Max does not clamp Count or refresh the buttons. That happens on the next
	/// Count assignment.
	/// </summary>
	public int Min{
		get{
			return mMin;
		}
		set{
			mMin = value;
		}
	}
	public int Max{
		get{
			return mMax;
		}
		set{
			mMax = value;
		}
	}
	// Use this for initialization
	void Start () {
		// All three buttons get click handling, but only plus and minus get press handling, so
		// only those two repeat while held.
		UIEventListener.Get(BtnPlus.gameObject).onClick = OnButtonClickHandler;
		UIEventListener.Get(BtnMinus.gameObject).onClick = OnButtonClickHandler;
		
		UIEventListener.Get(BtnMax.gameObject).onClick = OnButtonClickHandler;
		
		UIEventListener.Get(BtnPlus.gameObject).onPress = OnPressHandler;
		UIEventListener.Get(BtnMinus.gameObject).onPress = OnPressHandler;
		
		label.text = mCount.ToString();
	}

	void Update () {
		if(type == PressedType.PressedPlus)
		{
			// After the 0.5 s hold delay, the value steps once per frame, not once per fixed
			// interval.
			if(Time.realtimeSinceStartup - PressedTime > 0.5f)
			{
			   	Count += mDelta;
				// The setter runs twice, once unclamped and once clamped. From 98 with a delta of
				// 5, it goes to 103 and then to 99, and onCountUpdate fires for both.
				Count = Mathf.Min(mMax,Count);
				label.text = Count.ToString();
			}
			
		}else if(type == PressedType.pressedMinus)
		{
			if(Time.realtimeSinceStartup - PressedTime > 0.5f)
			{
			   	Count -= mDelta;
				Count = Mathf.Max(mMin,Count);
				label.text = Count.ToString();
			}
		}
	}
	
	//按钮回调
	private void OnButtonClickHandler(GameObject go)
	{
		if(go == BtnPlus.gameObject)
		{
			Count += mDelta;	
			Count = Mathf.Min(mMax,Count);
		}
		else if(go == BtnMinus.gameObject)
		{
			Count -= mDelta;	
			Count = Mathf.Max(mMin,Count);
		}
		else if(go == BtnMax.gameObject)
		{
			Count = mMax;
		}
		label.text = Count.ToString();
	}
	
	private void OnPressHandler(GameObject go, bool isPressed)
	{
		if(isPressed)
		{
			if(go == BtnPlus.gameObject)
			{
				type = PressedType.PressedPlus;
				PressedTime = Time.realtimeSinceStartup;
			}else if(go == BtnMinus.gameObject)
			{
				type = PressedType.pressedMinus;
				PressedTime = Time.realtimeSinceStartup;
			}
		}else
		{
			// Any release clears the state, whichever button was pressed.
			type = PressedType.None;
			PressedTime = -1;
		}
	}
}
