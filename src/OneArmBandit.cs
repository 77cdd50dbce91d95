/*
 * Runs a one-arm-bandit minigame: the player drags a ball down a slot, and the pull distance sets
 * a UISquares power level, which picks the arm sprite and adds to each reel's start speed. On
 * release, Play spins the three Bandit reels and calls httpRequest; the result later comes back
 * through HttpRequestHandler, which sets each reel's target icon and slow-down rate. Each reel
 * calls OnFinished when it stops. Once all three are over, the loop sound stops and
 * delayRequestHandler gets the stored result. mIsRunning blocks dragging and releasing while the
 * reels spin.
 */
using System;
using UnityEngine;

public class OneArmBandit : MonoBehaviour
{
	/// <summary>
	/// The nonzero values are the payout multipliers; NONE means no result has been received since
	/// the last Play.
	/// </summary>
	public enum ResultType
	{
		NONE,
		X1 = 1,
		X2 = 2,
		X5 = 5,
		X10 = 10,
		X20 = 20
	}

	public delegate void HttpRequest();

	public delegate void DelayRequestHandler(OneArmBandit.ResultType rt);

	public GameObject Ball;

	public GameObject Pos;

	public GameObject Arm1;

	public GameObject Arm2;

	public UISquares Power;

	public Bandit TurnTable1;

	public Bandit TurnTable2;

	public Bandit TurnTable3;

	private Vector3 cacheBallStartPos;

	private Transform cacheBallTrans;

	/// <summary>
	/// Icon names the reels can stop on. Each index is 0–2, as produced by GetRandomIndexX1,
	/// GetRandomIndexX20 and setResultIconName.
	/// </summary>
	public static string[] ResultIconNames = new string[]
	{
		"laohupic1",
		"laohupic2",
		"laohupic3"
	};

	private int pCount;

	private bool isDraging;

	private bool mIsRunning;

	public OneArmBandit.HttpRequest httpRequest;

	public OneArmBandit.DelayRequestHandler delayRequestHandler;

	public AudioSource audio;

	private OneArmBandit.ResultType mResultType;

	private bool mDisabled;

	public bool IsRunning
	{
		get
		{
			return this.mIsRunning;
		}
	}

	public bool disabled
	{
		set
		{
			this.mDisabled = value;
		}
	}

	/// <summary>
	/// Power.Init must run before MaxValue is set, because the MaxValue setter divides by the
	/// square count that Init reads. Init must also run before MinValue, whose setter walks the
	/// list that Init builds. The power range is the full drag distance from the ball's rest height
	/// down to Pos.
	/// </summary>
	private void Start()
	{
		this.cacheBallStartPos = this.Ball.transform.localPosition;
		UIEventListener.Get(this.Ball).onDrag = new UIEventListener.VectorDelegate(this.OnBallDrag);
		UIEventListener.Get(this.Ball).onPress = new UIEventListener.BoolDelegate(this.OnBallPress);
		this.cacheBallTrans = this.Ball.transform;
		this.Power.Init();
		this.Power.MaxValue = this.cacheBallStartPos.y - this.Pos.transform.localPosition.y;
		this.Power.MinValue = 0f;
		this.TurnTable1.onFinished = new Bandit.OnFinished(this.OnFinished);
		this.TurnTable2.onFinished = new Bandit.OnFinished(this.OnFinished);
		this.TurnTable3.onFinished = new Bandit.OnFinished(this.OnFinished);
	}

