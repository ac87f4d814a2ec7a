/*
 * Acts as a bobbing pickup. On first trigger contact with a Panda that CanCollect, it reports to
 * LevelManager and plays its Pickup animation.
 */
using UnityEngine;

public class OptionalTarget : MonoBehaviour {

	public Transform destructionEffectPrefab;
	
	private bool destroyed = false;
	private PackedSprite sprite;
	private float jiggleOffset;

	void Start(){
		collider.isTrigger = true;
		sprite = GetComponentInChildren(typeof(PackedSprite)) as PackedSprite;
		// A random phase keeps targets from bobbing in step; the bob is 0.035 units at 5 radians
		// per second.
		jiggleOffset = Random.Range(0f,Mathf.PI);
		
	}
	
	void FixedUpdate(){
		sprite.SetOffset(new Vector3(0f,Mathf.Sin(jiggleOffset + Time.time * 5f) * 0.035f,-2f));
	}
	
	void OnTriggerEnter(Collider info){
		if(!destroyed){
			Panda p = info.gameObject.GetComponent(typeof(Panda)) as Panda ;
			if(p != null && p.CanCollect()){
				LevelManager.GetInstance().OptionalTargetDestroyed();
				sprite.PlayAnim("Pickup");
				destroyed = true;
			}
		}
	}
}
