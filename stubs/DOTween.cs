// Stand-in for DOTween: working tweens on the stand-in engine's frame clock, which iTween's stand-in uses too.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { Linear }

public class Tweener
{
	internal static readonly List<Tweener> running = new List<Tweener>();
	internal Func<float, float> ease = p => p;
	internal bool pingpong;
	readonly Transform target;
	readonly char what;
	readonly Vector3 from, to;
	readonly float duration;
	float elapsed;

	// what: 'p' position, 's' localScale, 'r' eulerAngles; the tween starts from where the value stands now.
	internal Tweener(Transform target, char what, Vector3 to, float duration)
	{
		this.target = target;
		this.what = what;
		from = what == 'p' ? target.position : what == 's' ? target.localScale : target.eulerAngles;
		this.to = to;
		this.duration = duration;
		running.Add(this);
	}

	/// <summary>
	/// The ease is ignored, so tweens made through these calls stay linear here, unlike DOTween,
	/// which applies the chosen ease.
	/// </summary>
	public Tweener SetEase(Ease ease) => this;

	internal static void StepAll(float seconds)
	{
		foreach (Tweener w in running.ToList())
		{
			if (w.target.destroyed) running.Remove(w);
			else w.Step(seconds);
		}
	}

	void Step(float seconds)
	{
		elapsed += seconds;
		float p = elapsed / duration;
		if (pingpong)
		{
			int n = (int)p;
			p = n % 2 == 0 ? p - n : 1 - (p - n);
		}
		else if (p >= 1 - 1e-4f)
		{
			Set(to);
			running.Remove(this);
			return;
		}
		Set(from + (to - from) * ease(p));
	}

	void Set(Vector3 v)
	{
		if (what == 'p') target.position = v;
		else if (what == 's') target.localScale = v;
		else target.eulerAngles = v;
	}
}

public static class ShortcutExtensions
{
	public static Tweener DOMove(this Transform t, Vector3 to, float duration) => new Tweener(t, 'p', to, duration);
	public static Tweener DOMoveX(this Transform t, float x, float duration) => new Tweener(t, 'p', new Vector3(x, t.position.y, t.position.z), duration);
	public static Tweener DOScale(this Transform t, Vector3 to, float duration) => new Tweener(t, 's', to, duration);
}
