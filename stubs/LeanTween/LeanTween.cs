// Replacement for the LeanTween asset: eased value tweens, moved on each frame step of the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutCirc }

public class LTDescr
{
	internal float from, to, time, elapsed;
	internal Action<float> onUpdate;
	internal Action onComplete;
	internal LeanTweenType ease;

	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
}

public static class LeanTween
{
	static readonly List<LTDescr> s_tweens = new List<LTDescr>();

	static LeanTween() { Engine.frameUpdate += Update; }

	/// <summary>
	/// The gameObject argument is ignored, so unlike LeanTween a tween here is not tied to its
	/// object.
	/// </summary>
	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		var tween = new LTDescr { from = from, to = to, time = time };
		s_tweens.Add(tween);
		return tween;
	}

	static float Ease(LeanTweenType ease, float t)
	{
		if (ease == LeanTweenType.linear)
			return t;
		return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2;
	}

	static void Update()
	{
		foreach (var tween in s_tweens.ToList())
		{
			tween.elapsed += Time.deltaTime;
			var t = Math.Min(1f, tween.elapsed / tween.time);
			tween.onUpdate?.Invoke(tween.from + (tween.to - tween.from) * Ease(tween.ease, t));
			if (t >= 1)
			{
				s_tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}
}
