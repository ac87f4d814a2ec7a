using UnityEngine;

public class SwitchBackgroundTexture : MonoBehaviour {

	/// <summary>
	/// -1 means no override.
	/// </summary>
	public int chapterOverride = -1;
	
	void Start()
	{
		if(chapterOverride != -1)
		{ 
			// if chapter has been overriden, switcht to that chapters texture and return
			SwitchTexture(chapterOverride);
		}
		else if(renderer.sharedMaterial == null)
		{
			SwitchTexture(GameProgressManager.GetInstance().GetCurrentChapter());
		}
	}

	public void SwitchTexture(int chapterId)
	{
		renderer.sharedMaterial = GameProgressManager.GetInstance().GetChapterMaterial(chapterId);
	}
}
