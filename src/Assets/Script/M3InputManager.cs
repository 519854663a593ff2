using UnityEngine;

/// <summary>
/// Reads the player's input, a touch or the mouse, for the board: pressed, held and released.
/// </summary>
public class M3InputManager : MonoBehaviour
{
	protected Camera inputCamera;

	public void Init(Camera camera)
	{
		inputCamera = camera;
	}

	public bool GetInputPressed()
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).phase == TouchPhase.Began;

		return Input.GetMouseButtonDown(0);
	}

	public bool GetInputHold()
	{
		if (Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
		}

		return Input.GetMouseButton(0);
	}

	public bool GetInputReleased()
	{
		if (Input.touchCount > 0)
		{
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}

		return Input.GetMouseButtonUp(0);
	}
}
