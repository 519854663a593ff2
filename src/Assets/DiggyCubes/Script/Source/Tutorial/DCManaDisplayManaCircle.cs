/*
 * Shows or hides a mana circle's fill image; locking also shows the lock view and hides the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCManaDisplayManaCircle : MonoBehaviour
{
	[SerializeField]
	Image manaImage;


	[SerializeField]
	GameObject lockView;
	
	public void SetAsManaAvailable(bool isAvailable)
	{
		manaImage.gameObject.SetActive(isAvailable);
	}

    public void SetAsLocked()
	{
        lockView.SetActive(true);
		SetAsManaAvailable(false);
    }
}
