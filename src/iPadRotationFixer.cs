/*
 * At startup, allows automatic rotation only to the two portrait orientations and disables both
 * landscape ones.
 */
using UnityEngine;


public class iPadRotationFixer : MonoBehaviour
{
	private void Start()
	{
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
	}
	
	void FixedUpdate () {
	}
}
