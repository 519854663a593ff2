using UnityEngine;

/// <summary>
/// Used to acheive the effect of a map not being able to scale so well due to the extreme scaling, 
/// while at the same time pretending that the map is being scaled and aligning with ratio issues.
/// The idea is that it's a child object to a scaled parent object, and it applies the parent's scale to it's own local scale. Since the parent
/// is scaled significantly on all axes, the child object can be scaled by itself with the scale of the parent, so everything will look just right.
/// </summary>
public class DCMapLayoutScaler : MonoBehaviour 
{
	[SerializeField]
	private Transform uiRootTransform;

	[SerializeField]
	private Transform mapParentTransform;

	// Use this for initialization
	void Start () 
	{
		// Only the parent's x scale is used, so the parent must be scaled evenly on all axes. E.g.
		// a root scale of 0.002 and a parent x of 500 gives 1. This runs once in Start, so later
		// scale changes are not followed.
		transform.localScale = uiRootTransform.localScale * mapParentTransform.localScale.x;
	}
	


}
