/*
 * Shows one map stage marker whose sprites depend on its type and on whether its Progress has
 * reached BattleGlobe's duplicateProgress.
 */
using UnityEngine;

public class UIMapPoint : MonoBehaviour
{
	public enum PointType
	{
		NORMAL = 0,
		NO_LEVEL = 1,
		BOSS = 2
	}

	[SerializeField]
	private PointType _pintType;

	public int Progress;

	/// <summary>
	/// The setter redraws only on a real change, so callers that change Progress must call
	/// UpdateIcon themselves.
	/// </summary>
	public PointType pintType
	{
		get
		{
			return _pintType;
		}
		set
		{
			if (_pintType != value)
			{
				_pintType = value;
				UpdateIcon();
			}
		}
	}

	public void UpdateIcon()
	{
		UISprite bgSprite = base.transform.FindChild("guanka_normal_bg").GetComponent<UISprite>();
		UISprite iconSprite = base.transform.FindChild("guanka_normal").GetComponent<UISprite>();
		int duplicateProgress = BattleGlobe.GetInstance().duplicateProgress;
		switch (_pintType)
		{
		case PointType.NORMAL:
			bgSprite.spriteName = "zd_guanqia_yibanguanqia_di";
			// A Progress at or beyond duplicateProgress uses the type's default sprite, and a
			// lower Progress uses the green variant. Both sprites are then resized to their native
			// pixel size.
			if (Progress >= duplicateProgress)
			{
				iconSprite.spriteName = "zd_guanqia_yibanguanqia";
			}
			else
			{
				iconSprite.spriteName = "greenSmall";
			}
			break;
		case PointType.NO_LEVEL:
			bgSprite.spriteName = "zd_guanqia_shijianguanqia_di";
			if (Progress >= duplicateProgress)
			{
				iconSprite.spriteName = "zd_guanqia_shijianguanqia";
			}
			else
			{
				iconSprite.spriteName = "greenJiantou";
			}
			break;
		case PointType.BOSS:
			bgSprite.spriteName = "zd_guanqia_bossguanqia_di";
			if (Progress >= duplicateProgress)
			{
				iconSprite.spriteName = "zd_guanqia_bossguanqia";
			}
			else
			{
				iconSprite.spriteName = "greenBig";
			}
			break;
		}
		bgSprite.MakePixelPerfect();
		iconSprite.MakePixelPerfect();
	}
}
