// Stand-in for Unity's scenes and prefabs: Application.LoadLevel/LoadLevelAsync and SceneManager.LoadScene load a scene
// at the end of the frame, and Resources.Load gives prefabs, from plain description files under Application.dataPath:
// Scenes/NAME.txt for a scene, Resources/PATH.txt for a prefab (the file's first root object). One line each:
//   NAME              a game object; an object line indented deeper than the one above it is that object's child
//   + TYPE            a component of the object above, by type name (a Transform type is the object's own transform)
//   MEMBER = VALUE    a value of the component above; before any component, of the object's transform, or the
//                     object's own active, tag or layer
//   # ...             a comment
// MEMBER is a serialized field or a settable property (FIELD.MEMBER: a member of a field's plain class). VALUE is
// read by the member's type: a number, true or false, an enum member, text ("quotes" keep outer spaces, \n is a new
// line), a struct's fields in order apart by spaces (Vector3, Color), [A, B, ...] for an array or list, an object of
// the file by name or path (Parent/Child: the game object, or its component of the member's type), none for no object
// (a prefab's reference to a scene object, which the code then finds), @PATH for what Resources.Load gives,
// OBJECT.METHOD for a call (a UnityEvent's persistent call, OBJECT.METHOD(ARG) with a fixed argument, or a type built
// from a target and a method name, as NGUI's EventDelegate), or a name for blank art (a Sprite, Material, ... of that
// name).
// As Unity deserializes, a game script's serialized string, array and list fields left null start empty, its
// [Serializable] plain class fields hold an instance (whose own such fields start so too), and its
// GameObject and component fields left empty get a blank placeholder: a child of the owner named after the field,
// holding that type. A game script's placeholder starts inactive (its scripts wait until the code shows it) and serves
// every field of its type in one load, which also guards against cycles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = SceneFiles.activeScene }; }
	}
}

namespace UnityEngine
{
	internal static class SceneFiles
	{
		internal static string activeScene = "";
		static string pendingScene;
		static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static readonly HashSet<string> prefabsLoading = new HashSet<string>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static AsyncOperation Request(string name)
		{
			pendingScene = name;
			AsyncOperation operation = new AsyncOperation();
			pendingOperations.Add(operation);
			return operation;
		}

		internal static void LoadPending()
		{
			if (pendingScene == null) return;
			string name = pendingScene;
			AsyncOperation[] operations = pendingOperations.ToArray();
			pendingScene = null;
			pendingOperations.Clear();
			Load(name);
			foreach (AsyncOperation o in operations) o.isDone = true;
		}

		internal static void Reset()
		{
			activeScene = "";
			pendingScene = null;
			pendingOperations.Clear();
		}

		internal static void Load(string name)
		{
			string file = Path.Combine(Application.dataPath, "Scenes", name + ".txt");
			if (!File.Exists(file))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: there is no " + file);
				return;
			}
			EngineHost.DestroyScene(true);
			activeScene = name;
			foreach (GameObject root in new Reader(file, false).Read()) EngineHost.Refresh(root);
		}

		internal static GameObject LoadPrefab(string file)
		{
			if (!prefabsLoading.Add(file)) return null;
			try
			{
				return new Reader(file, true).Read().FirstOrDefault();
			}
			finally
			{
				prefabsLoading.Remove(file);
			}
		}

		static bool IsStandIn(Type type)
		{
			string assembly = type.Assembly.GetName().Name;
			return assembly == "UnityEngine" || assembly == "Plugins";
		}

