// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// Sprites: SpriteRoot (colour, size, offset) <- SpriteBase (named timed animations) <- PackedSprite.
using UnityEngine;

public delegate void AnimCompleteDelegate(SpriteBase sprite);

/// <summary>
/// A named animation; only its length matters here (nothing is drawn).
/// </summary>
[System.Serializable]
public class UVAnimation
{
	public string name;
	public float length;

	public UVAnimation() {}

	public UVAnimation(string name, float length)
	{
		this.name = name;
		this.length = length;
	}

	public float GetLength()
	{
		return length;
	}
}

public class SpriteRoot : MonoBehaviour
{
	public bool persistent;
	public Color color = Color.white;
	public float width = 1f;
	public float height = 1f;
	public Vector3 offset;

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}
}

public class SpriteBase : SpriteRoot
{
	public UVAnimation[] animations = new UVAnimation[0];

	private UVAnimation curAnim;
	private float elapsed;
	private bool playing;
	private AnimCompleteDelegate animCompleteDelegate;

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		animCompleteDelegate = del;
	}

	public UVAnimation GetAnim(string name)
	{
		if (animations == null)
			return null;
		foreach (UVAnimation a in animations)
			if (a != null && a.name == name)
				return a;
		return null;
	}

	public UVAnimation GetCurAnim()
	{
		return curAnim;
	}

	public void PlayAnim(string name)
	{
		Play(GetAnim(name), false);
	}

	public void PlayAnim(int index)
	{
		if (animations != null && index >= 0 && index < animations.Length)
			Play(animations[index], false);
	}

	public void PlayAnimInReverse(string name)
	{
		Play(GetAnim(name), true);
	}

	// Nothing is drawn, so playing in reverse takes the same time as playing forwards.
	private void Play(UVAnimation anim, bool reverse)
	{
		// An unknown animation plays nothing and leaves the current one as it was.
		if (anim == null)
			return;
		curAnim = anim;
		elapsed = 0f;
		playing = true;
	}

	void Update()
	{
		if (!playing)
			return;
		elapsed += Time.deltaTime;
		if (elapsed >= curAnim.length)
		{
			// Stopped before the delegate runs, so the delegate may start another animation.
			playing = false;
			if (animCompleteDelegate != null)
				animCompleteDelegate(this);
		}
	}
}

public class PackedSprite : SpriteBase
{
}
