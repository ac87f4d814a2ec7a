/*
 * Keeps a cached Rigidbody and Transform plus incoming and outgoing attraction strengths. Awake
 * fills the caches, so any override must call base.Awake.
 */
using UnityEngine;

public class Attractor : MonoBehaviour {
	public Rigidbody cachedRigidbody;
	public Transform cachedTransform;
	
	public float incomingAttractionStrength;
	public float outgoingAttractionStrength;
	
	// Use this for initialization
	public virtual void Awake () {
		cachedRigidbody = rigidbody;
		cachedTransform = transform;
	}
}
