/*
 * Points the object's up vector along axis, gives it a random or fixed starting angle about that
 * axis, then turns it about the axis every frame.
 */
using System;
using UnityEngine;

public class Spin : MonoBehaviour {
	public Vector3 axis;
	public float spinSpeed;
	public bool faceAlongAxis = true;
	public bool randomInitialRotation = true;
	public float initialRotation;
	
	void Awake()
	{
		if(faceAlongAxis) {
			// With up aligned to axis, the rotations below turn the object around its own up
			// direction.
			transform.up = axis;
		}
		
		if(randomInitialRotation) {
			// Random start between 0 and 360 degrees, converted to radians just like the fixed
			// initialRotation below.
			transform.RotateAround(axis, UnityEngine.Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad);
		} else {
			transform.RotateAround(axis, initialRotation * Mathf.Deg2Rad);
		}
	}

	void Update()
	{
		// spinSpeed is in degrees per second; this overload of RotateAround takes radians.
		transform.RotateAround(axis, spinSpeed*Time.deltaTime*Mathf.Deg2Rad);
	}
}
