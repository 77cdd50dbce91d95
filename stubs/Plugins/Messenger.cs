// Stand-in for the Unity wiki's Messenger: a static hub of named messages with listeners; Cleanup drops every listener (MessengerHelper calls it when its object goes away).
using System;
using System.Collections.Generic;

public static class Messenger
{
	private static Dictionary<string, Action> eventTable = new Dictionary<string, Action>();

	public static void AddListener(string eventType, Action handler)
	{
		Action current;
		eventTable.TryGetValue(eventType, out current);
		eventTable[eventType] = current + handler;
	}

	public static void RemoveListener(string eventType, Action handler)
	{
		Action current;
		if (eventTable.TryGetValue(eventType, out current))
		{
			current -= handler;
			if (current == null)
			{
				eventTable.Remove(eventType);
			}
			else
			{
				eventTable[eventType] = current;
			}
		}
	}

	public static void Broadcast(string eventType)
	{
		Action current;
		if (eventTable.TryGetValue(eventType, out current))
		{
			current();
		}
	}

	public static void Cleanup()
	{
		eventTable.Clear();
	}
}
