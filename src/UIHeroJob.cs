/*
 * Shows one job icon sprite on this object, chosen by job number. It reuses or adds a UISprite and
 * keeps that sprite's depth equal to the component depth.
 */
using UnityEngine;

/// <summary>
/// 调用示例：从第1个职业至第8个职业，_job=1至8
/// </summary> 
[ExecuteInEditMode]
public class UIHeroJob : UIComponent {
	[SerializeField] private bool _isEquip;
	[SerializeField] bool isGenerate;
	
	[SerializeField] [Range(0, 8)] private int _job = 1;
	[SerializeField] private bool _isLittle = true;

	/// 职业
	public int job
	{
		get{
			return _job;
		}
		set{
			// Negative values and the current value are ignored. Only the inspector Range limits
			// the upper end.
			if(_job != value && value >= 0)
			{
				_job = value;
				Generate();
			}
		}
	}

	/// <summary>
	/// All child sprites follow the component depth.
	/// </summary>
	protected override void OnDepthChanged()
	{
		UISprite[] sprs = this.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite spr in sprs)
		{
			spr.depth = mDepth;
		}
	}

	/// 组件的图集
	public override UIAtlas atlas{
		get{
			return Assets.Load("UI/Common/LayoutAtlas", typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
		}
	}

	private void Generate()
	{
		// The equip flag takes priority over the small flag when the sprite name is picked.
		string name = (_isEquip ? "equip_" : (_isLittle ? "yx_zhiye_tubiao_xiao_" : "yx_zhiye_tubiao_")) + _job.ToString();
		
		UISprite sprite= this.gameObject.GetComponent<UISprite>();
		// An existing UISprite is reused, so repeated calls do not stack components.
		if(sprite == null) {

			sprite = this.gameObject.AddComponent<UISprite>();
			sprite.type = UISprite.Type.Simple;
		}
		sprite.atlas = this.atlas;
		sprite.spriteName = name;
		sprite.MakePixelPerfect();
		sprite.depth = mDepth;
	}
}
