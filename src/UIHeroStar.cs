/*
 * Draws a row of star sprites under a child named "stars", rebuilt from scratch whenever the star
 * count, the lit count or the hole flag changes through Set. Stars are placed side by side by
 * width, and the whole row can then be shifted to left, centre or right alignment using its
 * measured bounds.
 */
using UnityEngine;

/// <summary>
/// 使用示例：
/// spaceSelect.Set(5, 1, true);//黑洞
/// spaceSelect.Set(7, 3);
/// </summary> 
[ExecuteInEditMode]
public class UIHeroStar : UIComponent {
	[SerializeField] Align _align;
	[SerializeField] private int _maxStar;
	[SerializeField] private int _currentStar;
	[SerializeField] private bool _isHole = false;

	[SerializeField] bool isGenerate;

	private bool mConvert;

	/// 属性
	public int maxStar{
		get{
			return _maxStar;
		}
		set{
			// Both property setters go through Set, so they share its clamping and the check for
			// unchanged values.
			Set(value, _currentStar, _isHole);
		}
	}
	/// 属性
	public int currentStar{
		get{
			return _currentStar;
		}
		set{
			Set(_maxStar, value, _isHole);
		}
	}

	/// <summary>
	/// The path matches the names given in UpdateStarLevel, so the index is zero-based and valid
	/// only below maxStar.
	/// </summary>
	public GameObject GetStar(int index)
	{
		return ObjectUtil.Find("stars/" + index.ToString(), gameObject);
	}

	/// <summary>
	/// Change星星的数量
	/// </summary>
	public void Set(int maxStar, int currentStar, bool isHole = false)
	{
		if(maxStar < 0) maxStar = 0;
		if(currentStar < 0) currentStar = 0;

		// No rebuild happens when nothing changed.
		if(maxStar == _maxStar && currentStar == _currentStar && _isHole == isHole)
			return;

		_isHole = isHole;
		_maxStar = maxStar;
		_currentStar = currentStar;

		UpdateStarLevel();
	}
	
	/// 组件的图集
	public override UIAtlas atlas{
		get{
			return Assets.Load("UI/Common/LayoutAtlas", typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
		}
	}

	protected override void OnDepthChanged()
	{
		UISprite[] sprs = this.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite spr in sprs)
		{
			spr.depth = mDepth;
		}
	}

	private void UpdateStarLevel()
	{
		Function.DestroyChildren(transform);
		
		GameObject starGO = NGUITools.AddChild(gameObject);
		starGO.name = "stars";
		
		//点亮的星星数
		int starsOn = _currentStar;
		int starsMax = _maxStar;

		Vector3 starPosition = Vector3.zero;

		UIAtlas starAtlas = atlas;
		//生成星星
		for(int i = 0; i <starsMax; i++)
		{
			// The lit sprite depends on the hole flag. Once starsOn runs out, the remaining slots
			// use the unlit sprite, so with 5 max and 3 current, stars 0 to 2 are lit and 3 to 4
			// are not. A current count above max lights every star.
			string sprName = _isHole ? "yx_xingxing_aocao" : "zjm_xingxing_1";

			if(starsOn-- <= 0)
			{
				sprName = "zjm_xingxing_2";
			}

			UISprite star = NGUITools.AddSprite(starGO, starAtlas, sprName);
			star.depth = mDepth;
			star.name = i.ToString();
			star.MakePixelPerfect();
			star.transform.localPosition = starPosition;
			
			// Advancing by each star's width keeps the stars edge to edge.
			starPosition.x += star.width;
		}
		
		//对齐
		if(_align != Align.None)
		{
			Vector3 alignPosition = starGO.transform.localPosition;

			Bounds scaleBounds = NGUIMath.CalculateRelativeWidgetBounds(starGO.transform);
			
			switch(_align)
			{
				case Align.Left:
					alignPosition.x = -scaleBounds.min.x;break;
				case Align.Center:
					// With bounds from 0 to 100, Center moves the row to -50, so it straddles this
					// object's origin.
					alignPosition.x = -(scaleBounds.min.x + scaleBounds.max.x)/2;break;
				case Align.Right:
					alignPosition.x = -scaleBounds.max.x;break;
			}
			
			starGO.transform.localPosition = alignPosition;
		}
	}

	private enum Align{
		None,
		Left,
		Center,
		Right
	}
}
