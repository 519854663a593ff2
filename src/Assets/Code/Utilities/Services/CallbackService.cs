using System.Collections;
using System.Collections.Generic;

namespace NorneRel.Utilities.Mono
{
	/** Calls registered callbacks again and again, each at its own interval **/
	public class CallbackService : IMonoUtilityService
	{
		private class RepeatedCallback
		{
			public System.Action callback;
			public float interval;
			public float timeLeft;
		}

		private List<RepeatedCallback> callbacks = new List<RepeatedCallback>();

		public void RegisterForRepeatedCallback(System.Action callback, float interval)
		{
			if (callback == null)
				return;

			UnregisterCallback(callback);
			callbacks.Add(new RepeatedCallback { callback = callback, interval = interval, timeLeft = interval });
		}

		public void UnregisterCallback(System.Action callback)
		{
			callbacks.RemoveAll(c => c.callback == callback);
		}

		public IEnumerator Update(float deltaTime)
		{
			foreach (RepeatedCallback repeated in callbacks.ToArray())
			{
				repeated.timeLeft -= deltaTime;
				if (repeated.timeLeft <= 0f && callbacks.Contains(repeated))
				{
					repeated.timeLeft += repeated.interval > 0f ? repeated.interval : 0f;
					repeated.callback();
				}
			}
			yield break;
		}
	}
}
