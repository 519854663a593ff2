/*
 * Forwards the fish's animation event to the rescue panel assigned to rescueUI.
 */
using UnityEngine;

public class DCRescueFishAnimationEventCallers : MonoBehaviour
{
	[SerializeField] public DCLanternFishResueUI rescueUI;

	public void FreedomAnimationEnd()
	{
		rescueUI.ExecuteFreedomEndAction();
	}
}
