// The shop's way back to the player's pets: the Bubblepedia scene, whose uInventoryScreen lists them.
public class InventoryScreen : DCUIComponent
{
	public override void Show()
	{
		base.Show();
		SceneTransitionManager.ChangeScene(DCSceneNames.Bubblepedia);
	}
}
