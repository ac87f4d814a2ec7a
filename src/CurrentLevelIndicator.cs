/*
 * Shows the current position as "LEVEL chapter-level" with one-based numbers, refreshed at Awake
 * and on every later enable.
 */
using UnityEngine;

public class CurrentLevelIndicator : MonoBehaviour {

	private SpriteText spriteText;
	
	void Awake() {
		spriteText = (SpriteText) GetComponent(typeof(SpriteText));
		UpdateText();
	}
	
	void OnEnable()
	{
		UpdateText();
	}
	
	void UpdateText()
	{
		// Chapter 0, level 2 shows as "LEVEL 1-3".
		spriteText.Text = "LEVEL " + (GameProgressManager.GetInstance().GetCurrentChapter() + 1) + "-" + (GameProgressManager.GetInstance().GetCurrentLevel() + 1);
	}
}
