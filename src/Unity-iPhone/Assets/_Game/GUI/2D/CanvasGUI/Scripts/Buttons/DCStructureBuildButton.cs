/*
 * Shows or hides the build prompt for one map structure. When tapped, it gives that structure's
 * data to the loaded build screen and then shows the screen.
 */
using UnityEngine;

public class DCStructureBuildButton : MonoBehaviour {
	
	[SerializeField]
	private DCMapStructureButton mapStructButt;
	
	[SerializeField]
	private GameObject viewObject;
	
	private void Start() {
	}

	private void Update() {
	}
	
	public void Show() {
		this.viewObject.SetActive(true);
	}
	
	public void Hide() {
		this.viewObject.SetActive(false);
	}
	
	public void OpenBuildScreen() {
		
		// The tap goes through when there is no tutorial system or no tutorial is running. During
		// a tutorial, OnButtonClick decides whether this button may act.
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCStructureBuildButton", "OpenBuildScreen"))) {
			DCBuildScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("BuildScreen") as DCBuildScreen;
			// The structure data is assigned to the screen instance before Show is called.
			screen.StructureData = this.mapStructButt.Structure.StructureData;
			uGUIScreenManager.GetInstance().Show("BuildScreen", false);
		}
	}
	
	public void Initialize() {
		
	}
	
	public void SetViewObjectName(string newName) {
		this.viewObject.name = newName;
	}
}
