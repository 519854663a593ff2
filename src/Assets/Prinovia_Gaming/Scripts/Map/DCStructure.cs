using UnityEngine;

public class DCStructure : MonoBehaviour
{
	[SerializeField]
	private string structureId;

	[SerializeField]
	private GameObject cagedView;
	[SerializeField]
	private GameObject freeView;
	[SerializeField]
	private GameObject underConstructionView;
	[SerializeField]
	private GameObject builtView;

	public DCStructureData StructureData
	{
		get { return DCStructureDataManager.GetInstance().GetStructureData(structureId); }
	}

	public void SetFreePub()
	{
		bool isOwnerFreed = PlayerProfile.GetInstance().GetLastUnlockedLevel() > StructureData.unlockingLevel;
		ShowView(isOwnerFreed ? freeView : cagedView);
	}

	public void SetUnderConstruction()
	{
		ShowView(underConstructionView);
	}

	public void SetIsAlreadyBuilt()
	{
		ShowView(builtView);
	}

	private void ShowView(GameObject view)
	{
		cagedView.SetActive(view == cagedView);
		freeView.SetActive(view == freeView);
		underConstructionView.SetActive(view == underConstructionView);
		builtView.SetActive(view == builtView);
	}
}
