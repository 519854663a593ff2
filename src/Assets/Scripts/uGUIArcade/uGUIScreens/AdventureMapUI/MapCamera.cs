using System;
using UnityEngine;
using Holoville.HOTween;

public class MapCamera : MonoBehaviour
{
	private const float PAN_SPEED = 10.0f;
	private const float MIN_PAN_DURATION = 0.25f;
	private const float MAX_PAN_DURATION = 1.5f;

	private Tweener panTween;

	public void ForceRepositionCamera(Vector3 targetLocalPosition)
	{
		if (panTween != null)
		{
			panTween.Kill();
			panTween = null;
		}

		targetLocalPosition.z = transform.localPosition.z;
		transform.localPosition = targetLocalPosition;
	}

	public void AnimateLocalPosToTargetLocalPosition(Vector3 targetLocalPosition, float offsetY, Action onComplete)
	{
		if (panTween != null)
		{
			panTween.Kill();
			panTween = null;
		}

		targetLocalPosition.z = transform.localPosition.z;
		float duration = Mathf.Clamp(Mathf.Abs(offsetY - transform.localPosition.y) / PAN_SPEED, MIN_PAN_DURATION, MAX_PAN_DURATION);

		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", targetLocalPosition);
		parms.Ease(EaseType.EaseInOutQuad);
		parms.OnComplete(delegate()
		{
			panTween = null;
			if (onComplete != null)
			{
				onComplete();
			}
		});

		panTween = HOTween.To(transform, duration, parms);
	}
}
