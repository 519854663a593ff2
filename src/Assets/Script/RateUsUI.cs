/*
 * Opens the Android store listing held in MARKET_FOR_ANDROID when RateUsPopout is called.
 */
using UnityEngine;

public class RateUsUIHelper : MonoBehaviour
{
	public void RateUsPopout ()
	{
		Application.OpenURL (MARKET_FOR_ANDROID);
	}
	
	private const string MARKET_FOR_ANDROID = "market://details?id=YOUR_PACKAGE_ID";

	private const string MARKET_FOR_IOS = "https://itunes.apple.com/app/idYOUR_APP_ID?mt=8";
	
}
