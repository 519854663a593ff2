/*
 * Exposes two inspector-assigned child objects, a main trail and a tip, as read-only properties.
 */
using UnityEngine;

public class DCEelAnimationProjectile : MonoBehaviour 
{
    [SerializeField] private GameObject mainTrail;
    [SerializeField] private GameObject tip;

    public GameObject MainTrail { get { return mainTrail; } }
    public GameObject Tip { get { return tip; } }
}
