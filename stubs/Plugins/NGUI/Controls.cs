// Stand-in for the NGUI plug-in: UIButton (with the EventDelegate calls wired to it), UIPopupList and UIGrid as plain
// components holding their state.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A call wired in a scene or prefab: a method of a target script.
[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public void Execute()
	{
		if (mTarget == null) return;
		MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m == null)
		{
			Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget);
			return;
		}
		try
		{
			m.Invoke(mTarget, null);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	public static void Execute(List<EventDelegate> list) { foreach (EventDelegate d in list.ToArray()) d.Execute(); }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	protected bool isHovered;
	protected bool isPressed;

	// NGUI sends OnClick to the object a click lands on.
	protected virtual void OnClick() { if (enabled) EventDelegate.Execute(onClick); }

	protected virtual void OnHover(bool isOver) { isHovered = isOver; }
	protected virtual void OnPress(bool isPressed) { this.isPressed = isPressed; }
	protected virtual void OnDragOut() { isHovered = false; }
	protected virtual void OnDragOver() { isHovered = true; }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	public string value { get; set; }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// Lays the children out from the grid's origin: left to right and downwards (or downwards, then right), maxPerLine to a line.
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			int along = maxPerLine > 0 ? index % maxPerLine : index;
			int across = maxPerLine > 0 ? index / maxPerLine : 0;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
			++index;
		}
	}
}
