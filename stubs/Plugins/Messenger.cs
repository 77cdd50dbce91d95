// Stand-in for the Unity wiki's Messenger: a static hub of named messages with listeners; Cleanup drops every listener (MessengerHelper calls it when its object goes away).
using System;
using System.Collections.Generic;

public static class Messenger
{
	private static Dictionary<string, Action> eventTable = new Dictionary<string, Action>();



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
