/*
 * Shows the name, description and a per-level view for one gachapon chosen by key. Setting
 * DisplayedPub is the only entry point: it reads the player's level for that key from
 * PlayerProfile, then UpdateDisplay fetches the gachapon data, turns off the view shown before and
 * turns on the view that matches the key and level. A null or empty key hides the name panel, the
 * description and the current view instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DCBubblepediaPUBInformation : MonoBehaviour {
    [Serializable]
    public class StringGameObjectPair {
        public List<GameObject> gameObjectValues;
        public string stringKey = string.Empty;
    }

    [SerializeField]
    private GameObject helperNamePanel;

    [SerializeField]
    private Text helperName;

    [SerializeField]
    private Text textPubInformation;

    /// <summary>
    /// The view turned on last, kept so the next update or Hide can turn it off.
    /// </summary>
    private GameObject currentInfoDisplay;

    [SerializeField]
    private List<StringGameObjectPair> infoViews;

    private int currentLevel;

    private string displayedPub;
    public string DisplayedPub {
        get { return displayedPub; }
        set {
            displayedPub = value;
            currentLevel = PlayerProfile.GetInstance().GetGachaponLevel(displayedPub);
            UpdateDisplay();
        }
    }

    private void UpdateDisplay() {
        if (string.IsNullOrEmpty(displayedPub)) {
            Hide();
            return;
        }

        DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(displayedPub);

        //set the name and description
        helperName.text = gachaponData.displayName;
        textPubInformation.text = gachaponData.description;

        //set the current view inactive
        if (currentInfoDisplay != null){
            currentInfoDisplay.SetActive(false);
        }

        //find the view for the pub
        for (int i=0; i < infoViews.Count; i++){
            // Every entry with a matching key is visited, so if two entries share a key the later
            // one becomes currentInfoDisplay while the earlier stays active.
            if (displayedPub == infoViews[i].stringKey){
                // Level n maps to index n-1, clamped to the list: with three views, level 0 gives
                // index 0 and level 5 gives index 2.
                int index = Mathf.Clamp(currentLevel - 1, 0, infoViews[i].gameObjectValues.Count - 1);
                currentInfoDisplay = infoViews[i].gameObjectValues[index];
                currentInfoDisplay.SetActive(true);
            }
        }

        //show it
        Show();
        
    }

    /// <summary>
    /// currentInfoDisplay keeps its reference after hiding, so the next update can still turn it
    /// off.
    /// </summary>
    private void Hide(){
        if (currentInfoDisplay != null){
            currentInfoDisplay.SetActive(false);
        }
        helperNamePanel.SetActive(false);
        textPubInformation.gameObject.SetActive(false);
    }

    private void Show(){
        helperNamePanel.SetActive(true);
        textPubInformation.gameObject.SetActive(true);
    }
}
