/*
 * Pulls this body toward the first Panda found. The force equals the offset vector, so it grows
 * with distance.
 */
using UnityEngine;

public class HomingElectron : MonoBehaviour {
	
	Panda targetPanda;
	
	Rigidbody cachedRigidbody;
	
	// Use this for initialization
	void Start () {
		cachedRigidbody = rigidbody;
	}
	
	void FixedUpdate () {
		
		// The search is repeated every physics step until a Panda exists.
		if(targetPanda==null){
			targetPanda = (Panda)FindObjectOfType(typeof(Panda));
		}
		else{
			rigidbody.AddForce(targetPanda.cachedRigidbody.position-cachedRigidbody.position);
		}
		
	}
}
