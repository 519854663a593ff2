using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DCBubblepediaButton : MonoBehaviour
{
	[SerializeField] private GameObject newPetNotif;
	[SerializeField] private GameObject readyToEvolveNotif;
	[SerializeField] private Text readyToEvolveNotifText;

    private List<string> gachaponInInv;

    void Awake()
    {
        gachaponInInv = new List<string>(PlayerProfile.GetInstance().GetListOfPubInInventory());
    }

    void Start()
    {
        UpdateDisplay();
    }

	public void UpdateDisplay()
	{
        int newNotifCount = 0;
        for (int i = 0; i < gachaponInInv.Count; i++)
        {
            string rarity = gachaponInInv[i];
            float timeRemaining = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(rarity);
            bool isAvailable = PlayerProfile.GetInstance().IsPubAvailable(rarity);
            bool isEggDone = !isAvailable && timeRemaining <= 0f;
            bool isEggUpgrading = !isEggDone && timeRemaining > 0f;

            if (isEggDone && !isEggUpgrading)
            {
                newNotifCount++;
            }
        }

        if (newNotifCount > 0)
        {
            readyToEvolveNotif.SetActive(true);
            readyToEvolveNotifText.text = newNotifCount.ToString();
        }
        else
        {
            readyToEvolveNotif.SetActive(false);
        }
        
        newPetNotif.SetActive(false);
	}

	public void HideAll()
	{
		newPetNotif.SetActive(false);
		readyToEvolveNotif.SetActive(false);
	}
}
