/*
 * Plays the SHOW tween when shown. Close waits for the HIDE tween, then shows InventoryScreen and
 * hides this panel.
 */
using UnityEngine;

public class ShopScreenNewEgg : DCUIComponent
{
	#pragma warning disable 0649 //Inspector-assigned variables
	[SerializeField]
	private TweenCreatorBundle tweenBundle;
	#pragma warning restore 0649

	protected override void Awake()
	{
		base.Awake();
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
			DCUIManager.Instance.Show("InventoryScreen");
			Hide();
		});
	}
}
