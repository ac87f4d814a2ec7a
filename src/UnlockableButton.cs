/*
 * A chapter panel button that is disabled while the progress unlock point is below unlockLevel. It
 * rechecks every time it is enabled. Start registers it with EZGUIManager together with its index
 * among the parent list's scene items.
 */
using UnityEngine;

public class UnlockableButton : MonoBehaviour {
	
	public int unlockLevel;
	PackedSprite padlockAnimation;
	UIButton button;
	bool locked;

	// Use this for initialization
	void Awake () {
		padlockAnimation = (PackedSprite)GetComponentInChildren(typeof(PackedSprite));
		button = (UIButton)GetComponentInChildren(typeof(UIButton));
		locked = false;
	}
	
	void Start(){
		
		UIScrollList scrollList = (UIScrollList)transform.parent.GetComponent(typeof(UIScrollList));
		SnapScrollList ssl = (SnapScrollList)transform.parent.GetComponent(typeof(SnapScrollList));
		
		int panelPos = 0;
		// panelPos stays 0 if this object is not found among sceneItems.
		for(int i = 0; i<scrollList.sceneItems.Length; i++){
			if(scrollList.sceneItems[i]==gameObject){
				panelPos = i;
				break;
			}
		}
		
		// The name passed is the one on the parent's parent.
		EZGUIManager.GetInstance().RegisterUnlock(unlockLevel, transform.parent.parent.name, ssl, panelPos);
	}
	
	void OnEnable(){
		CheckLocked();
	}
	
	void CheckLocked(){
		// An unlock point equal to unlockLevel counts as unlocked.
		if(GameProgressManager.GetInstance().GetCurrentUnlockPoint()>=unlockLevel){
			SetUnlocked();
		}
		else{
			SetLocked();
		}
	}
	
	void SetLocked(){
		button.controlIsEnabled = false;
		
		// The padlock is switched on when locked. Unlocking does not change it.
		padlockAnimation.enabled = true;
		
		locked = true;
	}
	
	void SetUnlocked(){
		button.controlIsEnabled = true;
		
		locked = false;
	}
}
