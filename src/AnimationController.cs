using UnityEngine;

/// <summary>
/// Plays a model's clips by their Heromovement columns (DB.HEROMOVEMENT_*): the row is the one of
/// MovementId, the cell holds the clip name. A clip other than idle and death is followed by the
/// idle clip once it has played through. PlayAnim does nothing for an object without this
/// component or without an Animation.
/// </summary>
public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// The clips PlayAnim(GameObject) picks from: the actions a model shows off when tapped.
	/// </summary>
	private static readonly int[] RandomColumns = new int[]
	{
		DB.HEROMOVEMENT_ATTTACK, DB.HEROMOVEMENT_SKILL, DB.HEROMOVEMENT_WIN,
		DB.HEROMOVEMENT_SPECIAL1, DB.HEROMOVEMENT_SPECIAL2, DB.HEROMOVEMENT_SPECIAL3,
	};

	public int MovementId;

	private Animation mAnimation;
	// Time.time at which the current clip ends and idle follows; negative when nothing follows.
	private float idleAt = -1;

	public static void PlayAnim(GameObject go)
	{
		AnimationController controller = Get(go);
		if (controller == null)
		{
			return;
		}

		System.Collections.Generic.List<int> columns = new System.Collections.Generic.List<int>();
		foreach (int column in RandomColumns)
		{
			if (controller.HasClip(column))
			{
				columns.Add(column);
			}
		}
		if (columns.Count > 0)
		{
			controller.Play(columns[Random.Range(0, columns.Count)], true);
		}
	}

	public static void PlayAnim(GameObject go, int index, bool forceRestart = true)
	{
		AnimationController controller = Get(go);
		if (controller != null)
		{
			controller.Play(index, forceRestart);
		}
	}

	private static AnimationController Get(GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		AnimationController controller = go.GetComponent<AnimationController>();
		if (controller == null || controller.Model == null)
		{
			return null;
		}
		return controller;
	}

	private Animation Model
	{
		get
		{
			if (mAnimation == null)
			{
				mAnimation = GetComponent<Animation>();
				if (mAnimation == null)
				{
					mAnimation = GetComponentInChildren<Animation>();
				}
			}
			return mAnimation;
		}
	}

	private string ClipName(int column)
	{
		string[] row = DataBase.SelectWhere(DB.HEROMOVEMENT_TABLE_NAME, MovementId);
		if (row == null || column < 0 || column >= row.Length || string.IsNullOrEmpty(row[column]))
		{
			return null;
		}
		return row[column];
	}

	private bool HasClip(int column)
	{
		string clip = ClipName(column);
		return clip != null && Model[clip] != null;
	}

	private void Play(int column, bool forceRestart)
	{
		string clip = ClipName(column);
		if (clip == null || Model[clip] == null)
		{
			return;
		}
		if (!forceRestart && Model.IsPlaying(clip))
		{
			return;
		}

		Model.Stop();
		Model.Play(clip);

		bool holds = column == DB.HEROMOVEMENT_IDLE || column == DB.HEROMOVEMENT_DIE;
		AnimationState state = Model[clip];
		float speed = state.speed > 0 ? state.speed : 1;
		idleAt = holds ? -1 : Time.time + state.length / speed;
	}

	void Update()
	{
		if (idleAt >= 0 && Time.time >= idleAt)
		{
			idleAt = -1;
			Play(DB.HEROMOVEMENT_IDLE, true);
		}
	}
}
