/*
 * Builds a grid of bricks from a pattern string, in which each character is a digit indexing
 * brickSet. It also launches one constant-speed Panda. Start derives the cell spacing from the box
 * size, fills the grid with a random pattern of columns×rows digits, then fires the ball.
 */
using UnityEngine;

public class BreakoutManager : MonoBehaviour {
	public Transform[] brickSet;

	public int columns;
	public int rows;
	
	public float width;
	public float height;

	Vector3 basePos;
	float columnWidth;
	float rowHeight;
	
	public Panda breakoutPanda;
	
	public Vector3 pandaSpawnPoint;
	
	// Use this for initialization
	void Start () {
		// Dividing by columns-1 puts the first and last columns on the box edges. With width 8 and
		// 5 columns, cells are 2 apart.
		columnWidth = width/(columns-1);
		rowHeight = height/(rows-1);
		
		// basePos is the top-left corner of the width×height box centred on this object. Rows go
		// downward from it.
		basePos = transform.position + new Vector3(-width/2f, height/2f, 0f);
		
		SpawnPattern(RandomPattern());
		
		StartRound();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void StartRound(){
		
		Panda panda = (Panda)Instantiate(breakoutPanda, pandaSpawnPoint, Quaternion.identity);
		ConstantSpeed cs = (ConstantSpeed)panda.gameObject.AddComponent(typeof(ConstantSpeed));
		cs.constantSpeed = 5f;
		
		Vector3 startVelocity = Random.onUnitSphere;
		// Forcing the y component to ±5 before normalising makes the launch mostly vertical
		// whatever the random sample.
		startVelocity.y = (startVelocity.y<0)?-5:5;
		startVelocity.z = 0f;
		panda.lifeSpan = 0f;
			
		panda.Fire(startVelocity.normalized);
	}
	
	public void SpawnPattern(string pattern){
		int column = 0;
		int row = 0;
		for(int i=0; i<pattern.Length; i++){
		
			if(pattern[i]!=' '){
				
				int brickIndex = LookupBrickIndex(pattern[i]);
				Instantiate(brickSet[brickIndex], basePos+new Vector3(column*columnWidth, -row*rowHeight, 0f), Quaternion.identity);
			}
		
			// Spaces still advance the column, so a space leaves an empty cell. Rows wrap after
			// every columns characters.
			column++;
			
			if(column>=columns){
				column = 0;
				row++;
			}
			
						
		} 
		
	}
	
	int LookupBrickIndex(char c){
		// Each character is parsed as a single decimal digit.
		return int.Parse(string.Empty+c);
	}
	
	string IndexToChar(int i){
		return string.Empty+i;
	}
	
	void OnDrawGizmos (){
		Gizmos.DrawWireCube(transform.position, new Vector3(width, height, 0f));
		
		Gizmos.DrawWireSphere(pandaSpawnPoint, 0.45f);
	}
	
	
	string RandomPattern(){
		string pattern = string.Empty;
		
		for(int i=0, total = columns*rows; i<total; i++){
			pattern+=IndexToChar(Random.Range(0, brickSet.Length));
		}
		
		return pattern;
	}
}
