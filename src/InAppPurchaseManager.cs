/*
 * Holds the chapter buttons and hands out the first instance found in the scene, caching it once
 * it has been found.
 */
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour {
	
	public GameObject[] chapterButtons;
	
	private static InAppPurchaseManager instance;
	
	public static InAppPurchaseManager GetInstance(){
		if(instance == null)
			instance = FindObjectOfType(typeof(InAppPurchaseManager)) as InAppPurchaseManager;
		return instance;
	}
	
	public GameObject[] GetChapterButtons(){
		return chapterButtons;
	}
}
