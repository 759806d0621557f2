// Stand-in for the iTween tweening library (a third-party Unity asset): the calls the game makes. Plain replacement, not iTween's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only these ease names exist here, so Enum.Parse throws for others that iTween accepts, such
	/// as easeInQuad.
	/// </summary>
	public enum EaseType { linear, spring, easeInOutQuad, easeOutCubic, easeOutQuart, easeInOutSine, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeOutBounce, easeOutBack, easeOutElastic }
	public enum LoopType { none, loop, pingPong }
	enum Kind { MoveTo, Path, MoveBy, RotateTo, RotateBy, Scale, PunchScale, PunchRotation, ShakePosition, ShakeRotation, Value }

	public bool isRunning;
	Kind kind;
	Hashtable args;
	Vector3 from, to, last;
	Vector3[] path;
	float time, delay, wait, run, value;
	EaseType ease;
	LoopType loop;
	Space space;
	bool local, reverse, begun, done;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		// With an odd count the last argument is dropped silently, while iTween logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, args.Contains("path") ? Kind.Path : Kind.MoveTo);

	public static void MoveFrom(GameObject target, Hashtable args) {
		Transform tr = target.transform;
		bool local = args["islocal"] is bool b && b;
		Vector3 orig = local ? tr.localPosition : tr.position;
		Vector3 start = args["position"] is Vector3 p ? p : Pick(args, orig);
		if (local) tr.localPosition = start; else tr.position = start;
		args["position"] = orig;
		MoveTo(target, args);
	}

	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, Kind.MoveBy);

	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.RotateTo);

	public static void RotateFrom(GameObject target, Hashtable args) {
		Transform tr = target.transform;
		bool local = args["islocal"] is bool b && b;
		Vector3 orig = local ? tr.localEulerAngles : tr.eulerAngles;
		Vector3 start = args["rotation"] is Vector3 r ? r : Pick(args, orig);
		if (local) tr.localEulerAngles = start; else tr.eulerAngles = start;
		args["rotation"] = orig;
		RotateTo(target, args);
	}

	public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, Kind.RotateBy);

	public static void ScaleFrom(GameObject target, Hashtable args) {
		Transform tr = target.transform;
		Vector3 orig = tr.localScale;
		tr.localScale = args["scale"] is Vector3 s ? s : Pick(args, orig);
		args["scale"] = orig;
		Launch(target, args, Kind.Scale);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), Kind.PunchScale);

	public static void PunchRotation(GameObject target, Hashtable args) => Launch(target, args, Kind.PunchRotation);

	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, Kind.ShakePosition);

	public static void ShakeRotation(GameObject target, Hashtable args) => Launch(target, args, Kind.ShakeRotation);

	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

	// Called every frame by the scripts: eases the volume toward "volume" with a time constant of "time".
	public static void AudioUpdate(GameObject target, Hashtable args) {
		// This needs "audiosource" and changes only volume. iTween falls back to the target's
		// AudioSource and also eases "pitch".
		var src = (AudioSource)args["audiosource"];
		src.volume = Mathf.Lerp(src.volume, F(args["volume"]), Time.deltaTime / F(args["time"]));
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name) {
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.args["name"] as string == name) t.Dispose();
	}

	public static Vector3 PointOnPath(Transform[] path, float t) => Interp(Positions(path), t);

	/// <summary>
	/// This draws nothing here, while iTween draws the path with gizmo lines when called from
	/// OnDrawGizmos.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) { }

	static Vector3[] Positions(Transform[] path) {
		var pts = new Vector3[path.Length];
		for (int i = 0; i < pts.Length; i++) pts[i] = path[i].position;
		return pts;
	}

	// Catmull-Rom through the points; the end segments use reflected control points.
	static Vector3 Interp(Vector3[] p, float t) {
		int sections = p.Length - 1;
		int i = Math.Max(0, Math.Min((int)Math.Floor(t * sections), sections - 1));
		float u = t * sections - i;
		Vector3 b = p[i], c = p[i + 1];
		Vector3 a = i > 0 ? p[i - 1] : 2 * b - c;
		Vector3 d = i + 2 < p.Length ? p[i + 2] : 2 * c - b;
		return 0.5f * ((-a + 3 * b - 3 * c + d) * (u * u * u) + (2 * a - 5 * b + 4 * c - d) * (u * u) + (-a + c) * u + 2 * b);
	}

	static float F(object o) => Convert.ToSingle(o);

	static Vector3 Pick(Hashtable args, Vector3 v) {
		if (args.Contains("x")) v.x = F(args["x"]);
		if (args.Contains("y")) v.y = F(args["y"]);
		if (args.Contains("z")) v.z = F(args["z"]);
		return v;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		var t = target.AddComponent<iTween>();
		t.args = args;
		t.kind = kind;
		t.time = args.Contains("time") ? F(args["time"]) : 1;
		t.wait = t.delay = args.Contains("delay") ? F(args["delay"]) : 0;
		object e = args["easetype"];
		t.ease = e is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : e is EaseType et ? et : EaseType.easeOutExpo;
		t.loop = args["looptype"] is LoopType l ? l : LoopType.none;
		t.space = args["space"] is Space sp ? sp : Space.Self;
		t.local = args["islocal"] is bool b && b;
	}

	void Dispose() {
		done = true;
		isRunning = false;
		Destroy(this);
	}

	void Update() {
		if (done) return;
		float dt = Time.deltaTime;
		if (!isRunning) {
			if ((wait -= dt) > 0) return;
			if (!begun) {
				begun = true;
				Begin();
				if (done) return;
			}
			isRunning = true;
			Send("onstart");
		}
		run += dt;
		float p = time > 0 ? Mathf.Clamp01(run / time) : 1;
		if (p > 0.9999f) p = 1;
		Apply(reverse ? 1 - p : p);
		Look(dt);
		Send("onupdate");
		if (p < 1) return;
		isRunning = false;
		if (loop == LoopType.none) {
			Dispose();
		} else {
			run = 0;
			wait = delay;
			if (loop == LoopType.pingPong) reverse = !reverse;
			else if (kind == Kind.MoveTo || kind == Kind.Path || kind == Kind.RotateTo || kind == Kind.Scale) Apply(0);
			else last = Vector3.zero;
		}
		Send("oncomplete");
	}

	// First start after the delay: a tween replaces a running one of its kind on the object,
	// unless both were given the same arguments (then the new one gives way).
	void Begin() {
		if (kind != Kind.Value)
			foreach (iTween o in GetComponents<iTween>()) {
				if (o == this || o.done || !o.isRunning || o.kind != kind) continue;
				if (Same(o.args)) {
					Dispose();
					return;
				}
				o.Dispose();
			}
		Transform tr = transform;
		Vector3 pos = local ? tr.localPosition : tr.position;
		switch (kind) {
		case Kind.MoveTo:
			from = pos;
			to = args["position"] is Vector3 p ? p : Pick(args, pos);
			break;
		case Kind.Path:
			var pts = new List<Vector3>(args["path"] is Transform[] ts ? Positions(ts) : (Vector3[])args["path"]);
			if (!(args["movetopath"] is bool m && !m) && pts[0] != pos) pts.Insert(0, pos);
			path = pts.ToArray();
			break;
		case Kind.RotateTo:
			from = local ? tr.localEulerAngles : tr.eulerAngles;
			to = args["rotation"] is Vector3 r ? r : Pick(args, from);
			to = from + new Vector3(DeltaAngle(from.x, to.x), DeltaAngle(from.y, to.y), DeltaAngle(from.z, to.z));
			break;
		case Kind.Scale:
			from = tr.localScale;
			to = (Vector3)args["scale"];
			break;
		case Kind.Value:
			// Only single numbers are tweened here, while iTween's ValueTo also takes Vector2,
			// Vector3, Color and Rect values.
			from = new Vector3(F(args["from"]), 0, 0);
			to = new Vector3(F(args["to"]), 0, 0);
			break;
		default:
			from = kind == Kind.PunchScale ? tr.localScale : kind == Kind.ShakeRotation ? tr.eulerAngles : kind == Kind.ShakePosition ? pos : Vector3.zero;
			to = args["amount"] is Vector3 a ? a : Pick(args, Vector3.zero);
			if (kind == Kind.RotateBy) to *= 360;
			break;
		}
		if (!args.Contains("time") && args.Contains("speed")) time = (kind == Kind.Path ? Length(path) : (to - from).magnitude) / F(args["speed"]);
	}

	bool Same(Hashtable other) {
		if (other.Count != args.Count) return false;
		foreach (DictionaryEntry e in args)
			if (!other.Contains(e.Key) || !Equals(other[e.Key], e.Value)) return false;
		return true;
	}

	static float DeltaAngle(float a, float b) {
		float d = (b - a) % 360;
		if (d > 180) d -= 360;
		if (d < -180) d += 360;
		return d;
	}

	static float Length(Vector3[] p) {
		float len = 0;
		Vector3 prev = p[0];
		int n = 20 * p.Length;
		for (int i = 1; i <= n; i++) {
			Vector3 q = Interp(p, (float)i / n);
			len += Vector3.Distance(prev, q);
			prev = q;
		}
		return len;
	}

	void SetPos(Vector3 v) {
		if (local) transform.localPosition = v; else transform.position = v;
	}

	void Apply(float p) {
		Transform tr = transform;
		float e = Ease(ease, p);
		Vector3 v;
		switch (kind) {
		case Kind.MoveTo:
			SetPos(Vector3.LerpUnclamped(from, to, e));
			break;
		case Kind.Path:
			SetPos(Interp(path, e));
			if (args["orienttopath"] is bool o && o) LookAt(Interp(path, Math.Min(1, e + 0.05f)), 1);
			break;
		case Kind.MoveBy:
			v = to * e - last;
			if (space == Space.Self) tr.position += tr.rotation * v; else tr.position += v;
			last = to * e;
			break;
		case Kind.RotateTo:
			v = Vector3.LerpUnclamped(from, to, e);
			if (local) tr.localEulerAngles = v; else tr.eulerAngles = v;
			break;
		case Kind.RotateBy:
			tr.Rotate(to * e - last, space);
			last = to * e;
			break;
		case Kind.Scale:
			tr.localScale = Vector3.LerpUnclamped(from, to, e);
			break;
		case Kind.PunchScale:
			tr.localScale = from + to * Punch(p);
			break;
		case Kind.PunchRotation:
			v = to * Punch(p);
			tr.Rotate(v - last, space);
			last = v;
			break;
		case Kind.ShakePosition:
			SetPos(from + Shake(1 - p));
			break;
		case Kind.ShakeRotation:
			tr.eulerAngles = from;
			tr.Rotate(Shake(1 - p), space);
			break;
		case Kind.Value:
			value = Mathf.LerpUnclamped(from.x, to.x, e);
			break;
		}
	}

	Vector3 Shake(float k) => new Vector3(UnityEngine.Random.Range(-to.x * k, to.x * k), UnityEngine.Random.Range(-to.y * k, to.y * k), UnityEngine.Random.Range(-to.z * k, to.z * k));

	// "looktarget": turns toward the target so that it faces it after "looktime" seconds, then keeps facing it.
	void Look(float dt) {
		if (!(args["looktarget"] is Transform t)) return;
		float rest = (args.Contains("looktime") ? F(args["looktime"]) : 0) - run + dt;
		LookAt(t.position, rest > dt ? dt / rest : 1);
	}

	void LookAt(Vector3 point, float k) {
		Vector3 dir = point - transform.position;
		if (dir.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), k);
	}

	void Send(string key) {
		if (!(args[key] is string method)) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		object arg = key == "onupdate" && kind == Kind.Value ? value : args[key + "params"];
		if (target != null) target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	// Out and back, decaying: 0 at both ends.
	static float Punch(float p) => p >= 1 ? 0 : Mathf.Pow(2, -10 * p) * Mathf.Sin(p * 2 * Mathf.PI / 0.3f);

	static float Ease(EaseType type, float t) {
		float u = 1 - t;
		switch (type) {
		case EaseType.spring: return 1 - Mathf.Cos(t * 2.5f * Mathf.PI) * u * u * u;
		case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
		case EaseType.easeOutCubic: return 1 - u * u * u;
		case EaseType.easeOutQuart: return 1 - u * u * u * u;
		case EaseType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
		case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		case EaseType.easeInOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : 1 - Mathf.Pow(2, 10 - 20 * t) / 2;
		case EaseType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
		case EaseType.easeOutCirc: return Mathf.Sqrt(1 - u * u);
		case EaseType.easeOutBack: return 1 - u * u * (2.70158f * u - 1.70158f);
		case EaseType.easeOutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * 2 * Mathf.PI / 3) + 1;
		case EaseType.easeOutBounce:
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
			if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
			return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
		default: return t;
		}
	}
}
