/*
 * Moves the resource panels in and out with HOTween and sets their counter texts. The shell, coral
 * and pearl constants index these arrays. isAnimating rejects a second show or hide until the last
 * panel's tween finishes, which is also when the caller's callback runs.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class uResourceLayer : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] resources;

    [SerializeField]
    private Text[] resourceValues;
    [SerializeField]
    private Image[] resourceIcons;

    [SerializeField]
    private Vector3[] resourcePositions;

    [SerializeField]
    private float HIDE_VALUE = 4.5f;

    private bool isAnimating;

    public Image[] ResourceIcons
    {
        get
        {
            return resourceIcons;
        }
    }

    public bool IsAnimating
    {
        get
        {
            return isAnimating;
        }
    }

    public const int SHELL_INDEX = 0;
    public const int CORAL_INDEX = 1;
    public const int PEARL_INDEX = 2;

    /// <summary>
    /// Indexes outside the range of resourceValues are ignored silently.
    /// </summary>
    public void SetResourceValue(int index, int value)
    {
        if (index < 0 || index >= resourceValues.Length)
            return;

        resourceValues[index].text = value.ToString();
    }

    /// <summary>
    /// Panel i moves to resourcePositions[i] over 0.5s after a delay of (i + 1) * 0.125s. Example
    /// with three panels: the delays are 0.125, 0.25 and 0.375s, so the last panel finishes at
    /// 0.875s. resourcePositions needs at least as many entries as resources.
    /// </summary>
    public void ShowResources(Action onShowCallback)
    {
        if (isAnimating)
            return;

        isAnimating = true;

        for (int i = 0; i < resources.Length; i++)
        {
            Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();

            Vector3 pos = resourcePositions[i];
            parms.Prop("anchoredPosition3D", pos).Ease(Holoville.HOTween.EaseType.EaseOutBack).Delay((i + 1) * 0.125f);

            if (i == resources.Length - 1)
                parms.OnComplete(delegate() 
                    {
                        OnShowComplete();
                        if(onShowCallback != null)
                            onShowCallback();
                    });

            Holoville.HOTween.HOTween.To(resources[i], 0.5f, parms);
        }
    }

    /// <summary>
    /// Each panel moves to its shown position shifted left by HIDE_VALUE on x. All panels start
    /// together with no delay, and the last panel's completion clears the flag and runs the
    /// callback.
    /// </summary>
    public void HideResources(Action onHideCallback = null)
    {
        if (isAnimating)
            return;

        isAnimating = true;

        for (int i = 0; i < resources.Length; i++)
        {
            Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();

            Vector3 pos = resourcePositions[i];
            pos.x -= HIDE_VALUE;
            parms.Prop("anchoredPosition3D", pos).Ease(Holoville.HOTween.EaseType.EaseInBack);

            if (i == resources.Length - 1)
                parms.OnComplete(delegate() 
                    {
                        OnHideComplete();
                        if(onHideCallback != null)
                            onHideCallback();
                    });

            Holoville.HOTween.HOTween.To(resources[i], 0.5f, parms);
        }
    }

    private void OnShowComplete()
    {
        isAnimating = false;
    }

    private void OnHideComplete()
    {
        isAnimating = false;
    }
}
