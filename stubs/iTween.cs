// Stand-in for iTween: a working replacement on DOTween's stand-in.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeOutBounce }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Axes that the hash leaves out stay where they are; "time" is 1 s unless given.
	public static void MoveTo(GameObject target, Hashtable h) => Run(target.transform, 'p', target.transform.position, h);

	public static void RotateTo(GameObject target, Hashtable h) => Run(target.transform, 'r', target.transform.eulerAngles, h);

	static void Run(Transform t, char what, Vector3 now, Hashtable h)
	{
		Tweener w = new Tweener(t, what, new Vector3(Get(h, "x", now.x), Get(h, "y", now.y), Get(h, "z", now.z)), Get(h, "time", 1));
		w.pingpong = "pingpong".Equals(h["looptype"]);
		if (EaseType.easeOutBounce.Equals(h["easetype"])) w.ease = Bounce;
	}

	static float Get(Hashtable h, string key, float otherwise) => h.ContainsKey(key) ? Convert.ToSingle(h[key]) : otherwise;

	// Falls onto the target and bounces three times, each lower: four parabolas that meet at 1.
	static float Bounce(float p)
	{
		const float k = 7.5625f, d = 2.75f;
		if (p < 1 / d) return k * p * p;
		if (p < 2 / d) return k * (p -= 1.5f / d) * p + 0.75f;
		if (p < 2.5f / d) return k * (p -= 2.25f / d) * p + 0.9375f;
		return k * (p -= 2.625f / d) * p + 0.984375f;
	}
}
