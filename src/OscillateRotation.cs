/*
 * Rocks the object about its local Z axis by up to amplitude degrees, following a sine of
 * accumulated fixed-step time, with one full cycle every 2/frequency seconds.
 */
using UnityEngine;



public class OscillateRotation : MonoBehaviour {
	public float frequency;
	public float amplitude;
	Quaternion baseRotation;
	float age;

	// Use this for initialization
	void Start () {
		baseRotation = transform.rotation;
	}
	
	void FixedUpdate () {
		age += Time.fixedDeltaTime;
		transform.rotation = baseRotation * Quaternion.Euler(0.0f, 0.0f, amplitude * Mathf.Sin(age*frequency*Mathf.PI));
	}
}
