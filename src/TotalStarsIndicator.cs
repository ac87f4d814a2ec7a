/*
 * Shows the total star count in the top-left corner and places an OptionalTarget child just right
 * of the end of the text.
 */
using UnityEngine;

public class TotalStarsIndicator : MonoBehaviour {
	
	SpriteText spriteText;
	bool inited;
	
	// Use this for initialization
	void Awake () {
	
		spriteText = (SpriteText)GetComponent(typeof(SpriteText));
		UpdateText();
		// The marker starts hidden after Awake's first refresh.
		transform.Find("OptionalTarget").renderer.enabled = false;
		
		// inited stays false through the first OnEnable, which runs before Start. The marker
		// therefore stays hidden on first show and appears on later enables.
		inited = false;
	}
	
	void Start(){
		inited = true;
	}
	
	void OnEnable(){
		UpdateText ();
	}
	
	void UpdateText(){
		
		// This is half a unit inside the left and top edges of the orthographic view.
		spriteText.transform.localPosition = new Vector3(0.5f-Camera.main.orthographicSize*Screen.width/Screen.height, Camera.main.orthographicSize-0.5f, 0f);
		
		if(inited){
			transform.Find("OptionalTarget").renderer.enabled = true;
		}
		
		spriteText.Text = GameProgressManager.GetInstance().GetTotalStars()+"";
		
		// The marker goes 0.75 right of the point after the last character and 3 units further
		// along z.
		transform.Find("OptionalTarget").position = spriteText.GetInsertionPointPos(spriteText.Text.Length)+new Vector3(0.75f, 0f, 3f);
	}
}
