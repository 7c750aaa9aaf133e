// Stand-in for iTween: MoveTo / MoveAdd / ScaleFrom add an iTween component that moves or scales its object
// over "time" seconds (scaled time, easeOutExpo by default), then sends "onComplete" to "onCompleteTarget".
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo }

	static readonly List<iTween> running = new List<iTween>();

	bool scale, local;
	Vector3 from, to;
	float duration = 1f, elapsed;
	string onComplete;
	GameObject onCompleteTarget;
	bool done;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves to the given "x"/"y"/"z" (axes left out stay), in local space when "islocal" is true.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Hashtable a = Clean(args);
		Vector3 start = Local(a) ? target.transform.localPosition : target.transform.position;
		Launch(target, a, false, start, Axes(a, start));
	}

	/// <summary>Moves by the given "x"/"y"/"z" amounts.</summary>
	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Hashtable a = Clean(args);
		Vector3 start = target.transform.position;
		Vector3 add = Axes(a, Vector3.zero);
		Launch(target, a, false, start, new Vector3(start.x + add.x, start.y + add.y, start.z + add.z));
	}

	/// <summary>Sets the scale to the given "x"/"y"/"z" and grows it back to the current scale.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable a = Clean(args);
		Vector3 end = target.transform.localScale;
		Vector3 start = Axes(a, end);
		target.transform.localScale = start;
		Launch(target, a, true, start, end);
	}

	/// <summary>Stops every iTween on target where it stands.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in running.ToArray())
			if (t == null || t.done) running.Remove(t);
			else if (t.gameObject == target) t.Finish(false);
	}

	static Hashtable Clean(Hashtable args)
	{
		var a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return a;
	}

	static bool Local(Hashtable a) { return a["islocal"] is bool b && b; }

	static Vector3 Axes(Hashtable a, Vector3 v)
	{
		if (a.ContainsKey("x")) v.x = System.Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y")) v.y = System.Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z")) v.z = System.Convert.ToSingle(a["z"]);
		return v;
	}

	static void Launch(GameObject target, Hashtable a, bool scale, Vector3 from, Vector3 to)
	{
		iTween t = target.AddComponent<iTween>();
		t.scale = scale;
		t.from = from;
		t.to = to;
		t.local = scale || Local(a);
		if (a.ContainsKey("time")) t.duration = System.Convert.ToSingle(a["time"]);
		t.onComplete = a["oncomplete"] as string;
		t.onCompleteTarget = a["oncompletetarget"] as GameObject;
		if (t.onCompleteTarget == null) t.onCompleteTarget = target;
		running.Add(t);
	}

	public void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (elapsed >= duration) { Finish(true); return; }
		float p = elapsed / duration;
		Apply(Vector3.Lerp(from, to, 1f - (float)System.Math.Pow(2, -10 * p))); // easeOutExpo, the only ease used
	}

	void Apply(Vector3 v)
	{
		if (scale) transform.localScale = v;
		else if (local) transform.localPosition = v;
		else transform.position = v;
	}

	void Finish(bool completed)
	{
		done = true;
		running.Remove(this);
		Destroy(this);
		if (!completed) return;
		Apply(to);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			onCompleteTarget.transform.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}
}
