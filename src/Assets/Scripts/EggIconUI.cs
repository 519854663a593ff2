using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the UI behaviours of an Egg UI "Icon" or piece.
/// </summary>
public class EggIconUI: MonoBehaviour {
    /// <summary>
    /// The UISprite used to show the Egg Icon.
    /// </summary>
	[SerializeField]
	private UISprite eggIcon;

    /// <summary>
    /// The UILabel used to show the name of the egg.
    /// </summary>
	[SerializeField]
	private UILabel eggName;

    [SerializeField]
    private Image eggImage;

    [SerializeField]
    private Text eggNameText;

    [SerializeField]
    private Sprite[] eggSprites;

    /// <summary>
    /// Sets up the Egg visual and state as a Common egg.
    /// </summary>
	public void SetupAsCommon() {
		if(eggIcon != null) {
			eggIcon.spriteName = "ui_button_egg_common";
            eggIcon.MakePixelPerfect();
		}
		
		if(eggName != null) {
			eggName.text = "Common Egg";
		}

        if(eggImage != null) {
            // Index 0 is the common egg and index 1 the super egg, so eggSprites needs two entries
            // whenever eggImage is set.
            eggImage.sprite = eggSprites[0];
            eggImage.SetNativeSize();
        }

        if (eggNameText != null) {
            eggNameText.text = "Common Egg";
        }
	}

    /// <summary>
    /// Sets up the Egg visual and state as a Super egg.
    /// </summary>
	public void SetupAsSuper() {
		if(eggIcon != null) {
			eggIcon.spriteName = "ui_button_egg_super";
            eggIcon.MakePixelPerfect();
		}
		
		if(eggName != null) {
			eggName.text = "Super Egg";
		}

        if (eggImage != null) {
            eggImage.sprite = eggSprites[1];
            eggImage.SetNativeSize();
        }

        if (eggNameText != null) {
            eggNameText.text = "Super Egg";
        }
	}
}
