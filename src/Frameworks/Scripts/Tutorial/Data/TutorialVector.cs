/*
 * JSON-mapped x, y, z triple with a centerScreen flag, turned into a Unity Vector3 on demand.
 */
using System;
using JsonFx.Json;
using UnityEngine;

[Serializable]
[JsonName("TutorialVector")]
public class TutorialVector {
	public float	x;

	public float	y;

	public float	z;

	public bool		centerScreen;

	private Vector3	vector;

	private bool	hasVector = false;

	public TutorialVector() : this(0.0f, 0.0f, 0.0f, true)	{	}

	public TutorialVector(float _x, float _y, float _z) : this(_x, _y, _z, true)	{	}

	/// <summary>
	/// Both public constructors funnel into this one, which copies the three components.
	/// </summary>
	private TutorialVector(float _x = 0.0f, float _y = 0.0f, float _z = 0.0f, bool _base = true) {
		x = _x;
		y = _y;
		z = _z;
	}

	public Vector3 VectorValue {
		get {
			// The Vector3 is built on the first read and then cached, so later changes to x, y or
			// z are not seen. For example, read at (1,2,3), then set x to 5: the property still
			// returns (1,2,3).
			if(!hasVector) {
				hasVector	= true;
				vector		= new Vector3(x, y, z);
			}

			return vector;
		}
	}
}
