// Stand-in for the iTween tween library: a small working replacement written from how src/ calls it.
// Each tween is an iTween component on the target object, advanced in its Update.
using UnityEngine;
using System.Collections;

public class iTween : MonoBehaviour
{
	private enum Kind { Value, Move, Scale }

	private Kind kind;
	private float fromValue, toValue;
	private Vector3 fromVector, toVector;
	private float duration = 1f;
	private string easeType = "linear";
	private bool ignoreTimeScale;
	private string onUpdate, onComplete;
	private float elapsed;
	private float lastRealTime;
	private bool stopped;

	/// <summary>
	/// Makes a table from name, value pairs.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Sends "onupdate" with each value from "from" to "to", then "oncomplete".
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Value);
		tween.fromValue = System.Convert.ToSingle(args["from"]);
		tween.toValue = System.Convert.ToSingle(args["to"]);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Move);
		tween.fromVector = target.transform.position;
		tween.toVector = (Vector3) args["position"];
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Scale);
		tween.fromVector = target.transform.localScale;
		tween.toVector = (Vector3) args["scale"];
	}

	/// <summary>
	/// Ends every tween on the object at once.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Tweens(target))
			tween.Kill();
	}

	// A new tween ends the running ones that drive the same thing on that object.
	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		string update = args["onupdate"] as string;
		foreach (iTween old in Tweens(target))
		{
			if (old.kind == kind && (kind != Kind.Value || old.onUpdate == update))
				old.Kill();
		}
		iTween tween = (iTween) target.AddComponent(typeof(iTween));
		tween.kind = kind;
		tween.onUpdate = update;
		tween.onComplete = args["oncomplete"] as string;
		if (args.ContainsKey("time"))
			tween.duration = System.Convert.ToSingle(args["time"]);
		if (args.ContainsKey("easetype"))
			tween.easeType = args["easetype"].ToString().ToLowerInvariant();
		if (args.ContainsKey("ignoretimescale"))
			tween.ignoreTimeScale = System.Convert.ToBoolean(args["ignoretimescale"]);
		tween.lastRealTime = Time.realtimeSinceStartup;
		return tween;
	}

	private static iTween[] Tweens(GameObject target)
	{
		System.Collections.Generic.List<iTween> list = new System.Collections.Generic.List<iTween>();
		foreach (iTween tween in target.GetComponentsInChildren(typeof(iTween), true))
			if (tween.gameObject == target && !tween.stopped)
				list.Add(tween);
		return list.ToArray();
	}

	private void Kill()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped)
			return;
		float now = Time.realtimeSinceStartup;
		elapsed += ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		bool done = elapsed >= duration;
		float t = done ? 1f : Ease(elapsed / duration);
		switch (kind)
		{
			case Kind.Value:
				float v = done ? toValue : fromValue + (toValue - fromValue) * t;
				if (onUpdate != null)
					gameObject.SendMessage(onUpdate, v, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.Move:
				transform.position = Vector3.Lerp(fromVector, toVector, t);
				break;
			case Kind.Scale:
				transform.localScale = Vector3.Lerp(fromVector, toVector, t);
				break;
		}
		if (done && !stopped)
		{
			Kill();
			if (onComplete != null)
				gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Progress 0..1 eased as the scripts ask; an unknown name is linear.
	private float Ease(float t)
	{
		switch (easeType)
		{
			case "easeinquad": return t * t;
			case "easeoutquad": return 1f - (1f - t) * (1f - t);
			case "easeincubic": return t * t * t;
			case "easeoutcubic": return 1f - (1f - t) * (1f - t) * (1f - t);
			default: return t;
		}
	}
}
