using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers run from the engine's frames: Timeout runs an action once after a delay in
/// milliseconds (by default on the next frame), Interval every so many milliseconds (count
/// times, or until removed when count is 0), EnterFrame every frame. Each call returns a handle
/// (never 0) for Remove. A due timer runs at most once a frame, in the order the timers were
/// made. Time is game time scaled by Time.timeScale when ignoreTimeScale is false, unscaled time
/// otherwise. The frames come from a hidden TaskManagerRunner object that survives scene loads
/// and is made on first use.
/// </summary>
public static class TaskManager
{
	private class Task
	{
		public int id;
		public Action action;
		public float interval;
		public float next;
		public int count;
		public bool ignoreTimeScale;
		public bool everyFrame;
	}

	private static int lastId = 0;
	private static List<Task> tasks = new List<Task>();
	private static TaskManagerRunner runner;
	private static bool hadRunner = false;
	private static float scaledTime = 0;
	private static float realTime = 0;

	public static int Timeout(Action action, int delay = 0, bool ignoreTimeScale = true)
	{
		return Add(action, delay, 1, ignoreTimeScale, false);
	}

	public static int Interval(Action action, int interval, bool ignoreTimeScale = true)
	{
		return Add(action, interval, 0, ignoreTimeScale, false);
	}

	public static int Interval(Action action, int interval, int count, bool ignoreTimeScale = true)
	{
		return Add(action, interval, count, ignoreTimeScale, false);
	}

	public static int EnterFrame(Action action)
	{
		return Add(action, 0, 0, true, true);
	}

	/// <summary>
	/// Stops the timer of the handle and sets the handle to 0.
	/// </summary>
	public static void Remove(ref int handle)
	{
		int id = handle;
		tasks.RemoveAll(task => task.id == id);
		handle = 0;
	}

	/// <summary>
	/// Stops every timer that runs this action.
	/// </summary>
	public static void Remove(Action action)
	{
		tasks.RemoveAll(task => task.action == action);
	}

	private static int Add(Action action, int milliseconds, int count, bool ignoreTimeScale, bool everyFrame)
	{
		EnsureRunner();

		Task task = new Task();
		task.id = ++lastId;
		task.action = action;
		task.interval = Mathf.Max(0, milliseconds) / 1000f;
		task.count = count;
		task.ignoreTimeScale = ignoreTimeScale;
		task.everyFrame = everyFrame;
		task.next = (ignoreTimeScale ? realTime : scaledTime) + task.interval;
		tasks.Add(task);
		return task.id;
	}

	private static void EnsureRunner()
	{
		if (runner != null)
		{
			return;
		}

		// A runner that existed and is gone was destroyed by an engine reset: its timers belong
		// to the world that was reset.
		if (hadRunner)
		{
			tasks.Clear();
			scaledTime = 0;
			realTime = 0;
		}

		GameObject go = new GameObject("TaskManager");
		go.hideFlags = HideFlags.HideAndDontSave;
		UnityEngine.Object.DontDestroyOnLoad(go);
		runner = go.AddComponent<TaskManagerRunner>();
		hadRunner = true;
	}

	/// <summary>
	/// Called by the runner once a frame.
	/// </summary>
	internal static void Tick(float deltaTime, float unscaledDeltaTime)
	{
		scaledTime += deltaTime;
		realTime += unscaledDeltaTime;

		Task[] snapshot = tasks.ToArray();
		foreach (Task task in snapshot)
		{
			// An earlier action may have removed this one.
			if (!tasks.Contains(task))
			{
				continue;
			}

			float now = task.ignoreTimeScale ? realTime : scaledTime;
			if (!task.everyFrame && task.next > now)
			{
				continue;
			}

			if (task.count > 0 && --task.count == 0)
			{
				tasks.Remove(task);
			}
			else
			{
				task.next = Mathf.Max(task.next + task.interval, now);
			}

			try
			{
				task.action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
