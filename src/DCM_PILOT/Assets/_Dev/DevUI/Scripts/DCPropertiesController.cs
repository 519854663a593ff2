/*
 * Drives an editor gizmo that moves, scales and rotates a chosen GameObject through draggable
 * handles. Start binds each handle's drag callback to one handler and hides the gizmo. SetTarget
 * attaches the gizmo under the target and shows it, and SetEditMode picks which handle group is
 * visible. Each handler changes the target's transform from the mouse axes or the drag delta, then
 * raises the matching event with the new local value. Every handler returns early while no target
 * is set.
 */
using UnityEngine;

public class DCPropertiesController : MonoBehaviour
{
	/// <summary>
	/// Units of translation per unit of mouse axis per second, used by the bool overload of
	/// PositionChange.
	/// </summary>
	private const float MOVEMENT_SENSITIVITY = 1.25f;
	/// <summary>
	/// Degrees per unit of mouse axis per second, used by the rotate handlers.
	/// </summary>
	private const float ROTATION_SENSITIVITY = 45f;
	
	public delegate void OnPositionCallback(Vector3 pos);
	/// <summary>
	/// Raised after each move with the target's local position. The rotate and scale events below
	/// likewise carry local Euler angles and local scale.
	/// </summary>
	public event OnPositionCallback OnPositionCallbackEvt;
	
	public delegate void OnRotateCallback(Vector3 rotate);
	public event OnRotateCallback OnRotateCallbackEvt;
	
	public delegate void OnScaleCallback(Vector3 scale);
	public event OnScaleCallback OnScaleCallbackEvt;
	
	[SerializeField]
	private Camera      _camera;
	
	[SerializeField]
	private Camera      _maskCamera;
	
	[SerializeField]
	private GameObject  view  = null;

	[SerializeField]
	private DraggableComponent  posDraggable    = null;
	[SerializeField]
	private DraggableComponent[] xPosDraggable   = null;
	[SerializeField]
	private DraggableComponent[] yPosDraggable   = null;
	
	[SerializeField]
	private DraggableComponent  leftScale = null;
	[SerializeField]
	private DraggableComponent  rightScale = null;
	[SerializeField]
	private DraggableComponent  upScale = null;
	[SerializeField]
	private DraggableComponent  downScale = null;
	
	[SerializeField]
	private DraggableComponent[] xRotateDraggable = null;
	[SerializeField]
	private DraggableComponent[] yRotateDraggable = null;
	[SerializeField]
	private DraggableComponent[] zRotateDraggable = null;
	
	[SerializeField]
	private GameObject posView = null;
	[SerializeField]
	private GameObject scaleView = null;
	[SerializeField]
	private GameObject rotateView = null;
	
	/// <summary>
	/// The object being edited. While it is null the gizmo is hidden and every change handler does
	/// nothing.
	/// </summary>
	private GameObject  target = null;
	
	public  Camera      _Camera
	{ 
		get 
		{ 
			return _camera; 
		} 
	}

	private void Start()
	{
		posDraggable.SetObjectDraggedCallback(XYPositionChange);
		// Each array shares one handler per axis, so any number of handles can drive the same
		// axis.
		foreach (DraggableComponent comp in xPosDraggable)
		{
			comp.SetObjectDraggedCallback(XPositionChange);
		}
		foreach (DraggableComponent comp in yPosDraggable)
		{
			comp.SetObjectDraggedCallback(YPositionChange);
		}
		
		leftScale.SetObjectDraggedCallback(OnLeftScaleChange);
		rightScale.SetObjectDraggedCallback(OnRightScaleChange);
		upScale.SetObjectDraggedCallback(OnUpScaleChange);
		downScale.SetObjectDraggedCallback(OnDownScaleChange);
		
		foreach (DraggableComponent comp in xRotateDraggable)
		{
			comp.SetObjectDraggedCallback(OnXRotateChange);
		}
		foreach (DraggableComponent comp in yRotateDraggable)
		{
			comp.SetObjectDraggedCallback(OnYRotateChange);
		}
		foreach (DraggableComponent comp in zRotateDraggable)
		{
			comp.SetObjectDraggedCallback(OnZRotateChange);
		}
		
		// The gizmo stays hidden until SetTarget receives a non-null object.
		view.SetActive(false);
	}
	
	public  void SetEditMode(EDIT_MODE editMode)
	{
		bool showPos = false;
		bool showScale = false;
		bool showRotate = false;
		// Only one group is shown at a time. A value that matches none of the cases leaves all
		// three hidden.
		switch (editMode)
		{
			case EDIT_MODE.POSITION:
			{
				showPos = true;
				showScale = showRotate = false;
			}
			break;
		case EDIT_MODE.SCALE:
			{
				showScale = true;
				showPos = showRotate = false;
			}
			break;
		case EDIT_MODE.ROTATION:
			{
				showRotate = true;
				showScale = showPos = false;
			}
			break;
		}
		
		posView.gameObject.SetActive(showPos);
		scaleView.SetActive(showScale);
		rotateView.SetActive(showRotate);
	}
	
