using UnityEngine;
using UnityEngine.UI;

public class LoggedOutUI : MonoBehaviour
{
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private GameObject loginButton;

	public void Initialize()
	{
		messageText.text = "Connect to Facebook to see your friends' scores!";
		loginButton.SetActive(!PPLSDK.IsLoggedIn);
	}
}
