/*
 * Lays out one level-select button per level in rows of four, with the grid centred on this
 * object. It gives each button its chapter id and zero-based level index.
 */
using UnityEngine;

public class LevelSelectGrid : MonoBehaviour {
	
	public UIButton levelSelectButtonPrefab;
	public int chapterId;
	
	private bool wasHidden;
	
	// Use this for initialization
	void Start () {
		// Buttons are spaced at 1.2 times the prefab size, which leaves a gap between them.
		float w = levelSelectButtonPrefab.width*1.2f;
		float h = levelSelectButtonPrefab.height*1.2f;
		
		int levelsCount = GameProgressManager.GetInstance().GetNumberOfLevelsPerChapter();
		
		//4 buttons across
		int rowWidth = 4;
		// Rounded up, so 12 levels give 3 rows and 13 give 4.
		int numRows = (levelsCount + rowWidth - 1) / rowWidth;
		
		// This offset centres the grid on the local origin. With four columns the first column
		// sits 1.5 spacings left; with three rows the first row sits one spacing up.
		Vector3 offset = new Vector3(-w*(rowWidth-1)*0.5f, h*(numRows-1)*0.5f, 0f);
		
		for(int i = 0; i < levelsCount; i++){
			
			int x = i % rowWidth;
			int y = i / rowWidth;
			
			UIButton button = (UIButton)Instantiate(levelSelectButtonPrefab);
			button.transform.parent = transform;
			button.transform.localPosition = offset + new Vector3(x*w, -y*h, 0f);
			
			EZLevelSelectButton ezButton = (EZLevelSelectButton)button.GetComponent(typeof(EZLevelSelectButton));
			ezButton.chapterId = chapterId;
			ezButton.levelId = i;
		}
	}
}
