using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCPinchZoom : MonoBehaviour
{

	[SerializeField]
	private List<Camera> affectedCameras;

	[SerializeField]
	private float			maxOrthoSize = 8f;

	[SerializeField]
	private float			smallestOrthoSize = 5f;

	[SerializeField]
	private float			autoZoomMaxValue = 11f;

	[SerializeField]
	private float			autoZoomDuration = 3f;

	[SerializeField]
	private float			autoZoomDelay = 2.25f;

	public float			orthoZoomSpeed = 0.006f;

	private float previousDistance = 0.0f;

	private void Start()
	{

	}

	/// <summary>
	/// Only the first camera moves, but every camera's size changes. Its x and y are zeroed and all
	/// sizes jump to autoZoomMaxValue. After autoZoomDelay the sizes tween to smallestOrthoSize
	/// while the first camera moves to targetPosition, both over autoZoomDuration.
	/// </summary>
	public void ZoomOutToZoomIn(Vector3 targetPosition, System.Action callback)
	{
		//x and y need to be 0 to go anywhere
		Vector3 newPosition = affectedCameras [0].transform.position;
		newPosition.x = newPosition.y = 0;
		affectedCameras [0].transform.position = newPosition;

		foreach (Camera cam in affectedCameras)
		{
			cam.orthographicSize = autoZoomMaxValue;
		}

		StartCoroutine (DelayedZooming (targetPosition, callback));
	}

	private IEnumerator DelayedZooming(Vector3 targetPosition, System.Action callback)
	{
		yield return new WaitForSeconds (autoZoomDelay);

		foreach (Camera cam in affectedCameras)
		{
			TweenParms parms = new TweenParms ();
			parms.Prop ("orthographicSize", smallestOrthoSize);
			parms.Ease (EaseType.Linear);

			HOTween.To (cam, autoZoomDuration, parms);
		}

		// Keeps the camera's own z so the move changes only x and y.
		targetPosition.z = affectedCameras [0].transform.position.z;

		TweenParms posParms = new TweenParms ();
		posParms.Prop ("position", targetPosition);
		posParms.Ease (EaseType.Linear);
		// callback may be null. It fires when the position tween ends.
		posParms.OnComplete (delegate{
			if (callback != null)
			{
				callback ();
			}
		});

		HOTween.To (affectedCameras [0].transform, autoZoomDuration, posParms);
	}

	/// <summary>
	/// Pinching is ignored entirely while the adventure map zooms to a location.
	/// </summary>
	void Update ()
	{
		//if the location map is zooming into a new location, disable this script
		if (AdventureMapController.GetInstance ().IsZooming)
			return;

		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			// Fingers moving apart give a negative difference and shrink the size, which zooms in.
			// The change is scaled by Time.deltaTime, e.g. fingers 120 px closer in a 1/60 s frame
			// add 2. While pinching, the size may pass the limits by 1.5 (3.5 to 9.5 with the
			// defaults).
			for (int i = 0; i < affectedCameras.Count; i++)
			{
				// If the camera is orthographic...
				if (affectedCameras [i].isOrthoGraphic)
				{
					// ... change the orthographic size based on the change in distance between the touches.
					affectedCameras [i].orthographicSize += deltaMagnitudeDiff * Time.deltaTime;

					// Keep the orthographic size a little inside the allowed zoom range.
					affectedCameras [i].orthographicSize = Mathf.Clamp(affectedCameras [i].orthographicSize, smallestOrthoSize - 1.5f, maxOrthoSize + 1.5f);
				}

			}
		}

		//limit zoom in and out make it smooth, its too late to redo the rest lol
		if (Input.touches.Length < 2)
		{
			// Once fewer than two fingers are down, sizes outside smallestOrthoSize..maxOrthoSize
			// spring back to the nearest limit over 0.25 s with EaseOutBack.
			for (int i = 0; i < affectedCameras.Count; i++)
			{

				if (affectedCameras [i].orthographicSize < smallestOrthoSize)
				{
					HOTween.To(affectedCameras [i], 0.25f, new TweenParms().Prop("orthographicSize", smallestOrthoSize).Ease(EaseType.EaseOutBack));
				}

				if (affectedCameras [i].orthographicSize > maxOrthoSize)
				{
					HOTween.To(affectedCameras [i], 0.25f, new TweenParms().Prop("orthographicSize", maxOrthoSize).Ease(EaseType.EaseOutBack));
				}
			}
		}
	}

}
