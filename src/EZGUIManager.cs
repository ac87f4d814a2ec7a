/*
 * Persistent menu and scene-flow manager that survives scene loads. It owns the menu panel
 * manager, a second panel manager for win and lose messages, and the loading overlay. LoadScene
 * shows the overlay and the loading panel, then after a delay DoLoadScene loads the scene and
 * schedules the game overlay or the Pong mode panel. OnLevelWasLoaded either fades the overlay out
 * or, for Menus, starts the menu music and brings in the panel chosen by panelToLoad, which
 * callers set before loading. Escape opens a quit prompt that saves both current panels and
 * restores them on cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class EZGUIManager : MonoBehaviour {
	
	/// <summary>
	/// Which panel ShowMenuPanel brings in once the Menus scene has loaded.
	/// </summary>
	private enum PanelToLoad {
		Title,
		ChapterSelect,
		CurrentChapter,
		MiniGames,
		NewestUnlock
		
	}
	
	private PanelToLoad panelToLoad;
	private UIPanelManager panelManager;
	private UIPanelManager winMessagePanelManager;
	
	public Transform clickParticleEffect;

	public LoadingOverlay loadingOverlay;
	
	private static EZGUIManager instance;
	
	/// <summary>
	/// Finds the manager in the scene on the first call and caches it. Returns null if there is
	/// none.
	/// </summary>
	public static EZGUIManager GetInstance()
	{
		if (instance == null)
		{
			instance = (EZGUIManager) FindObjectOfType(typeof(EZGUIManager));
		}
		
		return instance;
	}
	
	private string sceneToLoad;

	/// <summary>
	/// True while menu-style screens are up. A press then spawns a click particle; otherwise a
	/// press only clicks when it hits a control.
	/// </summary>
	private bool inMenus;
	/// <summary>
	/// Where to show a newly reached unlock: the panel to open and the snap list index to scroll
	/// to.
	/// </summary>
	private struct UnlockPanelInfo {
		public string panelName;
		public SnapScrollList snapScrollList;
		public int scrollIndex;
	}
	
	/// <summary>
	/// Keyed by unlock level. RegisterUnlock fills it, and it is read when panelToLoad is
	/// NewestUnlock.
	/// </summary>
	private Dictionary<int, UnlockPanelInfo> unlockPanelInfos;
	private UISlider musicSlider;
	private UISlider sfxSlider;

	public ParticleAnimator lowerSteamParticleAnimator;
	
	/// <summary>
	/// Cuts the delay before the first scene load to 0.1 s. Later loads wait 0.75 s.
	/// </summary>
	private bool firstLoad;

	private string previousPanel;
	private string previousWinPanel;
	
	void Awake()
	{
		// The manager persists across loads. Marking every sprite and text that exists now as
		// persistent keeps the menus alive with it.
		DontDestroyOnLoad(gameObject);
		
		SpriteRoot[] spriteRoots = (SpriteRoot[]) FindObjectsOfType(typeof(SpriteRoot));
		
		foreach (SpriteRoot spriteRoot in spriteRoots)
		{	
			spriteRoot.persistent = true;
		}
		
		SpriteText[] spriteTexts = (SpriteText[]) FindObjectsOfType(typeof(SpriteText));
		
		foreach (SpriteText spriteText in spriteTexts)
		{
			spriteText.Persistent = true;
		}
		
		panelManager = (UIPanelManager) transform.Find("MenusPanelManager").GetComponent(typeof(UIPanelManager));
		
		panelToLoad = PanelToLoad.Title;
		
		winMessagePanelManager = (UIPanelManager) transform.Find("WinMessagePanelManager").GetComponent(typeof(UIPanelManager));
		
		unlockPanelInfos = new Dictionary<int, UnlockPanelInfo>();
		
		musicSlider = (UISlider) GameObject.Find("MusicSlider").GetComponent(typeof(UISlider));
		// The sliders start at the stored volumes, and OnEnable resyncs them.
		musicSlider.Value = SoundManager.GetInstance().GetMusicVolume();
		
		sfxSlider = (UISlider) GameObject.Find("SFXSlider").GetComponent(typeof(UISlider));
		sfxSlider.Value = SoundManager.GetInstance().GetSFXVolume();
		
		lowerSteamParticleAnimator.particleEmitter.emit = false;		
		
		firstLoad = true;
	}
	
	void Start()
	{
		// Start loads Menus, and panelToLoad is still Title from Awake, so the game opens on the
		// title panel.
		LoadScene("Menus");
		Plugin.CheckRating();
	}	
	
	void OnEnable()
	{
		musicSlider.Value = SoundManager.GetInstance().GetMusicVolume();
		sfxSlider.Value = SoundManager.GetInstance().GetSFXVolume();
	}
	
	public void RegisterUnlock(int unlockLevel, string panelName, SnapScrollList snapScrollList, int scrollIndex)
	{
		UnlockPanelInfo unlockPanel = new UnlockPanelInfo();
		unlockPanel.panelName = panelName;
		unlockPanel.snapScrollList = snapScrollList;
		unlockPanel.scrollIndex = scrollIndex;
		// Dictionary.Add throws if the same unlock level is registered twice.
		unlockPanelInfos.Add(unlockLevel, unlockPanel);
	}
	
	public void LoadLevel(int chapter, int level)
	{
		panelToLoad = PanelToLoad.CurrentChapter;
		// Chapter 1, level 2 loads scene "Level1-2". When Menus loads again, it opens on the
		// current chapter.
		LoadScene("Level" + chapter + "-" + level);
		DismissWinMessage();
	}
	
	public void DismissLoadingGraphicsImmediately()
	{
		panelManager.DismissImmediate();
		loadingOverlay.HideImmediately();
	}
	
	public void LoadScene(string sceneName)
	{
		// Restores normal speed in case the load starts from a pause or the quit prompt, where
		// timeScale is 0.
		Time.timeScale = 1f;
		loadingOverlay.DisplayLoadingOverlay(0.25f);
		sceneToLoad = sceneName;
		panelManager.BringIn("LoadingImagePanel");
		
		if (sceneToLoad == "Menus")
		{			
		} else {
			// Leaving for any non-menu scene stops the steam particles and pulls them down.
			// OnLevelWasLoaded turns them back on only for Menus.
			inMenus = false;			
			
			lowerSteamParticleAnimator.particleEmitter.emit = false;
			lowerSteamParticleAnimator.force = Vector3.up * -100f;
		}		
	
		if (firstLoad)
		{
			Invoke("DoLoadScene", 0.1f);
		} else {
			Invoke("DoLoadScene", 0.75f);
		}
	}
	
	private void DoLoadScene()
	{
		firstLoad = false;
		Application.LoadLevel(sceneToLoad);
		// Pong first gets its mode select panel; every other non-menu scene gets the in-game
		// overlay 0.5 s after the load call.
		if (sceneToLoad == "Menus")
		{
		} else if (sceneToLoad == "Pong")
		{
			Invoke("ShowPongModeSelect", 0.50f);
		} else {
			Invoke("ShowGameOverlay", 0.50f);
		}
	}	
	
	/// <summary>
	/// Runs after each scene load because this object persists. For Menus the loading overlay stays
	/// up and the menu panel comes in 0.1 s later. For other scenes the overlay fades out.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		if (sceneToLoad != "Menus")
		{
			loadingOverlay.HideLoadingOverlay(0.25f);
		} else {
			SoundManager.GetInstance().PlayMusicAtPath("Audio/Music/MenuPanda");
			lowerSteamParticleAnimator.force = Vector3.zero;
			lowerSteamParticleAnimator.particleEmitter.emit = true;
			Invoke("ShowMenuPanel", 0.10f);
		}
		
		UIManager uiManager = (UIManager) FindObjectOfType(typeof(UIManager));
		// The listener is added after every load to whichever UI manager is then found.
		uiManager.AddMouseTouchPtrListener(MouseTouchPtrListener);
		
		// Turns off autorotation for both the keyboard and the screen after every load.
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = false;
		iPhoneKeyboard.autorotateToLandscapeRight = false;					
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	private void ShowPongModeSelect() {
		panelManager.BringIn("PongModeSelect");
	}
	
	private void ShowGameOverlay() {
		panelManager.BringIn("GameOverlayPanel");
	}
	
	private void MouseTouchPtrListener(POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			if (inMenus) {
				// Converts the press point to a world point 1 unit in front of the camera, then
				// pins z at -9.5 so the particle spawns at a fixed depth.
				Vector3 clickPos = Camera.main.ScreenToWorldPoint(new Vector3(ptr.origPos.x, ptr.origPos.y, 1f));
				clickPos.z = -9.5f;
				Instantiate(clickParticleEffect, clickPos, Quaternion.identity);
				
				PlayClick();
			} else {
				if (ptr.targetObj != null)
				{
					PlayClick();	
				}
			}
		}
	}
	
	private void PlayClick()
	{
		SoundManager.GetInstance().PlayPreloadedAudio("click", true, 0.75f);	
	}

	private void ShowMenuPanel()
	{
		inMenus = true;
				
		switch (panelToLoad)
		{
			case PanelToLoad.Title:
				panelManager.BringIn("TitlePanel");
				break;
			case PanelToLoad.ChapterSelect:
				panelManager.BringIn("ChapterSelectPanel");
				break;
			case PanelToLoad.CurrentChapter:
				int currentChapter = GameProgressManager.GetInstance().GetCurrentChapter();				
				
				// A locked current chapter falls back to chapter select rather than opening its
				// panel.
				if (GameProgressManager.GetInstance().IsChapterLocked(currentChapter)) {
					panelManager.BringIn("ChapterSelectPanel");
				} else {
					panelManager.BringIn("Chapter" + currentChapter + "Panel");
				}
				break;
			case PanelToLoad.MiniGames:
				panelManager.BringIn("UnlockSelectPanel");
				break;
			case PanelToLoad.NewestUnlock:
				// Throws KeyNotFoundException if no panel was registered for the current unlock
				// point.
				UnlockPanelInfo unlockPanelInfo = unlockPanelInfos[GameProgressManager.GetInstance().GetCurrentUnlockPoint()];
				Debug.Log("NEWEST UNLOCK " + GameProgressManager.GetInstance().GetCurrentUnlockPoint() + ", PANEL: " + unlockPanelInfo.panelName);
				panelManager.BringIn(unlockPanelInfo.panelName);
				
				unlockPanelInfo.snapScrollList.GoToIndex(unlockPanelInfo.scrollIndex);
				break;
		}
	}

	public void BringInPanel(string panelName)
	{
		panelManager.BringIn(panelName);
	}
	
	void Unit9AppsButton() {
		GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "Unit9AppsButton", string.Empty, 0);
		Application.OpenURL("http://www.studio.example/apps/");
	}
	
	void FacebookButton() {
		GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "FacebookButton", string.Empty, 0);
		Application.OpenURL("http://www.facebook.com/pages/Example-Studio/000000000000000");
	}
	
	void TwitterButton() {
		GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "TwitterButton", string.Empty, 0);
		Application.OpenURL("http://twitter.com/ExampleStudio");	
	}

	public void ConfirmReset()
	{
		panelManager.BringIn("ConfirmResetPanel");
	}
	
	public void Reset()
	{
		// Deletes all saved preferences before resetting progress, then returns to the title
		// panel.
		PlayerPrefs.DeleteAll();		
		GameProgressManager.GetInstance().Reset();
		panelManager.BringIn("TitlePanel");
	}
	
	public void LoadChapterSelect() {
		panelToLoad = PanelToLoad.ChapterSelect;
		LoadMenus();
	}

	/// <summary>
	/// Ends any running level, checks the unlock point and fades the music before loading Menus.
	/// Set panelToLoad first, or the last value is reused.
	/// </summary>
	public void LoadMenus()
	{
		LevelManager level = LevelManager.GetInstance();
		if (level)
		{
			level.EndLevel();
		}
		
		GameProgressManager.GetInstance().CheckUnlockPoint();
		
		SoundManager.GetInstance().FadeOutMusic();
		
		LoadScene("Menus");
		DismissWinMessage();
	}

	public void BackToTitleButton() {
		panelManager.BringIn("TitlePanel", UIPanelManager.MENU_DIRECTION.Backwards);
	}
	
	public void BackToChapterButton() {
		panelManager.BringIn("ChapterSelectPanel", UIPanelManager.MENU_DIRECTION.Backwards);
	}
	
	public void PlayButton() {
		panelManager.BringIn("ChapterSelectPanel");
	}
	
	public void OptionsButton() {
		panelManager.BringIn("OptionsPanel");
	}

	public void BackToOptionsButton()
	{
		panelManager.BringIn("OptionsPanel", UIPanelManager.MENU_DIRECTION.Backwards);		
	}
	
	public void UnlocksButton() {
		panelManager.BringIn("UnlockSelectPanel");
	}

	public void ScoresButton() {
		OpenFeintXPlatformFacade.GetInstance().OpenDashboard();
	}

	public void DismissPanel() {
		panelManager.Dismiss();
	}

	public void RestartLevel()
	{
		// Unlike LoadMenus, this calls LevelManager.GetInstance() without a null check, so it
		// expects a level to be running.
		GameProgressManager.GetInstance().CheckUnlockPoint();
		LevelManager.GetInstance().EndLevel();
		GameProgressManager.GetInstance().LoadCurrentLevel();
		DismissWinMessage();
	}
	
	public void RestartLevelAfterWin() {
		
		SoundManager.GetInstance().FadeOutMusic();
		
		string level = GameProgressManager.GetInstance().GetCurrentLevelString();
		// The logged value is the current level's progress state as an int, clamped to at least 0.
		GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "RestartAfterWin", level, Mathf.Max(0, GameProgressManager.GetInstance().LevelProgressStateToInt(GameProgressManager.GetInstance().GetCurrentLevelProgress())));
		GameProgressManager.GetInstance().CheckUnlockPoint();
		LevelManager.GetInstance().EndLevel();
		GameProgressManager.GetInstance().LoadCurrentLevel();
		DismissWinMessage();
	}

	private void Pause()
	{
		LevelManager level = LevelManager.GetInstance();
		
		// Pausing is skipped once the level has ended. Resume sets time back to 1 and brings back
		// the game overlay.
		if (!level.LevelIsEnded()) {
			Time.timeScale = 0f;
			loadingOverlay.DisplayLoadingOverlay (0.5f);
			panelManager.BringIn("GamePausedPanel");
		}
	}
	
	private void Resume()
	{
		Time.timeScale = 1f;
		loadingOverlay.HideLoadingOverlay (0.5f);
		panelManager.BringIn("GameOverlayPanel");
	}
	
	private void Credits()
	{
		OpenFeintXPlatformFacade.GetInstance().SubmitAchievement(880312);
		
		panelManager.BringIn("CreditsPanel");		
	}		
	
	private void SkipLevel()
	{
		LevelManager.GetInstance().EndLevel();
		GameProgressManager.GetInstance().SkipLevel();
	}

	public void ShowWinMessage()
	{ 
		winMessagePanelManager.BringIn("YouWinPanel");
	}
	
	public void ShowLoseMessage()
	{ 
		winMessagePanelManager.BringIn("YouLosePanel");
	}
	
	public void DismissWinMessage()
	{
		winMessagePanelManager.Dismiss();
	}
	
	public void GoToWinScreen()
	{
		loadingOverlay.DisplayLoadingOverlay (0.5f);
		panelManager.BringIn("GameWinPanel");
		// With inMenus set, presses on the result screens spawn click particles.
		inMenus = true;		
	}
	
	public void GoToLoseScreen()
	{
		loadingOverlay.DisplayLoadingOverlay (0.5f);
		panelManager.BringIn("GameLosePanel");
		inMenus = true;		
	}

	public void Continue()
	{
		SoundManager.GetInstance().FadeOutMusic();
		GameProgressManager.GetInstance().CheckUnlockPoint();				
		// Moving on to the next level is left to the progress manager.
		GameProgressManager.GetInstance().ProgressToNextLevel();
		DismissWinMessage();
		inMenus = false;
	}
	
	public void LoadPong() {
		// After a mini game, Menus reopens on the unlock select panel.
		panelToLoad = PanelToLoad.MiniGames;
		LoadScene("Pong");
	}
	
	public void LoadBreakout() {
		panelToLoad = PanelToLoad.MiniGames;
		LoadScene("Breakout");
	}
	
	public void LoadPegs() {
		panelToLoad = PanelToLoad.MiniGames;
		LoadScene("Pegs");
	}
	
	public void GoToUnlock() {
		GameProgressManager.GetInstance().CheckUnlockPoint();
		// The unlock point is checked before LoadMenus so that ShowMenuPanel looks up the newest
		// unlock.
		panelToLoad = PanelToLoad.NewestUnlock;
		LoadMenus();
	}
	
	public void MusicSliderChanged() 
	{
		SoundManager.GetInstance().SetMusicVolume(musicSlider.Value);
	}
	
	public void SFXSliderChanged()
	{
		SoundManager.GetInstance().SetSFXVolume(sfxSlider.Value);
	}
	
	public void P1vsP2()
	{
		PongManager.GetInstance().P1vsP2();
		// Each mode starts Pong, then swaps the mode panel for the in-game overlay.
		ShowGameOverlay();
	}
	
	public void P1vsAI()
	{
		PongManager.GetInstance().P1vsAI();
		ShowGameOverlay();
	}
	
	public void AIvsAI()
	{
		PongManager.GetInstance().AIvsAI();
		ShowGameOverlay();
	}
	
	/// <summary>
	/// Escape handler. It does nothing when a level has ended but the game overlay is still
	/// showing, while either panel manager is mid-transition, or while the loading or quit panel is
	/// current. Otherwise it saves both current panel names (empty when none), freezes time if a
	/// level is running, dismisses the win message and shows the quit panel.
	/// </summary>
	private void ConfirmQuit()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (levelManager && levelManager.LevelIsEnded() && panelManager.CurrentPanel.name == "GameOverlayPanel")
		{
			return;
		}
		
		if (panelManager.IsInTransition() || winMessagePanelManager.IsInTransition())
		{
			return;
		}
		
		if (panelManager.CurrentPanel)
		{					
			
			if (panelManager.CurrentPanel.name == "LoadingImagePanel" || panelManager.CurrentPanel.name == "ConfirmQuitPanel") {
				return;
			}
			
			previousPanel = panelManager.CurrentPanel.name;
		} else {
			previousPanel = "";
		}		
		
		if (levelManager && !levelManager.LevelIsEnded())
		{
			Time.timeScale = 0f;
		}
		
		if (winMessagePanelManager.CurrentPanel)
		{
			previousWinPanel = winMessagePanelManager.CurrentPanel.name;
		} else {
			previousWinPanel = "";
		}
		
		Debug.Log("CONFIRM QUIT: " + previousPanel + ", " + previousWinPanel);
		
		winMessagePanelManager.Dismiss();
		loadingOverlay.DisplayLoadingOverlay(0.5f);
		panelManager.BringIn("ConfirmQuitPanel");
	}
	
	private void QuitButton()
	{
		Application.Quit();
	}
	
	private void CancelQuitButton()
	{
		Debug.Log("CANCEL QUIT: " + previousPanel + ", " + previousWinPanel);
		LevelManager levelManager = LevelManager.GetInstance();
		// Time resumes only if a level is still running and the quit came from somewhere other
		// than the pause panel. A paused game goes back to its pause panel with time still at 0.
		if (levelManager && !levelManager.LevelIsEnded() && previousPanel != "GamePausedPanel")
		{
			loadingOverlay.HideLoadingOverlay(0.5f);
			Time.timeScale = 1f;
		}
		
		// Brings back both saved panels, passing an empty name when none was current.
		panelManager.BringIn(previousPanel);
		winMessagePanelManager.BringIn(previousWinPanel);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ConfirmQuit();
		}
	}
}
