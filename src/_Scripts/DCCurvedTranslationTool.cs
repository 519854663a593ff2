/*
 * Snaps a transform to a start local position, then tweens it with HOTween to the end point's x
 * and y, keeping the start z, and calls back when done.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCCurvedTranslationTool  
{
	
	public delegate void OnCompleteMethod ();

	public static void CurveTranslateThatThang (Transform pTransform, Vector3 pStartPos, Vector3 pEndPos, float pDuration, OnCompleteMethod pOnCompleteMethod)
	{
		pTransform.localPosition = pStartPos;

		HOTween.To (pTransform, pDuration, new TweenParms ().Prop ("localPosition", new Vector3 (pEndPos.x, pEndPos.y, pStartPos.z)).Ease (EaseType.EaseInOutCubic).OnComplete(
			delegate() {
					pOnCompleteMethod();				
			}
			));
		
	}

}
