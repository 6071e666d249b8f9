// Stand-in for the LeanTween tweening plugin: real tweens of values, colours and scales and
// delayed calls, advanced by the player loop every frame (scaled time unless
// setUseEstimatedTime), with ids to cancel them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	public int id;
	internal GameObject owner;
	internal float delay;
	internal float duration;
	internal float elapsed;
	internal bool realTime;
	internal Func<float, float> ease = t => t;
	internal Action<float> step;
	internal Action done;

	public LTDescr setEaseOutQuad()
	{
		ease = t => 1f - (1f - t) * (1f - t);
		return this;
	}

	public LTDescr setEaseInQuad()
	{
		ease = t => t * t;
		return this;
	}

	public LTDescr setEaseInOutQuad()
	{
		ease = t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		return this;
	}

	public LTDescr setEaseOutBack()
	{
		const float c1 = 1.70158f;
		ease = t => 1f + (c1 + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
		return this;
	}

	public LTDescr setUseEstimatedTime(bool useEstimatedTime)
	{
		realTime = useEstimatedTime;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
	{
		return setUseEstimatedTime(useUnScaledTime);
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		// Adds to any earlier completion callback here, so both run; LeanTween's setOnComplete
		// replaces the earlier one.
		done += onComplete;
		return this;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int nextId = 1;

	static LTDescr Add(GameObject owner, float duration, Action<float> step)
	{
		LTDescr d = new LTDescr { id = nextId++, owner = owner, duration = duration, step = step };
		tweens.Add(d);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, t => callOnUpdate(from + (to - from) * t));
	}

	public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
	{
		return Add(gameObject, time, t => callOnUpdate(new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t)));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		// The start scale is read at this call here; LeanTween reads it when the tween starts,
		// after any delay, so a scale change made during the delay is lost here.
		Vector3 from = gameObject.transform.localScale;
		return Add(gameObject, time, t => gameObject.transform.localScale = from + (to - from) * t);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr d = Add(null, delayTime, null);
		d.done = callback;
		return d;
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		LTDescr d = Add(gameObject, delayTime, null);
		d.done = callback;
		return d;
	}

	public static void cancel(int uniqueId)
	{
		tweens.RemoveAll(d => d.id == uniqueId);
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => ReferenceEquals(d.owner, gameObject));
	}

	public static bool isTweening(int uniqueId)
	{
		return tweens.Exists(d => d.id == uniqueId);
	}

	/// <summary>Advances every tween by this frame's time; the player loop calls it each frame.</summary>
	internal static void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d))
			{
				continue;
			}
			if (!(d.owner is null) && !d.owner)
			{
				tweens.Remove(d);
				continue;
			}
			float dt = d.realTime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (d.delay > 0)
			{
				d.delay -= dt;
				continue;
			}
			d.elapsed += dt;
			float t = d.duration <= 0 ? 1f : Mathf.Clamp01(d.elapsed / d.duration);
			try
			{
				d.step?.Invoke(d.ease(t));
				if (t >= 1f)
				{
					tweens.Remove(d);
					d.done?.Invoke();
				}
			}
			catch (Exception e)
			{
				tweens.Remove(d);
				PlayerLoop.Report(e);
			}
		}
	}

	internal static void Reset()
	{
		tweens.Clear();
	}
}
