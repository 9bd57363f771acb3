// Stand-in for the iTween library: tweens run by frames as components added to the tweened GameObject;
// "onstart", "onupdate" and "oncomplete" are sent as messages to their target (default: the tweened object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInSine, easeInExpo, easeOutExpo, easeOutCubic, easeInBack, easeOutBack, linear }

	static readonly List<iTween> mTweens = new List<iTween>();
	static iTween() { Engine.Resetting += mTweens.Clear; }

	public string type, method, _name;
	public float time = 1f, delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public bool isLocal, isRunning, isPaused, ignoreTimeScale;
	Hashtable mArgs;
	float mElapsed;
	bool mStopped;
	Vector3 mFrom, mTo;
	Color mFromColor, mToColor;
	object mFromValue;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		// With an odd count the trailing key is dropped, and a repeated key overwrites the earlier
		// one; iTween's own Hash logs an error and returns null for an odd count, and adds pairs
		// with Hashtable.Add, which throws on a duplicate key.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	// A new move, scale or shake tween stops the running ones of the same kind on that object.
	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (type != "value")
			foreach (var old in target.GetComponents<iTween>()) if (old.type == type) old.Dispose();
		var t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.mArgs = args;
		t._name = args["name"] as string;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		t.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		var ease = args["easetype"];
		if (ease is EaseType e) t.easeType = e;
		else if (ease is string s) t.easeType = (EaseType)Enum.Parse(typeof(EaseType), s, true);
		mTweens.Add(t);
	}

	public static int Count() => mTweens.Count;

	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (var t in target.GetComponents<iTween>()) if (t._name == name) t.Dispose();
	}

	public static void Pause()
	{
		foreach (var t in mTweens) { t.isPaused = true; t.enabled = false; }
	}

	public static void Resume()
	{
		foreach (var t in mTweens) { t.isPaused = false; t.enabled = true; }
	}

	void Dispose()
	{
		mStopped = true;
		isRunning = false;
		mTweens.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void OnDestroy() { mTweens.Remove(this); }

	void Update()
	{
		if (mStopped) return;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!isRunning)
		{
			if (delay > 0f) { delay -= dt; if (delay > 0f) return; }
			TweenStart();
			dt = 0f;
		}
		mElapsed += dt;
		float p = time > 0f ? Mathf.Clamp01(mElapsed / time) : 1f;
		Apply(p);
		if (mStopped) return;
		if (p >= 1f)
		{
			if (type == "shake") SetPosition(mFrom);
			Callback("oncomplete", mArgs["oncompleteparams"]);
			Dispose();
		}
	}

	void TweenStart()
	{
		isRunning = true;
		Callback("onstart", mArgs["onstartparams"]);
		if (type == "move" || type == "shake") mFrom = isLocal ? transform.localPosition : transform.position;
		if (type == "scale") mFrom = transform.localScale;
		if (type == "move" && method == "to") mTo = Target(mArgs["position"] is Transform tr ? (isLocal ? tr.localPosition : tr.position) : mArgs["position"] is Vector3 v ? v : mFrom);
		if (type == "move" && method == "by") mTo = Target(mArgs["amount"] is Vector3 a ? a : Vector3.zero);
		if (type == "scale") mTo = Target(mArgs["scale"] is Vector3 s ? s : mFrom);
		if (type == "shake") mTo = Target(mArgs["amount"] is Vector3 a2 ? a2 : Vector3.zero);
		if (type == "value")
		{
			mFromValue = mArgs["from"];
			if (mFromValue is Color c) { mFromColor = c; mToColor = (Color)mArgs["to"]; }
			else if (mFromValue is Vector3 v3) { mFrom = v3; mTo = (Vector3)mArgs["to"]; }
			else { mFrom.x = Convert.ToSingle(mFromValue); mTo.x = Convert.ToSingle(mArgs["to"]); }
		}
	}

	// "x", "y", "z" replace single components of the given vector.
	Vector3 Target(Vector3 v)
	{
		if (mArgs.ContainsKey("x")) v.x = Convert.ToSingle(mArgs["x"]);
		if (mArgs.ContainsKey("y")) v.y = Convert.ToSingle(mArgs["y"]);
		if (mArgs.ContainsKey("z")) v.z = Convert.ToSingle(mArgs["z"]);
		return v;
	}

	Vector3 mMoved;

	void Apply(float p)
	{
		float e = Ease(easeType, p);
		switch (type)
		{
			case "move":
				if (method == "to") SetPosition((mFrom + (mTo - mFrom) * e));
				else
				{
					Vector3 step = mTo * e - mMoved;
					mMoved += step;
					if (isLocal) transform.localPosition += transform.localRotation * step;
					else transform.position += transform.rotation * step;
				}
				break;
			case "scale": transform.localScale = (mFrom + (mTo - mFrom) * e); break;
			case "shake":
				float d = 1f - p;
				SetPosition(mFrom + new Vector3(UnityEngine.Random.Range(-mTo.x, mTo.x) * d, UnityEngine.Random.Range(-mTo.y, mTo.y) * d, UnityEngine.Random.Range(-mTo.z, mTo.z) * d));
				break;
			case "value":
				object value;
				if (mFromValue is Color) value = new Color(mFromColor.r + (mToColor.r - mFromColor.r) * e, mFromColor.g + (mToColor.g - mFromColor.g) * e,
					mFromColor.b + (mToColor.b - mFromColor.b) * e, mFromColor.a + (mToColor.a - mFromColor.a) * e);
				else if (mFromValue is Vector3) value = (mFrom + (mTo - mFrom) * e);
				else value = mFrom.x + (mTo.x - mFrom.x) * e;
				Callback("onupdate", value);
				return;
		}
		Callback("onupdate", mArgs["onupdateparams"]);
	}

	void SetPosition(Vector3 v)
	{
		if (isLocal) transform.localPosition = v; else transform.position = v;
	}

	void Callback(string key, object param)
	{
		var name = mArgs[key] as string;
		if (string.IsNullOrEmpty(name)) return;
		var target = mArgs[key + "target"] as GameObject ?? gameObject;
		if (param != null) target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(name, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			// iTween's own easeInExpo has no endpoint case and gives 2^-10 at t = 0, where this
			// stub returns exactly 0.
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			// Likewise iTween's own easeOutExpo gives 1 - 2^-10 at t = 1, where this stub returns
			// exactly 1.
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			default: return t;
		}
	}
}
