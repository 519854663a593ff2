/*
 * Pans the map camera by dragging, with one finger on touch screens or with the left mouse button
 * on desktop. Each frame it turns the pointer movement since the last frame into world units. It
 * moves the camera the opposite way so the map follows the pointer, then clamps the result onto a
 * bounding collider while keeping the camera's z. Lifting any finger ends the touch pan.
 */
using UnityEngine;

public class DCMapCameraPan : MonoBehaviour {

	private const float INPUT_HOLD_TRESHOLD = 0.33f;

	[SerializeField] public Collider  boundingBox;
	[SerializeField] public float  panScale = 0.05f;
	/// <summary>
	/// World units per screen pixel, recomputed every frame from the orthographic size; it scales
	/// touch drags only, while mouse drags use panScale.
	/// </summary>
	[SerializeField] private float  pixelRatio;

	/// <summary>
	/// Two presets built in Start: one with marker taps and UI interaction enabled, one with both
	/// disabled.
	/// </summary>
	TutorialMapDisable enabler;
	TutorialMapDisable disabler;	

	void Start()
	{
		enabler = new TutorialMapDisable();
		enabler.enableMarkerTap = true;
		enabler.enableUIInteraction = true;

		disabler = new TutorialMapDisable();
		disabler.enableMarkerTap = false;
		disabler.enableUIInteraction = false;
	}

	private Vector3      previousMousePos;
	private Vector2      previousTouchPos;
	private bool         panActive;
	private float        inputHoldOffset;

	void Update()
	{
		// For example, an orthographic size of 5 on a 1000-pixel-high view gives 10 / 1000 = 0.01
		// world units per pixel.
		pixelRatio = this.camera.orthographicSize * 2f / this.camera.pixelHeight;
		
		// Any ended touch resets the pan state and returns, so nothing pans and the mouse position
		// is not tracked that frame.
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Ended)
			{
				
				previousTouchPos = Input.GetTouch(0).position;
				panActive = false;
				inputHoldOffset = 0;
				return;
			}
		}
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			
			// A new touch only records its start point, so the first frame moves the camera by
			// zero.
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				previousTouchPos = touch.position;
				panActive = true;
			}
			
			if(panActive)
			{
				inputHoldOffset += Time.deltaTime;
				
				if(inputHoldOffset >= INPUT_HOLD_TRESHOLD)
				{
					inputHoldOffset = 0;					
				}
				Vector3 pos = touch.position - previousTouchPos;
				pos *= (float)pixelRatio;
				float TempZCoordinate = this.transform.position.z;
				// Subtracting the delta moves the camera against the finger. ClosestPointOnBounds
				// leaves points inside the collider's bounds unchanged and pulls outside points
				// back onto them.
				Vector3 boundClosestPointOnBounds = boundingBox.ClosestPointOnBounds(new Vector3(transform.position.x - pos.x,(transform.position.y - pos.y), transform.position.z));
				// Clamping can change z, so the original depth is put back.
				boundClosestPointOnBounds.z = TempZCoordinate; 
				transform.position = boundClosestPointOnBounds;
				previousTouchPos = touch.position;
			}
		}
		//check drag mouse for pc
		else if (Input.GetMouseButton(0) && Input.touchCount == 0)
		{
			Vector3 pos = Input.mousePosition - previousMousePos;
			pos *= panScale;
			float TempZCoordinate = this.transform.position.z;
			Vector3 boundClosestPointOnBounds = boundingBox.ClosestPointOnBounds(new Vector3(transform.position.x - pos.x,(transform.position.y - pos.y), transform.position.z));
			boundClosestPointOnBounds.z = TempZCoordinate; 
			transform.position =  boundClosestPointOnBounds;
		}
		// Tracked every frame a mouse exists, so a mouse drag measures only the movement since the
		// previous frame.
		if (Input.mousePresent)
		{
			previousMousePos = Input.mousePosition;
		}
	}
}
