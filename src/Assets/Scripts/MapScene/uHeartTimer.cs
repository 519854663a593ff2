using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class uHeartTimer : MonoBehaviour
{
	[SerializeField]
	private Text timerText;

	private Action onHeartsChanged;
	private Coroutine timerRoutine;

	public void ActivateTimerUpdate(Action onHeartsChanged)
	{
		this.onHeartsChanged = onHeartsChanged;

		if (timerRoutine != null)
		{
			StopCoroutine(timerRoutine);
		}
		timerRoutine = StartCoroutine(TimerRoutine());
	}

	void OnDisable()
	{
		timerRoutine = null;
	}

	private IEnumerator TimerRoutine()
	{
		UserItemController hearts = UserItemHandler.GetInstance().Controller;
		int lastHearts = hearts.Hearts;

		while (true)
		{
			hearts.UpdateHeart();

			if (hearts.IsHeartFull())
			{
				timerText.text = "FULL";
			}
			else
			{
				TimeSpan timeLeft = hearts.GetTimeToNextHeartFulfilment();
				timerText.text = ((int)timeLeft.TotalMinutes).ToString("00") + ":" + timeLeft.Seconds.ToString("00");
			}

			if (hearts.Hearts != lastHearts)
			{
				lastHearts = hearts.Hearts;
				if (onHeartsChanged != null)
				{
					onHeartsChanged();
				}
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
}
