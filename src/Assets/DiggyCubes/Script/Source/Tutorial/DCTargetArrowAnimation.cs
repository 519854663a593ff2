/*
 * Drives a tutorial target marker. A scrolling arrow loops forever, while four corner pieces are
 * placed around a target or follow the arrow head. Awake takes the border objects from the game
 * scene, Start begins the scroll, and callers then activate, position, snap or reset the borders.
 */
using UnityEngine;
using Holoville.HOTween;

public class DCTargetArrowAnimation : MonoBehaviour {

    //assignables
    [SerializeField]
    private RectTransform scrollViewTransform;

    [SerializeField]
    private Transform arrowHead;

    [SerializeField]
    private GameObject borderParent;
    [SerializeField]
    private GameObject topLeftBorder;
    [SerializeField]
    private GameObject topRightBorder;
    [SerializeField]
    private GameObject botLeftBorder;
    [SerializeField]
    private GameObject botRightBorder;

    [SerializeField]
    private float borderOffset = .4f;

    [SerializeField]
    private float originalZ = -3.0f;

    void Awake()
    {
        // These scene references overwrite whatever was assigned in the inspector, so
        // DiggyCubesGameScene.Instance must already exist when this Awake runs.
        borderParent = DiggyCubesGameScene.Instance.targetBorderPUB;
        topLeftBorder = DiggyCubesGameScene.Instance.topLeftBorderPUB;
        topRightBorder = DiggyCubesGameScene.Instance.topRightBorderPUB;
        botLeftBorder = DiggyCubesGameScene.Instance.botLeftBorderPUB;
        botRightBorder = DiggyCubesGameScene.Instance.botRightBorderPUB;
    }

	void Start () {
        // Moves the scroll view to local (0, 80, 0) over one second at constant speed, then jumps
        // back to its start and repeats endlessly.
        HOTween.To( scrollViewTransform, 1.0f, new TweenParms()
                                            .Prop( "localPosition", new Vector3( 0, 80.0f, 0) )
                                            .Loops( -1, LoopType.Restart )
                                            .Ease( EaseType.Linear ) );
	}
    
    public void ActivateTarget()
    {
        // The early returns call SetActive only when the state actually changes.
        if (borderParent.activeSelf) return;
        borderParent.SetActive(true);
    }

    public void DeactivateTarget()
    {
        if (borderParent.activeSelf == false) return;
        borderParent.SetActive(false);
    }

    public void UpdateTargetter()
    {
        // The arrow head is drawn by the UI camera and the border by the main camera. Projecting
        // to screen space with one camera and back to world space with the other places the border
        // where the arrow appears on screen. The depth from the UI camera is carried through, then
        // replaced by originalZ.
        Vector3 offset = arrowHead.position;        
        offset = DiggyCubesGameScene.Instance.UGuiHUD.UGuiCamera.WorldToScreenPoint(offset);
        offset = DiggyCubesGameScene.Instance.MainCamera.ScreenToWorldPoint(offset);

        offset.z = originalZ;

        borderParent.transform.position = offset;
    }

    /// <summary>
    /// Each corner is pushed outward, away from the target, by borderOffset on both axes. For
    /// example, with an offset of 0.4, a top-left corner at (2, 3) moves to (1.6, 3.4). The
    /// bottom-right corner at (5, 0) moves to (5.4, -0.4). Every corner then gets the fixed z.
    /// </summary>
    public void SnapToPlace(Vector3 topLeft, Vector3 topRight, Vector3 botLeft, Vector3 botRight)
    {
        topLeft.x -= borderOffset;
        topLeft.y += borderOffset;
        topLeft.z = originalZ;

        topLeftBorder.transform.position = topLeft;

        topRight.x += borderOffset;
        topRight.y += borderOffset;
        topRight.z = originalZ;

        topRightBorder.transform.position = topRight;

        botLeft.x -= borderOffset;
        botLeft.y -= borderOffset;
        botLeft.z = originalZ;

        botLeftBorder.transform.position = botLeft;

        botRight.x += borderOffset;
        botRight.y -= borderOffset;
        botRight.z = originalZ;

        botRightBorder.transform.position = botRight;
    }    

    public void ResetBorders()
    {
        // Puts the corners back on a unit square relative to their parent. Top-left is the origin
        // and y points down toward the bottom corners.
        topLeftBorder.transform.localPosition = Vector3.zero;
        topRightBorder.transform.localPosition = new Vector3(1.0f, 0.0f, 0.0f);
        botLeftBorder.transform.localPosition = new Vector3(0.0f, -1.0f, 0.0f);
        botRightBorder.transform.localPosition = new Vector3(1.0f, -1.0f, 0.0f);
    }
}