	/// <summary>
	/// Each frame, turns the ball's drop into a power level. Level 2 or lower shows Arm1, levels
	/// 3–6 show Arm2, and anything higher hides both. The panel is refreshed only when an arm
	/// actually changed.
	/// </summary>
	private void LateUpdate()
	{
		this.Power.Progress = this.cacheBallStartPos.y - this.cacheBallTrans.localPosition.y;
		bool flag = false;
		if (this.Power.PowerProgress <= 2f)
		{
			if (!this.Arm1.activeSelf)
			{
				this.Arm1.SetActive(true);
				flag = true;
			}
			if (this.Arm2.activeSelf)
			{
				this.Arm2.SetActive(false);
				flag = true;
			}
		}
		else if (this.Power.PowerProgress <= 6f)
		{
			if (this.Arm1.activeSelf)
			{
				this.Arm1.SetActive(false);
				flag = true;
			}
			if (!this.Arm2.activeSelf)
			{
				this.Arm2.SetActive(true);
				flag = true;
			}
		}
		else
		{
			if (this.Arm1.activeSelf)
			{
				this.Arm1.SetActive(false);
				flag = true;
			}
			if (this.Arm2.activeSelf)
			{
				this.Arm2.SetActive(false);
				flag = true;
			}
		}
		if (flag)
		{
			NGUITools.FindInParents<UIPanel>(base.gameObject).Refresh();
		}
	}

	/// <summary>
	/// The ball moves only while its current height lies between Pos and its start height. The new
	/// height is clamped to the same range. For example, with start 100, Pos 20, y 30 and delta
	/// -15, the ball ends at 20.
	/// </summary>
	private void OnBallDrag(GameObject go, Vector2 delta)
	{
		if (this.mIsRunning)
		{
			return;
		}
		if (!this.isDraging)
		{
			this.isDraging = true;
		}
		Vector3 localPosition = this.Ball.transform.localPosition;
		if (this.cacheBallStartPos.y >= localPosition.y && localPosition.y >= this.Pos.transform.localPosition.y)
		{
			this.Ball.transform.localPosition = new Vector3(localPosition.x, Mathf.Min(this.cacheBallStartPos.y, Mathf.Max(this.Pos.transform.localPosition.y, localPosition.y + delta.y)), localPosition.z);
		}
	}

	private void OnBallPress(GameObject go, bool state)
	{
		// Acts only on a release that follows a drag while the reels are idle; a plain tap does
		// nothing.
		if (!this.mIsRunning && this.isDraging && !state)
		{
			AudioManager.PlaySound("UI_SoundNormal1009");
			TweenPosition tweenPosition = TweenPosition.Begin(this.Ball, 0.2f, this.cacheBallStartPos);
			tweenPosition.method = UITweener.Method.EaseOut;
			// Play runs before httpRequest. A result delivered during that callback is therefore
			// not wiped when Play resets mResultType to NONE.
			if (!this.mDisabled)
			{
				this.Play();
				if (this.httpRequest != null)
				{
					this.httpRequest();
				}
			}
			else
			{
				UITransformerEvolution uITransformerEvolution = UIManager.Get<UITransformerEvolution>();
				if (uITransformerEvolution != null)
				{
					uITransformerEvolution.WarningBlink();
				}
			}
		}
	}

	/// <summary>
	/// Returns reel indices in which exactly two of the three match. The third index is redrawn
	/// while all three are equal or all differ. For example, {1,1,1} keeps rerolling until the
	/// third slot is 0 or 2.
	/// </summary>
	public static int[] GetRandomIndexX1()
	{
		int[] array = new int[3];
		array[0] = UnityEngine.Random.Range(0, 3);
		array[1] = UnityEngine.Random.Range(0, 3);
		array[2] = UnityEngine.Random.Range(0, 3);
		while ((array[0] == array[1] && array[1] == array[2]) || (array[0] != array[1] && array[0] != array[2] && array[1] != array[2]))
		{
			array[2] = UnityEngine.Random.Range(0, 3);
		}
		return array;
	}

	/// <summary>
	/// Every branch returns a permutation of 0, 1 and 2, so the three reels show three different
	/// icons.
	/// </summary>
	public static int[] GetRandomIndexX20()
	{
		int[] result = new int[]
		{
			0,
			1,
			2
		};
		int num = UnityEngine.Random.Range(0, 3);
		switch (num)
		{
		case 0:
			return new int[]
			{
				0,
				1,
				2
			};
		case 1:
			return new int[]
			{
				0,
				2,
				1
			};
		case 2:
			return new int[]
			{
				1,
				0,
				2
			};
		case 3:
			return new int[]
			{
				1,
				2,
				0
			};
		case 4:
			return new int[]
			{
				2,
				0,
				1
			};
		case 5:
			return new int[]
			{
				2,
				1,
				0
			};
		default:
			return result;
		}
	}

