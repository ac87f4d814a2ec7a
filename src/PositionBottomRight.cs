/*
 * Moves this object, in parent-local units, to half a unit past the main camera's right edge,
 * level with the bottom edge.
 */
using UnityEngine;

public class PositionBottomRight : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0.5f+Camera.main.orthographicSize*Screen.width/Screen.height, -Camera.main.orthographicSize, 0f);
	}
}
