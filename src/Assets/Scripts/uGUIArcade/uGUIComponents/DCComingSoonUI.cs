using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ComingSoonUI : DCUIComponent
{
    [SerializeField]
    protected TweenCreatorBundle tweenBundle;

    public override void Show()
    {
        base.Show();
        tweenBundle.GetSequence("SHOW").BeginSequence();
    }

    public void OnVisitPageLink()
    {
        Application.OpenURL("https://www.facebook.com/pages/Sample-Page/1000000000000000?ref=bookmarks");
        
        // ANALYTICS
		AnalyticsManager.GetInstance().GetAnalytics().VisitLink(Analytics.ScreenType.ComingSoonScreen);
    }

    public void OnCloseClick()
    {
        tweenBundle.GetSequence("HIDE").BeginSequence(() =>
        {
            DCUIManager.Instance.Show("MapHUD");
            Hide();
        });
    }
}
