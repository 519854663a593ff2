/*
 * Generic popup whose close button shows the screen named in the inspector field
 * defaultScreenToReturnTo.
 */
using UnityEngine;

public class uCommonPopup : uGUIScreen {

    [SerializeField] string defaultScreenToReturnTo = string.Empty;

    // Use this for initialization
    protected override void Awake() {
        base.Awake();
        rectTransform = GetComponent<RectTransform>();
    }

    public void CloseWindow() {
        uGUIScreenManager.GetInstance().AnimationSafeShow(defaultScreenToReturnTo);
    }
}
