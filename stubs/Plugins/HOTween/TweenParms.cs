// Stand-in for the HOTween plug-in (Holoville.HOTween): the parameters of a tweener (TweenParms) and of a sequence (SequenceParms).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<PropSlot> props = new List<PropSlot>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;

		// The property or field (public or not) of the target to tween to endValue; relative: to its start value plus endValue.
		public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			props.Add(new PropSlot(propName, endValue, isRelative));
			return this;
		}

		// Forgets the properties given so far, then adds this one.
		public TweenParms NewProp(string propName, object endValue) { return NewProp(propName, endValue, false); }

		public TweenParms NewProp(string propName, object endValue, bool isRelative)
		{
			props.Clear();
			return Prop(propName, endValue, isRelative);
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

		public TweenParms Delay(float seconds) { delay = seconds; return this; }

		// -1 loops forever.
		public TweenParms Loops(int count) { return Loops(count, LoopType.Restart); }

		public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }

		public TweenParms OnStart(TweenDelegate.TweenCallback callback) { onStart = callback; return this; }

		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) { onUpdate = callback; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public class SequenceParms
	{
		internal TweenDelegate.TweenCallback onComplete;

		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}
}
