using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCCurvedTranslationTool  
{
	
	public delegate void OnCompleteMethod ();

	public static void CurveTranslateThatThang (Transform pTransform, Vector3 pStartPos, Vector3 pEndPos, float pDuration, OnCompleteMethod pOnCompleteMethod)
	{
		pTransform.localPosition = pStartPos;

		HOTween.To (pTransform.localPosition, pDuration, new TweenParms ().Prop ("x", pEndPos.x).Ease (EaseType.EaseInOutCubic));

		HOTween.To (pTransform.localPosition, pDuration, new TweenParms ().Prop ("y", pEndPos.y).Ease (EaseType.EaseInOutCubic).OnComplete(
			delegate() {
					pOnCompleteMethod();				
			}
			));
		
	}

}
