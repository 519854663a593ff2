// Stand-in for the HOTween plug-in (Holoville.HOTween): the tween clock shared by tweeners and sequences, and the Tweener.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	// Time runs from 0 through the delay, then through the loops; GoTo(time) puts the tween there.
	public abstract class ABSTweenComponent
	{
		internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
		internal Sequence parent;
		internal bool killed;
		internal float delay;
		internal LoopType loopType = LoopType.Restart;
		internal float time;
		internal int lastLoop;
		bool started;
		int loopCount = 1;

		public bool autoKillOnComplete = true;

		public bool isPaused { get; internal set; }

		public bool isComplete { get; private set; }

		// -1 loops forever.
		public int loops { get { return loopCount; } set { loopCount = value == 0 ? 1 : value; } }

		// One loop's length.
		internal abstract float Duration { get; }

		internal float FullDuration { get { return loopCount < 0 ? float.PositiveInfinity : delay + Duration * loopCount; } }

		public void Play() { if (!killed) isPaused = false; }

		public void Pause() { isPaused = true; }

		public void Kill()
		{
			if (killed) return;
			killed = true;
			HOTween.Remove(this);
			OnKill();
		}

		// Jumps to the end, firing the callbacks on the way; nothing for a tween that loops forever.
		public void Complete()
		{
			if (killed || isComplete || loopCount < 0) return;
			GoTo(FullDuration);
			if (parent == null && autoKillOnComplete) Kill();
		}

		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallback callback)
		{
			if (type == CallbackType.OnStart) onStart = callback;
			else if (type == CallbackType.OnUpdate) onUpdate = callback;
			else onComplete = callback;
		}

		internal virtual void OnKill() { }

		// Reads start values the first time; false when the target is gone.
		internal abstract bool Startup();

		internal abstract bool TargetAlive();

		// Puts the tween at local time 'local' of loop 'loop'.
		internal abstract void Apply(int loop, float local);

		internal virtual void Rewind()
		{
			time = 0;
			lastLoop = 0;
			started = false;
			isComplete = false;
		}

		internal void GoTo(float t)
		{
			if (killed) return;
			if (isComplete && t >= FullDuration) { time = t; return; }
			time = t;
			if (t < delay) return;
			if (!TargetAlive() || (!started && !Startup())) { KillSilently(); return; }
			if (!started)
			{
				started = true;
				Fire(onStart);
				if (killed) return;
			}
			float position = t - delay, length = Duration;
			bool done;
			int loop;
			float local;
			if (length <= 0f) { done = true; loop = 0; local = 0f; }
			else if (loopCount >= 0 && position >= length * loopCount) { done = true; loop = loopCount - 1; local = length; }
			else
			{
				done = false;
				loop = (int)Math.Floor(position / length);
				local = position - loop * length;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) local = length - local;
			Apply(loop, local);
			lastLoop = loop;
			if (killed) return;
			Fire(onUpdate);
			if (done && !isComplete && !killed)
			{
				isComplete = true;
				Fire(onComplete);
			}
		}

		void KillSilently()
		{
			killed = true;
			HOTween.Remove(this);
		}

		// A callback's exception is logged, as Unity logs it, and the other tweens go on.
		internal static void Fire(TweenDelegate.TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		readonly float length;
		readonly EaseType ease;
		readonly List<PropSlot> props = new List<PropSlot>();
		bool ready;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			length = Math.Max(0f, duration);
			if (parms == null) parms = new TweenParms();
			ease = parms.ease;
			delay = Math.Max(0f, parms.delay);
			loops = parms.loops;
			loopType = parms.loopType;
			onStart = parms.onStart;
			onUpdate = parms.onUpdate;
			onComplete = parms.onComplete;
			foreach (PropSlot p in parms.props) props.Add(p.Copy());
		}

		internal override float Duration { get { return length; } }

		internal override bool Startup()
		{
			if (ready) return true;
			props.RemoveAll(p => !p.Init(target));
			ready = true;
			return true;
		}

		// A destroyed UnityEngine.Object equals null.
		internal override bool TargetAlive()
		{
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return target != null && (ReferenceEquals(unityObject, null) || unityObject != null);
		}

		internal override void Apply(int loop, float local)
		{
			float ratio = length > 0f ? Ease.Evaluate(ease, local / length) : 1f;
			foreach (PropSlot p in props) p.Set(target, ratio);
		}

		internal override void Rewind()
		{
			if (ready && !killed && TargetAlive()) Apply(0, 0f);
			base.Rewind();
		}
	}
}
