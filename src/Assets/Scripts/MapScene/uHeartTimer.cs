using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class uHeartTimer : MonoBehaviour
{
	[SerializeField]
	private Text timerText;

	private Action onTimerUpdate;
	private Coroutine timerRoutine;

	public void ActivateTimerUpdate(Action onTimerUpdate)
	{
		this.onTimerUpdate = onTimerUpdate;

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

			if (onTimerUpdate != null)
			{
				onTimerUpdate();
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
}
