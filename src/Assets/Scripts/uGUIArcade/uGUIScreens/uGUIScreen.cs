using UnityEngine;
using Holoville.HOTween;

public class uGUIScreen : MonoBehaviour
{
	[SerializeField] protected float showOrHideSpeed = 0.5f;
	[SerializeField] protected Vector3 screenPosition = Vector3.zero;
	[SerializeField] protected Vector2 hideOffsetMin;
	[SerializeField] protected Vector2 hideOffsetMax;

	protected RectTransform rectTransform;
	protected bool isDisplayed;
	protected bool isAnimating;
	protected string screenToOpen = string.Empty;
	protected float HIDE_VALUE;

	public bool IsDisplayed
	{
		get { return isDisplayed; }
	}

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	public void SetScreenToOpen(string screenName)
	{
		screenToOpen = screenName;
	}

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	protected virtual void Update()
	{
		if (isDisplayed && !isAnimating && Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackButtonPressed();
		}
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		if (rectTransform == null)
		{
			rectTransform = GetComponent<RectTransform>();
		}
		EntranceAnimation();
	}

	public virtual void Hide()
	{
		ExitAnimation();
	}

	public virtual void EntranceAnimation()
	{
		isAnimating = true;
		if (rectTransform == null)
		{
			OnShowCompleted();
			return;
		}

		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);
		rectTransform.offsetMax = hideOffsetMax;
		rectTransform.offsetMin = hideOffsetMin;

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnShowCompleted);
		HOTween.To(rectTransform, showOrHideSpeed, parms);
	}

	protected virtual void ExitAnimation()
	{
		isAnimating = true;
		if (rectTransform == null)
		{
			OnHideCompleted();
			return;
		}

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);
		parms.Ease(EaseType.EaseInBack);
		parms.OnComplete(OnHideCompleted);
		HOTween.To(rectTransform, showOrHideSpeed, parms);
	}

	protected virtual void OnShowCompleted()
	{
		isAnimating = false;
		isDisplayed = true;
	}

	protected virtual void OnHideCompleted()
	{
		isAnimating = false;
		isDisplayed = false;
		gameObject.SetActive(false);
	}

	protected virtual void OnBackButtonPressed()
	{
	}
}
