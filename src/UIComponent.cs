using UnityEngine;

/// <summary>
/// 组件的基类。
/// </summary>
public abstract class UIComponent : UIWidgetContainer {

	/// <summary>
	/// The depth used for rendering. This is overriden by children for custom behaviour.
	/// </summary>
	
	[HideInInspector][SerializeField] protected int mDepth = 0;

	/// <summary>
	/// Atlas to source sprites from.
	/// </summary>
	
	public abstract UIAtlas atlas { get; }

	/// <summary>
	/// The depth used for rendering. This is overriden by children for custom behaviour.
	/// </summary>
	
	public int depth
	{
		get
		{
			return mDepth;
		}

		set
		{
			// The hook fires only on a real change.
			if (mDepth != value)
			{
				mDepth = value;
				OnDepthChanged();
			}
		}
	}
	
	/// <summary>
	/// Notification triggered when the depth changes.
	/// </summary>
	
	protected virtual void OnDepthChanged () {}
}
