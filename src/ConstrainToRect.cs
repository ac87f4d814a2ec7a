/*
 * Clamps this object's position into a rectangle every LateUpdate. The Rect's x and y are treated
 * as its centre, not its corner.
 */
using UnityEngine;

public class ConstrainToRect : MonoBehaviour {
	
	public Rect constrainRect;
	
	Vector3 minPos;
	Vector3 maxPos;

	// Use this for initialization
	void Start () {
		minPos = new Vector3(constrainRect.x-constrainRect.width/2f, constrainRect.y-constrainRect.height/2f, 0f);
		maxPos = new Vector3(constrainRect.x+constrainRect.width/2f, constrainRect.y+constrainRect.height/2f, 0f);
	}
	
	void LateUpdate () {
		// Both bounds have z 0, so this also pins the object to z 0.
		transform.position = Vector3.Min ( Vector3.Max ( transform.position, minPos ), maxPos );
	}
	
	void OnDrawGizmos () {
		Gizmos.DrawWireCube(new Vector3(constrainRect.x, constrainRect.y, 0f), new Vector3(constrainRect.width, constrainRect.height));
	}
}
