/*
 * JSON-mapped mascot placement for one tutorial step. The flows use it only when mascotToUse is
 * non-empty. Scale defaults to 1 on each axis, while position and rotation default to zero.
 */
using System;
using JsonFx.Json;

[Serializable]
[JsonName("MascotData")]
public class MascotData {
	public string		mascotToUse = string.Empty;

	public TutorialVector position	= new TutorialVector();

	public TutorialVector scale		= new TutorialVector(1.0f, 1.0f, 1.0f);

	public TutorialVector rotation	= new TutorialVector();

	public bool isFocus				= true;

	public bool isEntering;
}
