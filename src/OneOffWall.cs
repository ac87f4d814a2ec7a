/*
 * Keeps a wall passable and half transparent until the first collider leaves it. It then becomes
 * solid and opaque and removes this component.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[ExecuteInEditMode()]
public class OneOffWall : MonoBehaviour {
	void Start(){
		collider.isTrigger = true;
		PackedSprite s = GetComponent(typeof(PackedSprite)) as PackedSprite;
		Color c = s.color;
		s.SetColor(new Color(c.r,c.g,c.b,0.5f));
		
	}
	void OnTriggerExit(Collider collider){
		this.collider.isTrigger = false;
		PackedSprite s = GetComponent(typeof(PackedSprite)) as PackedSprite;
		Color c = s.color;
		s.SetColor(new Color(c.r,c.g,c.b,1f));
		Destroy(this);
	}
}
