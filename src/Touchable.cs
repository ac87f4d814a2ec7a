/*
 * Turns touches, editor mouse clicks and a keyboard key into TouchBegan and TouchEnded messages to
 * this object's components. An input hits when its world point, with depth ignored, lies within
 * touchRadius of the object. Objects without a set fireKey take the next number key from
 * LevelManager.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {
	
	public KeyCode fireKey;
	public float touchRadius = 1f;
	
	void Start(){
		if(fireKey == KeyCode.None)
			fireKey = LevelManager.GetInstance().GetNextKeyCode();
		// Squared once so TestInputPosition can compare against sqrMagnitude; a radius of 1.5
		// becomes 2.25.
		touchRadius *= touchRadius;
	}
	
	/// <summary>
	/// Finger id of the touch that began on this object, or -1; only that finger's Ended or
	/// Canceled phase sends TouchEnded.
	/// </summary>
	private int latchedTouch = -1;
	void Update () {
	
		foreach(Touch t in Input.touches){
			// A touch can start only while none is latched. Returning after any message sends at
			// most one touch message per frame and skips the mouse and key checks for that frame.
			if(latchedTouch == -1 && t.phase == TouchPhase.Began){
				if(TestInputPosition( t.position )){
					latchedTouch = t.fingerId;
					SendMessage("TouchBegan",SendMessageOptions.DontRequireReceiver);
					return;
				}
			}
			else if(latchedTouch == t.fingerId && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)){
				latchedTouch = -1;
				SendMessage("TouchEnded",SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		
		
		// Mouse input is only checked in the editor, and release sends TouchEnded only if the
		// pointer is still over the object.
		if(Application.isEditor){
			if(Input.GetMouseButtonDown(0)){
				if(TestInputPosition(Input.mousePosition)){
					SendMessage("TouchBegan",SendMessageOptions.DontRequireReceiver);
				}
			}
			else if(Input.GetMouseButtonUp(0) && TestInputPosition(Input.mousePosition)){
				SendMessage("TouchEnded",SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(Input.GetKeyDown(fireKey)){
			SendMessage("TouchBegan",SendMessageOptions.DontRequireReceiver);
		}
		else if(Input.GetKeyUp(fireKey)){
			SendMessage("TouchEnded",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	bool TestInputPosition(Vector2 inputScreenPos){
		Vector3 screenPoint = Camera.main.ScreenToWorldPoint(inputScreenPos);
		screenPoint.z = 0f;
			if( (transform.position - screenPoint).sqrMagnitude < touchRadius){
				return true;
			}
			else
				return false;
	}
}
