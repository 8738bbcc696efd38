// Stand-in for iTween (the tweening library): each tween is an iTween component on its target, advanced by the
// frames with linear easing. FadeTo moves the alpha of the target's renderer material, MoveTo the x position
// (local with "islocal"); "delay" and "time" in seconds; at the end "oncomplete" is sent by SendMessage to
// "oncompletetarget" (the target itself when not given). Several tweens run at once on one object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	enum Kind { Fade, Move }

	Kind kind;
	Hashtable args;
	float delay, time, elapsed, from, to;
	bool running;

	/// <summary>Pairs of key and value.</summary>
	public static Hashtable Hash(params object[] args) {
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) { hash[args[i]] = args[i + 1]; }
		return hash;
	}
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args, "alpha"); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args, "x"); }
	/// <summary>Stops every tween on the target, where it stands.</summary>
	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) { tween.End(); }
	}

	static void Launch(GameObject target, Kind kind, Hashtable args, string valueKey) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.to = Number(args, valueKey, 0f);
		tween.delay = Number(args, "delay", 0f);
		tween.time = Number(args, "time", 1f);
	}
	static float Number(Hashtable args, string key, float fallback) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update() {
		if (args == null) { return; }
		elapsed += Time.deltaTime;
		if (elapsed < delay) { return; }
		// The start value is read when the tween begins, after its delay.
		if (!running) {
			running = true;
			from = Read();
		}
		float t = time <= 0f ? 1f : Mathf.Min(1f, (elapsed - delay) / time);
		Write(from + (to - from) * t);
		if (t < 1f) { return; }
		Hashtable done = args;
		End();
		if (!done.ContainsKey("oncomplete")) { return; }
		GameObject target = done.ContainsKey("oncompletetarget") ? (GameObject)done["oncompletetarget"] : gameObject;
		target.SendMessage((string)done["oncomplete"]);
	}
	/// <summary>Does no more from now on; the component goes at the frame's end.</summary>
	void End() {
		args = null;
		Destroy(this);
	}

	bool Local { get { return args != null && args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	float Read() {
		if (kind == Kind.Fade) { return renderer == null ? to : renderer.material.color.a; }
		return Local ? transform.localPosition.x : transform.position.x;
	}
	void Write(float value) {
		if (kind == Kind.Fade) {
			if (renderer == null) { return; }
			Color color = renderer.material.color;
			color.a = value;
			renderer.material.color = color;
		} else if (Local) {
			Vector3 p = transform.localPosition;
			transform.localPosition = new Vector3(value, p.y, p.z);
		} else {
			Vector3 p = transform.position;
			transform.position = new Vector3(value, p.y, p.z);
		}
	}
}
