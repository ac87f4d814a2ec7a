/*
 * A floating "+score" label that rises one unit per second, fades toward transparent, and destroys
 * itself after two seconds.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour {

	SpriteText spriteText;
	Color textColour;
	Color fadedColour;

	void Awake()
	{
		spriteText = (SpriteText) GetComponent(typeof(SpriteText));
		textColour = spriteText.color;
		fadedColour = new Color(textColour.r, textColour.g, textColour.b, 0f);
		
		// kill after a 2 seconds
		Destroy(gameObject, 2f);
	}

	void FixedUpdate()
	{
		// rise up
		transform.position += Vector3.up*Time.fixedDeltaTime;

		// fade out over time
		textColour = Color.Lerp(textColour, fadedColour, Time.fixedDeltaTime);
		spriteText.SetColor(textColour);
	}
	
	public void SetScore(int score)
	{
		spriteText.Text = "+" + score;
	}
}
