/*
 * Spawns a collection button over each map structure the player has reached and keeps those
 * buttons for later refreshes. Initialize reads the player's current chapter and rebuilds the
 * buttons. The old instances are destroyed and the structures are taken from a lister found in the
 * scene. Each new button is placed at its structure's position and parented to the map object
 * canvas. RefreshStructure later finds a button by structure id and asks it to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCMapResourcesController : MonoBehaviour
{
	
	private DCMapStructuresLister structureListing;
	
	[SerializeField] private DCMapStructureButton structureCollectionButtonPrefab;
	
	[SerializeField] private Canvas topUICanvas;

	/// <summary>
	/// Gets the resources lister.
	/// </summary>
	/// <value>The resources lister.</value>
	public DCMapStructuresLister StructureListing
	{
		// Looks up the lister in the scene on first use and caches it; the setter can supply one
		// instead.
		get{
			
			if(structureListing == null)
			{
				structureListing = FindObjectOfType<DCMapStructuresLister>();
			}
			
			return structureListing;
		}
		set{ structureListing = value; }
	}
	
	private List<DCMapStructureButton> collButtInstances;
	
	private int mapChapter;
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize()
	{
		LoadPlayerData();
		
	}
	
	private void LoadPlayerData()
	{
		
		mapChapter = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
		
		AssignStructureCollectionButtonPrefabsToStructuresYesSirYesSirThreeBagsFull();
	}
	
	/// <summary>
	/// Can be called again, because buttons from an earlier call are destroyed before the list is
	/// replaced.
	/// </summary>
	private void AssignStructureCollectionButtonPrefabsToStructuresYesSirYesSirThreeBagsFull()
	{
		
		//Destroy previous buttons if they exist
		if(collButtInstances != null && collButtInstances.Count > 0)
		{
			for(int i = 0; i < collButtInstances.Count; i++)
			{
				if(collButtInstances[i] != null)
					Destroy(collButtInstances[i].gameObject);
			}
		}
		
		collButtInstances = new List<DCMapStructureButton>();
		
		int lastLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		
		//now Spawn the correct amount of buttons
		for(int i = 0; i < StructureListing.StructuresList.Count; i++)
		{
			
			// The loop condition's use of StructureListing has already filled the cached field, so
			// the field is read directly here.
			DCStructure structure = structureListing.StructuresList[i];
			
			// A structure counts as reached once the last unlocked level passes its unlocking
			// level. With unlockingLevel 4 it is skipped at lastLevel 4 (5 > 4) and shown at
			// lastLevel 5.
			if(structure.StructureData.unlockingLevel + 1 > lastLevel)
			{
				continue;
			}
			
			GameObject collButtInstanceObject = Instantiate(structureCollectionButtonPrefab.gameObject) as GameObject;
			collButtInstanceObject.transform.position = structureListing.StructuresList[i].gameObject.transform.position;
			
			DCMapStructureButton collButtInstance = collButtInstanceObject.GetComponent<DCMapStructureButton>();
			collButtInstances.Add(collButtInstance);
			
			collButtInstance.Structure = structure;
			
			
			collButtInstanceObject.transform.parent = AdventureMapController.GetInstance().MapObjectCanvas.transform;
			
		}
		
	}
	
	/// <summary>
	/// Needs Initialize to have run so the button list exists. Only the first button with a
	/// matching id is refreshed, and an unknown id does nothing.
	/// </summary>
	public void RefreshStructure(string structureId)
	{
		
		for(int i = 0; i < collButtInstances.Count; i++)
		{
			
			if(structureId == collButtInstances[i].Structure.StructureData.structureId)
			{
				
				collButtInstances[i].RefreshStructure();
				
				return;
				
			}
			
		}
		
	}
	
}
