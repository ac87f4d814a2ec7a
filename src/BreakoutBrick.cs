/*
 * A brick loses one hit point each time a Panda collides with it, and its sprite is recoloured to
 * match the health left. At zero it spawns destructionPrefab and calls BlockDestroyed, which
 * subclasses override to change what destruction does. Start builds the colour table from hp, so
 * hp must be at least one at that point.
 */
using UnityEngine;

public class BreakoutBrick : MonoBehaviour {
	public Transform destructionPrefab;
	public int hp = 5;
	
	private bool destroyed;
	
	private Color[] healthColours = new Color[]{new Color(1f, 0f, 0f, 1f), new Color(1f, 0.5f, 0f, 1f), new Color(1f, 1f, 0f, 1f), new Color(0.5f, 1f, 0f, 1f), new Color(0f, 1f, 0f, 1f)};
	
	PackedSprite sprite;
	
	public Color maxHealthColour;
	public Color minHealthColour;
	
	// Use this for initialization
	void Start () {
		sprite = (PackedSprite)GetComponent(typeof(PackedSprite));
		
		// The inline five-colour table is replaced here, with one entry per starting hit point.
		healthColours = new Color[hp];
		
		for(int i = 0; i<hp; i++){
			// Entry i sits (i+1)/hp of the way toward maxHealthColour. With hp 5, the first entry
			// is 20% along and the last is exactly max.
			healthColours[i] = Color.Lerp(minHealthColour, maxHealthColour, (float)(i+1)/hp);
			Vector3 n = new Vector3(healthColours[i].r, healthColours[i].g, healthColours[i].b);
			// Treating RGB as a vector and normalising it gives every colour unit length, so
			// (1,1,0) becomes about (0.71,0.71,0).
			n = n.normalized;
			healthColours[i] = new Color(n.x,n.y,n.z,1f);
		}
		
		UpdateColor();
	}
	
	void OnCollisionEnter (Collision info) {
		
		// The flag stops later hits from spawning a second destruction effect while the object
		// still exists, as an EMPBrick does for a few seconds.
		if(!destroyed){
			Panda p = (Panda)info.gameObject.GetComponent(typeof(Panda));
			if(p!=null){
				--hp;
				
				if(hp<=0){
				destroyed = true;
				
				Instantiate(destructionPrefab, this.transform.position, Quaternion.identity);
				
				BlockDestroyed();
				}
				else{
				UpdateColor();
				}
			}
		}
	}
	
	void UpdateColor(){
		// Index hp-1 picks the entry for the current health. It is only reached while hp is at
		// least 1.
		sprite.SetColor(healthColours[hp-1]);
	}
	
	protected virtual void BlockDestroyed(){
		DestroyObject(gameObject);
	}
	
	public virtual void Cleanup(){
		if(gameObject){
			DestroyObject(gameObject);
		}
	}
}
