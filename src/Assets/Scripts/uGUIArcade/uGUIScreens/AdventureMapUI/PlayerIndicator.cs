using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class PlayerIndicator : MonoBehaviour
{
	private const float MOVE_DURATION = 1.0f;

	[SerializeField]
	private RawImage profilePic;
	[SerializeField]
	private GameObject defaultPic;

	private Tweener moveTween;

	public void UpdateProfilePic()
	{
		bool isLoggedIn = PPLSDK.IsLoggedIn;

		profilePic.gameObject.SetActive(isLoggedIn);
		defaultPic.SetActive(!isLoggedIn);

		if (isLoggedIn)
		{
			DCProfilePicManager.GetInstance().LoadProfilePicture(PPLSDK.SocialUserId, profilePic);
		}
	}

	public void AnimateToNextMarker(Vector3 targetLocalPosition, Action onComplete)
	{
		if (moveTween != null)
		{
			moveTween.Kill();
			moveTween = null;
		}

		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", targetLocalPosition);
		parms.Ease(EaseType.EaseInOutQuad);
		parms.OnComplete(delegate()
		{
			moveTween = null;
			if (onComplete != null)
			{
				onComplete();
			}
		});

		moveTween = HOTween.To(transform, MOVE_DURATION, parms);
	}
}
