// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// EZAnimation: AnimateScale and AnimatePosition move an object's scale or position over a time.
using UnityEngine;
using System.Collections.Generic;

public abstract class EZAnimation
{
	public enum ANIM_MODE { To, By, FromTo }

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public static float sinusIn(float time, float start, float delta, float duration)
	{
		return -delta * Mathf.Cos(time / duration * (Mathf.PI / 2f)) + delta + start;
	}

	protected GameObject subject;
	private ANIM_MODE mode;
	private Vector3 dest, from, delta;
	private Interpolator interpolator;
	private float duration, delay, elapsed;
	private bool started;
	private CompletionDelegate startDelegate, completeDelegate;

	protected abstract Vector3 GetValue();
	protected abstract void SetValue(Vector3 v);

	protected void Begin(GameObject sub, ANIM_MODE m, Vector3 d, Interpolator interp, float dur, float del, CompletionDelegate startDel, CompletionDelegate doneDel)
	{
		subject = sub;
		mode = m;
		dest = d;
		interpolator = interp != null ? interp : sinusIn;
		duration = dur;
		delay = del;
		startDelegate = startDel;
		completeDelegate = doneDel;
		EZAnimationRunner runner = (EZAnimationRunner) sub.GetComponent(typeof(EZAnimationRunner));
		if (runner == null)
			runner = (EZAnimationRunner) sub.AddComponent(typeof(EZAnimationRunner));
		runner.Add(this);
	}

	/// <summary>
	/// Advances by dt seconds; true once the animation has ended.
	/// </summary>
	public bool Step(float dt)
	{
		elapsed += dt;
		if (!started)
		{
			if (elapsed < delay)
				return false;
			elapsed -= delay;
			started = true;
			// From the value when it starts; By moves by dest, To (and FromTo here) moves to dest.
			from = GetValue();
			delta = mode == ANIM_MODE.By ? dest : dest - from;
			if (startDelegate != null)
				startDelegate(this);
		}
		if (elapsed >= duration)
		{
			SetValue(from + delta);
			if (completeDelegate != null)
				completeDelegate(this);
			return true;
		}
		SetValue(new Vector3(
			interpolator(elapsed, from.x, delta.x, duration),
			interpolator(elapsed, from.y, delta.y, duration),
			interpolator(elapsed, from.z, delta.z, duration)));
		return false;
	}
}

public class AnimateScale : EZAnimation
{
	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimateScale anim = new AnimateScale();
		anim.Begin(sub, mode, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	protected override Vector3 GetValue() { return subject.transform.localScale; }
	protected override void SetValue(Vector3 v) { subject.transform.localScale = v; }
}

public class AnimatePosition : EZAnimation
{
	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		AnimatePosition anim = new AnimatePosition();
		anim.Begin(sub, mode, dest, interp, dur, delay, startDel, del);
		return anim;
	}

	protected override Vector3 GetValue() { return subject.transform.position; }
	protected override void SetValue(Vector3 v) { subject.transform.position = v; }
}

/// <summary>
/// Runs the EZ animations of its object on scaled time. A new animation replaces a running one
/// of the same kind.
/// </summary>
public class EZAnimationRunner : MonoBehaviour
{
	private List<EZAnimation> running = new List<EZAnimation>();

	public void Add(EZAnimation anim)
	{
		running.RemoveAll(a => a.GetType() == anim.GetType());
		running.Add(anim);
	}

	void Update()
	{
		foreach (EZAnimation anim in running.ToArray())
			if (running.Contains(anim) && anim.Step(Time.deltaTime))
				running.Remove(anim);
	}
}
