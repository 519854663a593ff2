/*
 * Base screen with overridable show and hide animations: Show stores a callback for subclasses,
 * then ShowAnimation marks the screen displayed and animating, while HideAnimation only marks it
 * animating.
 */
using UnityEngine;

public abstract class AScreen : MonoBehaviour
{
	protected bool isDisplayed;
	protected bool isAnimating;

	protected System.Action onShowCallback;

	public bool IsDisplayed
	{
		get {return isDisplayed;}
	}

	public bool IsAnimating
	{
		get {return isAnimating;}
	}

	public void Show(System.Action callback)
	{
		onShowCallback = callback; 

		ShowAnimation();
	}

	protected virtual void ShowAnimation()
	{
		isAnimating = true;
		isDisplayed = true;
	}

	public void Hide()
	{
		HideAnimation();
	}

	protected virtual void HideAnimation()
	{
		isAnimating = true;
	}
}
