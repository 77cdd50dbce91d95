/*
 * Shows a power or experience level as a row of child squares, ordered by position. Init collects
 * and sorts the children. MaxValue splits the range into equal steps per square, and Progress maps
 * a raw value to PowerProgress. UpdateProgress then turns squares on or off; in exp mode it also
 * fills the current square's progress bar with Exp/ExpMax.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UISquares : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public UISquares.Arrangement arrangement = UISquares.Arrangement.Vertical;

	public float padding = 10f;

	public bool generateNow;

	public int depth;

	private List<Transform> tList = new List<Transform>();

	/// <summary>
	/// Starts at -1 so the first Progress assignment is not skipped as unchanged.
	/// </summary>
	private float progress = -1f;

	public bool IsExpMode;

	private int Exp;

	private int ExpMax;

	private float maxValue;

	private float minValue;

	private float powerPer;

	private int powerMax;

	private int powerProgress;

	private List<GameObject> list;

	/// <summary>
	/// Clamps the value to [min, max] and divides by the step size. Normal mode floors the result
	/// and exp mode rounds it up. For example, with max 100 and 10 squares the step is 10, so 35
	/// gives level 3 normally and 4 in exp mode. A value near zero gives -1 normally and 0 in exp
	/// mode.
	/// </summary>
	public float Progress
	{
		set
		{
			if (!Mathf.Approximately(this.progress, value))
			{
				this.progress = Mathf.Max(this.minValue, Mathf.Min(this.maxValue, value));
				float num = this.progress / this.powerPer;
				if (Mathf.Approximately(num, 0f))
				{
					this.PowerProgress = ((!this.IsExpMode) ? -1 : 0);
				}
				else
				{
					this.PowerProgress = (this.IsExpMode ? Mathf.CeilToInt(num) : Mathf.FloorToInt(num));
				}
			}
		}
	}

	public float MaxValue
	{
		get
		{
			return Mathf.Max(this.maxValue, this.minValue);
		}
		set
		{
			if (this.maxValue != value)
			{
				this.maxValue = value;
				// Step size per square; it depends on powerMax, which Init sets from the child
				// count.
				this.powerPer = this.maxValue / ((float)this.powerMax * 1f);
			}
		}
	}

	public float MinValue
	{
		get
		{
			return Mathf.Min(this.minValue, this.maxValue);
		}
		set
		{
			if (this.minValue != value)
			{
				this.minValue = value;
				this.UpdateProgress();
			}
		}
	}

	public int PowerMax
	{
		get
		{
			return this.powerMax;
		}
	}

	public int PowerProgress
	{
		get
		{
			return this.powerProgress;
		}
		set
		{
			if (this.powerProgress != value)
			{
				// Clamped to [-1, powerMax] in normal mode and [0, powerMax] in exp mode.
				this.powerProgress = Mathf.Max((!this.IsExpMode) ? -1 : 0, Mathf.Min(this.powerMax, value));
				this.UpdateProgress();
			}
		}
	}

	public void RefreshExpMode(float max, int progress, int exp, int expMax)
	{
		this.IsExpMode = true;
		this.Exp = exp;
		this.ExpMax = expMax;
		this.MaxValue = max;
		this.Progress = (float)progress;
		this.UpdateProgress();
	}

	public void Init()
	{
		this.list = new List<GameObject>();
		this.powerMax = base.transform.childCount;
		for (int i = 0; i < this.powerMax; i++)
		{
			this.list.Add(base.transform.GetChild(i).gameObject);
		}
		if (this.arrangement == UISquares.Arrangement.Vertical)
		{
			// Sorts by ascending y (or x below), so index 0 is the lowest or leftmost square and
			// squares fill from that end.
			this.list.Sort((GameObject y1, GameObject y2) => y1.transform.localPosition.y.CompareTo(y2.transform.localPosition.y));
		}
		else
		{
			this.list.Sort((GameObject x1, GameObject x2) => x1.transform.localPosition.x.CompareTo(x2.transform.localPosition.x));
		}
	}

	private void UpdateProgress()
	{
		for (int i = 0; i < this.list.Count; i++)
		{
			if (this.IsExpMode)
			{
				// Exp mode shows squares up to and including the current level; normal mode below
				// shows only those strictly under it. Level 3 thus lights four squares in exp mode
				// and three otherwise.
				if (i <= this.powerProgress)
				{
					NGUITools.SetActive(this.list[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(this.list[i].gameObject, false);
				}
				UIProgressBar component = this.list[i].gameObject.GetComponent<UIProgressBar>();
				if (component != null)
				{
					if (i == this.powerProgress)
					{
						component.value = (float)this.Exp * 1f / (float)this.ExpMax * 1f;
						// A nearly empty bar is hidden; below 0.003 its alpha drops to 0.
						component.alpha = ((component.value >= 0.003f) ? 1f : 0f);
					}
					else
					{
						if (i < this.powerProgress)
						{
							component.alpha = 1f;
						}
						component.value = 1f;
					}
				}
			}
			else
			{
				if (i < this.powerProgress)
				{
					NGUITools.SetActive(this.list[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(this.list[i].gameObject, false);
				}
			}
		}
	}
}
