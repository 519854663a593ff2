/*
 * Coordinates the four per-structure views: build, under construction, resource selection and
 * resource collection. Assigning Structure, or calling RefreshStructure, reads the structure's
 * build state from the player profile and puts the structure and these views into the matching
 * mode. The resource type stored here is the one the selection view writes and the collection view
 * reads when choosing its icon and reward.
 */
using UnityEngine;

public class DCMapStructureButton : MonoBehaviour {
	
	[SerializeField]
	private DCResourceCollectionButton collectionButton;
	
	[SerializeField]
	private DCStructureBuildButton buildButton;
	
	[SerializeField]
	private DCStructureResourceSelectionButton resourceSelectionButton;
	
	[SerializeField]
	private DCUnderConstructionButton underConstructionButton;
	
	[SerializeField]
	private DCStructure structure;
	
	/// <summary>
	/// Should tell what prefab resources we should spawn when items are collected from a structure
	/// </summary>
	private ResourceType resourceType;
	
	/// <summary>
	/// The setter immediately re-runs Initialize, so assigning a structure loads its saved state at
	/// once.
	/// </summary>
	public DCStructure Structure {
		
		get {
			return this.structure;
		}
		
		set {
			this.structure = value;
			Initialize();
		}
	}
	
	public ResourceType ResourceTypeProp {
		get { return this.resourceType; }
	}
	
	public void RefreshStructure() {
		resourceSelectionButton.Hide();
		LoadDataFromSave();
	}
	
	private void Initialize() {
		
		resourceSelectionButton.Hide();
		LoadDataFromSave();
	}

	private void LoadDataFromSave() {

		// The three profile reads below all use the same structure id.
		bool constructBegan = PlayerProfile.GetInstance().HasStructureConstructionBegan(structure.StructureData.structureId);
		float seconds = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(structure.StructureData.structureId);
        bool structureBuilt = PlayerProfile.GetInstance().IsStructureBuilt(this.structure.StructureData.structureId);
        
        // The outcomes are: already built goes to collector mode. Construction begun with no time
        // left is treated as finished. Construction begun with time left goes to
        // under-construction mode. Anything else is marked free and put in build mode.
        if (structureBuilt) {
            this.structure.SetIsAlreadyBuilt();
            SetButtonModeToCollector();
        
        } else {
    		if(constructBegan) {
                
    			if(seconds <= 0f) {
                    
                    // We need to update the struct right now because we're entering into 
                    // the game and the structure is done by the time we're here. We 
                    // need to force this to be updated right away.
    				this.structure.SetIsAlreadyBuilt();
    				collectionButton.Hide();
        			
                    
        			// In this branch the profile said the structure was not built, so
        			// CompleteBuildNow normally runs here. It records the build, rewards it and
        			// switches to collector mode.
        			if(PlayerProfile.GetInstance().IsStructureBuilt(this.structure.StructureData.structureId) == false) {
        				
						this.underConstructionButton.CompleteBuildNow(true);        			
        			}
                    
    			} else {
    				this.structure.SetUnderConstruction();
    				SetUnderConstruction();
    			}
    		} else {
    			this.structure.SetFreePub();
    			SetButtonModeToBuild();
    		}
		}
	
		// View objects are renamed after the structure on every load, so a structure named Reef
		// gets Reef_BuildView, Reef_CollectView and Reef_ConstructionView.
		this.buildButton.SetViewObjectName(this.structure.gameObject.name + "_BuildView");
		this.collectionButton.SetButtonViewName(this.structure.gameObject.name + "_CollectView");
		this.underConstructionButton.SetButtonViewName(this.structure.gameObject.name + "_ConstructionView");

	}	
	
	/// <summary>
	/// Hides only the selection view before showing the collection view; the build and
	/// under-construction views are left as they are.
	/// </summary>
	public void SetButtonModeToCollector() {
		
		this.resourceSelectionButton.Hide();
		this.collectionButton.Initialize();
		this.collectionButton.Show();
	}
	
	private void SetButtonModeToBuild() {
		
		this.buildButton.Initialize();
		this.collectionButton.Hide();
		
		// Make this conditional to hide shipwreck_area if we haven't beat level 7
		bool condition1 = this.structure.StructureData.structureId != "SHIPWRECK_AREA";
		bool condition2 = this.structure.StructureData.structureId == "SHIPWRECK_AREA" && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 7;
		if(condition1 || condition2) {
			this.buildButton.Show();					
		}
	}
	
	/// <summary>
	/// Only stores the type and logs an error message. Callers refresh their own views afterwards.
	/// </summary>
	public void SetResourceTypeOfStructure(ResourceType newResourceType) {
		this.resourceType = newResourceType;
		Debug.LogError("GGWP: SetResourceTypeOfStructure()");
	}

	/// <summary>
	/// Shows the under-construction view and hides the other three, so only the construction
	/// countdown is visible.
	/// </summary>
	public void SetUnderConstruction() {
		
		this.underConstructionButton.Initialize();
		this.underConstructionButton.Show();
		
		this.collectionButton.Hide();
		
		this.buildButton.Hide();
		
		this.resourceSelectionButton.Hide();
	}
}
