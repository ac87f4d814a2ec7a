/*
 * Runs the game end to end under xUnit. Each fact first reaches the title panel through Title,
 * which calls World.New and Scenes.Register and starts the first scene. It then feeds text
 * commands such as tap, wait, key, hit, slide, scroll, load, down, move and up through Do. Last,
 * it checks scene names, the current panel, saved level progress and component state. Do is the
 * shared gate that fails on any error-like log text. Level, NewStart and Earn set up common
 * starting points. Earn and several facts write progress straight into the GameProgressManager
 * singleton instead of playing levels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job the game offers, started as the example starts it, through the example's scenes.</summary>
public class JobTests
{
	/// <summary>
	/// Fetched anew on every use, so it always returns whatever instance GetInstance gives at that
	/// moment, including after a scene load or a new start.
	/// </summary>
	internal static GameProgressManager Progress { get { return GameProgressManager.GetInstance(); } }

	/// <summary>The program's start, up to the title panel.</summary>
	internal static string Title()
	{
		// Title calls World.New, while NewStart calls Host.Reset, which its comment says keeps the
		// saved prefs.
		World.New();
		Scenes.Register();
		// Start-up output is captured here but not passed through Do's checks, so errors logged
		// while starting are not asserted by Title.
		return World.Output(() => { Host.Start(Scenes.First); Host.Wait(2f); });
	}

	/// <summary>Runs the example's commands; the game must throw and log no error meanwhile.</summary>
	internal static string Do(params string[] lines)
	{
		// All lines share one capture, so the checks below cover the whole run and the returned
		// text holds every line's output for later Contains or IndexOf checks.
		string output = World.Output(() => { foreach (string line in lines) Program.Run(line); });
		// Contains is case-sensitive, which is why both spellings are listed.
		Assert.DoesNotContain("error:", output);
		Assert.DoesNotContain("Error:", output);
		Assert.DoesNotContain("no object", output);
		Assert.DoesNotContain("has no", output);
		return output;
	}

	internal static string Panel(string manager = "MenusPanelManager")
	{
		// If no object has the manager's name, Find returns null and the GetComponent call throws,
		// failing the fact.
		UIPanel current = GameObject.Find(manager).GetComponent<UIPanelManager>().CurrentPanel;
		// Unity's bool conversion makes a null or destroyed panel read as "-", which
		// MenuButtonsBringInTheirPanels expects after the credits are closed.
		return current ? current.name : "-";
	}

	/// <summary>
	/// Returns null when the named object exists but lacks a T component.
	/// </summary>
	internal static T Get<T>(string name) where T : Component { return Program.Named(name).GetComponent<T>(); }

	/// <summary>Earns stars as winning levels would; the unlock point moves on at the next check, as on a return to the menus.</summary>
	static void Earn(int stars)
	{
		// Each level takes up to 3 stars, and i runs across chapters in blocks of 16. Earn(117)
		// writes 39 three-star levels: chapters 0 and 1, plus levels 0 to 6 of chapter 2. Earn(65)
		// writes 21 three-star levels, then chapter 1 level 5 with the leftover 2, cast as state
		// value 4. A total of zero or less writes nothing.
		for (int i = 0; stars > 0; i++, stars -= 3)
			Progress.SetLevelProgress(i / 16, i % 16, stars >= 3 ? GameProgressManager.LevelProgressState.ThreeStars : (GameProgressManager.LevelProgressState)(2 + stars));
	}

	/// <summary>
	/// FindObjectsOfType includes dead pandas that are not yet destroyed, so callers filter with
	/// IsAlive where it matters.
	/// </summary>
	internal static Panda[] Pandas() { return Object.FindObjectsOfType(typeof(Panda)).Cast<Panda>().ToArray(); }

	/// <summary>A new start of the program, up to the title panel, keeping the saved prefs.</summary>
	static void NewStart()
	{
		Host.Reset();
		Scenes.Register();
		Host.Start(Scenes.First);
		// Unlike Title, the start-up wait goes through Do, so a new start must log no error.
		Do("wait 2");
	}

	internal static void Level(int chapter, int level)
	{
		// Loads the level directly, without the menus; the 1.5-second wait matches the waits other
		// facts use after a level load.
		Progress.GoToLevel(chapter, level);
		Do("wait 1.5");
	}

	[Fact]
	public void StartUpLoadsTheMenusThroughTheLoadingPanel()
	{
		World.New();
		Scenes.Register();
		// Settings is called with nulls before start-up so the account check at the end of the
		// fact reflects the values start-up applies.
		GoogleAnalyticsHelper.Instance.Settings(null, null);
		// At 1.1 seconds the first scene still shows the loading panel; one more second reaches
		// the Menus scene and the title panel.
		string output = World.Output(() => { Host.Start(Scenes.First); Host.Wait(1.1f); });
		Assert.Equal("NanoPanda", Application.loadedLevelName);
		Assert.Equal("LoadingImagePanel", Panel());
		// Output is accumulated across both phases, so the rating-plugin line may come from
		// either.
		output += Do("wait 1");
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.Equal("TitlePanel", Panel());
		Assert.Contains("Plugin: CheckRating", output);
		Assert.Equal("MenuPanda", SoundManager.GetInstance().GetComponentsInChildren(typeof(AudioSource)).Cast<AudioSource>().Single().clip.name);
		Assert.Contains("utmac=UA-0000000-1", World.Output(() => GoogleAnalyticsHelper.Instance.LogPage("start")));
	}

	[Fact]
	public void MenuButtonsBringInTheirPanels()
	{
		Title();
		Do("tap OptionsButton");
		Assert.Equal("OptionsPanel", Panel());
		Do("tap OptionsBackButton");
		Assert.Equal("TitlePanel", Panel());
		// A back button must leave the manager's direction at Backwards, not only show the right
		// panel.
		Assert.Equal(UIPanelManager.MENU_DIRECTION.Backwards, GameObject.Find("MenusPanelManager").GetComponent<UIPanelManager>().direction);
		Assert.Contains("achievement 880312 submitted", Do("tap CreditsButton"));
		Assert.Equal("CreditsPanel", Panel());
		Do("tap CreditsBackButton", "tap CreditsButton", "tap CreditsDoneButton");
		// CreditsDoneButton leaves no current panel, so the title panel is brought in directly
		// through the manager before the next tap.
		Assert.Equal("-", Panel());
		GameObject.Find("MenusPanelManager").GetComponent<UIPanelManager>().BringIn("TitlePanel");
		Do("tap UnlocksButton");
		Assert.Equal("UnlockSelectPanel", Panel());
		Do("tap UnlocksBackButton", "tap PlayButton", "tap ChapterButton0");
		Assert.Equal("Chapter0Panel", Panel());
		Do("tap BackToChaptersButton0");
		Assert.Equal("ChapterSelectPanel", Panel());
	}

	[Fact]
	public void ChapterSelectShowsEveryChapterWithItsLockAndOpensOnlyUnlockedOnes()
	{
		Title();
		Do("tap PlayButton", "wait 1");
		UIScrollList list = Get<UIScrollList>("ChapterScrollList(Clone)");
		Assert.Equal(7, list.Count);
		string[] names = { "ENTER THE ATOM", "PANDAMONIUM", "NANOTECH", "BAMBOOZLED", "TELEPANDA" };
		// An empty requirement means the chapter is open: chapters 0 and 4 must be enabled with no
		// star text, while 1 to 3 need 30, 65 and 100 stars.
		string[] needed = { "", "30", "65", "100", "" };
		for (int c = 0; c < 5; c++)
		{
			Transform button = list.transform.Find("ChapterButton" + c);
			Assert.Equal(names[c], button.Find("ChapterNameText").GetComponent<SpriteText>().Text);
			Assert.Equal("Chapter" + c, button.Find("Background").GetComponent<Renderer>().sharedMaterial.name);
			Assert.Equal(needed[c], button.Find("StarsRequiredText").GetComponent<SpriteText>().Text);
			Assert.Equal(needed[c] == "", button.GetComponent<UIButton>().controlIsEnabled);
		}
		Assert.Equal("0", Get<SpriteText>("TotalStarsIndicator").Text);
		UIManager.instance.Press(list.transform.Find("ChapterButton0").GetComponent<UIButton>());
		Do("wait 0.3");
		// After a 0.3-second hold the pressed button has shrunk to 0.9 scale, checked to two
		// decimals.
		Assert.Equal(0.9f, list.transform.Find("ChapterButton0").localScale.x, 2);
		UIManager.instance.Release(list.transform.Find("ChapterButton0").GetComponent<UIButton>());
		Do("tap BackToChaptersButton0");
		Do("tap ChapterButton1");
		// Tapping a locked chapter leaves the chapter select panel in place.
		Assert.Equal("ChapterSelectPanel", Panel());
		Do("tap ChapterButton4");
		Assert.Equal("Chapter4Panel", Panel());
		Assert.Equal(4, Progress.GetCurrentChapter());
		Do("tap BackToChaptersButton4", "wait 5");
		// After returning from chapter 4 the list sits at the end; the scroll command then leaves
		// it at 0.25, and scrolling does not change the current chapter.
		Assert.Equal(1f, list.ScrollPosition);
		Do("scroll ChapterScrollList(Clone) 0.3", "wait 2");
		Assert.Equal(0.25f, list.ScrollPosition, 2);
		Assert.Equal(4, Progress.GetCurrentChapter());
	}

	[Fact]
	public void LevelSelectShowsProgressAndLoadsAnOpenLevel()
	{
		Title();
		// Level index 2 is unlocked by hand while index 1 stays locked, so the grid shows a gap.
		Progress.SetLevelProgress(0, 2, GameProgressManager.LevelProgressState.Unlocked);
		Do("tap PlayButton", "tap ChapterButton0", "wait 1");
		EZLevelSelectButton[] buttons = GameObject.Find("LevelGrid0").GetComponentsInChildren(typeof(EZLevelSelectButton)).Cast<EZLevelSelectButton>().ToArray();
		Assert.Equal(16, buttons.Length);
		Assert.Equal("1", buttons[0].GetComponent<UIButton>().Text);
		Assert.Equal("Unlocked", buttons[0].GetComponentInChildren(typeof(PackedSprite)).GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.False(buttons[1].GetComponent<UIButton>().controlIsEnabled);
		Assert.Equal("Locked", buttons[1].GetComponentInChildren(typeof(PackedSprite)).GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.Equal("ENTER THE ATOM", Get<SpriteText>("ChapterTitle0").Text);
		UIManager.instance.Press(buttons[0].GetComponent<UIButton>());
		Do("wait 0.3");
		Assert.Equal(0.9f, buttons[0].transform.localScale.x, 2);
		// The trailing number picks among same-named buttons counting from 1: button 2 is the
		// locked level and does nothing, button 3 loads Level0-2, shown as "LEVEL 1-3", and button
		// 1 loads Level0-0.
		Do("tap LevelButton(Clone) 2", "wait 1");
		Assert.Equal("Menus", Application.loadedLevelName);
		Do("tap LevelButton(Clone) 3", "wait 1.5");
		Assert.Equal("Level0-2", Application.loadedLevelName);
		Assert.Equal("GameOverlayPanel", Panel());
		Assert.Equal("LEVEL 1-3", Get<SpriteText>("CurrentLevelText").Text);
		string output = Do("tap PauseButton", "tap PausedMenuButton", "wait 1.5", "tap LevelButton(Clone) 1", "wait 1.5");
		// Level0-0 plays the intro movie on entry.
		Assert.Contains("PlayMovie: IntroVideo.mp4", output);
		Assert.Equal("Level0-0", Application.loadedLevelName);
	}

	[Fact]
	public void WinningALevelAwardsItsStarsAndShowsTheWinScreen()
	{
		Title();
		Level(0, 0);
		Do("key Alpha1", "wait 0.5");
		Panda fired = (Panda)Object.FindObjectOfType(typeof(Panda));
		Assert.True(fired.IsAlive());
		// Key Alpha1 must fire a live panda at more than 7 units per second.
		Assert.True(fired.rigidbody.velocity.magnitude > 7f);
		Do("hit Panda Star0", "hit Panda Star1", "hit Panda PowerCore0", "wait 1.5");
		// Win messages use their own panel manager, separate from the default one Panel reads.
		Assert.Equal("YouWinPanel", Panel("WinMessagePanelManager"));
		Assert.Equal("GameWinPanel", Panel());
		Assert.Equal("IMPRESSIVE", Get<SpriteText>("StarText").Text);
		// Two stars hit plus the power core gives two stars, shown as "IMPRESSIVE", and unlocks
		// the next level.
		Assert.Equal(GameProgressManager.LevelProgressState.TwoStars, Progress.GetLevelProgress(0, 0));
		Assert.Equal(GameProgressManager.LevelProgressState.Unlocked, Progress.GetLevelProgress(0, 1));
		Do("wait 2.5");
		Assert.Equal("MenuPanda", ((AudioSource)SoundManager.GetInstance().GetComponentInChildren(typeof(AudioSource))).clip.name);
	}

	[Fact]
	public void LosingEveryPandaLaughsAndLoadsTheLevelAgain()
	{
		Title();
		Level(0, 1);
		LevelManager first = LevelManager.GetInstance();
		// At most 8 volleys; each fires with Alpha1 and Alpha2 and then zaps every live panda
		// until the level reports it has ended.
		for (int shot = 0; shot < 8 && !first.LevelIsEnded(); shot++)
		{
			Do("key Alpha1", "key Alpha2", "wait 1");
			// ToList fixes the set of live pandas before any contact can kill or destroy one.
			foreach (Panda p in Pandas().Where(p => p.IsAlive()).ToList())
				Host.Contact(p.gameObject, GameObject.Find("ZapWall"));
			Do("wait 0.1");
		}
		Assert.True(first.LevelIsEnded());
		Assert.Equal("YouLosePanel", Panel("WinMessagePanelManager"));
		Assert.Equal("Laugh", Get<PackedSprite>("PowerCoreSprite").GetCurAnim().name);
		Do("wait 2.5");
		// After 2.5 seconds the same level is loaded again, with a new LevelManager that has not
		// ended, and the next level stays locked.
		Assert.Equal("Level0-1", Application.loadedLevelName);
		Assert.False(LevelManager.GetInstance().LevelIsEnded());
		Assert.Equal(GameProgressManager.LevelProgressState.Locked, Progress.GetLevelProgress(0, 2));
	}

	[Fact]
	public void TouchControlsActWhileHeld()
	{
		Title();
		Level(0, 0);
		TouchAttractor attractor = Get<TouchAttractor>("TouchAttractor");
		Host.KeyDown(KeyCode.Alpha2);
		Do("wait 0.1");
		// Holding Alpha2 adds the touch attractor only while the key is held; release is followed
		// by a different key.
		Assert.Contains(attractor, SimulationManager.GetInstance().GetAttractors());
		Host.KeyUp(KeyCode.Alpha2);
		Host.KeyDown(KeyCode.Alpha3);
		Do("wait 0.5");
		Assert.DoesNotContain(attractor, SimulationManager.GetInstance().GetAttractors());
		// World.Field reads a private field by name.
		Assert.False(World.Field<bool>(SimulationManager.GetInstance(), "attractionsEnabled"));
		// While Alpha3 is held, attractions are disabled and the background tint's red channel
		// rises above 0.55.
		Assert.True(Get<MeshFilter>("Background").sharedMesh.colors[0].r > 0.55f);
		Host.KeyUp(KeyCode.Alpha3);
		Host.KeyDown(KeyCode.Alpha4);
		Do("wait 0.6");
		Assert.True(World.Field<bool>(SimulationManager.GetInstance(), "attractionsEnabled"));
		// Holding Alpha4 turns attractions back on and moves the gate to x 3. After release and
		// Alpha5, the gate is back at 0 and the turnstile at 45 degrees.
		Assert.Equal(3f, GameObject.Find("Gate").transform.position.x, 2);
		Host.KeyUp(KeyCode.Alpha4);
		Do("wait 0.6", "key Alpha5", "wait 1");
		Assert.Equal(0f, GameObject.Find("Gate").transform.position.x, 2);
		Assert.Equal(45f, GameObject.Find("Turnstile").transform.rotation.eulerAngles.z, 0);
	}

	[Fact]
	public void HazardsAndPortalsActOnContact()
	{
		Title();
		Level(0, 1);
		Do("key Alpha1", "key Alpha2", "wait 0.2");
		Panda[] pandas = Pandas().Where(p => p.IsAlive()).ToArray();
		Assert.Equal(2, pandas.Length);
		// The panda is placed on PortalA first so the contact starts from the portal; within 0.7
		// seconds it must be within 1 unit of PortalB.
		pandas[0].transform.position = GameObject.Find("PortalA").transform.position;
		Host.Contact(pandas[0].gameObject, GameObject.Find("PortalA"));
		Host.Contact(pandas[1].gameObject, GameObject.Find("StickyPad"));
		Do("wait 0.7");
		Assert.True((pandas[0].transform.position - GameObject.Find("PortalB").transform.position).magnitude < 1f);
		Assert.True(pandas[1].rigidbody.isKinematic);
		// The sticky pad makes the panda kinematic and parents it to the pad.
		Assert.Equal(GameObject.Find("StickyPad").transform, pandas[1].transform.parent);
		Assert.True(GameObject.Find("HomingElectron").rigidbody.velocity.magnitude > 0f);
		Do("hit " + pandas[0].name + " OneOffWall");
		Assert.False(GameObject.Find("OneOffWall").collider.isTrigger);
		// After its first hit the one-off wall turns solid and removes its own component.
		Assert.Null(GameObject.Find("OneOffWall").GetComponent<OneOffWall>());
		Host.Contact(pandas[0].gameObject, GameObject.Find("PowerCore1").transform.Find("ScaredTrigger").gameObject);
		Do("wait 0.1");
		Assert.StartsWith("Scared", GameObject.Find("PowerCore1").transform.Find("PowerCoreSprite").GetComponent<PackedSprite>().GetCurAnim().name);
		Do("hit " + pandas[0].name + " ZapWall");
		Assert.False(pandas[0].IsAlive());
		Do("wait 1.5");
		// A destroyed Unity object is still a non-null reference but equals null through
		// UnityEngine.Object's == operator, so Assert.Null would not pass here.
		Assert.True(pandas[0] == null);
	}

	[Fact]
	public void MoversAndLooksFollowTimeAndScreen()
	{
		Title();
		// The screen height is set before the level loads so the camera size, layout and atlas
		// choice are computed for 1136.
		Screen.height = 1136;
		Level(0, 1);
		Vector3 swingStart = GameObject.Find("Oscillator").transform.position;
		Vector2 uv = Get<MeshFilter>("Background").sharedMesh.uv[0];
		Do("key Alpha1", "key Alpha2", "wait 0.3");
		Panda panda = Pandas().First(p => p.IsAlive());
		panda.rigidbody.velocity = new Vector3(100f, 0f, 0f);
		float spun = GameObject.Find("Spinner").transform.rotation.eulerAngles.z;
		Do("wait 1.2");
		// The spinner must turn 108 degrees in 1.2 seconds, that is 90 degrees per second; adding
		// 360 and taking the remainder handles wrap-around.
		Assert.Equal(108f, (GameObject.Find("Spinner").transform.rotation.eulerAngles.z - spun + 360f) % 360f, 1);
		// The panda was pushed to 100 units per second and must be held to 15, with 0.01
		// tolerance.
		Assert.True(panda.rigidbody.velocity.magnitude <= 15.01f);
		Assert.NotEqual(swingStart.x, GameObject.Find("Oscillator").transform.position.x);
		Assert.NotEqual(0f, GameObject.Find("Swinger").transform.rotation.eulerAngles.z);
		Assert.NotEqual(0f, GameObject.Find("Spinner").transform.rotation.eulerAngles.z);
		Assert.InRange(GameObject.Find("BoundedMover").transform.position.x, -4f, 4f);
		Assert.NotEqual(uv.x, Get<MeshFilter>("Background").sharedMesh.uv[0].x);
		Assert.NotEmpty(GameObject.Find("SimulationManager").GetComponentsInChildren(typeof(RenderMagnetismLine)));
		Assert.Null(GameObject.Find("HelpText"));
		GameObject depth = GameObject.Find("DepthSprite");
		depth.transform.position = new Vector3(0f, 1f, -5f);
		Do("wait 0.1");
		Assert.Equal(1.5f, depth.GetComponent<PackedSprite>().width, 2);
		// 10 / 1.5 × 1136 / 640 is about 11.83, and the corner marker then sits at 0.5 + 11.83 ×
		// 640 / 1136, about 7.17.
		Assert.Equal(10f / 1.5f * 1136f / 640f, Camera.main.orthographicSize, 2);
		Assert.Equal(0.5f + Camera.main.orthographicSize * 640f / 1136f, GameObject.Find("CornerMarker").transform.localPosition.x, 2);
		Assert.True(Screen.autorotateToPortrait);
		Assert.Contains("60", GUI.labels);
		Assert.Equal("MenuAtlas@2x", GameObject.Find("TextureLoader").GetComponent<TextureLoader>().instantLoadMaterials[0].mainTexture.name);
		Assert.Equal("GameAtlas@2x", GameObject.Find("TextureLoader").GetComponent<TextureLoader>().spriteAtlasMaterials[0].mainTexture.name);
	}

	[Fact]
	public void InLevelMenuPausesRestartsSkipsAndQuits()
	{
		Title();
		Level(0, 0);
		Do("tap PauseButton");
		// Pausing stops time with timeScale 0; resuming restores 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("GamePausedPanel", Panel());
		Do("tap ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("GameOverlayPanel", Panel());
		LevelManager first = LevelManager.GetInstance();
		Do("tap PauseButton", "tap RestartButton", "wait 1.5");
		// The restart must destroy the old LevelManager; == null is used for the same reason as in
		// the hazards fact.
		Assert.True(first == null);
		Assert.Equal("Level0-0", Application.loadedLevelName);
		Do("tap PauseButton");
		string output = Do("tap SkipButton", "wait 1.5");
		// Skipping logs the try count for the level, moves to the next level and unlocks it.
		Assert.Contains("NumTriesBeforeSkip*Level00_00)(2)", output);
		Assert.Equal("Level0-1", Application.loadedLevelName);
		Assert.Equal(GameProgressManager.LevelProgressState.Unlocked, Progress.GetLevelProgress(0, 1));
		Do("wait 0.5", "key Escape");
		// Escape opens the quit confirmation and pauses time; answering no restores both.
		Assert.Equal("ConfirmQuitPanel", Panel());
		Assert.Equal(0f, Time.timeScale);
		Do("tap QuitNoButton");
		Assert.Equal("GameOverlayPanel", Panel());
		Assert.Equal(1f, Time.timeScale);
		Do("wait 0.5", "key Escape", "tap QuitYesButton");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void ContinueAfterTheLastLevelOfAChapterGoesToChapterSelect()
	{
		Title();
		Level(0, 0);
		Do("key Alpha1", "wait 0.5", "hit Panda Star0", "hit Panda PowerCore0", "wait 1.5", "tap RestartAfterWinButton", "wait 1.5");
		Assert.Equal("Level0-0", Application.loadedLevelName);
		Do("key Alpha1", "wait 0.5", "hit Panda PowerCore0", "wait 1.5", "tap ContinueButton", "wait 1.5");
		Assert.Equal("Level0-1", Application.loadedLevelName);
		// Index 15 is the last of a chapter's 16 levels, so after this win Continue must leave the
		// chapter: it goes to chapter 1 level 0 on the menus' chapter select panel.
		Progress.SetCurrentLevel(15);
		Do("key Alpha1", "key Alpha2", "wait 0.5");
		Panda[] fired = Pandas().Where(p => p.IsAlive()).ToArray();
		Host.Contact(fired[0].gameObject, GameObject.Find("PowerCore0"));
		Host.Contact(fired[1].gameObject, GameObject.Find("PowerCore1"));
		Do("wait 1.5");
		string output = Do("tap ContinueButton", "wait 1.5");
		Assert.Contains("ChapterFinishedWithStars*Chapter01)(1)", output);
		Assert.Equal(1, Progress.GetCurrentChapter());
		Assert.Equal(0, Progress.GetCurrentLevel());
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.Equal("ChapterSelectPanel", Panel());
	}

	[Fact]
	public void WinScreenBarGoesToTheNewestUnlockAndProgressIsKeptAcrossANewStartUntilReset()
	{
		Title();
		// 39 three-star levels, plus three stars from winning chapter 2 level 8, gives the 120
		// checked after the next new start.
		Earn(117);
		NewStart();
		Level(2, 8);
		Do("key Alpha1", "wait 0.5", "hit Panda Star0", "hit Panda Star1", "hit Panda Star2", "hit Panda PowerCore0", "wait 2");
		Assert.Equal("GameWinPanel", Panel());
		Assert.Equal(1f, Get<UISlider>("ProgressSlider").Value);
		Assert.True(Get<UIButton>("GoToUnlockButton").controlIsEnabled);
		Do("tap GoToUnlockButton", "wait 1.5");
		Assert.Equal("UnlockSelectPanel", Panel());
		// Going to the unlock scrolls the unlock list to its end, within three decimals.
		Assert.Equal(1f, Get<UIScrollList>("UnlockList").ScrollPosition, 3);
		Assert.True(Get<UIButton>("ScoresListButton").controlIsEnabled);
		NewStart();
		Do("tap PlayButton", "wait 1");
		Assert.Equal("120", Get<SpriteText>("TotalStarsIndicator").Text);
		Assert.True(Get<UIButton>("ChapterButton3").controlIsEnabled);
		// Resetting from options clears all stars, leaves only the first level unlocked and locks
		// chapter 1 again.
		Do("tap BackToTitleButton", "tap OptionsButton", "tap ResetButton", "tap ResetYesButton");
		Assert.Equal("TitlePanel", Panel());
		Assert.Equal(0, Progress.GetTotalStars());
		Assert.Equal(GameProgressManager.LevelProgressState.Unlocked, Progress.GetLevelProgress(0, 0));
		Assert.True(Progress.IsChapterLocked(1));
		// Every star, seen before a new start: the bar is full and its button shows.
		Earn(240);
		NewStart();
		Do("tap PlayButton", "wait 1");
		Assert.Equal(1f, Get<UISlider>("ProgressSlider").Value);
		Assert.True(Get<UIButton>("GoToUnlockButton").controlIsEnabled);
	}

	[Fact]
	public void SlidersSetTheVolumesAndPressesClick()
	{
		Title();
		Do("tap OptionsButton", "slide MusicSlider 0.5", "slide SFXSlider 0.4");
		// Slider values are stored squared: 0.5 gives 0.25 and 0.4 gives 0.16.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume", 0f), 4);
		Assert.Equal(0.16f, PlayerPrefs.GetFloat("SFXVolume", 0f), 4);
		AudioSource music = (AudioSource)SoundManager.GetInstance().GetComponentInChildren(typeof(AudioSource));
		Assert.Equal(0.25f, music.volume, 4);
		Do("wait 0.2", "down 100 100");
		Assert.NotNull(GameObject.Find("~click"));
		// The click sound plays at 0.75 of the stored effects volume, 0.75 × 0.16 = 0.12.
		Assert.Equal(0.75f * 0.16f, GameObject.Find("~click").GetComponent<AudioSource>().volume, 4);
		Do("tap OptionsBackButton", "tap PlayButton", "tap ChapterButton0", "tap LevelButton(Clone)", "wait 0.5");
		// Entering a level fades the menu music to 0 within half a second; a second later the
		// in-game music is playing.
		Assert.Equal(0f, music.volume, 3);
		Do("wait 1");
		Assert.Equal("InGamePanda", ((AudioSource)SoundManager.GetInstance().GetComponentInChildren(typeof(AudioSource))).clip.name);
	}

	[Fact]
	public void AnalyticsEventsBuildTheirTrackingUrl()
	{
		Title();
		string output = Do("tap FacebookButton");
		// The FacebookButton tap must issue a tracking request whose event field names the
		// platform and the button.
		Assert.Contains("WWW: http://www.google-analytics.com/__utm.gif?utmwv=4.6.5&", output);
		Assert.Contains("&utme=5(android*FacebookButton)&utmt=event", output);
	}

	[Fact]
	public void StoreSocialAndScoreButtonsOpenTheirPages()
	{
		Title();
		string output = Do("tap BuyFullVersionButton");
		// The purchase event must be logged before the store page is opened.
		Assert.True(output.IndexOf("BuyFullVersion)") < output.IndexOf("OpenURL: https://market.android.com/details?id=com.example.nanopanda"));
		Assert.Contains("OpenURL: http://www.studio.example/apps/", Do("tap StudioAppsButton"));
		Assert.Contains("OpenURL: http://twitter.com/ExampleStudio", Do("tap TwitterButton"));
		Assert.Contains("OpenFeint: dashboard opened", Do("tap ScoresButton"));
	}

	[Fact]
	public void PongPlaysRoundsAgainstTheComputer()
	{
		Title();
		Do("tap UnlocksButton", "tap PongButton", "wait 1.5");
		Assert.Equal("Pong", Application.loadedLevelName);
		Assert.Equal("PongModeSelect", Panel());
		// The paddle's pivot holds 5 children in the mode-select state.
		Assert.Equal(5, GameObject.Find("PaddleA").transform.Find("Pivot").childCount);
		Do("tap P1vsAIButton", "wait 1.1");
		Assert.Equal("GameOverlayPanel", Panel());
		// In player-versus-computer mode, the second paddle loses its drag control and its button.
		Assert.Null(GameObject.Find("PaddleB").GetComponent<TouchDrag>());
		Assert.Null(GameObject.Find("PaddleB").transform.Find("PaddleButton"));
		Panda ball = Pandas().Single();
		Assert.Equal(5f, ball.rigidbody.velocity.magnitude, 2);
		Do("hit Panda BarrierA");
		Host.Contact(ball.gameObject, GameObject.Find("BarrierB"));
		// After these contacts, player B has one point and player A none; a live ball is back
		// after 4.5 seconds.
		Assert.Equal("1", Get<SpriteText>("PlayerBScore").Text);
		Assert.Equal("0", Get<SpriteText>("PlayerAScore").Text);
		Do("wait 4.5");
		Assert.Contains(Pandas(), p => p.IsAlive());
		Vector3 screen = Camera.main.WorldToScreenPoint(GameObject.Find("PaddleA").transform.position);
		// The drag is given in screen coordinates from the paddle's projected position; moving 100
		// pixels right must carry the paddle past x 1.
		Do("down " + screen.x + " " + screen.y, "move " + (screen.x + 100f) + " " + screen.y, "wait 0.5", "up");
		Assert.True(GameObject.Find("PaddleA").transform.position.x > 1f);
	}

	[Fact]
	public void BreakoutBricksTakeHitsAndSpawnTheirEffects()
	{
		Title();
		Earn(30);
		// Earn alone does not move the unlock point, so the check is run by hand before opening
		// the unlocks.
		Progress.CheckUnlockPoint();
		Do("tap UnlocksButton", "tap BreakoutButton", "wait 1.5");
		Assert.Equal(20, Object.FindObjectsOfType(typeof(BreakoutBrick)).Length);
		GameObject ball = Pandas().Single().gameObject;
		// An exact type match excludes the brick subclasses such as EMPBrick and PandaSpawnBrick.
		BreakoutBrick plain = Object.FindObjectsOfType(typeof(BreakoutBrick)).Cast<BreakoutBrick>().First(b => b.GetType() == typeof(BreakoutBrick));
		Color before = plain.GetComponent<PackedSprite>().color;
		Host.Contact(ball, plain.gameObject);
		Do("wait 0.1");
		Assert.Equal(2, plain.hp);
		Assert.NotEqual(before, plain.GetComponent<PackedSprite>().color);
		Host.Contact(ball, Get<EMPBrick>("EMPBrick(Clone)").gameObject);
		Do("wait 0.1");
		Assert.False(World.Field<bool>(SimulationManager.GetInstance(), "attractionsEnabled"));
		// The EMP brick disables attractions and they return within about three more seconds.
		Do("wait 3.1");
		Assert.True(World.Field<bool>(SimulationManager.GetInstance(), "attractionsEnabled"));
		foreach (PandaSpawnBrick b in Object.FindObjectsOfType(typeof(PandaSpawnBrick)).Cast<PandaSpawnBrick>().ToList())
			Host.Contact(ball, b.gameObject);
		Do("wait 0.1");
		// Touching every spawn brick must leave 5 attractors.
		Assert.Equal(5, SimulationManager.GetInstance().GetAttractors().Count);
		Do("hit " + ball.name + " SpeedZone");
		Assert.Equal(6f, ball.GetComponent<ConstantSpeed>().constantSpeed);
	}

	[Fact]
	public void PegsScoreWithAGrowingComboAndCompleteOnTheRequiredPegs()
	{
		Title();
		Earn(65);
		Progress.CheckUnlockPoint();
		Do("tap UnlocksButton", "tap PegsButton", "wait 1.5");
		Peg[] pegs = Object.FindObjectsOfType(typeof(Peg)).Cast<Peg>().ToArray();
		Assert.Equal(10, pegs.Length);
		// Five pandas wait below y -8.5 before any is fired.
		Assert.Equal(5, Pandas().Count(p => p.transform.position.y < -8.5f));
		Do("key Alpha1", "wait 0.2");
		GameObject panda = Pandas().First(p => p.IsAlive()).gameObject;
		Host.Contact(panda, pegs.First(p => p.optional).gameObject);
		Host.Contact(panda, pegs.Last(p => p.optional).gameObject);
		Do("wait 0.1");
		// The asserts imply the first optional peg scores 10 and the second 20 at a growing
		// multiplier, giving 30 with the combo at x3. Five idle seconds reset the combo to x1. The
		// required peg then adds 10, for 40 at x2.
		Assert.Equal("Score: 30 (x3)", Get<SpriteText>("ScoreTotal").Text);
		Assert.Equal("+20", Object.FindObjectsOfType(typeof(ScoreText)).Cast<ScoreText>().Last().GetComponent<SpriteText>().Text);
		Do("wait 5");
		Assert.Equal("Score: 30 (x1)", Get<SpriteText>("ScoreTotal").Text);
		Do("key Alpha1", "wait 0.2");
		panda = Pandas().First(p => p.IsAlive()).gameObject;
		Host.Contact(panda, pegs.Single(p => !p.optional).gameObject);
		// The required peg alone completes the level, before the panda leaves play.
		Assert.True(World.Field<bool>(PegsManager.GetInstance(), "levelComplete"));
		Do("hit " + panda.name + " Magazine", "wait 5");
		Assert.Equal("Score: 40 (x2)", Get<SpriteText>("ScoreTotal").Text);
	}

	[Fact]
	public void PinballFiresAPandaSpawnsPowerupsAndScoresAHit()
	{
		Title();
		// Pinball is loaded directly, not through the unlocks panel.
		Do("load Pinball", "wait 4.5");
		Panda panda = Pandas().Single();
		Assert.True(panda.IsAlive());
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(BreakoutBrick)));
		// A hit on player A clears the powerup bricks, kills the panda and scores for player B; a
		// new live panda follows within a second.
		PinballManager.GetInstance().HitPlayer(PinballManager.Player.PlayerA);
		Do("wait 0.5");
		Assert.Empty(Object.FindObjectsOfType(typeof(BreakoutBrick)));
		Assert.False(panda.IsAlive());
		Assert.Equal("1", Get<SpriteText>("PlayerBScore").Text);
		Do("wait 1");
		Assert.Contains(Pandas(), p => p.IsAlive());
	}

	[Fact]
	public void LoadingOverlayFadesAroundLoadsAndMenuPressesMakeClickEffects()
	{
		Title();
		SimpleImageMesh overlay = Get<SimpleImageMesh>("OverlayImage");
		Do("tap PlayButton", "down 320 480", "up");
		Assert.NotNull(GameObject.Find("ClickParticles(Clone)"));
		// Menu click particles are placed at z -9.5.
		Assert.Equal(-9.5f, GameObject.Find("ClickParticles(Clone)").transform.position.z);
		Do("tap ChapterButton0", "tap LevelButton(Clone)", "wait 0.5");
		// Mid-load the overlay is fully opaque and shown; a second later it is clear and its
		// renderer is off.
		Assert.Equal(1f, overlay.tint.a, 2);
		Assert.True(overlay.renderer.enabled);
		Do("wait 1");
		Assert.Equal(0f, overlay.tint.a, 2);
		Assert.False(overlay.renderer.enabled);
		Do("down 100 100", "up");
		// Inside a level, a press makes no click particles.
		Assert.Null(GameObject.Find("ClickParticles(Clone)"));
	}
}
