/*
 * While touched, slides a gate from its start position toward start+openVector, then back when
 * released. Openness changes by two per second, so a full open or close takes half a second.
 */
using UnityEngine;

public class GateSwitch : MonoBehaviour {
	
	float gateOpenness;
	
	bool opening;
	
	public Transform gate;
	
	Vector3 startPosition;
	public Vector3 openVector;
	
	void Awake(){
		startPosition = gate.position;
	}
	
	void FixedUpdate () {
		if(opening){
			if(gateOpenness<1f)
			{
				gateOpenness+=Time.fixedDeltaTime*2f;
				// Clamping stops the gate exactly at the end position. After that, the outer check
				// skips further position updates.
				if(gateOpenness>1f){
					gateOpenness = 1f;	
				}
				
				UpdateGatePosition();
			}
		}
		else
		{
			if(gateOpenness>0f)
			{
				gateOpenness-=Time.fixedDeltaTime*2f;
				if(gateOpenness<0f){
					gateOpenness = 0f;	
				}
				
				UpdateGatePosition();
			}
		}
	}
	
	void UpdateGatePosition(){
		gate.position = startPosition + gateOpenness*openVector;
	}
	
	public void TouchBegan(){
		Debug.Log ("TouchBegan");
		opening = true;
	}
	
	public void TouchEnded(){
		opening = false;
	}
}