	public  void    SetTarget(GameObject target, bool isMask = false)
	{
		this.target = target;

		if (this.target == null)
		{
			view.SetActive(false);
		}
		else
		{
			view.SetActive(true);
			// Parenting makes the gizmo follow the target. Local rotation and scale are then
			// reset, so the gizmo lines up with the target's own axes.
			transform.parent = this.target.transform;
			
			Vector3 pos = Vector3.zero;
			// For masks, the mask camera turns the target's position into a screen point, and the
			// main camera turns that back into a world point, which is then made local. This puts
			// the gizmo where the mask is drawn; the depth used is the distance from the mask
			// camera. Otherwise the gizmo sits at the target's origin.
			if (isMask)
			{
				pos = _maskCamera.WorldToScreenPoint(this.target.transform.position);
				pos = _camera.ScreenToWorldPoint(pos);
				pos = this.target.transform.InverseTransformPoint(pos);
			}
			transform.localPosition = pos;
			transform.localRotation = Quaternion.Euler(Vector3.zero);
			transform.localScale = Vector3.one;
		}
	}
	
	public void PositionChange(Vector3 pos, Vector3 posDelta)
	{
		if (target == null)
		{
			return;
		}
		
		// Keeps the target's current depth, so this overload moves it only in x and y, to the
		// given local position.
		pos.z = target.transform.localPosition.z;
		target.transform.localPosition = pos;

		if (OnPositionCallbackEvt != null)
		{
			OnPositionCallbackEvt(pos);
		}
	}
	
	public void XYPositionChange(Vector3 pos, Vector3 posDelta)
	{
		// Calls the bool overload, so the drag position is ignored and the movement comes from the
		// mouse axes.
		PositionChange(pos, true, true);
	}
	
	public void XPositionChange(Vector3 pos, Vector3 posDelta)
	{
		PositionChange(pos, true, false);
	}
	
	public void YPositionChange(Vector3 pos, Vector3 posDelta)
	{
		PositionChange(pos, false, true);
	}
	
	public void PositionChange(Vector3 pos, bool moveInX = true, bool moveInY = true)
	{
		if (target == null)
		{
			return;
		}

		// Translate works in the target's local space: horizontal mouse moves along local right,
		// vertical mouse along local up. Example: Mouse X of 2 in a 0.02 s frame gives 2 * 0.02 *
		// 1.25 = 0.05 units.
		if (moveInX)
		{
			float dx = Input.GetAxis("Mouse X") * Time.deltaTime * MOVEMENT_SENSITIVITY;
			target.transform.Translate(Vector3.right * dx);
		}
		if (moveInY)
		{
			float dz = Input.GetAxis("Mouse Y") * Time.deltaTime * MOVEMENT_SENSITIVITY;
			target.transform.Translate(Vector3.up * dz);
		}

		if (OnPositionCallbackEvt != null)
		{
			OnPositionCallbackEvt(target.transform.localPosition);
		}
	}
	
	public void OnLeftScaleChange(Vector3 pos, Vector3 posDelta)
	{
		// Left and down handles add the drag delta and right and up handles subtract it. A mod of
		// 0 leaves the other axis unchanged.
		ScaleChange(posDelta, 1, 0);
	}
	
	public void OnRightScaleChange(Vector3 pos, Vector3 posDelta)
	{
		ScaleChange(posDelta, -1, 0);
	}
	
	public void OnUpScaleChange(Vector3 pos, Vector3 posDelta)
	{
		ScaleChange(posDelta, 0, -1);
	}
	
	public void OnDownScaleChange(Vector3 pos, Vector3 posDelta)
	{
		ScaleChange(posDelta, 0, 1);
	}
	
	public void ScaleChange(Vector3 posDelta, int xMod, int yMod)
	{
		if (target == null)
		{
			return;
		}
		
		// Example: scale.x of 1 and a right-handle drag with posDelta.x of 0.25 gives 1 + 0.25 *
		// -1 = 0.75. Nothing clamps the result, so it can reach zero or go negative.
		Vector3 scale = target.transform.localScale; 
		scale.x += posDelta.x * xMod;
		scale.y += posDelta.y * yMod;
		target.transform.localScale = scale;

		if (OnScaleCallbackEvt != null)
		{
			OnScaleCallbackEvt(scale);
		}
	}
	
	public void OnXRotateChange(Vector3 pos, Vector3 posDelta)
	{
		if (target == null)
		{
			return;
		}

		// Vertical mouse tilts the target about its local left axis. At Mouse Y of 1 in a 0.02 s
		// frame the turn is 45 * 0.02 = 0.9 degrees.
		float dx = Input.GetAxis("Mouse Y") * Time.deltaTime;
		target.transform.Rotate(Vector3.left, ROTATION_SENSITIVITY * dx);

		if (OnRotateCallbackEvt != null)
		{
			OnRotateCallbackEvt(target.transform.localRotation.eulerAngles);
		}
	}
	
	public void OnYRotateChange(Vector3 pos, Vector3 posDelta)
	{
		if (target == null)
		{
			return;
		}
		
		// Horizontal mouse spins the target about its local up axis.
		float dx = Input.GetAxis("Mouse X") * Time.deltaTime;
		target.transform.Rotate(Vector3.up, ROTATION_SENSITIVITY * dx);

		if (OnRotateCallbackEvt != null)
		{
			OnRotateCallbackEvt(target.transform.localRotation.eulerAngles);
		}
	}
	
	public void OnZRotateChange(Vector3 pos, Vector3 posDelta)
	{
		if (target == null)
		{
			return;
		}
		
		// Both mouse axes are added, so any drag turns the target about its local back axis. Equal
		// and opposite motion on the two axes cancels out.
		float dx = (Input.GetAxis("Mouse X") + Input.GetAxis("Mouse Y")) * Time.deltaTime;
		target.transform.Rotate(Vector3.back, ROTATION_SENSITIVITY * dx);

		if (OnRotateCallbackEvt != null)
		{
			OnRotateCallbackEvt(target.transform.localRotation.eulerAngles);
		}
	}
}