		static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			found = Search(name);
			if (found == null)
			{
				foreach (AssemblyName r in Scripts().SelectMany(a => a.GetReferencedAssemblies()).Append(new AssemblyName("Assembly-CSharp")))
					try { Assembly.Load(r); } catch (Exception) { }
				found = Search(name);
			}
			if (found != null) types[name] = found;
			return found;
		}

		static Assembly[] Scripts()
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")).ToArray();
		}

		static Type Search(string name)
		{
			Assembly[] scripts = Scripts();
			return scripts.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? scripts.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		sealed class Reader
		{
			readonly string file;
			readonly bool asset;
			readonly List<GameObject> objects = new List<GameObject>();
			readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
			readonly HashSet<KeyValuePair<Object, string>> none = new HashSet<KeyValuePair<Object, string>>();
			int line;

			internal Reader(string file, bool asset)
			{
				this.file = file;
				this.asset = asset;
			}

			void Error(string message) { Debug.LogError(Path.GetFileName(file) + ":" + line + ": " + message); }

			internal List<GameObject> Read()
			{
				List<GameObject> roots = new List<GameObject>();
				List<Action> values = new List<Action>();
				Stack<KeyValuePair<int, Transform>> parents = new Stack<KeyValuePair<int, Transform>>();
				GameObject go = null;
				Object target = null;
				EngineHost.suspended++;
				try
				{
					foreach (string raw in File.ReadAllLines(file))
					{
						line++;
						string text = raw.Trim();
						int eq = text.IndexOf('=');
						if (text.Length == 0 || text[0] == '#') continue;
						if (go == null && (text[0] == '+' || eq > 0))
						{
							Error("no object above");
						}
						else if (text[0] == '+')
						{
							Type type = FindType(text.Substring(1).Trim());
							if (type == null || !typeof(Component).IsAssignableFrom(type)) Error("no component type " + text.Substring(1).Trim());
							else target = type.IsInstanceOfType(go.transform) ? go.transform : go.AddComponent(type);
						}
						else if (eq > 0)
						{
							Object owner = target ?? go;
							string member = text.Substring(0, eq).Trim(), value = text.Substring(eq + 1).Trim();
							int at = line;
							values.Add(() => { line = at; Assign(owner, member, value); });
						}
						else
						{
							int indent = raw.Length - raw.TrimStart().Length;
							while (parents.Count > 0 && parents.Peek().Key >= indent) parents.Pop();
							go = new GameObject(text, !asset);
							if (parents.Count > 0) go.transform.SetParent(parents.Peek().Value, false); else roots.Add(go);
							parents.Push(new KeyValuePair<int, Transform>(indent, go.transform));
							objects.Add(go);
							target = null;
						}
					}
					foreach (Action assign in values) assign();
					foreach (GameObject o in objects)
						foreach (Component c in o.components.ToArray()) Fill(c);
				}
				finally
				{
					EngineHost.suspended--;
				}
				return roots;
			}

			void Assign(object owner, string member, string text)
			{
				GameObject go = owner as GameObject;
				if (go != null && member != "active" && member != "tag" && member != "layer") owner = go.transform;
				int dot = member.IndexOf('.');
				FieldInfo plain = dot < 0 ? null : Cloner.SerializedFields(owner.GetType(), typeof(object)).FirstOrDefault(x => x.Name == member.Substring(0, dot) && Plain(x.FieldType));
				if (plain != null)
				{
					if (plain.GetValue(owner) == null) plain.SetValue(owner, Activator.CreateInstance(plain.FieldType, true));
					Assign(plain.GetValue(owner), member.Substring(dot + 1), text);
					return;
				}
				FieldInfo f = Cloner.SerializedFields(owner.GetType(), typeof(object)).FirstOrDefault(x => x.Name == member);
				PropertyInfo p = f != null ? null : owner.GetType().GetProperties().FirstOrDefault(x => x.Name == member && x.CanWrite);
				if (f == null && p == null)
				{
					Error(owner.GetType().Name + " has no serialized field or settable property " + member);
					return;
				}
				if (text == "none" && f != null && owner is Object)
				{
					none.Add(new KeyValuePair<Object, string>((Object)owner, member));
					return;
				}
				object current = f != null ? f.GetValue(owner) : p.CanRead ? p.GetValue(owner) : null;
				object value = Parse(text, f != null ? f.FieldType : p.PropertyType, current);
				if (value == null) return;
				if (f != null) f.SetValue(owner, value); else p.SetValue(owner, value);
			}

			object Parse(string text, Type type, object current)
			{
				Type element = type.IsArray ? type.GetElementType()
					: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
				try
				{
					if (typeof(UnityEventBase).IsAssignableFrom(type))
					{
						UnityEventBase e = (UnityEventBase)(current ?? Activator.CreateInstance(type));
						foreach (string item in text.StartsWith("[") ? Items(text) : new[] { text })
						{
							Component target;
							string method;
							int open = item.EndsWith(")") ? item.IndexOf('(') : -1;
							string call = open > 0 ? item.Substring(0, open) : item;
							string argument = open > 0 ? item.Substring(open + 1, item.Length - open - 2) : null;
							if (Call(call, typeof(Object), out target, out method)) e.AddPersistentListener(target, method, argument);
						}
						return e;
					}
					if (element != null)
					{
						if (!text.StartsWith("[") || !text.EndsWith("]")) throw new FormatException("a list is [A, B, ...]");
						IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
						foreach (object item in Items(text).Select(i => Parse(i, element, null)).Where(i => i != null)) list.Add(item);
						if (!type.IsArray) return list;
						Array array = Array.CreateInstance(element, list.Count);
						list.CopyTo(array, 0);
						return array;
					}
					if (type == typeof(string))
					{
						if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
						return text.Replace("\\n", "\n");
					}
					if (type.IsEnum) return Enum.Parse(type, text);
					if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
					if (type.IsValueType)
					{
						object s = Activator.CreateInstance(type);
						FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
						string[] parts = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
						for (int i = 0; i < parts.Length && i < fields.Length; i++)
							fields[i].SetValue(s, Convert.ChangeType(parts[i], fields[i].FieldType, CultureInfo.InvariantCulture));
						return s;
					}
					if (typeof(Object).IsAssignableFrom(type)) return Reference(text, type);
					ConstructorInfo built = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 2
						&& typeof(Object).IsAssignableFrom(c.GetParameters()[0].ParameterType) && c.GetParameters()[1].ParameterType == typeof(string));
					if (built != null)
					{
						Component target;
						string method;
						return Call(text, built.GetParameters()[0].ParameterType, out target, out method) ? built.Invoke(new object[] { target, method }) : null;
					}
					throw new FormatException("the format has no value of type " + type.Name);
				}
				catch (Exception e)
				{
					Error("'" + text + "' is no " + type.Name + ": " + e.Message);
					return null;
				}
			}

			static IEnumerable<string> Items(string list)
			{
				List<string> items = new List<string>();
				bool quoted = false;
				int start = 1;
				for (int i = 1; i < list.Length - 1; i++)
				{
					if (list[i] == '"') quoted = !quoted;
					if (list[i] != ',' || quoted) continue;
					items.Add(list.Substring(start, i - start).Trim());
					start = i + 1;
				}
				string last = list.Substring(start, list.Length - 1 - start).Trim();
				if (last.Length > 0 || items.Count > 0) items.Add(last);
				return items;
			}

			Object Reference(string text, Type type)
			{
				if (text.StartsWith("@"))
				{
					Object loaded = Resources.Load(text.Substring(1), type);
					if (loaded == null) Error("Resources.Load finds no " + type.Name + " at " + text.Substring(1));
					return loaded;
				}
				GameObject go = Find(text);
				if (go != null)
				{
					Object o = type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
					if (o == null) Error(text + " has no " + type.Name);
					return o;
				}
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					Error("no object " + text);
					return null;
				}
				Object art = (Object)Activator.CreateInstance(type, true);
				art.name = text;
				return art;
			}

			GameObject Find(string path)
			{
				return objects.FirstOrDefault(g => PathOf(g) == path || PathOf(g).EndsWith("/" + path));
			}

			static string PathOf(GameObject go)
			{
				Transform parent = go.transform.parent;
				return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
			}

			bool Call(string text, Type targetType, out Component target, out string method)
			{
				int dot = text.LastIndexOf('.');
				method = dot > 0 ? text.Substring(dot + 1) : null;
				GameObject go = dot > 0 ? Find(text.Substring(0, dot)) : null;
				string name = method;
				target = go == null ? null : go.components.FirstOrDefault(c => targetType.IsInstanceOfType(c) && EngineHost.FindMethod(c.GetType(), name) != null);
				if (target == null) Error("no call " + text + " (OBJECT.METHOD)");
				return target != null;
			}

			void Fill(Component c)
			{
				if (IsStandIn(c.GetType())) return;
				foreach (FieldInfo f in Cloner.SerializedFields(c.GetType(), typeof(MonoBehaviour)))
				{
					Type t = f.FieldType;
					object value = f.GetValue(c);
					if (IsStandIn(f.DeclaringType) || none.Contains(new KeyValuePair<Object, string>(c, f.Name))) continue;
					if (Plain(t)) f.SetValue(c, FillPlain(value ?? Activator.CreateInstance(t, true), 1));
					else if (value != null && !(value is Object && !(Object)value)) continue;
					else if (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)) f.SetValue(c, Placeholder(c, f.Name, t));
					else f.SetValue(c, Empty(t) ?? value);
				}
			}

			// A [Serializable] plain class of the game's, which Unity creates for each serialized field of its type.
			static bool Plain(Type t)
			{
				return t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && !IsStandIn(t) && t.Assembly != typeof(object).Assembly
					&& t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
			}

			// A string, array or list starts empty.
			static object Empty(Type t)
			{
				if (t == typeof(string)) return "";
				if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
				return null;
			}

			// A plain class's own null strings, arrays, lists and plain classes start empty, as Unity deserializes them.
			static object FillPlain(object o, int depth)
			{
				foreach (FieldInfo f in Cloner.SerializedFields(o.GetType(), typeof(object)))
				{
					object value = f.GetValue(o);
					if (Plain(f.FieldType) && depth < 7) f.SetValue(o, FillPlain(value ?? Activator.CreateInstance(f.FieldType, true), depth + 1));
					else if (value == null && Empty(f.FieldType) != null) f.SetValue(o, Empty(f.FieldType));
				}
				return o;
			}

			Object Placeholder(Component owner, string name, Type type)
			{
				bool script = type != typeof(GameObject) && !IsStandIn(type);
				Component made;
				if (script && shared.TryGetValue(type, out made)) return made;
				GameObject go = new GameObject(name, !asset);
				if (script) go.SetActive(false);
				go.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject)) return go;
				made = type.IsInstanceOfType(go.transform) ? go.transform : go.AddComponent(type);
				if (!script) return made;
				shared[type] = made;
				Fill(made);
				return made;
			}
		}
	}
}
