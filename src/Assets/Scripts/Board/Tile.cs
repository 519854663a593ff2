/*
 * Stores up to four layered transforms for one board cell, and destroys their game objects when
 * the tile itself is destroyed.
 */
using UnityEngine;

public class Tile : MonoBehaviour {
	public const int MAX_OBJECTS = 4;

	public bool IsBlank;
	public bool IsBlocked;

	public bool IsNormal {
		get { return !IsBlank && !IsBlocked; }
	}

	protected Transform[] objects;

	void Awake() {
		// Only normal tiles allocate the layer array, so the accessors below are meant for normal
		// tiles only.
		if (!IsBlank && !IsBlocked) {
			objects = new Transform[MAX_OBJECTS];
		}
	}
	protected virtual void OnDestroy() {
		if (objects == null)
			return;

		for (int i = 0; i < MAX_OBJECTS; ++i)
			if (objects[i] != null)
				Destroy(objects[i].gameObject);
	}

	/// <summary>
	/// layer must be 0 to MAX_OBJECTS minus 1.
	/// </summary>
	public Transform GetObject(int layer) {
		return objects[layer];
	}

	public void SetObject(Transform cube, int layer) {
		objects[layer] = cube;
	}

	public virtual bool IsEmpty() {
		for (int i = 0; i < MAX_OBJECTS; ++i)
			if (objects[i] != null)
				return false;

		return true;
	}

	public bool IsEmpty(int layer) {
		return objects[layer] == null;
	}
}
