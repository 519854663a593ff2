/*
 * Popup asking whether to quit the application, with its own slide-in and slide-out tweens. The
 * entrance stretches the rect over its parent, starts it at screenPosition and eases it to the
 * centre. Both buttons stay disabled until that tween finishes. The exit eases it back to
 * screenPosition. CancelQuit returns to MapHUD.
 */
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class GameQuitConfirmPopup : uGUIScreen
{
    [SerializeField] Button yesButton;
    [SerializeField] Button noButton;
    
    public override void EntranceAnimation()
    {
        // A call made while the popup is already shown or still animating does nothing.
        if(isDisplayed || isAnimating) return;

        isAnimating = true;
        yesButton.enabled = noButton.enabled = false;

        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.anchoredPosition3D = screenPosition;
        TweenParms parms = new TweenParms();
        parms.Prop("anchoredPosition3D", Vector3.zero);
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(OnEntranceComplete);
        HOTween.To(rectTransform, showOrHideSpeed, parms);

    }

    private void OnEntranceComplete()
    {
        OnShowCompleted();
        yesButton.enabled = noButton.enabled = true;
    }

    /// <summary>
    /// Runs only while the popup is shown and not animating.
    /// </summary>
    protected override void ExitAnimation()
    {
        if(!isDisplayed || isAnimating) return;
        isAnimating = true;

        TweenParms parms = new TweenParms();
        parms.Prop("anchoredPosition3D", screenPosition);
        parms.Ease(EaseType.EaseInBack);
        parms.OnComplete(OnHideCompleted);
        HOTween.To(rectTransform, showOrHideSpeed, parms);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CancelQuit()
    {
        Application.CancelQuit();
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }
}
