// Stand-in for NGUI's EventDelegate: a callback kept in a list (a tween's onFinished, an input's onSubmit).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private Callback mCallback;

	/// <summary>Removed from its list after it runs once.</summary>
	internal bool oneShot;

	internal EventDelegate(Callback call)
	{
		mCallback = call;
	}

	internal bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>Adds the callback unless the list already holds it; returns the list's entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate existing = list[i];
			if (existing != null && existing.mCallback == callback) return existing;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate ed = list[i];
			if (ed != null && ed.mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>Runs every entry of the list in order; one-shot entries are removed before they run.</summary>
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may add to or clear the list, so a copy is walked.
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
		{
			EventDelegate ed = copy[i];
			if (ed == null) continue;
			if (ed.oneShot) list.Remove(ed);
			ed.Execute();
		}
	}
}
