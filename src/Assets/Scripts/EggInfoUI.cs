using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls how the Egg Data information is displayed.
/// </summary>
public class EggInfoUI: MonoBehaviour {
    /// <summary>
    /// First description string.
    /// </summary>
	[SerializeField]
	private UILabel info1;

    /// <summary>
    /// Second description string.
    /// </summary>
	[SerializeField]
	private UILabel info2;

    /// <summary>
    /// Gold cost.
    /// </summary>
	[SerializeField]
	private UILabel goldCost;

    [SerializeField]
    private Text info1Text;

    [SerializeField]
    private Text info2Text;

    [SerializeField]
    private Text goldCostText;

    /// <summary>
    /// Sets up the common info.
    /// </summary>
	public void SetupAsCommon() {
		// Fixed prices: 10 gold for common and 30 for super. The string.Empty + 10 yields "10".
		GoldText = string.Empty + 10;
		
		Info1Text = "Buy Common Egg for";
		Info2Text = "You get common or rare helpers from this egg.";
	}

    /// <summary>
    /// Sets up the info of the Super Egg.
    /// </summary>
    public void SetupAsSuper() {
		GoldText = string.Empty + 30;

        Info1Text = "Buy Super Egg for";
        Info2Text = "You get rare or super helpers from this egg.";
	}

    /// <summary>
    /// Sets the info1.
    /// </summary>
    /// <value>The info1.</value>
	private string Info1Text {
		// Each setter writes to whichever of the UILabel and the Text is assigned. Unassigned ones
		// are skipped, so either UI system can be used alone or both together.
		set {
            if (info1 != null) {
                info1.text = value;
            }

            if (info1Text != null) {
                info1Text.text = value;
            }
		}
	}

    /// <summary>
    /// Sets the info2.
    /// </summary>
    private string Info2Text {
		set {
            if (info2 != null) {
                info2.text = value;
            }

            if (info2Text != null) {
                info2Text.text = value;
            }
		}
	}

    /// <summary>
    /// Sets the gold amount.
    /// </summary>
    /// <value>The gold.</value>
	private string GoldText {
		set {
            if (goldCost != null) {
                goldCost.text = value;
            }

            if (goldCostText != null) {
                goldCostText.text = value;
            }
		}
	}
}
