using System;

[Serializable]
public class MaskPosition : BaseTransformData
{
	public string maskType = string.Empty;
}
