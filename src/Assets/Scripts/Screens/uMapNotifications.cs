/*
 * Slides a "You can now build" banner on screen and back off with a HOTween sequence. It keeps a
 * callback that the banner's Go To button runs. On Start it asks the loaded MapHUD to check for
 * notifications.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class uMapNotifications : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Vector2 notifShowAnchored;
    [SerializeField]
    private Vector2 notifHideAnchored;
    [SerializeField]
    private Text structureLabel;

    private Action OnGoToCallback;

    void Start()
    {
        uMapHUDView view = (uMapHUDView)uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD");
        if (view != null)
        {
            view.CheckForNotifications();
        }
    }

    /// <summary>
    /// Timeline example with showOrHideSpeed 0.5: the banner slides in from 1.0s to 1.5s with an
    /// overshoot ease. It holds for 5 seconds and slides out from 6.5s to 7.0s. Each call replaces
    /// the stored Go To callback.
    /// </summary>
    public void Show(DCStructureData structData, float showOrHideSpeed, Action onGoToCallback)
    {
        structureLabel.text = "You can now build\n" + structData.displayName;

        Holoville.HOTween.TweenParms parms;
        Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();

        parms = new Holoville.HOTween.TweenParms();
        parms.Prop("anchoredPosition", notifShowAnchored);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutBack);
        sequence.Insert(1.0f, Holoville.HOTween.HOTween.To(rectTransform, showOrHideSpeed, parms));

        parms = new Holoville.HOTween.TweenParms();
        parms.Prop("anchoredPosition", notifHideAnchored);
        parms.Ease(Holoville.HOTween.EaseType.EaseInBack);
        sequence.Insert(showOrHideSpeed + 5.0f + 1.0f, Holoville.HOTween.HOTween.To(rectTransform, showOrHideSpeed, parms));

        sequence.Play();
        OnGoToCallback = onGoToCallback;
    }

    public void OnGoToClicked()
    {
        if (OnGoToCallback != null)
        {
            OnGoToCallback();
        }
    }
}
