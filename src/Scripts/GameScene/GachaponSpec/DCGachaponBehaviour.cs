/*
 * An empty MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;
using JsonFx.Json;

public class DCGachaponBehaviour : MonoBehaviour
{
	public DCGachaponBehaviour()
	{
	}

	private void Start()
	{
	}
	
	
	private void Update()
	{
	}
}
