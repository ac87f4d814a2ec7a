/*
 * Shows the last level's star count by playing animation 1 on earned stars and animation 0 on the
 * rest, with a matching caption.
 */
using UnityEngine;

public class StarsIndicator : MonoBehaviour {

	SpriteText spriteText;
	public PackedSprite[] stars;
	
	private bool inited;
	
	void Start () {
		
		spriteText = (SpriteText)GetComponentInChildren(typeof(SpriteText));
		
		// OnEnable runs before Start on first activation, so this flag makes OnEnable refresh only
		// once the text has been found.
		inited = true;
		UpdateStars();
	}
	
	void OnEnable(){
		if(inited){
			UpdateStars();
		}
	}
	
	void UpdateStars(){
		
		int starsEarned = GameProgressManager.GetInstance().GetLastLevelProgress();
		
		for(int i=0; i<3; i++){
			if(i<starsEarned){
				stars[i].PlayAnim(1);
			}
			else{
				stars[i].PlayAnim(0);
			}
		}
		
		// Values outside 0 to 3 leave the caption unchanged.
		switch(starsEarned){
		case 0:
			spriteText.Text = "PASS";
			break;
		case 1:
			spriteText.Text = "NOT BAD";
			break;
		case 2:
			spriteText.Text = "IMPRESSIVE";
			break;
		case 3:
			spriteText.Text = "AMAZING!";
			break;
		}
	}
}
