// Stand-in for the HOTween plug-in (Holoville.HOTween): the easing equations (the standard Penner curves).
using System;

namespace Holoville.HOTween
{
	internal static class Ease
	{
		const float BackOvershoot = 1.70158f;

		// Maps a linear 0..1 progress to an eased one (Back and Elastic leave 0..1 on the way).
		internal static float Evaluate(EaseType type, float t)
		{
			switch (type)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.EaseInOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
				case EaseType.EaseInQuad: return PowerIn(t, 2);
				case EaseType.EaseOutQuad: return PowerOut(t, 2);
				case EaseType.EaseInOutQuad: return PowerInOut(t, 2);
				case EaseType.EaseInCubic: return PowerIn(t, 3);
				case EaseType.EaseOutCubic: return PowerOut(t, 3);
				case EaseType.EaseInOutCubic: return PowerInOut(t, 3);
				case EaseType.EaseInQuart: return PowerIn(t, 4);
				case EaseType.EaseOutQuart: return PowerOut(t, 4);
				case EaseType.EaseInOutQuart: return PowerInOut(t, 4);
				case EaseType.EaseInQuint: return PowerIn(t, 5);
				case EaseType.EaseOutQuint: return PowerOut(t, 5);
				case EaseType.EaseInOutQuint: return PowerInOut(t, 5);
				case EaseType.EaseInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case EaseType.EaseInOutExpo:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
				case EaseType.EaseInCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case EaseType.EaseOutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
				case EaseType.EaseInOutCirc:
					return t < 0.5f
						? (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
						: ((float)Math.Sqrt(Math.Max(0f, 1f - (2f - 2f * t) * (2f - 2f * t))) + 1f) / 2f;
				case EaseType.EaseInElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * (2 * Math.PI / 3)));
				case EaseType.EaseOutElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3))) + 1f;
				case EaseType.EaseInOutElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					double c5 = 2 * Math.PI / 4.5;
					return t < 0.5f
						? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f
						: (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f + 1f;
				case EaseType.EaseInBack:
					return (BackOvershoot + 1f) * t * t * t - BackOvershoot * t * t;
				case EaseType.EaseOutBack:
					float u = t - 1f;
					return 1f + (BackOvershoot + 1f) * u * u * u + BackOvershoot * u * u;
				case EaseType.EaseInOutBack:
					float c2 = BackOvershoot * 1.525f;
					return t < 0.5f
						? (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f
						: ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
				case EaseType.EaseInBounce: return 1f - BounceOut(1f - t);
				case EaseType.EaseOutBounce: return BounceOut(t);
				case EaseType.EaseInOutBounce:
					return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
				default: return t;
			}
		}

		static float PowerIn(float t, int power) { return (float)Math.Pow(t, power); }

		static float PowerOut(float t, int power) { return 1f - (float)Math.Pow(1f - t, power); }

		static float PowerInOut(float t, int power)
		{
			return t < 0.5f
				? (float)(Math.Pow(2, power - 1) * Math.Pow(t, power))
				: 1f - (float)Math.Pow(2f - 2f * t, power) / 2f;
		}

		static float BounceOut(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}
