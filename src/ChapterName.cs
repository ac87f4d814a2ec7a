/*
 * Fills the sprite text on this object with the name of chapter chapterId, once, at Awake.
 */
using UnityEngine;

public class ChapterName : MonoBehaviour {

	public int chapterId;
	private SpriteText spriteText;
	
	void Awake() 
	{
		spriteText = (SpriteText) GetComponent(typeof(SpriteText));
		spriteText.Text = GameProgressManager.GetInstance().GetChapterName(chapterId);
	}
}
