// Stand-in for the Unity engine's player loop: the registry of live objects, the lifecycle messages, the frame loop
// (Start, Update, coroutines, Invoke, LateUpdate, destruction), Time, Debug (isDebugBuild from the UNITY_DEVELOPMENT_BUILD setting) and Instantiate's copy of an object tree.
// EngineHost is the stand-in's own entry point for the host program (play/) and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			public string methodName;
			public float time, repeat;
			public Invocation(string methodName, float time, float repeat) { this.methodName = methodName; this.time = time; this.repeat = repeat; }
		}

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int suspended;

		public static event Action FrameEnded;

		internal static void Register(GameObject go) { all.Add(go); }
		internal static void Unregister(GameObject go) { all.Remove(go); }
		internal static IEnumerable<GameObject> AllGameObjects() { return all.ToArray(); }
		public static GameObject[] RootObjects() { return all.Where(g => g.transform.parent == null).ToArray(); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			methods[key] = m;
			return m;
		}

		static object Call(Behaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return null;
			try
			{
				return m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static void RunMessage(MonoBehaviour b, string message)
		{
			IEnumerator routine = Call(b, message) as IEnumerator;
			if (routine != null && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.gameObject.isAsset) return;
			behaviours.Add(b);
			if (suspended == 0) Sync(b);
		}

		internal static void Refresh(GameObject go)
		{
			if (suspended > 0) return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)) Sync(b);
		}

		internal static void EnabledChanged(Behaviour b) { if (b is MonoBehaviour && suspended == 0) Sync((MonoBehaviour)b); }

		static void Sync(MonoBehaviour b)
		{
			if (b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed) return;
			}
			bool shouldEnable = active && b.enabled;
			if (shouldEnable && !b.onEnableCalled)
			{
				b.onEnableCalled = true;
				Call(b, "OnEnable");
			}
			else if (!shouldEnable && b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Call(b, "OnDisable");
				if (!active) b.StopAllCoroutines();
			}
		}

		internal static void BehaviourDestroyed(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null) return;
			if (m.onEnableCalled)
			{
				m.onEnableCalled = false;
				Call(m, "OnDisable");
			}
			if (m.awoken) Call(m, "OnDestroy");
			m.StopAllCoroutines();
			m.CancelInvoke();
			behaviours.Remove(m);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		public static void Frame() { Frame(1f / 60f); }

		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			int frame = Time.frameCount;
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot)
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					RunMessage(b, "Start");
				}
			}
			foreach (MonoBehaviour b in snapshot) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (MonoBehaviour b in snapshot)
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in b.coroutines.ToArray()) if (c.lastStepFrame != frame) c.Step();
				foreach (Invocation i in b.invocations.ToArray())
				{
					if (i.time > Time.time || !b.invocations.Contains(i)) continue;
					if (i.repeat < 0) b.invocations.Remove(i); else i.time += Math.Max(i.repeat, 0.0001f);
					Call(b, i.methodName);
				}
			}
			Animator.SendEvents();
			foreach (MonoBehaviour b in snapshot) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				pendingDestroys.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			SceneFiles.LoadPending();
			if (FrameEnded != null) FrameEnded();
		}

		public static void Run(float seconds) { Run(seconds, 1f / 60f); }

		public static void Run(float seconds, float deltaTime)
		{
			for (float t = 0; t < seconds; t += deltaTime) Frame(deltaTime);
		}

		// Loads src/Assets/Scenes/NAME.txt now (the host's first scene); the game's own loads wait for the frame's end.
		public static void LoadScene(string name) { SceneFiles.Load(name); }

		public static void DestroyScene(bool keepPersistent)
		{
			foreach (GameObject go in RootObjects()) if (!keepPersistent || !go.persistent) go.DestroyNow();
		}

		public static void Reset()
		{
			DestroyScene(false);
			pendingDestroys.Clear();
			behaviours.Clear();
			all.Clear();
			SceneFiles.Reset();
			Animator.Reset();
			Resources.Reset();
			Time.Reset();
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale = 1;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			timeScale = 1;
		}
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild = Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD") == "1";

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
	}

	internal static class Cloner
	{
		internal static Transform TransformOf(Object o)
		{
			if (o is GameObject) return ((GameObject)o).transform;
			if (o is Component) return ((Component)o).transform;
			return null;
		}

		// place sets the copy's position before its Awake, as Instantiate(original, position, rotation) does in Unity.
		internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			Transform source = TransformOf(original);
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			EngineHost.suspended++;
			GameObject root;
			try
			{
				root = CopyTree(source.gameObject, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, typeof(MonoBehaviour), map);
				root.name = source.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, false);
				if (place != null) place(root.transform);
			}
			finally
			{
				EngineHost.suspended--;
			}
			EngineHost.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			if (source.transform.GetType() != copy.transform.GetType()) copy.AddComponent(source.transform.GetType());
			Transform st = source.transform, ct = copy.transform;
			map[st] = ct;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			CopyFields(st, ct, typeof(Transform), map);
			if (!source.activeSelf) copy.SetActive(false);
			foreach (Component c in source.components.ToArray())
			{
				if (c is Transform) continue;
				Component cc = copy.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
				map[c] = cc;
			}
			foreach (Transform child in st.children.ToArray())
				CopyTree(child.gameObject, map).transform.SetParent(ct, false);
			return copy;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		static void CopyFields(object source, object copy, Type stop, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType(), stop))
			{
				object value;
				if (Remap(f.GetValue(source), f.FieldType, map, 0, out value)) f.SetValue(copy, value);
			}
		}

		static bool Remap(object value, Type type, Dictionary<object, object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return true;
			if (value is Object)
			{
				object mapped;
				if (map.TryGetValue(value, out mapped)) result = mapped;
				return true;
			}
			if (value.GetType().IsValueType) return true;
			if (depth > 8) return false;
			if (value is Array)
			{
				Array a = (Array)value;
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (Remap(a.GetValue(i), a.GetType().GetElementType(), map, depth + 1, out e)) r.SetValue(e, i);
				}
				result = r;
				return true;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value)
				{
					object e;
					Remap(item, vt.GetGenericArguments()[0], map, depth + 1, out e);
					list.Add(e);
				}
				result = list;
				return true;
			}
			if (!vt.IsSerializable || vt.IsGenericType || typeof(Delegate).IsAssignableFrom(vt)) return false;
			object copy = Activator.CreateInstance(vt, true);
			foreach (FieldInfo f in SerializedFields(vt, typeof(object)))
			{
				object e;
				if (Remap(f.GetValue(value), f.FieldType, map, depth + 1, out e)) f.SetValue(copy, e);
			}
			result = copy;
			return true;
		}
	}
}
