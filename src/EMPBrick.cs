/*
 * When destroyed, this brick switches off all attractions for three seconds and shows an
 * explosion. It removes itself only once the effect ends.
 */
using UnityEngine;

public class EMPBrick : BreakoutBrick {

	public GameObject explosion;
	
	GameObject explosionInstance;
	
	protected override void BlockDestroyed(){
		
		SimulationManager.GetInstance().DisableAttractions();
		// SimulationManager runs the re-enable itself, so it still happens if this brick is
		// cleaned up first.
		SimulationManager.GetInstance().Invoke ("EnableAttractions", 3f);
		
		
		explosionInstance = (GameObject)Instantiate(explosion, transform.position, Quaternion.identity);
		Invoke ("DisableExplosion", 3f);
		
		// Removing the collider and renderer makes the brick vanish and stop taking hits. The
		// object stays alive for the delayed DisableExplosion call.
		Destroy(collider);
		Destroy(renderer);
	}
	
	void DisableExplosion(){
		SimulationManager.GetInstance().EnableAttractions();
		Debug.Log ("DisableExplosion");
		explosionInstance.particleEmitter.emit = false;
		// Emission stops now and the instance is destroyed a second later, so existing particles
		// can fade.
		Destroy(explosionInstance, 1f);
		Destroy ( gameObject );
	}
	
	public override void Cleanup(){
		Debug.Log ("Cleanup");
		SimulationManager.GetInstance().EnableAttractions();
		if(explosionInstance!=null){
			explosionInstance.particleEmitter.emit = false;
			Destroy(explosionInstance);
		}
		Destroy(gameObject);
	}
	
}
