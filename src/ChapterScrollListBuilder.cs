/*
 * On Start, builds a scroll list of chapter buttons. It instantiates the list prefab at this
 * object's position as a child, reparents every button returned by the purchase manager under it,
 * and gives the list those buttons as its scene items.
 */
using UnityEngine;

public class ChapterScrollListBuilder : MonoBehaviour {

	public UIScrollList chapterScrollListPrefab;
	
	private UIScrollList currentScrollList;

	void Start()
	{
		CreateScrollList();
	}
	
	void OnEnable()
	{
	}
	
	private void CreateScrollList()
	{
		InAppPurchaseManager inAppManager = InAppPurchaseManager.GetInstance();
		// With no purchase manager or no buttons, no list is made and currentScrollList stays
		// null.
		if (inAppManager)
		{
			GameObject[] chapterButtons = inAppManager.GetChapterButtons();		
			
			if (chapterButtons.Length > 0)
			{		
				currentScrollList = (UIScrollList) Object.Instantiate(chapterScrollListPrefab, transform.position, Quaternion.identity);				
				currentScrollList.transform.parent = transform;
				
				for (int i = 0; i < chapterButtons.Length; i++)
				{
					chapterButtons[i].transform.parent = currentScrollList.transform;
				}
				
				currentScrollList.sceneItems = chapterButtons;		
				
			}
			
		}
		
		
	}
}
