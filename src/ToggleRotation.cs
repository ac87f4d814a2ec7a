/*
 * Each touch turns the object a further 45 degrees about z and plays a creak at a random pitch.
 * The object eases toward the target rotation each physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Touchable))]
public class ToggleRotation : MonoBehaviour {
	
	Transform cachedTransform;
	
	float currentZRotation;
	
	Quaternion targetRotation;

	// Use this for initialization
	void Start () {
		cachedTransform = transform;
		// The angle accumulates without wrapping. Quaternion.Euler accepts values past 360.
		currentZRotation = cachedTransform.rotation.eulerAngles.z;
	}
	
	void FixedUpdate () {
		// Moving 10×fixedDeltaTime of the remaining gap per step gives a quick ease-out.
		cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, targetRotation, Time.fixedDeltaTime*10f);
	}
	
	void Activate(){
	
	}
	
	void TouchBegan(){
		currentZRotation += 45f;
		targetRotation = Quaternion.Euler(new Vector3(0f, 0f, currentZRotation));
		
		AudioSource a = SoundManager.GetInstance().PlayPreloadedAudio("creak", true, 0.25f);
		
		// Pitch between 0.5 and 1.5 makes each creak sound different.
		a.pitch = Random.Range(0.5f, 1.5f);
	}
	
	void TouchEnded(){
		targetRotation = Quaternion.Euler(new Vector3(0f, 0f, currentZRotation));
	}
}
