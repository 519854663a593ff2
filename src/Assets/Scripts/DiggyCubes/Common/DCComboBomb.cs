/*
 * Tracks charge toward a helper bomb. ChargeBomb counts collections up to collectionForBomb,
 * updates the button's fill fraction, and plays a sound the moment the count becomes full.
 * MarkToTrigger raises a flag, and DispatchHelperBomb clears both the count and the flag. After
 * DisableBomb, all three do nothing and the button is hidden.
 */
using UnityEngine;

public class DCComboBomb : MonoBehaviour 
{
	[SerializeField]
	ComboBombButton comboBombButton;

	int currentCollection = 0;

	[SerializeField]
	int collectionForBomb = 1;

	[SerializeField]
	int bombDispatchCount = 5;

	public int BombDispatchCount
	{
		get { return bombDispatchCount; }
	}

	public bool IsBombHelperCharged
	{
		get { return (currentCollection >= collectionForBomb); }
	}

	bool isTriggered = false;
    bool isDisabled = false;

	public bool IsTriggered { 
		get { return isTriggered; }
	}

    public void DisableBomb()
    {
        isDisabled = true;
        comboBombButton.gameObject.SetActive(false);
    }

	public void ChargeBomb() 
	{
        if (isDisabled)
        {
            return;
        }

		// Once the bomb is full, further charges are ignored, so the count never passes
		// collectionForBomb.
		if (IsBombHelperCharged) {
			return;
		}
		currentCollection++;

		if (IsBombHelperCharged) {
			DCSoundManager.GetInstance().PlaySfx("PufferReady", true, 0f);
		}

		// Example: with collectionForBomb set to 4, the third charge sends 0.75 to the button.
		float newPercentage = (currentCollection / (float)collectionForBomb);
		comboBombButton.UpdatePercentageFull (newPercentage);
	}

	public void MarkToTrigger() {
        if (isDisabled)
        {
            return;
        }
		isTriggered = true;
	}

	public void DispatchHelperBomb()
	{
        if (isDisabled)
        {
            return;
        }
		currentCollection = 0;
		isTriggered = false;
		comboBombButton.UpdatePercentageFull(0f);
	}
}
