/*
 * Fades a white overlay image's alpha in or out with iTween, ignoring time scale. It disables the
 * renderer once a hide has finished.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour {
	
	private static LoadingOverlay instance;

	private GameObject gateA;
	private GameObject gateB;
	private Vector3 gateAClosedPos;
	private Vector3 gateBClosedPos;
	
	SimpleImageMesh overlay;
	float currentAlpha;
	
	void Awake (){
		// The overlay starts fully opaque and visible, so the scene begins covered.
		overlay = (SimpleImageMesh) GetComponentInChildren(typeof(SimpleImageMesh));
		overlay.SetTint(Color.white);
		currentAlpha = 1f;
		overlay.renderer.enabled = true;
	}
	
	public void HideImmediately(){
		// Sets alpha to zero and hides at once, with no tween.
		iTweenFloatUpdate(0f);
		HideComplete();
	}
	
	public void DisplayLoadingOverlay(float time){
		// Cancelling a pending HideComplete stops an earlier hide from switching the renderer off
		// in the middle of this fade-in.
		CancelInvoke("HideComplete");
		overlay.renderer.enabled = true;
		// Fades start from currentAlpha, so interrupting one fade with another continues from the
		// value shown.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 			currentAlpha,
			"to", 				1,
			"time", 			time,
			"onupdate",			"iTweenFloatUpdate",
			"ignoretimescale",	true,
			"easetype",			"easeincubic"
		));
	}
	
	public void HideLoadingOverlay(float time){
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 			currentAlpha,
			"to", 				0,
			"time", 			time,
			"onupdate",			"iTweenFloatUpdate",
			"ignoretimescale",	true,
			"easetype",			"easeincubic"
		));
		// The renderer is disabled once the fade's duration has passed.
		Invoke ("HideComplete", time);
	}
	
	void iTweenFloatUpdate(float alpha){
		overlay.SetTint(new Color(1f, 1f, 1f, alpha));
		currentAlpha = alpha;
	}
	
	void HideComplete(){
		overlay.renderer.enabled = false;
	}
}
