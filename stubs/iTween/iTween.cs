// Stand-in for the iTween tweening library: MoveTo moves an object linearly over game time and then
// sends its "oncomplete" message; Hash builds the argument table. Only the keys the game passes.
using System;
using System.Collections;
using UnityEngine;

/// <summary>The tween itself: a component on the moved object that steps it each frame.</summary>
public class iTween : MonoBehaviour
{
	Hashtable args;
	float elapsed, delay, duration;
	bool moving, finished, isLocal;
	Vector3 from, to;

	/// <summary>Builds an argument table from name, value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs name, value pairs");
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves target to "position" and/or "x", "y", "z" over "time" seconds after "delay",
	/// in local space when "islocal" is true. A new move replaces one still running on the target.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
		{
			running.finished = true;
			Destroy(running);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.delay = Number(args, "delay");
		tween.duration = Number(args, "time");
		tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
	}

	static float Number(Hashtable args, string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	Vector3 current
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Update()
	{
		if (finished) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!moving)
		{
			// The start is where the object is when the delay ends.
			moving = true;
			from = current;
			to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
			if (args.ContainsKey("x")) to.x = Number(args, "x");
			if (args.ContainsKey("y")) to.y = Number(args, "y");
			if (args.ContainsKey("z")) to.z = Number(args, "z");
		}
		float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		current = from + (to - from) * t;
		if (t < 1f) return;
		finished = true;
		Destroy(this);
		if (args["oncomplete"] is string method && method.Length > 0)
		{
			GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(method, args["oncompleteparams"]);
		}
	}
}
