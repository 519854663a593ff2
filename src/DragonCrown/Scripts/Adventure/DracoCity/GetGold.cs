using UnityEngine;

public class GetGold : DCUIComponent
{
	public string returningUi = string.Empty;

	public override void Hide()
	{
		base.Hide();

		if (returningUi != string.Empty)
		{
			DCUIManager.Instance.Show(returningUi);
		}

		returningUi = string.Empty;
	}
}
