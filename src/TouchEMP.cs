/*
 * While touched, switches off all attractions, emits an explosion effect and pulses the scrolling
 * background's tint. Release stops emission, re-enables attractions and lets the tint ease back to
 * gray.
 */
using UnityEngine;

[RequireComponent(typeof(Touchable))]
public class TouchEMP : MonoBehaviour {
	public GameObject explosionPrefab;
	
	GameObject explosionInstance;
	
	PackedSprite empSprite;
	
	ScrollingBackgroundPattern bg;
	
	bool activated;
	Color targetColour;
	Color currentColour;
	
	void Awake(){
		
		empSprite = (PackedSprite)GetComponentInChildren(typeof(PackedSprite));
		
		bg = (ScrollingBackgroundPattern)FindObjectOfType(typeof(ScrollingBackgroundPattern));
		currentColour = Color.gray;
		targetColour = currentColour;
	}
	
	public void TouchBegan(){
		
		DisableAttractions();
		
		explosionInstance = (GameObject)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		explosionInstance.particleEmitter.emit = true;
		empSprite.PlayAnim("Activate");
		
		SoundManager.GetInstance().PlayPreloadedAudio("emp activated", true, 1f);
		
		activated = true;
	}
	
	public void TouchEnded(){
		// This uses the instance made in TouchBegan, so it relies on a TouchBegan having come
		// first.
		explosionInstance.particleEmitter.emit = false;
		empSprite.PlayAnim("Deactivate");
		
		EnableAttractions();
		
		SoundManager.GetInstance().PlayPreloadedAudio("emp deactivated", true, 1f);
		
		activated = false;
	}
	
	public void EnableAttractions(){
		SimulationManager.GetInstance().EnableAttractions();
	}
	
	public void DisableAttractions(){
		SimulationManager.GetInstance().DisableAttractions();
	}
	
	void FixedUpdate () {
		
		if(activated){
			// PingPong over 0.5 swings brightness from 0.5 to 1 and back once a second.
			float c = 0.5f + Mathf.PingPong(Time.time, 0.5f);
			targetColour = new Color(c, c, c, 1f);
		}
		else{
			targetColour = Color.gray;
		}
		
		// Each step closes 5×fixedDeltaTime of the gap, about 10% per 0.02 s step, which smooths
		// both the pulse and the return to gray.
		currentColour = Color.Lerp(currentColour, targetColour, Time.fixedDeltaTime*5f);
		
		bg.SetTint(currentColour);
	}
}