	/// <summary>
	/// X1 gives one matching pair, X2/X5/X10 give three identical icons (indices 0, 1, 2
	/// respectively), and X20 gives three distinct icons. NONE leaves the icons unchanged but still
	/// sets each reel's SpeedDelta to a random value in [0.5, 1).
	/// </summary>
	public void HttpRequestHandler(OneArmBandit.ResultType result)
	{
		this.mResultType = result;
		switch (result)
		{
		case OneArmBandit.ResultType.X1:
		{
			int[] randomIndexX = OneArmBandit.GetRandomIndexX1();
			this.TurnTable1.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX[0]];
			this.TurnTable2.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX[1]];
			this.TurnTable3.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX[2]];
			break;
		}
		case OneArmBandit.ResultType.X2:
			this.setResultIconName(0);
			break;
		case OneArmBandit.ResultType.X5:
			this.setResultIconName(1);
			break;
		case OneArmBandit.ResultType.X10:
			this.setResultIconName(2);
			break;
		case OneArmBandit.ResultType.X20:
		{
			int[] randomIndexX2 = OneArmBandit.GetRandomIndexX20();
			this.TurnTable1.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX2[0]];
			this.TurnTable2.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX2[1]];
			this.TurnTable3.ResultIconName = OneArmBandit.ResultIconNames[randomIndexX2[2]];
			break;
		}
		}
		this.TurnTable1.SpeedDelta = UnityEngine.Random.Range(0.5f, 1f);
		this.TurnTable2.SpeedDelta = UnityEngine.Random.Range(0.5f, 1f);
		this.TurnTable3.SpeedDelta = UnityEngine.Random.Range(0.5f, 1f);
	}

	private void setResultIconName(int index)
	{
		this.TurnTable1.ResultIconName = OneArmBandit.ResultIconNames[index];
		this.TurnTable2.ResultIconName = OneArmBandit.ResultIconNames[index];
		this.TurnTable3.ResultIconName = OneArmBandit.ResultIconNames[index];
	}

	public void DestroyAudio()
	{
		if (this.audio != null)
		{
			UnityEngine.Object.Destroy(this.audio);
		}
	}

	/// <summary>
	/// Replaces any earlier spin sound and clears the previous result and drag flag. Each reel
	/// starts at 5–7 plus the power level; at power 4, for example, that is 9–11. Both finish flags
	/// are reset so OnFinished waits for all three reels again.
	/// </summary>
	public void Play()
	{
		this.DestroyAudio();
		this.audio = AudioManager.PlaySound("UI_SoundNormal15", true, false);
		this.mResultType = OneArmBandit.ResultType.NONE;
		this.isDraging = false;
		this.mIsRunning = true;
		this.TurnTable1.Speed = UnityEngine.Random.Range(5f, 7f) + this.Power.PowerProgress;
		this.TurnTable2.Speed = UnityEngine.Random.Range(5f, 7f) + this.Power.PowerProgress;
		this.TurnTable3.Speed = UnityEngine.Random.Range(5f, 7f) + this.Power.PowerProgress;
		this.TurnTable1.isFinished = false;
		this.TurnTable2.isFinished = false;
		this.TurnTable3.isFinished = false;
		this.TurnTable1.isOver = false;
		this.TurnTable2.isOver = false;
		this.TurnTable3.isOver = false;
	}

	/// <summary>
	/// Every reel calls this when it stops. Only the call that finds all three isOver flags set
	/// ends the round and reports the result.
	/// </summary>
	private void OnFinished()
	{
		if (this.TurnTable1.isOver && this.TurnTable2.isOver && this.TurnTable3.isOver)
		{
			if (this.audio != null)
			{
				UnityEngine.Object.Destroy(this.audio);
			}
			this.mIsRunning = false;
			if (this.delayRequestHandler != null)
			{
				this.delayRequestHandler(this.mResultType);
			}
		}
	}
}
