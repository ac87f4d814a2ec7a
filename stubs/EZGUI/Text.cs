// Stand-in for the EZ GUI menu toolkit: a small working replacement written from how src/ calls it.
// Texts and images: SpriteText (a line of text), SimpleImageMesh (a tinted image).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public bool persistent;
	public Color color = Color.white;
	// World width of one character, used to find insertion points.
	public float characterSize = 0.5f;

	public string Text
	{
		get { return text; }
		set { text = value == null ? "" : value; }
	}

	public bool Persistent
	{
		get { return persistent; }
		set { persistent = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	/// <summary>
	/// The point just after the first charIndex characters.
	/// </summary>
	public Vector3 GetInsertionPointPos(int charIndex)
	{
		return transform.position + transform.rotation * Vector3.right * (charIndex * characterSize);
	}

	/// <summary>
	/// Frees the text's mesh; here the text is just emptied.
	/// </summary>
	public void Delete()
	{
		text = "";
	}
}

public class SimpleImageMesh : MonoBehaviour
{
	public Color tint = Color.white;

	public void SetTint(Color c)
	{
		tint = c;
	}
}
