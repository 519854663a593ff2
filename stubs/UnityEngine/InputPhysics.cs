// Stand-in for the Unity engine's Input (fed by the host), orthographic Camera, and Physics ray casts against box colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	// The host (play/, tests) feeds the state for the next frame with SetMousePosition/SetMouseButton and SetTouch;
	// "Down"/"Up" flags and touch phases Began/Moved/Ended last for one frame (reset when the frame ends).
	public static class Input
	{
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static Vector3 mouse, lastFrameMouse;
		static Vector2 mouseDelta;

		public static bool simulateMouseWithTouches = true;
		public static bool mousePresent = true;

		static Input() { EngineHost.FrameEnded += EndFrame; }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Any(b => b); } }

		// "Mouse X"/"Mouse Y": the mouse's movement in the last frame (times Unity's default sensitivity, 0.1).
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
			return 0;
		}

		// --- host API ---

		public static void SetMousePosition(Vector3 position)
		{
			mouse = position;
			mouseDelta = new Vector2(mouse.x - lastFrameMouse.x, mouse.y - lastFrameMouse.y);
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			if (buttons[button] == pressed) return;
			buttons[button] = pressed;
			if (pressed) buttonsDown[button] = true; else buttonsUp[button] = true;
		}

		// Began adds a finger, Moved/Stationary move it, Ended/Canceled lift it (it stays listed for this frame).
		// With simulateMouseWithTouches, the first finger also drives the mouse and its left button.
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = touchList.FindIndex(t => t.fingerId == fingerId);
			Touch touch = i >= 0 ? touchList[i] : new Touch { fingerId = fingerId, position = position, tapCount = 1 };
			touch.deltaPosition = touch.deltaPosition + (position - touch.position);
			touch.position = position;
			touch.phase = phase;
			touch.deltaTime = Time.deltaTime;
			if (i >= 0) touchList[i] = touch; else touchList.Add(touch);
			if (simulateMouseWithTouches && touchList[0].fingerId == fingerId)
			{
				SetMousePosition(position);
				SetMouseButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
			}
		}

		public static void Reset()
		{
			touchList.Clear();
			for (int i = 0; i < buttons.Length; i++) buttons[i] = false;
			mouse = lastFrameMouse = Vector3.zero;
			EndFrame();
		}

		static void EndFrame()
		{
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
			for (int i = 0; i < buttons.Length; i++) buttonsDown[i] = buttonsUp[i] = false;
			keysDown.Clear();
			keysUp.Clear();
			lastFrameMouse = mouse;
			mouseDelta = Vector2.zero;
		}
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Max(min, Vector3.Min(max, p)); }
		public void Encapsulate(Vector3 p) { Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p); center = (lo + hi) * 0.5f; extents = (hi - lo) * 0.5f; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		// Unity's built-in layers; any other name gets the next free user layer (8 and up), as a project would define it.
		public static int NameToLayer(string layerName)
		{
			int i = names.IndexOf(layerName);
			if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
			while (names.Count < 8) names.Add("");
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
				return b;
			}
		}

		// Slab test in the collider's own space; distances stay in world units since the local ray is an affine map.
		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = 0;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				tMax = Math.Min(tMax, t2);
			}
			if (tMin > tMax || tMin < 0) return false;
			distance = tMin;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			normal = transform.TransformDirection(n).normalized;
			return true;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }

		// Hits of the active, enabled colliders in layerMask, nearest first; a collider the ray starts inside is not hit.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				Vector3 normal;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Intersect(ray, out distance, out normal) && distance <= maxDistance)
					hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(distance), normal = normal, distance = distance });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	// Orthographic by default; it looks along its transform's forward axis. Screen z is the distance from the camera.
	public class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] float m_OrthographicSize = 5;
		[SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}

		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
		}
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelRect.height == 0 ? 1 : pixelRect.width / pixelRect.height; } }

		// Half the view's height at distance z (orthographicSize, or from the field of view for a perspective camera).
		float HalfHeight(float z) { return m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (2 * h * aspect) + 0.5f, local.y / (2 * h) + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			if (m_Orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
}
