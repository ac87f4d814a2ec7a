/*
 * Chapter select button that shows its chapter's background texture and name and shrinks while
 * pressed. On each enable it rereads whether the chapter is locked. A locked chapter disables the
 * button and shows an opaque overlay with the stars still needed. An unlocked chapter clears that
 * text and makes the overlay transparent. Clicking an unlocked chapter marks its first level
 * unlocked, brings in that chapter's panel and makes it the current chapter.
 */
using UnityEngine;

public class EZChapterSelectButton : MonoBehaviour {

	public int chapterId;	
	private UIButton overlayButton;	
	private bool locked;
	private Transform background;
	private UISlider progressSlider;

	void Awake() {
		overlayButton = (UIButton) GetComponent(typeof(UIButton));
		overlayButton.AddInputDelegate(InputDelegate);
		overlayButton.scriptWithMethodToInvoke = this;
		overlayButton.methodToInvoke = "ButtonClicked";
		// The lookups here and in Start expect children named Background (with a texture
		// switcher), ChapterNameText, StarsRequiredText and OptionalTarget.
		background = transform.Find("Background");
	}
	
	void Start() 
	{
		SwitchBackgroundTexture switcher = (SwitchBackgroundTexture) background.GetComponent(typeof(SwitchBackgroundTexture));
		switcher.SwitchTexture(chapterId);
		
		SpriteText nameText = (SpriteText) transform.Find("ChapterNameText").GetComponent(typeof(SpriteText));
		nameText.Text = GameProgressManager.GetInstance().GetChapterName(chapterId);
		// The overlay's renderer is switched off at Start, so the color set in OnEnable only shows
		// if something enables it again.
		transform.Find("OptionalTarget").gameObject.renderer.enabled = false;
	}

	void InputDelegate(ref POINTER_INFO ptr)
	{		
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				// The shrink to 0.9 is undone on release, on release outside and on drag, so
				// dragging the list away never leaves the button small.
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "time", 0.15f, "easetype", "easeoutcubic"));
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.DRAG:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", "easeoutcubic"));
				break;
		}
	}

	void OnEnable() 
	{
		// Lock state is refreshed before the button and overlay are set, so a chapter unlocked
		// since the last visit shows as open.
		UpdateStatus();
		SpriteText overlayText = (SpriteText) transform.Find("StarsRequiredText").GetComponent(typeof(SpriteText));
		
		if (locked)
		{
			overlayButton.controlIsEnabled = false;
			overlayText.Text = "" + GameProgressManager.GetInstance().GetStarsRequiredForChapterUnlock(chapterId);
			PackedSprite overlay = (PackedSprite) transform.Find("OptionalTarget").GetComponent(typeof(PackedSprite));
			overlay.SetColor(Color.white);
		} else {
			overlayButton.controlIsEnabled = true;
			overlayText.Text = "";
			PackedSprite overlay = (PackedSprite) transform.Find("OptionalTarget").GetComponent(typeof(PackedSprite));
			// Alpha 0 hides the overlay while leaving its object active.
			overlay.SetColor(new Color(1f, 1f, 1f, 0f));
		}
	}
	
	void UpdateStatus() {
		locked = GameProgressManager.GetInstance().IsChapterLocked(chapterId);
	}
	
	void ButtonClicked() {
		if (!locked) {
			GameProgressManager.GetInstance().SetLevelProgress(chapterId, 0, GameProgressManager.LevelProgressState.Unlocked);
			EZGUIManager.GetInstance().BringInPanel("Chapter" + chapterId + "Panel");
			GameProgressManager.GetInstance().SetCurrentChapter(chapterId);
			// ResetScale forces full size after 0.25 s, in case a 0.15 s scale tween left the
			// button partly shrunk.
			Invoke("ResetScale", 0.25f);
		}
	}
	
	void ResetScale()
	{
		transform.localScale = Vector3.one;
	}
}
