using UnityEngine;

/// <summary>
/// The idle drift of the homeworld camera: while IsRunning, the camera this sits on glides
/// sideways at a slow even speed, turning back at RANGE units either side of the default camera
/// position (HomeworldCameraController.camPos). Anything that moves the camera on purpose stops it
/// first. Terminate stops it for good and removes it.
/// </summary>
public class HomeworldScroll : MonoBehaviour
{
	public const float RANGE = 4f;
	public const float SPEED = 0.5f;

	public bool IsRunning = false;

	private float direction = 1f;

	void Update()
	{
		if (!IsRunning)
		{
			return;
		}

		Vector3 position = transform.localPosition;
		float min = HomeworldCameraController.camPos.x - RANGE;
		float max = HomeworldCameraController.camPos.x + RANGE;
		position.x += direction * SPEED * Time.deltaTime;
		if (position.x >= max)
		{
			position.x = max;
			direction = -1f;
		}
		else if (position.x <= min)
		{
			position.x = min;
			direction = 1f;
		}
		transform.localPosition = position;
	}

	public void Terminate()
	{
		IsRunning = false;
		Destroy(this);
	}
}
