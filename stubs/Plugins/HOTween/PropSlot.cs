// Stand-in for the HOTween plug-in (Holoville.HOTween): one tweened property or field, found by reflection, and its interpolation.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	internal sealed class PropSlot
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly string name;
		readonly object endArg;
		readonly bool relative;
		PropertyInfo property;
		FieldInfo field;
		object start, end;
		Vector3[] path;
		PathType pathType;

		internal PropSlot(string name, object endArg, bool relative)
		{
			this.name = name;
			this.endArg = endArg;
			this.relative = relative;
		}

		internal PropSlot Copy() { return new PropSlot(name, endArg, relative); }

		// Finds the member and reads the start value; false (after a warning) when it cannot be tweened.
		internal bool Init(object target)
		{
			for (Type t = target.GetType(); t != null && property == null && field == null; t = t.BaseType)
			{
				foreach (PropertyInfo p in t.GetProperties(Members))
					if (p.Name == name && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) { property = p; break; }
				if (property == null) field = t.GetField(name, Members);
			}
			if (property == null && field == null) return Fail(target, "has no property or field of that name");
			Type type = property != null ? property.PropertyType : field.FieldType;
			start = Get(target);
			PlugVector3Path plug = endArg as PlugVector3Path;
			if (plug != null)
			{
				if (type != typeof(Vector3)) return Fail(target, "is not a Vector3 for a path");
				path = plug.PointsFrom((Vector3)start);
				pathType = plug.pathType;
				return true;
			}
			object value = Convert(endArg, type);
			if (value == null) return Fail(target, "cannot be tweened to " + endArg);
			end = relative ? Add(start, value) : value;
			return end != null || Fail(target, "cannot be tweened relatively");
		}

		internal void Set(object target, float ratio)
		{
			object value = path != null ? PlugVector3Path.Evaluate(path, pathType, ratio) : Lerp(start, end, ratio);
			if (property != null) property.SetValue(target, value, null);
			else field.SetValue(target, value);
		}

		object Get(object target) { return property != null ? property.GetValue(target, null) : field.GetValue(target); }

		bool Fail(object target, string why)
		{
			Debug.LogWarning("HOTween: \"" + name + "\" of " + target + " " + why + "; it is not tweened");
			return false;
		}

		static object Convert(object value, Type type)
		{
			if (value == null) return null;
			if (type.IsInstanceOfType(value)) return value;
			if (type == typeof(float) || type == typeof(int) || type == typeof(double))
				return value is IConvertible ? System.Convert.ChangeType(value, type) : null;
			if (type == typeof(Vector3) && value is Vector2) return (Vector3)(Vector2)value;
			if (type == typeof(Vector2) && value is Vector3) return (Vector2)(Vector3)value;
			return null;
		}

		static object Add(object a, object b)
		{
			if (a is float) return (float)a + (float)b;
			if (a is int) return (int)a + (int)b;
			if (a is double) return (double)a + (double)b;
			if (a is Vector2) return (Vector2)a + (Vector2)b;
			if (a is Vector3) return (Vector3)a + (Vector3)b;
			if (a is Color) return (Color)a + (Color)b;
			if (a is Quaternion) return (Quaternion)a * (Quaternion)b;
			if (a is Rect)
			{
				Rect x = (Rect)a, y = (Rect)b;
				return new Rect(x.x + y.x, x.y + y.y, x.width + y.width, x.height + y.height);
			}
			return null;
		}

		static float Mix(float a, float b, float t) { return a + (b - a) * t; }

		// Unclamped, so that Back and Elastic eases overshoot.
		static object Lerp(object a, object b, float t)
		{
			if (a is float) return Mix((float)a, (float)b, t);
			if (a is int) return (int)Math.Round(Mix((int)a, (int)b, t));
			if (a is double) return (double)a + ((double)b - (double)a) * t;
			if (a is Vector2)
			{
				Vector2 x = (Vector2)a, y = (Vector2)b;
				return new Vector2(Mix(x.x, y.x, t), Mix(x.y, y.y, t));
			}
			if (a is Vector3)
			{
				Vector3 x = (Vector3)a, y = (Vector3)b;
				return new Vector3(Mix(x.x, y.x, t), Mix(x.y, y.y, t), Mix(x.z, y.z, t));
			}
			if (a is Color)
			{
				Color x = (Color)a, y = (Color)b;
				return new Color(Mix(x.r, y.r, t), Mix(x.g, y.g, t), Mix(x.b, y.b, t), Mix(x.a, y.a, t));
			}
			if (a is Rect)
			{
				Rect x = (Rect)a, y = (Rect)b;
				return new Rect(Mix(x.x, y.x, t), Mix(x.y, y.y, t), Mix(x.width, y.width, t), Mix(x.height, y.height, t));
			}
			if (a is Quaternion) return Slerp((Quaternion)a, (Quaternion)b, t);
			return t < 1f ? a : b;
		}

		static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
			double wa = 1 - t, wb = t;
			if (dot < 0.9995)
			{
				double theta = Math.Acos(Math.Min(dot, 1.0));
				double sin = Math.Sin(theta);
				wa = Math.Sin((1 - t) * theta) / sin;
				wb = Math.Sin(t * theta) / sin;
			}
			Quaternion q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y),
				(float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return length > 0f ? new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length) : b;
		}
	}
}
