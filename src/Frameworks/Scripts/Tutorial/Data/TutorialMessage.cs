/*
 * JSON-mapped message bubble: a narrator, multiline text and a transform whose scale defaults to
 * 1. Map tutorials skip a message whose text is empty.
 */
using System;
using JsonFx.Json;
using UnityEngine;

[Serializable]
[JsonName("TutorialMessage")]
public class TutorialMessage {
	public string narrator = string.Empty;

	[Multiline]
	public string text = string.Empty;

	public TutorialVector position	= new TutorialVector();

	public TutorialVector scale		= new TutorialVector(1.0f, 1.0f, 1.0f);

	public TutorialVector rotation	= new TutorialVector();
}
