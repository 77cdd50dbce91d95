using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Keeps listeners by event type and calls them when an event of that type is dispatched.
/// Listeners run in order of priority (higher first), then in the order they were added; adding
/// the same listener twice for a type keeps the first registration. A weak registration does not
/// keep the listener's object alive: it is dropped once that object is collected.
/// </summary>
public class EventDispatcher : IEventDispatcher
{
	private class Listener
	{
		public Action<BaseEvent> strong;
		public WeakReference target;
		public MethodInfo method;
		public int priority;

		public Action<BaseEvent> Get()
		{
			if (strong != null)
			{
				return strong;
			}
			object obj = target.Target;
			if (obj == null)
			{
				return null;
			}
			return (Action<BaseEvent>)Delegate.CreateDelegate(typeof(Action<BaseEvent>), obj, method);
		}

		public bool Is(Action<BaseEvent> listener)
		{
			if (strong != null)
			{
				return strong.Equals(listener);
			}
			return listener.Method == method && ReferenceEquals(listener.Target, target.Target);
		}
	}

	private Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

	public void AddEventListener(string type, Action<BaseEvent> listener)
	{
		AddEventListener(type, listener, 0, false);
	}

	public void AddEventListener(string type, Action<BaseEvent> listener, int priority, bool useWeakReference)
	{
		if (listener == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(type, out list))
		{
			list = new List<Listener>();
			listeners[type] = list;
		}

		foreach (Listener item in list)
		{
			if (item.Is(listener))
			{
				return;
			}
		}

		Listener entry = new Listener();
		entry.priority = priority;
		// A static method or a combined delegate has no single object to watch, so it is kept strongly.
		if (useWeakReference && listener.Target != null && listener.GetInvocationList().Length == 1)
		{
			entry.target = new WeakReference(listener.Target);
			entry.method = listener.Method;
		}
		else
		{
			entry.strong = listener;
		}

		int index = list.Count;
		while (index > 0 && list[index - 1].priority < priority)
		{
			index--;
		}
		list.Insert(index, entry);
	}

	public void RemoveEventListener(string type, Action<BaseEvent> listener)
	{
		List<Listener> list;
		if (listener == null || !listeners.TryGetValue(type, out list))
		{
			return;
		}

		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Is(listener))
			{
				list.RemoveAt(i);
				break;
			}
		}

		if (list.Count == 0)
		{
			listeners.Remove(type);
		}
	}

	/// <summary>
	/// Removes every listener of the type, or of every type when type is null.
	/// </summary>
	public void RemoveEventListeners(string type = null)
	{
		if (type == null)
		{
			listeners.Clear();
		}
		else
		{
			listeners.Remove(type);
		}
	}

	public bool HasEventListener(string type)
	{
		List<Listener> list;
		if (!listeners.TryGetValue(type, out list))
		{
			return false;
		}

		foreach (Listener item in list)
		{
			if (item.strong != null || item.target.IsAlive)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Calls the listeners registered for the event's type when the dispatch starts. One that is
	/// removed by an earlier listener during the dispatch is not called; one added during the
	/// dispatch waits for the next event.
	/// </summary>
	public void DispatchEvent(BaseEvent evt)
	{
		List<Listener> list;
		if (evt == null || evt.Type == null || !listeners.TryGetValue(evt.Type, out list))
		{
			return;
		}

		evt.Target = this;

		Listener[] snapshot = list.ToArray();
		foreach (Listener item in snapshot)
		{
			// Looked up again each time: a listener may have removed others, or all of them.
			List<Listener> current;
			if (!listeners.TryGetValue(evt.Type, out current) || !current.Contains(item))
			{
				continue;
			}

			Action<BaseEvent> listener = item.Get();
			if (listener == null)
			{
				current.Remove(item);
				if (current.Count == 0)
				{
					listeners.Remove(evt.Type);
				}
				continue;
			}

			listener(evt);
		}
	}
}
