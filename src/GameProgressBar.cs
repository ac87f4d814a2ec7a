/*
 * Progress bar toward the next unlock, with a go-to-unlock button that stays hidden and disabled
 * until the bar reaches 1. When there is new progress, the bar animates over one second from its
 * shown value, or from 0 if it would not grow, up to the new value. It then plays a sound and
 * marks the progress as seen. Otherwise it jumps straight to the value.
 */
using UnityEngine;

public class GameProgressBar : MonoBehaviour {

	private UISlider slider;
	private UIButton goToUnlockButton;
		
	void Awake()
	{
		slider = (UISlider) GetComponentInChildren(typeof(UISlider));
		goToUnlockButton = (UIButton) GetComponentInChildren(typeof(UIButton));
		goToUnlockButton.controlIsEnabled = false;
		goToUnlockButton.SetColor(Color.clear);
		
		UpdateProgress();
	}
	
	void Update()
	{
	}
	
	void OnEnable()
	{
		UpdateProgress();
	}
	
	private void UpdateProgress()
	{
		float progress = GameProgressManager.GetInstance().GetGameProgress();
		
		if (GameProgressManager.GetInstance().HasNewProgress())
		{
			Debug.Log("NEW PROGRESS!");
			// Progress not above the shown value, such as 0.2 against a bar at 0.9, restarts the
			// fill from 0.
			if (progress <= slider.Value)
			{
				slider.Value = 0f;
			}
			
			// Stops any running tween so two fills never fight over the slider.
			iTween.Stop(gameObject);
			
			if (progress > slider.Value)
			{
				// The tween calls UpdateSliderValue on each step, so the button appears once the
				// value reaches 1.
				iTween.ValueTo(gameObject, iTween.Hash("from", slider.Value, "to", progress, "time", 1, "easetype", "easeincubic", "onupdate", "UpdateSliderValue"));
				SoundManager.GetInstance().PlayPreloadedAudio("startotal", true, 1f);
				GameProgressManager.GetInstance().SetProgressAsSeen();
			}
			
			// Below 1 the button is hidden again, even if an earlier fill had shown it.
			if (progress < 1f) {
				goToUnlockButton.controlIsEnabled = false;
				goToUnlockButton.SetColor(Color.clear);
			}
		} else {
			// With no new progress the bar jumps straight to the value, and the unlock button shows
			// if that value is 1.
			UpdateSliderValue(progress);
		}
	}

	void UpdateSliderValue(float v)
	{
		slider.Value = v;
		if (v >= 1f) {
			goToUnlockButton.controlIsEnabled = true;
			goToUnlockButton.SetColor(Color.white);
		}
	}
	
	void GoToUnlock() {
		EZGUIManager.GetInstance().GoToUnlock();
	}
}
