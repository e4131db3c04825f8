// Stands in for iTween: Hash, ValueTo (each frame's value sent to the "onupdate" method, "oncomplete" at the end), StopByName.
// Runs on the DOTween stand-in's core; a tween stops when its target object is destroyed.
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

public static class iTween
{
	public enum EaseType { easeOutExpo, linear, easeInBack, easeOutBack, easeOutBounce }

	// Key, value, key, value...
	public static Hashtable Hash(params object[] _args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < _args.Length; i += 2) h[_args[i]] = _args[i + 1];
		return h;
	}

	// Tweens a float or Vector3 from "from" to "to" over "time" seconds.
	public static void ValueTo(GameObject _target, Hashtable _args)
	{
		object from = _args["from"], to = _args["to"];
		bool isVector = from is Vector3;
		Vector3 a = isVector ? (Vector3)from : new Vector3(Convert.ToSingle(from), 0f, 0f);
		Vector3 b = isVector ? (Vector3)to : new Vector3(Convert.ToSingle(to), 0f, 0f);
		float time = _args.ContainsKey("time") ? Convert.ToSingle(_args["time"]) : 1f;
		GameObject updateTarget = _args["onupdatetarget"] as GameObject ?? _target;
		GameObject completeTarget = _args["oncompletetarget"] as GameObject ?? _target;
		string onUpdate = _args["onupdate"] as string, onComplete = _args["oncomplete"] as string;

		Tweener t = new Tweener(_target, () => a, v => {
			if (onUpdate != null && updateTarget != null)
				updateTarget.SendMessage(onUpdate, isVector ? (object)v : v.x, SendMessageOptions.DontRequireReceiver);
		}, b, time);
		t.ease = _args["easetype"] != null ? EaseManager.ByName(_args["easetype"].ToString()) : Ease.OutExpo;
		t.id = _args["name"];
		if (onComplete != null)
			t.onComplete = () => { if (completeTarget != null) completeTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver); };
	}

	// Stops every running tween with that "name".
	public static void StopByName(string _name)
	{
		foreach (Tween t in TweenDriver.live)
			if (_name.Equals(t.id)) t.Kill();
	}

	// Stops the tweens with that "name" on one object.
	public static void StopByName(GameObject _target, string _name)
	{
		foreach (Tween t in TweenDriver.live)
			if (t.target == (object)_target && _name.Equals(t.id)) t.Kill();
	}
}
