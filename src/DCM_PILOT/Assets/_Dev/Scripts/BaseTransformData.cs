using System;

[Serializable]
public class BaseTransformData
{
	public string transformTarget = string.Empty;
	public bool convertToWorldCoordinate;

	public float x;
	public float y;

	public float scaleX = 1f;
	public float scaleY = 1f;

	public float rotateX;
	public float rotateY;
	public float rotateZ;
}
