/*
 * Drives one map mystery box: its look, its unlock rule, its payout and its collection animation.
 * Awake loads the box data by boxId and picks the redeemed, idle or locked animation from the
 * player profile. It also pre-creates one hidden reward object per pearl and per gold unit. When
 * the tutorial allows it and the box is unlocked, Redeem credits the player and then plays the
 * effect. The camera pans to the box, each reward hops out in an arc and flies to its HUD counter,
 * bumping it by one. After the last one lands, the camera pans to the newest level marker.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static PPLSDK;

public class DCMapMysteryBox : MonoBehaviour
{
    /// <summary>
    /// Key passed to the data manager in LoadMysteryBoxData.
    /// </summary>
    [SerializeField]
    private string boxId;

    DCMysteryBoxData mysteryBoxData;

    [SerializeField]
    private GameObject collectButton;

    [SerializeField]
    private Animation animationObject;

    [SerializeField]
    private List<GameObject> rewardObjects;

    [SerializeField]
    private GameObject pearlRewardObjectPrefab;
    [SerializeField]
    private GameObject goldReawardPrefab;

    /// <summary>
    /// Filled together with rewardObjects, so entry i gives the kind of reward object i.
    /// </summary>
    [SerializeField]
    private List<BoxRewardType> rewardTypes = new List<BoxRewardType>();

    enum BoxRewardType
    {
        Pearl, Gold
    }

    public void Redeem()
    {
        // Goes ahead when there is no tutorial system, when no tutorial is running, or when the
        // running tutorial accepts this button click; otherwise the click is ignored.
        if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCMapMysteryBox", "Redeem")))
        {
            if (!IsUnlocked())
                return;

			// Rewards are granted and saved before the animation starts, so the payout does not
			// wait for the effect to finish.
			RewardPlayer();

			PlayRewardAnimation();

		}


    }

	[ContextMenu("Animation sil vous plait")]
	void PlayRewardAnimation()
	{
		// Pans the camera to the box over 1 second; the first callback turns off map camera
		// interaction and the second starts AnimationProper.
		TutorialSystem.Instance.PanCameraAction(AdventureMapController.GetInstance().MapCameraPan.gameObject, this.gameObject.transform.position, 1f, 
		                                        () =>
		{
			TutorialSystem.Instance.SetActiveMapCameraInteraction(false, false);
		}
		                                        
		                                        , ()=>
		{
			//start the little animation

			AnimationProper();
		});



	}

	void AnimationProper()
	{
		animationObject.Play("mysteryBox_active");
		
		
		
		uMapHUDView hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
		//play the small animation for reward
		for(int i = 0; i < rewardObjects.Count; i++)
		{
			GameObject reward = rewardObjects[i];
			// Each object is reset to full scale 2 units above the box and hidden. It is then
			// moved from the map camera's view into the HUD camera's world, so it draws over the
			// map at the same screen spot, with z flattened to 0.
			reward.transform.localScale = Vector3.one;
			reward.transform.localPosition = new Vector3(0f, 2f, 0f);
			reward.SetActive(false);
			
			Vector3 screenPoint = AdventureMapController.GetInstance().MapCameraProperty.camera.WorldToScreenPoint(reward.transform.position);
			Vector3 worldPoint = AdventureMapController.GetInstance().MapHudCamera.ScreenToWorldPoint(screenPoint);
			
			worldPoint.z = 0f;
			reward.transform.position = worldPoint;
			
			
			Vector3 startPosition = reward.transform.position;
			// The hop target gets a random x offset from -3 to 3 and a random y offset from the
			// range -2 to -3, so each reward lands below and beside the box.
			Vector3 jumpTarget = new Vector3(reward.transform.position.x + UnityEngine.Random.Range(-3f, 3f), reward.transform.position.y + UnityEngine.Random.Range(-2f, -3f), startPosition.z);
			
			Vector3 arrivingPosition = Vector3.zero;
			
			BoxRewardType rewardTupeRightNow = rewardTypes[i];
			
			switch(rewardTupeRightNow)
			{
			case BoxRewardType.Pearl:
				arrivingPosition = DCMapCanvas.GetInstance().StatusLayer.PearlImage.rectTransform.position;
				break;
			case BoxRewardType.Gold:
				arrivingPosition = DCMapCanvas.GetInstance().StatusLayer.CoinImage.rectTransform.position;
				break;
			}
			
			// The middle point lifts the arc: its y is startY + |(startY + targetY) / 2|. For
			// example, start y 1 and target y -1.5 give 1 + |-0.25| = 1.25.
			Vector3[] points = new Vector3[3] { 
				startPosition,
				new Vector3((startPosition.x + jumpTarget.x)/2, startPosition.y + Mathf.Abs(((startPosition.y + jumpTarget.y)/2)), jumpTarget.z),
				jumpTarget
			};
			
			Holoville.HOTween.Plugins.PlugVector3Path pathPlug = new Holoville.HOTween.Plugins.PlugVector3Path(points, Holoville.HOTween.PathType.Curved);
			
			Holoville.HOTween.Sequence mySequence = new Holoville.HOTween.Sequence();
			
			mySequence.AppendInterval(1f);
			
			// The last reward waits 1.61 seconds, while each other reward waits 1 second plus at
			// most 0.6. The last sequence therefore always ends last, and its completion callback
			// runs after every reward has landed.
			if(i == rewardObjects.Count-1)
			{
				mySequence.AppendInterval(0.61f);
			} else {
				
				mySequence.AppendInterval(UnityEngine.Random.Range(0f, 0.6f));
				
			}
			
			// The object is activated only when this tween starts, so it stays invisible during
			// the waits.
			mySequence.Append(Holoville.HOTween.HOTween.To(reward.transform, 1f, new Holoville.HOTween.TweenParms()
			                                               .Prop("position", pathPlug)
			                                               .Prop("localScale", Vector3.one)
			                                               .Ease(Holoville.HOTween.EaseType.EaseOutCubic)
			                                               .OnStart(()=>{ reward.SetActive(true); })
			                                               ));
			
			mySequence.AppendInterval(1f);
			
			// After a 1-second pause the reward flies to its type's HUD counter within 0.5
			// seconds. On arrival the counter text is parsed and raised by one, so a 5-pearl box
			// ticks the pearl count up five times.
			mySequence.Append(Holoville.HOTween.HOTween.To(reward.transform, 0.5f, new Holoville.HOTween.TweenParms()
			                                               .Prop("position", arrivingPosition)
			                                               .OnComplete(() => { 
				
				switch(rewardTupeRightNow)
				{
				case BoxRewardType.Pearl:
					DCMapCanvas.GetInstance().StatusLayer.PearlText.text = (int.Parse(DCMapCanvas.GetInstance().StatusLayer.PearlText.text) + 1).ToString();
					break;
				case BoxRewardType.Gold:
					DCMapCanvas.GetInstance().StatusLayer.GoldText.text = (int.Parse(DCMapCanvas.GetInstance().StatusLayer.GoldText.text) + 1).ToString();
					break;
				}
				
			})));
			
			// Finally the reward shrinks away over 0.5 seconds.
			mySequence.Append(Holoville.HOTween.HOTween.To(reward.transform, 0.5f, new Holoville.HOTween.TweenParms()
			                                               .Prop("localScale", Vector3.zero)
			                                               ));
			
			if(i == rewardObjects.Count-1)
			{
				
				// Once the last reward finishes, the tutorial state is cleared and the camera pans
				// to the marker nearest the last unlocked level. Camera interaction is off during
				// the pan and turned back on afterward.
				mySequence.ApplyCallback(Holoville.HOTween.CallbackType.OnComplete, () => {
				                                                 
				    reward.SetActive(false);
				    
				    TutorialSystem.Instance.Clear(false, false);
				    
				    MapCube markerClosest = AdventureMapController.GetInstance().MapMarkers.GetCubeMarkerClosestToLevel(PlayerProfile.GetInstance().GetLastUnlockedLevel());
				    
				    TutorialSystem.Instance.PanCameraAction(AdventureMapController.GetInstance().MapCameraPan.gameObject, markerClosest.gameObject.transform.position, 1f, 
				        () =>
				        {
				            TutorialSystem.Instance.SetActiveMapCameraInteraction(false, false);
				        },     () =>
				        {
				            TutorialSystem.Instance.SetActiveMapCameraInteraction(true, true);
				        });
				       
				    
				});
				
			}
			
			mySequence.Play();
			
		}
		
		
		
	}

    /// <summary>
    /// Marks the box redeemed, hides the collect button, pays out and saves the profile. Gold is
    /// paid through the reward manager only for amounts of 3, 5, 10, 15, 20 or 25, each with its
    /// own key; any other amount grants no gold and logs no gold analytics. Analytics receives the
    /// balances from before the change.
    /// </summary>
    void RewardPlayer()
    {
        PlayerProfile.GetInstance().SetMysteryBoxRedeem(mysteryBoxData.boxId, true);

        collectButton.SetActive(false);

        switch (mysteryBoxData.goldReward)
        {
            case 3:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_3", 0);
                break;
            case 5:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_5", 0);
                break;
            case 10:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_10", 0);
                break;
            case 15:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_15", 0);
                break;
            case 20:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_20", 0);
                break;
            case 25:
                AnalyticsManager.GetInstance().GetAnalytics().GoldGain(mysteryBoxData.goldReward, DCAnalytics.GoldSource.Chest, PlayerProfile.GetInstance().GetGold());
                PPLSDK.GoldStore.RewardManager.RedeemReward("mysteryBoxGold_25", 0);
                break;
        }
        
        int pearl = mysteryBoxData.pearlReward;
        AnalyticsManager.GetInstance().GetAnalytics().PearlGain(pearl, DCAnalytics.PearlSource.Chest, PlayerProfile.GetInstance().Pearls);
        PlayerProfile.GetInstance().Pearls += pearl;


        PlayerProfile.GetInstance().Save();
    }

	/// <summary>
	/// Unlocked when the player has at least one star on the unlocking level, or has unlocked a
	/// later level. With unlockingLevel 4, the box opens once level 5 is unlocked, even with no
	/// stars.
	/// </summary>
	public bool IsUnlocked()
	{
        if (PlayerProfile.GetInstance().GetStarsForLevel(mysteryBoxData.unlockingLevel) >= 1 || (mysteryBoxData.unlockingLevel + 1) <= PlayerProfile.GetInstance().GetLastUnlockedLevel())
			return true;
		else
			return false;
	}
    /// <summary>
    /// Setup runs in Awake, so the box data exists before Redeem or IsUnlocked can be called.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    void LoadMysteryBoxData()
    {
        mysteryBoxData = DCMysteryBoxDataManager.GetInstance().GetMysteryBoxData(boxId);
    }

    void Initialize()
    {
        LoadMysteryBoxData();
        UpdateDisplay();
        SetupRewardEffects();
    }

	/// <summary>
	/// Creates every reward object up front, one per pearl and one per gold unit; a box with 2
	/// pearls and 3 gold gets five objects, pearls first. Each object is hidden, moved to the
	/// OverlayUI layer and parented to the box.
	/// </summary>
	void SetupRewardEffects()
	{
        uMapHUDView hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;

        if (mysteryBoxData.pearlReward > 0)
        {
            for (int i = 0; i < mysteryBoxData.pearlReward; i++)
            {
                GameObject rewardObject = Instantiate(pearlRewardObjectPrefab) as GameObject;
                rewardObjects.Add(rewardObject);
                rewardTypes.Add(BoxRewardType.Pearl);

                rewardObject.SetActive(false);
                SetLayerRecursively(rewardObject, "OverlayUI");
                rewardObject.transform.parent = this.transform;
            }
        }

        if (mysteryBoxData.goldReward > 0)
        {
            for (int i = 0; i < mysteryBoxData.goldReward; i++)
            {
                GameObject rewardObject = Instantiate(goldReawardPrefab) as GameObject;
                rewardObjects.Add(rewardObject);
                rewardTypes.Add(BoxRewardType.Gold);

                rewardObject.SetActive(false);
                SetLayerRecursively(rewardObject, "OverlayUI");
                rewardObject.transform.parent = this.transform;
            }
        }


	}
	
	/// <summary>
	/// Includes inactive children, so the nested parts of a hidden prefab are moved to the layer
	/// too.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, string layerString)
	{
		var layerNumber = LayerMask.NameToLayer(layerString);
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// A redeemed box plays its redeemed animation with no button. An unredeemed box plays idle
    /// with the button when unlocked, and locked with no button otherwise.
    /// </summary>
    void UpdateDisplay()
    {
        bool redeemed = PlayerProfile.GetInstance().IsMysteryBoxRedeemed(mysteryBoxData.boxId);
        if (redeemed)
        {
            animationObject.gameObject.SetActive(true);
            collectButton.SetActive(false);
            animationObject.Play("mysteryBox_redeemed");
        }
        else
        {
            animationObject.gameObject.SetActive(true);
            if (IsUnlocked())
            {
                animationObject.Play("mysteryBox_idle");
                collectButton.SetActive(true);

                // Until the profile marks "TreasureUnlocked" complete, showing an unlocked box
                // checks for that map tutorial and starts it if one becomes active.
                if (TutorialSystem.Instance != null && !PlayerProfile.GetInstance().IsTutorialComplete("TreasureUnlocked"))
                {
                    TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "TreasureUnlocked");
                    if (TutorialSystem.Instance.HasActiveTutorial)
                    {
                        TutorialSystem.Instance.StartTutorial(null);
                    }

                }

            }
            else
            {
                animationObject.Play("mysteryBox_locked");
                collectButton.SetActive(false);
            }

        }
	}

}
