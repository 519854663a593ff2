/*
 * Reports mouse drags on this object to one registered callback, passing the world point under the
 * cursor and the movement since the previous drag frame. OnMouseDown records the start point, and
 * OnMouseUp stops further reports.
 */
using UnityEngine;

public class DraggableComponent : MonoBehaviour {
	public delegate void OnObjectDragged(Vector3 pos, Vector3 posDelta);

	[SerializeField]
	private DCPropertiesController propertiesController;

	private OnObjectDragged onObjectDraggedDelegate;
	private bool unassigned = true;
	private Vector3 startPos;

	public void SetObjectDraggedCallback(OnObjectDragged onObjDragged) {
		onObjectDraggedDelegate = onObjDragged;
	}

	void OnMouseDrag() {
		if (!unassigned)
			return;

		Vector3 mousePos = propertiesController._Camera.ScreenToWorldPoint(Input.mousePosition);
		// The delta is previous minus current, so dragging toward +x gives a negative x.
		Vector3 posDelta = (startPos - mousePos);
		startPos = mousePos;

		if (onObjectDraggedDelegate != null)
			onObjectDraggedDelegate(mousePos, posDelta);
	}

	void OnMouseDown() {
		unassigned = true;
		startPos = propertiesController._Camera.ScreenToWorldPoint(
			Input.mousePosition);
	}

	void OnMouseUp() {
		unassigned = false;
	}
}
