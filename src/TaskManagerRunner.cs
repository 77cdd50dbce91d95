using UnityEngine;

/// <summary>
/// Drives TaskManager: it sits on the hidden object TaskManager makes and ticks it each frame.
/// </summary>
public class TaskManagerRunner : MonoBehaviour
{
	void Update()
	{
		TaskManager.Tick(Time.deltaTime, Time.unscaledDeltaTime);
	}
}
