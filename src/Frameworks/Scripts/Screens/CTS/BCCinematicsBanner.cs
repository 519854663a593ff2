/*
 * Slides a top and a bottom banner between serialized hidden and shown local positions with
 * HOTween. Showing takes 2 seconds with a quadratic ease-out, and hiding takes 1 second with a
 * quadratic ease-in. Both banners start moving in the same call.
 */
using Holoville.HOTween;
using UnityEngine;

public class BCCinematicsBanner : MonoBehaviour {

	[SerializeField] private GameObject topBanner;
	[SerializeField] private Vector3	topHide;
	[SerializeField] private Vector3	topShow;

	[SerializeField] private GameObject botBanner;
	[SerializeField] private Vector3	botHide;
	[SerializeField] private Vector3	botShow;

	public void ShowBanner() {
		TweenParms tParms = new TweenParms();
		tParms.Prop("localPosition", topShow);
		tParms.Ease(EaseType.EaseOutQuad);
		HOTween.To(topBanner.transform, 2.0f, tParms);

		// The same parameter object is reused, so the bottom tween keeps the ease set above while
		// NewProp swaps in its own target position.
		tParms.NewProp("localPosition", botShow);
		HOTween.To(botBanner.transform, 2.0f, tParms);
	}

	public void HideBanner() {
		TweenParms tParms = new TweenParms();
		tParms.Prop("localPosition", topHide);
		tParms.Ease(EaseType.EaseInQuad);
		HOTween.To(topBanner.transform, 1.0f, tParms);

		tParms.NewProp("localPosition", botHide);
		HOTween.To(botBanner.transform, 1.0f, tParms);
	}
}
