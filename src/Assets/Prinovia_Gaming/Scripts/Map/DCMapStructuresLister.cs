/*
 * Holds the Inspector-assigned list of map structures behind a getter-only property.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCMapStructuresLister : MonoBehaviour
{
	
	[SerializeField]
	private List<DCStructure> structures;
	
	public List<DCStructure> StructuresList
	{
		get{ return structures; }
	}
	
}
