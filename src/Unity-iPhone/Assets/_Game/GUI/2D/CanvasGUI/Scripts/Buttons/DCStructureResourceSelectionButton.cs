/*
 * Lets the player choose which resource a structure produces. It keeps the pearl, coral reef and
 * shell highlighters in step with the resource type stored on the linked map structure button.
 * Show and SelectResource refresh the highlighters from that stored type. Close switches the map
 * button back to collector mode, and that mode hides this view.
 */
using UnityEngine;

public class DCStructureResourceSelectionButton : MonoBehaviour {
	
	[SerializeField]
	private DCMapStructureButton mapStructButt;
	
	[SerializeField]
	private GameObject viewObject;

	[SerializeField]
	private GameObject pearlHighlighter;
	
	[SerializeField]
	private GameObject coralReefHighlighter;
	
	[SerializeField]
	private GameObject shellHighlighter;
	
	private void Start() {
	}
	
	private void Update() {
	}
	
	public void Hide() {
		this.viewObject.SetActive(false);
	}
	
	public void Show() {
		// The highlighters are refreshed before the view is activated, so the view never appears
		// with a stale selection.
		UpdateView();
		this.viewObject.SetActive(true);
	}
	
	public void Initialize() {
	}
	
	/// <summary>
	/// For each of the three known types, exactly one highlighter ends up active. Any other value
	/// leaves the highlighters as they were.
	/// </summary>
	private void UpdateView() {
		ResourceType resource = this.mapStructButt.ResourceTypeProp;
		switch(resource) {
		
		case ResourceType.CoralReef:
			pearlHighlighter.SetActive(false);
			coralReefHighlighter.SetActive(true);
			shellHighlighter.SetActive(false);
			break;
			
		case ResourceType.Pearl:
			pearlHighlighter.SetActive(true);
			coralReefHighlighter.SetActive(false);
			shellHighlighter.SetActive(false);
			break;
			
		case ResourceType.Shell:
			pearlHighlighter.SetActive(false);
			coralReefHighlighter.SetActive(false);
			shellHighlighter.SetActive(true);
			break;
		}
	}
	
	public void SelectCoralResource() {
		SelectResource(ResourceType.CoralReef);
	}
	
	public void SelectPearlResource() {
		SelectResource(ResourceType.Pearl);
	}
	
	public void SelectShellResource() {
		SelectResource(ResourceType.Shell);
	}
	
	/// <summary>
	/// The choice is written to the map structure button first, so UpdateView reads the new type
	/// back from there.
	/// </summary>
	public void SelectResource(ResourceType resource) {
		this.mapStructButt.SetResourceTypeOfStructure(resource);
		UpdateView();
	}
	
	/// <summary>
	/// SetButtonModeToCollector hides this selection view and shows the collection view, which
	/// re-reads the resource type.
	/// </summary>
	public void Close() {
		this.mapStructButt.SetButtonModeToCollector();
	}
}
