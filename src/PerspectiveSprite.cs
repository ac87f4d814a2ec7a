/*
 * Keeps the PackedSprite on the same object unrotated and resizes it by how far the object has
 * moved along Z from its start, imitating perspective.
 */
using UnityEngine;

public class PerspectiveSprite : MonoBehaviour {
	private Transform cachedTransform;
	private float startZ;
	
	PackedSprite sprite;
	private float baseWidth;
	private float baseHeight;

	// Use this for initialization
	void Start () {
		this.cachedTransform = this.transform;
		this.sprite = (PackedSprite)this.GetComponent(typeof(PackedSprite));
		
		this.startZ = this.transform.position.z;
		
		this.baseWidth = this.sprite.width;
		this.baseHeight = this.sprite.height;
		
		this.cachedTransform.rotation = Quaternion.identity;
		
	}
	
	void FixedUpdate () {
		this.cachedTransform.rotation = Quaternion.identity;
		
		float deltaZ = this.startZ - this.cachedTransform.position.z;
		
		// Each unit decrease in Z adds 10% of the base size: going from z 10 to z 5 gives 1.5, and
		// moving 10 units the other way gives 0.
		float scale = 1.0F + (deltaZ * 0.1F);
		
		this.sprite.SetSize(this.baseWidth * scale, this.baseHeight * scale);
  	}
}
