/*
 * An attractor that is registered with SimulationManager while touched, or for good when alwaysOn
 * is set. It plays matching sprite animations and, for touches, sounds.
 */
using UnityEngine;

public class TouchAttractor : Attractor {
	
	public bool alwaysOn;
	
	PackedSprite sprite;

	// Use this for initialization
	public override void Awake () {
		// base.Awake must fill the cached body and transform before any registration happens.
		base.Awake ();
		sprite = (PackedSprite)GetComponentInChildren(typeof(PackedSprite));
		
	}
	
	void Start(){
		
		if(alwaysOn){
			SimulationManager.GetInstance().RegisterAttractor(this);
			sprite.PlayAnim("AlwaysOn");
		}
		else{
			sprite.PlayAnim("Off");
		}
	}
	
	public void TouchBegan(){
		// Always-on attractors ignore touches, since they are registered once in Start.
		if(!alwaysOn){
			SoundManager.GetInstance().PlayPreloadedAudio("attractoractivated", true, 0.5f);
			
			SimulationManager.GetInstance().RegisterAttractor(this);
			
			sprite.PlayAnim("Activate");
		}
	}
	
	public void TouchEnded(){
		if(!alwaysOn){
			SoundManager.GetInstance().PlayPreloadedAudio("attractordeactivated", true, 0.5f);
			SimulationManager.GetInstance().UnregisterAttractor(this);
			
			// Deactivation plays the activation animation backward.
			sprite.PlayAnimInReverse("Activate");
		}
	}
}
