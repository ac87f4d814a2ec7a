/*
 * Lets one finger drag this object. A touch that begins on its collider latches by finger id, and
 * moves of that finger set a target on the z=0 plane. The object eases toward the target every
 * frame.
 */
using UnityEngine;

public class TouchDrag : MonoBehaviour {
	
	Collider touchCollider;
	
	Vector3 targetPosition;
	
	/// <summary>
	/// -1 means no finger is latched. While one is latched, all other fingers are ignored.
	/// </summary>
	int draggingLatchIndex = -1;

	// Use this for initialization
	void Start () {
		touchCollider = (Collider)GetComponentInChildren(typeof(Collider));
		targetPosition = transform.position;
	}
	
	void Update () {
		
		foreach (Touch touch in Input.touches){
			
			if(draggingLatchIndex == -1){
				if(touch.phase == TouchPhase.Began && TestInputPosition(touch.position)){
					draggingLatchIndex = touch.fingerId;
				}
			}
			else if(touch.fingerId == draggingLatchIndex){
				// Ending or cancelling frees the latch. The last moved position stays as the
				// target.
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					draggingLatchIndex = -1;
				}
				
				if(touch.phase == TouchPhase.Moved){
					Vector3 screenPoint = Camera.main.ScreenToWorldPoint(touch.position);
					// z is forced to 0 so the object stays on the play plane.
					screenPoint.z = 0f;
					targetPosition = screenPoint;		
				}
			}
		}
		
		
		// Follows the target quickly; before any drag the target is the object's start position.
		transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime*20f);
		
		
	}
	
	bool TestInputPosition(Vector2 inputScreenPos){
		
		Ray ray = Camera.main.ScreenPointToRay( inputScreenPos );
		
		RaycastHit rayInfo;
		
		// Collider.Raycast tests only this collider, so objects in front of it don't block the
		// pick.
		return touchCollider.Raycast ( ray, out rayInfo, Mathf.Infinity );
	}
}
