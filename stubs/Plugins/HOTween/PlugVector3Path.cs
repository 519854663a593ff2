// Stand-in for the HOTween plug-in (Holoville.HOTween.Plugins): moving a Vector3 along a path of points, straight or curved.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path
	{
		readonly Vector3[] points;
		internal readonly PathType pathType;

		// Used as the end value of a Vector3 Prop: the tween goes from the property's value through the points.
		public PlugVector3Path(Vector3[] path, PathType type)
		{
			points = path ?? new Vector3[0];
			pathType = type;
		}

		// The path from the start value (not repeated when the first point is already there).
		internal Vector3[] PointsFrom(Vector3 start)
		{
			List<Vector3> list = new List<Vector3>();
			list.Add(start);
			foreach (Vector3 p in points)
				if (list.Count > 1 || p != start) list.Add(p);
			return list.ToArray();
		}

		// The point at 0..1 along the path, the segments between points taking equal time.
		internal static Vector3 Evaluate(Vector3[] path, PathType type, float t)
		{
			if (path.Length == 1) return path[0];
			t = Mathf.Clamp01(t);
			int segments = path.Length - 1;
			int i = Mathf.Min((int)(t * segments), segments - 1);
			float u = t * segments - i;
			Vector3 p1 = path[i], p2 = path[i + 1];
			if (type == PathType.Linear) return p1 + (p2 - p1) * u;
			Vector3 p0 = i > 0 ? path[i - 1] : p1;
			Vector3 p3 = i + 2 < path.Length ? path[i + 2] : p2;
			// Catmull-Rom spline through p1 and p2.
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
				+ (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
		}
	}
}
