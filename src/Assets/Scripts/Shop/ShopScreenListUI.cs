/*
 * Builds the gachapon list once in Awake, with one element for each id and prefabs alternating.
 * Close waits for the HIDE tween, then shows the screen named in returningUi.
 */
using UnityEngine;

public class ShopScreenListUI : DCUIComponent
{
	#pragma warning disable 0649 //Inspector-assigned variables
	[SerializeField]
	private TweenCreatorBundle tweenBundle;
    [SerializeField]
    private GameObject prefabForOddScrollViewElement;
    [SerializeField]
    private GameObject prefabForEvenScrollViewElement;
    [SerializeField]
    private UIScrollView scrollView;
    #pragma warning restore 0649
	
	/// <summary>
	/// Callers set this before showing the panel; ShopScreenUI sets "ShopScreen". If it is still
	/// empty at close, it is overwritten with "MapHUD" and keeps that value.
	/// </summary>
	public string returningUi = string.Empty;

	[SerializeField]
	private float elementHeight = 384f;

	protected override void Awake()
	{
		base.Awake();
		PopulateScrollView();
	}
    
	/// <summary>
	/// Runs only from Awake, so the list holds the ids that exist at that time.
	/// </summary>
	private void PopulateScrollView()
	{
		scrollView.ResetPosition();
		//Create the view elements from a prefab and add dynamically
		int viewElementIndex = 0;
		foreach(string gachaponId in DCGachaponDataManager.GetInstance().GetGachaponIds())
		{
			GameObject scrollViewElement = null;
			// True for indices 0, 2, 4…, so the first, third and later odd-numbered elements use
			// the odd prefab.
			if ((viewElementIndex + 1) % 2 == 1)
			{
				scrollViewElement = GameObject.Instantiate(prefabForOddScrollViewElement) as GameObject;
			}
			else
			{
				scrollViewElement = GameObject.Instantiate(prefabForEvenScrollViewElement) as GameObject;
			}
			scrollViewElement.transform.parent = scrollView.transform;
			scrollViewElement.transform.localPosition = new Vector3(0.0f, (elementHeight * viewElementIndex), 0.0f);
			scrollViewElement.transform.localScale = Vector3.one;
			
			UIDragScrollView drag  = scrollViewElement.GetComponent<UIDragScrollView>();
			
			//Here you have to update the data back again from the model/global manager to the actual prefabs.
			GachaponDetailsScrollViewElement itemData = scrollViewElement.GetComponent<GachaponDetailsScrollViewElement>();
			// Each element fills its own display from the id.
			itemData.UpdateDisplayedData(gachaponId);
			
			scrollView.ResetPosition();
			
			viewElementIndex++;
		}
	}

	void OnDestroy()
	{
		tweenBundle.StopAllSequences();
		tweenBundle = null;
	}

	public override void Show()
	{
		base.Show();
		tweenBundle.GetSequence("SHOW").BeginSequence();
	}
	
	// Called by button in inspector
	public void OnCloseClick()
	{
		tweenBundle.GetSequence("HIDE").BeginSequence(() =>
		{
			if(returningUi == string.Empty)
			{
				returningUi = "MapHUD";
			}
			DCUIManager.Instance.Show(returningUi);
			Hide();
		});
	}
}
