/*
 * Level select button that shows its one-based number and a background animation matching the
 * level's saved progress. It refreshes on every enable after the first. Locked levels hide the
 * number and disable the button. A press shrinks it. Clicking an unlocked level fades the music
 * and goes to the level; for chapter 0, level 0 it also plays the intro movie 0.75 s later.
 */
using UnityEngine;

public class EZLevelSelectButton : MonoBehaviour {

	public int chapterId;
	public int levelId;
	private PackedSprite buttonBackgroundSprite;
	private UIButton overlayButton;	
	private bool locked;
	/// <summary>
	/// Set in Start, so OnEnable skips its refresh the first time, since that runs before Start.
	/// </summary>
	private bool inited;
	
	// Use this for initialization
	void Awake () {
		buttonBackgroundSprite = (PackedSprite) GetComponentInChildren(typeof(PackedSprite));
		overlayButton = (UIButton) GetComponent(typeof(UIButton));
		overlayButton.AddInputDelegate(InputDelegate);
		overlayButton.scriptWithMethodToInvoke = this;
	}
	
	void Start() {
		// levelId 0 shows as "1".
		overlayButton.Text = "" + (1 + levelId);
		inited = true;
		UpdateStatus();
	}
	
	void OnEnable() {
		if (inited) {
			UpdateStatus();
		}
	}

	void InputDelegate(ref POINTER_INFO ptr)
	{		
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "time", 0.15f, "easetype", "easeoutcubic"));
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.DRAG:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", "easeoutcubic"));
				break;
		}
	}
	
	void UpdateStatus() {		
		// Defaults to enabled with the number shown; only the Locked case hides the number and
		// disables the button. A state not listed keeps the previous animation.
		locked = false;
		string buttonText = "" + (1 + levelId);
		overlayButton.controlIsEnabled = true;
		
		switch (GameProgressManager.GetInstance().GetLevelProgress(chapterId, levelId))
		{
			case GameProgressManager.LevelProgressState.Locked:
				locked = true;
				buttonText = "";
				overlayButton.controlIsEnabled = false;
				buttonBackgroundSprite.PlayAnim("Locked");
				break;
			case GameProgressManager.LevelProgressState.Unlocked:
				buttonBackgroundSprite.PlayAnim("Unlocked");
				break;
			case GameProgressManager.LevelProgressState.NoStars:
				buttonBackgroundSprite.PlayAnim("NoStars");
				break;
			case GameProgressManager.LevelProgressState.OneStar:
				buttonBackgroundSprite.PlayAnim("OneStar");
				break;
			case GameProgressManager.LevelProgressState.TwoStars:
				buttonBackgroundSprite.PlayAnim("TwoStars");
				break;
			case GameProgressManager.LevelProgressState.ThreeStars:
				buttonBackgroundSprite.PlayAnim("ThreeStars");
				break;
		}

		
		overlayButton.Text = buttonText;
	}
	
	void ButtonClicked() {
		if (!locked)
		{
			SoundManager.GetInstance().FadeOutMusic();

			GameProgressManager.GetInstance().GoToLevel(chapterId, levelId);
			if (chapterId == 0 && levelId == 0)
			{
				// The intro movie is played 0.75 s after the level is requested, not before the
				// load.
				Invoke("PlayIntroMovie", 0.75f);
			}
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "time", 0.2f, "easetype", "easeoutquad"));
			// ResetScale at 0.25 s forces full size after the 0.2 s shrink tween.
			Invoke("ResetScale", 0.25f);
		}
	}
	
	void PlayIntroMovie() {
		string postfix;
		// 3G devices get the file ending "3G.m4v"; others get ".mp4".
		if (iPhoneSettings.generation == iPhoneGeneration.iPhone3G) {
			postfix = "3G.m4v";
		} else {
			postfix = ".mp4";
		}
		iPhoneUtils.PlayMovie("IntroVideo" + postfix, Color.clear, iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.AspectFill);
	}
	
	void ResetScale()
	{
		transform.localScale = Vector3.one;
	}
}
