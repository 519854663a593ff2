/*
 * Shows the screen named in the Inspector through the shared screen manager.
 */
using UnityEngine;

public class UIScreenShowScreen : MonoBehaviour
{
	[SerializeField] string screenName = "Screen Name Here";
	
	public void Show()
	{
		BaseUIScreenManager.Instance.Show(screenName);
	}
}
