// Stand-in for the HOTween plug-in (Holoville.HOTween): a Sequence of tweeners and intervals on one timeline, driving its tweeners itself.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		sealed class Item
		{
			internal float start;
			internal Tweener tween;
		}

		readonly List<Item> items = new List<Item>();
		float length;

		// Created paused: Play() starts it.
		public Sequence()
		{
			isPaused = true;
			HOTween.Add(this);
		}

		public Sequence(SequenceParms parms) : this()
		{
			if (parms != null) onComplete = parms.onComplete;
		}

		internal IEnumerable<Tweener> Tweens { get { foreach (Item item in items) yield return item.tween; } }

		// Each returns the sequence's new length.
		public float Append(Tweener tweener) { return Insert(length, tweener); }

		public float AppendInterval(float duration)
		{
			length += Math.Max(0f, duration);
			return length;
		}

		public float Insert(float time, Tweener tweener)
		{
			if (tweener == null || tweener.killed) return length;
			HOTween.Remove(tweener);
			tweener.parent = this;
			int index = items.Count;
			while (index > 0 && items[index - 1].start > time) index--;
			items.Insert(index, new Item { start = time, tween = tweener });
			length = Math.Max(length, time + Span(tweener));
			return length;
		}

		// A tweener's delay counts as part of its place on the timeline.
		static float Span(Tweener tweener)
		{
			return tweener.loops < 0 ? tweener.delay + tweener.Duration : tweener.FullDuration;
		}

		internal override float Duration { get { return length; } }

		internal override bool Startup() { return true; }

		internal override bool TargetAlive() { return true; }

		internal override void Apply(int loop, float local)
		{
			Item[] now = items.ToArray();
			if (loopType == LoopType.Restart && loop > lastLoop)
			{
				// A new loop: finish the last one's tweeners, then put them all back at their start.
				foreach (Item item in now) item.tween.GoTo(Span(item.tween));
				for (int i = now.Length - 1; i >= 0; i--) now[i].tween.Rewind();
			}
			foreach (Item item in now)
				if (local >= item.start) item.tween.GoTo(local - item.start);
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) items[i].tween.Rewind();
			base.Rewind();
		}

		internal override void OnKill()
		{
			foreach (Item item in items) item.tween.Kill();
		}
	}
}
