/*
 * When destroyed, this brick launches an extra constant-speed Panda from its own position, unless
 * five or more attractors are already registered. It then destroys itself.
 */
using UnityEngine;

public class PandaSpawnBrick : BreakoutBrick {
	public Panda extraBallPrefab;
	
	protected override void BlockDestroyed(){
		Debug.Log ("BlockDestroyed");
		//stop spawning when enough are on the field..
		if(SimulationManager.GetInstance().GetAttractors().Count<5){
			// The launch matches BreakoutManager.StartRound: speed 5, a mostly vertical direction
			// and lifeSpan 0.
			Panda panda = (Panda)Instantiate(extraBallPrefab, transform.position, Quaternion.identity);
			ConstantSpeed cs = (ConstantSpeed)panda.gameObject.AddComponent(typeof(ConstantSpeed));
			cs.constantSpeed = 5f;
			
			Vector3 startVelocity = Random.onUnitSphere;
			startVelocity.y = (startVelocity.y<0)?-5:5;
			startVelocity.z = 0f;
			panda.lifeSpan = 0f;
				
			panda.Fire(startVelocity.normalized);
		}
		Destroy(gameObject);
	}
}
