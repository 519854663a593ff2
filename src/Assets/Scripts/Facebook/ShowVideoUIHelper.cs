/*
 * Shows an ad through PPLSDK. When the result is Completed, it redeems the reward named by
 * VIDEO_REWARD_ID if one is set and runs the stored callback. Any other result runs nothing.
 */
using UnityEngine;

public class ShowVideoUIHelper : MonoBehaviour
{
	private const string VIDEO_REWARD_ID = "";
	private System.Action onCompleteAction;

	public void ShowAd (System.Action pOnCompleteAction)
	{
		// The callback is kept in a field, so calling ShowAd again before the ad completes
		// replaces the earlier callback.
		onCompleteAction = pOnCompleteAction;
		PPLSDK.ShowAd(OnShowAdComplete);
	}

	void OnShowAdComplete(AdvertisingHandler.AdShowResult showResult)
	{
		if(showResult == AdvertisingHandler.AdShowResult.Completed)
		{
			if(!string.IsNullOrEmpty(VIDEO_REWARD_ID))
				PPLSDK.GoldStore.RewardManager.RedeemReward(VIDEO_REWARD_ID);

			if(onCompleteAction != null)
			{
				onCompleteAction();
			}
		}
	}
}
