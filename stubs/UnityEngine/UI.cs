// Stand-in for the Unity engine's UI (UnityEngine.UI, .Events, .EventSystems, Canvas, GUIStyle): state only, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleCenter }
	public enum FontStyle { Bold }

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUILayoutOption { }

	// OnGUI is not called by the frame loop; these draw nothing.
	public static class GUILayout
	{
		public static void Box(string text, params GUILayoutOption[] options) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	// A call wired in a scene or prefab: a method of a target object, with an optional fixed argument.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		readonly List<Delegate> listeners = new List<Delegate>();

		// The stand-in's own way to wire a persistent call (Unity does it in its editor); the scene loader uses it.
		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		// Persistent calls first, then the listeners added at run time, as in Unity.
		protected void InvokeAll(object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				if (call.target != null && !string.IsNullOrEmpty(call.methodName)) CallPersistent(call, args);
			foreach (Delegate d in listeners.ToArray())
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}

		static void CallPersistent(PersistentCall call, object[] args)
		{
			MethodInfo best = null;
			object[] values = null;
			for (Type t = call.target.GetType(); t != null && best == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != call.methodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] v = null;
					if (ps.Length == 0 && call.argument == null) v = new object[0];
					else if (ps.Length == 1 && call.argument != null) v = Convert(call.argument, ps[0].ParameterType);
					else if (ps.Length == args.Length && call.argument == null && ps.Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok)) v = args;
					if (v == null || (best != null && ps.Length <= best.GetParameters().Length)) continue;
					best = m;
					values = v;
				}
			if (best == null)
			{
				Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target);
				return;
			}
			try
			{
				best.Invoke(call.target, values);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static object[] Convert(object value, Type type)
		{
			if (type.IsInstanceOfType(value)) return new[] { value };
			try
			{
				return new[] { type.IsEnum ? Enum.Parse(type, value.ToString()) : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture) };
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0 }
		public InputButton button;
		public RaycastResult pointerCurrentRaycast;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	// Sends an event to the handlers on one object, as Unity's input module does; the host presses buttons with it.
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		// The object, from root up its parents, that has a handler of the event.
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
				if (t.GetComponents<T>().Length > 0) return t.gameObject;
			return null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public int fontSize = 14;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public enum FillMethod { Radial360 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1;
		Sprite overrideSprite_;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return overrideSprite_ ?? m_Sprite; } set { overrideSprite_ = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		public override void SetNativeSize()
		{
			if (overrideSprite != null) rectTransform.sizeDelta = overrideSprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Selectable : UIBehaviour, IPointerUpHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		// Interactable, and not shut off by a CanvasGroup above it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
				if (g != null && g.enabled && g.ignoreParentGroups) break;
			}
			return true;
		}

		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group = value;
				if (value != null && m_IsOn && IsActive()) value.NotifyToggleOn(this);
			}
		}

		// Setting a new value tells the group (which turns the others off) and calls onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this) && IsActive()) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		Toggle[] Members() { return FindObjectsOfType<Toggle>().Where(t => t.group == this).ToArray(); }
		internal bool AnyOtherOn(Toggle toggle) { return Members().Any(t => t != toggle && t.isOn); }
		public void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Members()) if (t != toggle) t.isOn = false; }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	// Holds its settings; children are not laid out.
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
	}
}
