/*
 * Runs a serialized list of show or hide requests through DCUIManager in list order. A later entry
 * can undo an earlier one, or, by showing a non-modal view, hide everything shown before it.
 * TriggerDetails builds a readable summary of the same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCUITrigger : MonoBehaviour
{
    [SerializeField]
    private List<TriggerData> triggers = new List<TriggerData>();

    public void TriggerUITransition()
    {
        foreach (TriggerData trigger in triggers)
        {
            if(trigger.ToShow)
            {
                DCUIManager.Instance.Show(trigger.UIToTrigger);
            }
            else
            {
                DCUIManager.Instance.Hide(trigger.UIToTrigger);
            }
        }
    }

    public string TriggerDetails
    {
        get
        {
            string detail = "UI Triggers :\n";

            foreach (TriggerData data in triggers)
            {
                detail += data.ToShow ? "    Opens -> " : "    Hides -> ";
                detail += data.UIToTrigger + "\n";
            }

            return detail;
        }
    }
}

[System.Serializable]
public class TriggerData
{
    [SerializeField]
    private string uiToTrigger = string.Empty;
    [SerializeField]
    private bool toShow = true;
    
    public TriggerData()
    {
		// New entries default to showing.
		toShow = true;
	}

    public string UIToTrigger
    {
        get { return uiToTrigger; }
    }

    public bool ToShow
    {
        get { return toShow; }
    }
}
