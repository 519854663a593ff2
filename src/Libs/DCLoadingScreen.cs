/*
 * A loading overlay whose show and hide switch between an enter Animator and an exit Animation,
 * play sounds, and finish through a timed coroutine. Showing picks either a spinner or a text
 * bubble holding the selected level's loadingMessage. It also stretches loadingImage horizontally
 * from 0 to full width over 2 seconds. The coroutine fires the pending onShowCallback once and
 * then records the final displayed state.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DCLoadingScreen : AScreen
{
    [SerializeField]
    private BoxCollider loadingCollider;
    [SerializeField]
    private Animator enterAnimation;
    [SerializeField]
    private Animation exitAnimation;
    [SerializeField]
    private GameObject loadingIcon;
    [SerializeField]
    private GameObject textBubble;
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private Image loadingImage;
    private float currentTime;
    [SerializeField]
    private float duration = 1f;
    [SerializeField]
    private float offset = 10f;

    public string Text
    {
        get
        {
            return this.loadingText.text;
        }
        set
        {
            this.loadingText.text = value;
        }
    }

    protected override void ShowAnimation()
    {
        base.ShowAnimation();
        DCSoundManager.GetInstance().PlaySfx("LoaderIn", true, 0f);
        this.exitAnimation.gameObject.SetActive(false);
        this.enterAnimation.gameObject.SetActive(true);
        this.Text = string.Empty;
        this.textBubble.SetActive(false);
        this.loadingIcon.SetActive(true);
        // The text bubble replaces the spinner only when the selected level is above 0 and that
        // level has data with a non-empty loadingMessage.
        if (PlayerProfile.GetInstance().SelectedLevel > 0)
        {
            RawDCLevelData rawDCLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
            if (rawDCLevelData != null && !string.IsNullOrEmpty(rawDCLevelData.loadingMessage))
            {
                this.Text = rawDCLevelData.loadingMessage;
                this.textBubble.SetActive(true);
                this.loadingIcon.SetActive(false);
            }
        }
        // isDisplayed is true from the start of showing, and the coroutine later sets it again
        // from isShowing.
        this.isDisplayed = true;
        this.loadingImage.transform.localScale = new Vector3(0f, 1f, 1f);
        HOTween.To(this.loadingImage.transform, 2f, new TweenParms().Prop("localScale", Vector3.one));
        base.StartCoroutine(this.DelayLoadingScreen(2f, true));
    }

    protected override void HideAnimation()
    {
        base.HideAnimation();
        DCSoundManager.GetInstance().PlaySfx("LoaderOut", true, 0f);
        this.currentTime = 0f;
        this.enterAnimation.gameObject.SetActive(false);
        this.exitAnimation.gameObject.SetActive(true);
        base.StartCoroutine(this.DelayLoadingScreen(1f, false));
    }

    /// <summary>
    /// The callback runs after either a show or a hide, then is cleared so it cannot fire twice.
    /// The 2 s show delay matches the loadingImage tween.
    /// </summary>
    private IEnumerator DelayLoadingScreen(float duration, bool isShowing)
    {
        yield return new WaitForSeconds(duration);
        if (this.onShowCallback != null)
        {
            this.onShowCallback();
            this.onShowCallback = null;
        }
        this.isAnimating = false;
        this.isDisplayed = isShowing;
    }
}
