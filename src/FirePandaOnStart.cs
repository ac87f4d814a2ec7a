/*
 * Launches the attached Panda once on the XY plane, in a random direction weighted toward
 * vertical.
 */
using UnityEngine;

[RequireComponent (typeof(Panda))]
public class FirePandaOnStart : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Panda panda = (Panda)GetComponent (typeof(Panda));
		Vector3 fireVector = Random.onUnitSphere;
		fireVector.y *= 5f;
		fireVector.z = 0f;
		panda.Fire(fireVector.normalized);
	}
}
