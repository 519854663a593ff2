// Stand-in for the HOTween plug-in (Holoville.HOTween): the HOTween entry point, and the hidden object whose Update drives every tween.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenComponent driver;

		// Tweens target's properties named in parms to their end values over duration seconds, starting on the next frame.
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms);
			Add(tweener);
			return tweener;
		}

		public static int Kill(Tweener tweener)
		{
			if (tweener == null || tweener.killed) return 0;
			tweener.Kill();
			return 1;
		}

		// The live tweeners of target; with includeNested also those inside sequences. Never null.
		public static List<Tweener> GetTweenersByTarget(object target, bool includeNested)
		{
			List<Tweener> found = new List<Tweener>();
			foreach (ABSTweenComponent tween in tweens)
			{
				Sequence sequence = tween as Sequence;
				if (sequence == null) Collect((Tweener)tween, target, found);
				else if (includeNested) foreach (Tweener nested in sequence.Tweens) Collect(nested, target, found);
			}
			return found;
		}

		// Whether a playing, unfinished tween (nested or not) moves target.
		public static bool IsTweening(object target)
		{
			foreach (ABSTweenComponent tween in tweens)
			{
				if (tween.killed || tween.isPaused || tween.isComplete) continue;
				Sequence sequence = tween as Sequence;
				if (sequence == null)
				{
					if (ReferenceEquals(((Tweener)tween).target, target)) return true;
					continue;
				}
				foreach (Tweener nested in sequence.Tweens)
					if (!nested.killed && !nested.isComplete && ReferenceEquals(nested.target, target)) return true;
			}
			return false;
		}

		static void Collect(Tweener tweener, object target, List<Tweener> found)
		{
			if (!tweener.killed && ReferenceEquals(tweener.target, target)) found.Add(tweener);
		}

		internal static void Add(ABSTweenComponent tween)
		{
			EnsureDriver();
			tweens.Add(tween);
		}

		internal static void Remove(ABSTweenComponent tween) { tweens.Remove(tween); }

		// One frame: every top-level tween that plays moves on by deltaTime.
		internal static void Update(float deltaTime)
		{
			foreach (ABSTweenComponent tween in tweens.ToArray())
			{
				if (tween.killed || tween.isPaused || tween.isComplete) continue;
				tween.GoTo(tween.time + deltaTime);
				if (tween.isComplete && tween.autoKillOnComplete) tween.Kill();
			}
		}

		// The driver lives as long as the engine's world; when that world is torn down its tweens go with it.
		static void EnsureDriver()
		{
			if (driver != null) return;
			if (!ReferenceEquals(driver, null)) DropAll();
			GameObject holder = new GameObject("HOTween");
			Object.DontDestroyOnLoad(holder);
			driver = holder.AddComponent<HOTweenComponent>();
		}

		internal static void DropAll()
		{
			foreach (ABSTweenComponent tween in tweens.ToArray()) tween.killed = true;
			tweens.Clear();
		}

		internal sealed class HOTweenComponent : MonoBehaviour
		{
			void Update() { HOTween.Update(Time.deltaTime); }

			void OnDestroy()
			{
				if (ReferenceEquals(driver, this)) DropAll();
			}
		}
	}
}
