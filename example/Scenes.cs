/*
 * Builds every scene in code and registers each one under its name with the host. Register pairs
 * each scene name with a builder method. The builders share small helpers that create named
 * GameObjects, add components and fill their public fields, so the game's scripts find what they
 * look up by name, tag or child. Kept builds the menu panels, whose buttons call EZGUIManager
 * methods by name, and gathers them under two panel managers. Levels alternate between two layouts
 * built on a shared Level method, and the four minigames share PlayField before each adds its own
 * manager.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes that the editor would hold, built in code: what each holds is what the game's scripts
/// look up by name, tag, child, animation and field.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Program starts with this scene. Bootstrap is the name of both the scene and its builder
	/// method.
	/// </summary>
	public const string First = "Bootstrap";

	public static void Register()
	{
		Host.RegisterScene(First, Bootstrap);
		// The scene named "NanoPanda" is built by Kept.
		Host.RegisterScene("NanoPanda", Kept);
		Host.RegisterScene("Menus", Menus);
		// Every level of every chapter, alternating between the two layouts.
		for (int c = 0; c < 5; c++)
			for (int l = 0; l < 16; l++)
				Host.RegisterScene("Level" + c + "-" + l, l % 2 == 0 ? (System.Action)Level00 : Level01);
		Host.RegisterScene("Pong", Pong);
		Host.RegisterScene("Breakout", Breakout);
		Host.RegisterScene("Pegs", Pegs);
		Host.RegisterScene("Pinball", Pinball);
	}

	// ---- building blocks ----

	static GameObject Obj(string name, Transform parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays at the scene root, so its localPosition is also its
		// world position.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Solid(string name, float x, float y)
	{
		GameObject go = Obj(name, null, x, y);
		// Solids get a BoxCollider at its default size.
		Add<BoxCollider>(go);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>Animations as "Name" (half a second) or "Name:seconds", in index order.</summary>
	static PackedSprite Sprite(GameObject go, params string[] animations)
	{
		PackedSprite sprite = Add<PackedSprite>(go);
		sprite.animations = new UVAnimation[animations.Length];
		for (int i = 0; i < animations.Length; i++)
		{
			// "Teleport:0.65" splits into the name Teleport and 0.65 seconds, while "Flail" has
			// one part and gets 0.5. Parsing uses the invariant culture, and text that is not a
			// number throws.
			string[] part = animations[i].Split(':');
			sprite.animations[i] = new UVAnimation(part[0], part.Length > 1 ? float.Parse(part[1], System.Globalization.CultureInfo.InvariantCulture) : 0.5f);
		}
		return sprite;
	}

	static UIButton Button(string name, Transform parent, MonoBehaviour script, string method)
	{
		UIButton button = Add<UIButton>(Obj(name, parent, 0f, 0f));
		// The click calls the named method on this script. With a null script EZMethodCaller.Call
		// returns at once, so the click does nothing.
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	static void Slider(string name, Transform parent, MonoBehaviour script, string method)
	{
		UISlider slider = Add<UISlider>(Obj(name, parent, 0f, 0f));
		slider.scriptWithMethodToInvoke = script;
		slider.methodToInvoke = method;
	}

	static SpriteText Text(string name, Transform parent, string text)
	{
		SpriteText t = Add<SpriteText>(Obj(name, parent, 0f, 0f));
		t.Text = text;
		return t;
	}

	static Transform Panel(string name)
	{
		GameObject panel = Obj(name, null, 0f, 0f);
		// Each panel starts as a root object with a UIPanel, and PanelManager later reparents it
		// under its manager.
		Add<UIPanel>(panel);
		return panel.transform;
	}

	/// <summary>The bar toward the next unlock point, with its button to the newest unlock.</summary>
	static void ProgressBar(Transform panel)
	{
		GameObject bar = Obj("GameProgressBar", panel, 0f, -8f);
		// ProgressSlider has no script and an empty method name, so changes to its value call
		// nothing.
		Slider("ProgressSlider", bar.transform, null, "");
		// GameProgressBar is added to the bar itself, so the GoToUnlock button, a child of the
		// bar, calls into its own parent's component.
		GameProgressBar progressBar = Add<GameProgressBar>(bar);
		Button("GoToUnlockButton", bar.transform, progressBar, "GoToUnlock");
	}

	/// <summary>The manager is made after its panels, so the panels' scripts start before it hides them.</summary>
	static void PanelManager(string name, Transform parent, params Transform[] panels)
	{
		GameObject manager = Obj(name, parent, 0f, 0f);
		Add<UIPanelManager>(manager);
		// Panels are reparented in the order given, after the manager's UIPanelManager has been
		// added.
		foreach (Transform panel in panels) panel.parent = manager.transform;
	}

	static void CameraAndUI()
	{
		GameObject cam = Obj("Main Camera", null, 0f, 0f);
		// The MainCamera tag lets lookups of the main camera find it. A z of -10 puts it in front
		// of the z = 0 plane, where Obj places everything else.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		Add<Camera>(cam).orthographicSize = 10f;
		Add<AspectRatioZoomOut>(cam);
		Add<iPadRotationFixer>(cam);
		// The corner marker is a child of the camera, so it moves with it.
		Add<PositionBottomRight>(Obj("CornerMarker", cam.transform, 0f, 0f));
		// Each scene built with this helper gets its own UIManager, which Program's UI() reaches
		// through UIManager.instance.
		Add<UIManager>(Obj("UIManager", null, 0f, 0f));
	}

	static void Background()
	{
		GameObject bg = Obj("Background", null, 0f, 0f);
		ScrollingBackgroundPattern pattern = Add<ScrollingBackgroundPattern>(bg);
		pattern.fullscreen = true;
		pattern.tileScale = 0.5f;
		pattern.scrollSpeed = new Vector2(0.02f, 0.01f);
		pattern.tint = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	static GameObject Effect(string name)
	{
		// Effects are made through Host.Asset rather than Obj, and carry only a ParticleEmitter.
		GameObject effect = Host.Asset(name);
		Add<ParticleEmitter>(effect);
		return effect;
	}

	static Panda PandaPrefab(string name)
	{
		GameObject go = Host.Asset(name);
		go.tag = "Bullet";
		Add<Rigidbody>(go);
		Add<SphereCollider>(go).radius = 0.45f;
		Add<TrailRenderer>(go);
		// Index order and durations: Flail 0.5 s, Teleport 0.65 s, Electrocute 1 s, Blink 0.2 s,
		// Yawn 0.8 s.
		Sprite(go, "Flail", "Teleport:0.65", "Electrocute:1", "Blink:0.2", "Yawn:0.8");
		Panda panda = Add<Panda>(go);
		panda.fireSpeed = 8f;
		panda.incomingAttractionStrength = 1f;
		panda.outgoingAttractionStrength = 1f;
		// Each panda prefab gets its own PandaDeath effect, passed as a Transform.
		panda.deathPrefab = Effect("PandaDeath").transform;
		return panda;
	}

	/// <summary>A launcher at the bottom with a queue of pandas and a lights animation per count.</summary>
	static void AddLauncher(string name, float x, Panda panda, int count)
	{
		GameObject launcher = Obj(name, null, x, -8f);
		// The queue holds the same prefab count times, for example three entries for a count of 3.
		Add<Launcher>(launcher).pandaQueue = Enumerable.Repeat(panda, count).ToArray();
		Add<Touchable>(launcher).touchRadius = 1.5f;
		Sprite(Obj("LauncherSprite", launcher.transform, 0f, 0f), "Fire:0.3", "Load:0.35");
		// The lights sprite gets count + 1 animations named by number, so a count of 3 gives "0",
		// "1", "2" and "3".
		Sprite(Obj("LauncherLightsSprite", launcher.transform, 0f, -1f), Enumerable.Range(0, count + 1).Select(i => i.ToString()).ToArray());
	}

	/// <summary>Pong, Breakout, Pegs and Pinball: a level manager is found there but not updated.</summary>
	static void PlayField()
	{
		CameraAndUI();
		Background();
		Add<LevelManager>(Obj("LevelManager", null, 0f, 0f)).enabled = false;
		Add<SimulationManager>(Obj("SimulationManager", null, 0f, 0f)).magnetismLinesMaterial = new Material();
	}

	static GameObject Brick<T>(string name, int hp) where T : BreakoutBrick
	{
		GameObject go = Host.Asset(name);
		Add<MeshRenderer>(go);
		Add<BoxCollider>(go);
		// Sprite called with no names gives a sprite with an empty animation array.
		Sprite(go);
		T brick = Add<T>(go);
		// Breakout's plain brick is built with 3 hp, and the EMP and panda bricks with 1.
		brick.hp = hp;
		brick.minHealthColour = Color.red;
		brick.maxHealthColour = Color.green;
		brick.destructionPrefab = Effect("BrickBits").transform;
		return go;
	}

	static GameObject EmpBrick()
	{
		GameObject go = Brick<EMPBrick>("EMPBrick", 1);
		// The EMP brick's explosion takes the effect's GameObject, unlike destructionPrefab, which
		// takes its Transform.
		go.GetComponent<EMPBrick>().explosion = Effect("EMPExplosion");
		return go;
	}

	static GameObject PandaBrick(Panda extraBall)
	{
		GameObject go = Brick<PandaSpawnBrick>("PandaBrick", 1);
		// The panda brick holds the panda prefab it spawns, so Pong, Breakout and Pinball each
		// pass in their own ball prefab.
		go.GetComponent<PandaSpawnBrick>().extraBallPrefab = extraBall;
		return go;
	}

	static GameObject Paddle(string name, float y)
	{
		GameObject paddle = Obj(name, null, 0f, y);
		Add<TouchDrag>(paddle);
		// The collider, 4 wide and 0.5 tall, sits on a child, while TouchDrag sits on the paddle
		// itself.
		Add<BoxCollider>(Obj("PaddleCollider", paddle.transform, 0f, 0f)).size = new Vector3(4f, 0.5f, 1f);
		Sprite(Obj("PaddleButton", paddle.transform, 0f, 0f));
		return paddle;
	}

	// ---- the scenes ----

	static void Bootstrap()
	{
		CameraAndUI();
		Bootstrap boot = Add<Bootstrap>(Obj("Bootstrap", null, 0f, 0f));
		boot.analyticsAccountId = "UA-0000000-1";
		boot.analyticsDomain = "example.org";
	}

	/// <summary>The scene Bootstrap loads: the menus, overlays and managers kept across every load.</summary>
	static void Kept()
	{
		CameraAndUI();

		TextureLoader loader = Add<TextureLoader>(Obj("TextureLoader", null, 0f, 0f));
		// These materials are identified by name. TextureLoader.LoadMaterial adds a suffix to the
		// name and loads the matching texture from Resources.
		loader.instantLoadMaterials = new Material[] { new Material() };
		loader.instantLoadMaterials[0].name = "MenuAtlas";
		loader.spriteAtlasMaterials = new Material[] { new Material() };
		loader.spriteAtlasMaterials[0].name = "GameAtlas";
		Add<FPSDisplay>(Obj("FPSDisplay", null, 0f, 0f));

		GameObject guiObject = Obj("EZGUIManager", null, 0f, 0f);
		EZGUIManager gui = Add<EZGUIManager>(guiObject);
		// Every menu object below ends up under this root, either directly or through the two
		// panel managers.
		Transform root = guiObject.transform;
		gui.clickParticleEffect = Effect("ClickParticles").transform;
		GameObject overlay = Obj("LoadingOverlay", root, 0f, 0f);
		// The LoadingOverlay script sits on the overlay, and its image mesh and renderer sit on a
		// child.
		gui.loadingOverlay = Add<LoadingOverlay>(overlay);
		GameObject image = Obj("OverlayImage", overlay.transform, 0f, 0f);
		Add<SimpleImageMesh>(image);
		Add<MeshRenderer>(image);
		GameObject steam = Obj("SteamParticles", root, 0f, -9f);
		Add<ParticleEmitter>(steam);
		// The steam emitter and animator share one object, and only the animator is handed to the
		// GUI manager.
		gui.lowerSteamParticleAnimator = Add<ParticleAnimator>(steam);

		Transform title = Panel("TitlePanel");
		// Each title button calls the EZGUIManager method named by its string when it is released.
		Button("PlayButton", title, gui, "PlayButton");
		Button("OptionsButton", title, gui, "OptionsButton");
		Button("UnlocksButton", title, gui, "UnlocksButton");
		Button("ScoresButton", title, gui, "ScoresButton");
		// The CreditsButton calls Credits, not a method named after the button.
		Button("CreditsButton", title, gui, "Credits");
		Button("FacebookButton", title, gui, "FacebookButton");
		Button("TwitterButton", title, gui, "TwitterButton");
		Button("StudioAppsButton", title, gui, "Unit9AppsButton");
		UIButton buy = Button("BuyFullVersionButton", title, null, "Clicked");
		// The button is made with no script and then pointed at a BuyFullVersionButton added to
		// its own object, which cannot be added before the object exists.
		buy.scriptWithMethodToInvoke = Add<BuyFullVersionButton>(buy.gameObject);
		Add<AndroidOnly>(buy.gameObject);

		Transform options = Panel("OptionsPanel");
		// These sliders call their EZGUIManager handlers whenever their clamped value changes,
		// including through Program's slide command.
		Slider("MusicSlider", options, gui, "MusicSliderChanged");
		Slider("SFXSlider", options, gui, "SFXSliderChanged");
		Button("ResetButton", options, gui, "ConfirmReset");
		Button("OptionsBackButton", options, gui, "BackToTitleButton");

		Transform confirmReset = Panel("ConfirmResetPanel");
		Button("ResetYesButton", confirmReset, gui, "Reset");
		Button("ResetNoButton", confirmReset, gui, "BackToOptionsButton");

		Transform credits = Panel("CreditsPanel");
		Button("CreditsBackButton", credits, gui, "BackToTitleButton");
		Button("CreditsDoneButton", credits, gui, "DismissPanel");

		Transform chapterSelect = ChapterSelect(gui);

		Transform[] chapters = new Transform[5];
		// All five grids share this one level button prefab, 1.5 units square.
		UIButton levelButton = Add<UIButton>(Host.Asset("LevelButton"));
		levelButton.width = levelButton.height = 1.5f;
		levelButton.methodToInvoke = "ButtonClicked";
		Add<EZLevelSelectButton>(levelButton.gameObject);
		GameObject levelSprite = new GameObject("LevelSprite");
		levelSprite.transform.parent = levelButton.transform;
		// Six animations of 0.5 s each, in index order: Locked, Unlocked, NoStars, OneStar,
		// TwoStars, ThreeStars.
		Sprite(levelSprite, "Locked", "Unlocked", "NoStars", "OneStar", "TwoStars", "ThreeStars");
		for (int c = 0; c < 5; c++)
		{
			chapters[c] = Panel("Chapter" + c + "Panel");
			// Each chapter panel's grid, title and background get that panel's chapter number c,
			// from 0 to 4.
			LevelSelectGrid grid = Add<LevelSelectGrid>(Obj("LevelGrid" + c, chapters[c], 0f, 0f));
			grid.chapterId = c;
			grid.levelSelectButtonPrefab = levelButton;
			Add<ChapterName>(Text("ChapterTitle" + c, chapters[c], "").gameObject).chapterId = c;
			GameObject background = Obj("ChapterBackground" + c, chapters[c], 0f, 0f);
			Add<MeshRenderer>(background);
			Add<SwitchBackgroundTexture>(background).chapterOverride = c;
			// Each back button has its own name, BackToChaptersButton0 to BackToChaptersButton4,
			// so Program can name one without a number.
			Button("BackToChaptersButton" + c, chapters[c], gui, "BackToChapterButton");
		}

		Transform unlocks = Panel("UnlockSelectPanel");
		GameObject list = Obj("UnlockList", unlocks, 0f, 0f);
		Add<UIScrollList>(list);
		Add<SnapScrollList>(list);
		// Each entry is "button name:method name", so "PongButton:LoadPong" makes a PongButton
		// that calls LoadPong.
		string[] games = { "PongButton:LoadPong", "BreakoutButton:LoadBreakout", "PegsButton:LoadPegs", "MoreAppsButton:Unit9AppsButton", "ScoresListButton:ScoresButton" };
		GameObject[] items = new GameObject[games.Length];
		for (int i = 0; i < games.Length; i++)
		{
			string[] part = games[i].Split(':');
			UIButton b = Button(part[0], list.transform, gui, part[1]);
			// unlockLevel is the entry's index, from 0 for PongButton to 4 for ScoresListButton.
			Add<UnlockableButton>(b.gameObject).unlockLevel = i;
			Sprite(Obj("Padlock", b.transform, 0f, 0f), "Locked", "Open");
			items[i] = b.gameObject;
		}
		// The buttons are handed over as scene items, which UIScrollList reparents to itself and
		// collects as its items no later than its Start.
		list.GetComponent<UIScrollList>().sceneItems = items;
		Button("UnlocksBackButton", unlocks, gui, "BackToTitleButton");

		Transform overlayPanel = Panel("GameOverlayPanel");
		Button("PauseButton", overlayPanel, gui, "Pause");
		Add<CurrentLevelIndicator>(Text("CurrentLevelText", overlayPanel, "").gameObject);

		Transform paused = Panel("GamePausedPanel");
		Button("ResumeButton", paused, gui, "Resume");
		Button("RestartButton", paused, gui, "RestartLevel");
		Button("SkipButton", paused, gui, "SkipLevel");
		Button("PausedMenuButton", paused, gui, "LoadMenus");

		Transform win = Panel("GameWinPanel");
		GameObject starsObject = Obj("StarsIndicator", win, 0f, 2f);
		StarsIndicator stars = Add<StarsIndicator>(starsObject);
		stars.stars = new PackedSprite[3];
		// The three stars sit at x = -1, 0 and 1 around the indicator, each with Empty and Earned
		// animations.
		for (int i = 0; i < 3; i++) stars.stars[i] = Sprite(Obj("Star" + i, starsObject.transform, i - 1f, 0f), "Empty", "Earned");
		Text("StarText", starsObject.transform, "");
		Add<CurrentLevelIndicator>(Text("WinLevelText", win, "").gameObject);
		Button("ContinueButton", win, gui, "Continue");
		Button("RestartAfterWinButton", win, gui, "RestartLevelAfterWin");
		Button("WinMenuButton", win, gui, "LoadMenus");
		ProgressBar(win);

		Transform lose = Panel("GameLosePanel");
		Button("LoseRestartButton", lose, gui, "RestartLevel");
		Button("LoseMenuButton", lose, gui, "LoadMenus");

		Transform quit = Panel("ConfirmQuitPanel");
		Button("QuitYesButton", quit, gui, "QuitButton");
		Button("QuitNoButton", quit, gui, "CancelQuitButton");

		Transform pongMode = Panel("PongModeSelect");
		Button("P1vsP2Button", pongMode, gui, "P1vsP2");
		Button("P1vsAIButton", pongMode, gui, "P1vsAI");
		Button("AIvsAIButton", pongMode, gui, "AIvsAI");

		// LoadingImagePanel is created inline and listed first. Every menu panel goes under
		// MenusPanelManager, while the win and lose messages get a manager of their own, and both
		// managers sit under the GUI root.
		PanelManager("MenusPanelManager", root, Panel("LoadingImagePanel"), title, options, confirmReset, credits, chapterSelect,
			chapters[0], chapters[1], chapters[2], chapters[3], chapters[4], unlocks, overlayPanel, paused, win, lose, quit, pongMode);
		PanelManager("WinMessagePanelManager", root, Panel("YouWinPanel"), Panel("YouLosePanel"));
	}

	/// <summary>Total stars, the progress bar, and the chapter buttons that the builder puts in a scroll list.</summary>
	static Transform ChapterSelect(EZGUIManager gui)
	{
		Transform panel = Panel("ChapterSelectPanel");

		SpriteText total = Text("TotalStarsIndicator", panel, "");
		// This marker has the same name, OptionalTarget, as each chapter button's overlay, so
		// Program needs a number to pick one.
		GameObject marker = Obj("OptionalTarget", total.transform, 0f, 0f);
		Add<MeshRenderer>(marker);
		Sprite(marker);
		Add<TotalStarsIndicator>(total.gameObject);

		ProgressBar(panel);

		// The scroll list, its snapping and its auto-scroll live on an asset. The builder on
		// ChapterList holds only that asset's UIScrollList.
		GameObject listPrefab = Host.Asset("ChapterScrollList");
		Add<UIScrollList>(listPrefab);
		Add<SnapScrollList>(listPrefab);
		Add<AutoScroll>(listPrefab);
		Add<ChapterScrollListBuilder>(Obj("ChapterList", panel, 0f, 0f)).chapterScrollListPrefab = listPrefab.GetComponent<UIScrollList>();

		GameObject store = Obj("InAppPurchaseManager", panel, 0f, 0f);
		InAppPurchaseManager purchases = Add<InAppPurchaseManager>(store);
		// Five chapter buttons, for chapter ids 0 to 4, are children of the purchase manager and
		// are stored in its array in id order.
		purchases.chapterButtons = new GameObject[5];
		for (int c = 0; c < 5; c++)
		{
			GameObject button = Obj("ChapterButton" + c, store.transform, 0f, 0f);
			Add<UIButton>(button);
			Add<EZChapterSelectButton>(button).chapterId = c;
			GameObject background = Obj("Background", button.transform, 0f, 0f);
			Add<MeshRenderer>(background);
			Add<SwitchBackgroundTexture>(background);
			Text("ChapterNameText", button.transform, "");
			Text("StarsRequiredText", button.transform, "");
			GameObject overlay = Obj("OptionalTarget", button.transform, 0f, 0f);
			Add<MeshRenderer>(overlay);
			Sprite(overlay);
			purchases.chapterButtons[c] = button;
		}

		Button("BackToTitleButton", panel, gui, "BackToTitleButton");
		return panel;
	}

	static void Menus()
	{
		// The Menus scene holds only the camera, the UI manager and the background.
		CameraAndUI();
		Background();
	}

	/// <summary>A level: launcher, power cores, stars, help text, and the managers it needs.</summary>
	static Panda Level(int launchers, int cores, int stars)
	{
		// Unlike in PlayField, this LevelManager stays enabled.
		CameraAndUI();
		Background();
		Add<LevelManager>(Obj("LevelManager", null, 0f, 0f));
		Add<SimulationManager>(Obj("SimulationManager", null, 0f, 0f)).magnetismLinesMaterial = new Material();

		Panda panda = PandaPrefab("Panda");
		// lifeSpan and the LimitSpeed cap of 15 are set only on the level panda.
		panda.lifeSpan = 5f;
		Add<LimitSpeed>(panda.gameObject).maxSpeed = 15f;
		for (int l = 0; l < launchers; l++)
			AddLauncher("Launcher" + l, l * 4f - 2f * (launchers - 1), panda, 3);
		for (int c = 0; c < cores; c++)
		{
			// Cores sit at y 5, 5 units apart: one core at x 0, two at -2.5 and 2.5.
			GameObject core = Obj("PowerCore" + c, null, c * 5f - 2.5f * (cores - 1), 5f);
			Add<SphereCollider>(core).radius = 1f;
			Add<ParticleEmitter>(Obj("Sparks", core.transform, 0f, 0f));
			// Laugh, Idle and Destroy last 1 s, and the three Scared animations take the 0.5 s
			// default.
			Sprite(Obj("PowerCoreSprite", core.transform, 0f, 0f), "Laugh:1", "Idle:1", "Destroy:1", "ScaredLeft", "ScaredRight", "ScaredStraight");
			Sprite(Obj("Glow", core.transform, 0f, 0f));
			GameObject electrons = Obj("ElectronSpin", core.transform, 0f, 0f);
			Sprite(electrons, "Spin");
			Spin spin = Add<Spin>(electrons);
			spin.axis = Vector3.forward;
			spin.spinSpeed = 90f;
			spin.faceAlongAxis = false;
			spin.randomInitialRotation = false;
			GameObject scared = Obj("ScaredTrigger", core.transform, 0f, 0f);
			// The trigger sphere has radius 3, three times the core's own collider of radius 1.
			Add<SphereCollider>(scared).radius = 3f;
			// scared.collider is the SphereCollider added just above.
			scared.collider.isTrigger = true;
			Add<ScaredTrigger>(scared);
			PowerCore powerCore = Add<PowerCore>(core);
			powerCore.electronPuff = Effect("ElectronPuff").transform;
		}
		for (int s = 0; s < stars; s++)
		{
			// With three stars they sit at x = -3, 0 and 3 on y 0.
			GameObject star = Obj("Star" + s, null, s * 3f - 3f, 0f);
			Add<SphereCollider>(star);
			Sprite(star, "Pickup");
			Add<OptionalTarget>(star).destructionEffectPrefab = Effect("StarBurst").transform;
		}
		GameObject help = Obj("HelpText", null, 0f, -3f);
		// The tag lets scripts find the help text by tag rather than by name.
		help.tag = "HelpText";
		Sprite(help);
		return panda;
	}

	/// <summary>Level 0-0: the touch controls.</summary>
	static void Level00()
	{
		// Level 0-0 has one launcher, one core and three stars.
		Level(1, 1, 3);

		GameObject attractor = Obj("TouchAttractor", null, -4f, 0f);
		Add<Rigidbody>(attractor).isKinematic = true;
		Add<Touchable>(attractor);
		Sprite(Obj("AttractorSprite", attractor.transform, 0f, 0f), "AlwaysOn", "Off", "Activate");
		TouchAttractor pull = Add<TouchAttractor>(attractor);
		pull.incomingAttractionStrength = 1f;
		pull.outgoingAttractionStrength = 5f;

		GameObject emp = Obj("TouchEMP", null, 4f, 0f);
		Add<Touchable>(emp);
		Sprite(Obj("EMPSprite", emp.transform, 0f, 0f), "Activate", "Deactivate");
		Add<TouchEMP>(emp).explosionPrefab = Effect("EMPBlast");

		GameObject gate = Solid("Gate", 0f, 2f);
		GameObject gateSwitch = Obj("GateSwitch", null, -4f, -4f);
		Add<Touchable>(gateSwitch);
		GateSwitch opener = Add<GateSwitch>(gateSwitch);
		// The switch moves this gate, with openVector 3 units along x.
		opener.gate = gate.transform;
		opener.openVector = new Vector3(3f, 0f, 0f);

		Add<ToggleRotation>(Solid("Turnstile", 4f, -4f));
	}

	/// <summary>Level 0-1: the hazards, portals and movers.</summary>
	static void Level01()
	{
		// Level 0-1 has two launchers, two cores and three stars.
		Level(2, 2, 3);

		Teleporter[] portals = new Teleporter[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject portal = Obj(i == 0 ? "PortalA" : "PortalB", null, i == 0 ? -5f : 5f, -2f);
			Add<SphereCollider>(portal).isTrigger = true;
			Sprite(Obj("PortalSprite", portal.transform, 0f, 0f));
			Sprite(Obj("PortalColourIndicator", portal.transform, 0f, 0f));
			portals[i] = Add<Teleporter>(portal);
		}
		// Each portal targets the other, so the pair works in both directions.
		portals[0].teleportTarget = portals[1];
		portals[1].teleportTarget = portals[0];

		Add<KillPandaOnTouch>(Solid("ZapWall", -6f, 6f));
		Add<StickPandaOnTouch>(Solid("StickyPad", 6f, 6f));
		GameObject wall = Solid("OneOffWall", 0f, -5f);
		Sprite(wall);
		Add<OneOffWall>(wall);

		GameObject electron = Solid("HomingElectron", 0f, 8f);
		Add<Rigidbody>(electron);
		Add<HomingElectron>(electron);

		Oscillate slider = Add<Oscillate>(Obj("Oscillator", null, 0f, 3f));
		slider.axis = Vector3.right;
		slider.amplitude = 2f;
		slider.frequency = 2f;
		OscillateRotation swing = Add<OscillateRotation>(Obj("Swinger", null, -3f, 3f));
		swing.frequency = 1f;
		swing.amplitude = 30f;
		Spin spinner = Add<Spin>(Obj("Spinner", null, 3f, 3f));
		spinner.axis = Vector3.forward;
		spinner.spinSpeed = 90f;
		spinner.faceAlongAxis = false;
		GameObject depth = Obj("DepthSprite", null, 0f, 1f);
		Sprite(depth);
		Add<PerspectiveSprite>(depth);
		GameObject bounded = Obj("BoundedMover", null, 0f, -1f);
		Oscillate wide = Add<Oscillate>(bounded);
		wide.axis = Vector3.right;
		wide.amplitude = 10f;
		wide.frequency = 4f;
		// The mover oscillates along x with amplitude 10 and is kept inside a rect at (0, 0), 8
		// wide and 12 tall.
		Add<ConstrainToRect>(bounded).constrainRect = new Rect(0f, 0f, 8f, 12f);
	}

	static void Pong()
	{
		PlayField();
		PongManager pong = Add<PongManager>(Obj("PongManager", null, 0f, 0f));
		pong.pongPanda = PandaPrefab("PongPanda");
		// The Pong panda prefab is also the ball that the panda brick spawns.
		pong.pandaBrickPrefab = PandaBrick(pong.pongPanda).GetComponent<PandaSpawnBrick>();
		pong.empBrickPrefab = EmpBrick().GetComponent<EMPBrick>();
		pong.minPowerupTime = 3f;
		pong.maxPowerupTime = 6f;
		pong.powerupSpawnRect = new Rect(0f, 0f, 8f, 6f);
		pong.playerAScoreText = Text("PlayerAScore", null, "0");
		pong.playerBScoreText = Text("PlayerBScore", null, "0");
		foreach (GameObject paddle in new GameObject[] { Paddle("PaddleA", -8f), Paddle("PaddleB", 8f) })
		{
			PaddleBuilder fan = Add<PaddleBuilder>(paddle);
			fan.numColliders = 5;
			fan.angleSpread = 40f;
			fan.colliderScale = new Vector3(1f, 0.5f, 1f);
			// The pivot's y comes from the sign of the paddle's y: -4 for PaddleA at -8, and 4 for
			// PaddleB at 8.
			fan.pivotPos = new Vector3(0f, paddle.transform.position.y < 0f ? -4f : 4f, 0f);
		}
		// Each barrier sits just past a paddle, at y -9.5 and 9.5, and is assigned to that
		// paddle's player.
		Add<PongBarrier>(Solid("BarrierA", 0f, -9.5f)).player = PongManager.Player.PlayerA;
		Add<PongBarrier>(Solid("BarrierB", 0f, 9.5f)).player = PongManager.Player.PlayerB;
	}

	static void Breakout()
	{
		PlayField();
		GameObject go = Obj("BreakoutManager", null, 0f, 4f);
		BreakoutManager breakout = Add<BreakoutManager>(go);
		breakout.breakoutPanda = PandaPrefab("Ball");
		// The brick set is, in order, the plain brick with 3 hp, the EMP brick and the panda
		// brick.
		breakout.brickSet = new Transform[] { Brick<BreakoutBrick>("Brick", 3).transform, EmpBrick().transform, PandaBrick(breakout.breakoutPanda).transform };
		// A grid of 5 columns by 4 rows over 8 by 4 units, on a manager placed at y 4.
		breakout.columns = 5;
		breakout.rows = 4;
		breakout.width = 8f;
		breakout.height = 4f;
		breakout.pandaSpawnPoint = new Vector3(0f, -4f, 0f);
		GameObject zone = Solid("SpeedZone", 0f, -2f);
		// SpeedZone is made a trigger, so pandas pass through it instead of bouncing.
		zone.collider.isTrigger = true;
		IncreaseConstantSpeedOnCollide speed = Add<IncreaseConstantSpeedOnCollide>(zone);
		speed.speedupOnCollideAmount = 1f;
		speed.maxSpeed = 10f;
		// Breakout has a single paddle at y -8 and no PaddleBuilder fan.
		Paddle("Paddle", -8f);
	}

	static void Pegs()
	{
		PlayField();
		Panda panda = PandaPrefab("PegPanda");
		panda.lifeSpan = 5f;
		// One launcher at x 0 holds five pandas, so its lights get six animations, "0" to "5".
		AddLauncher("Launcher", 0f, panda, 5);

		PegsManager pegs = Add<PegsManager>(Obj("PegsManager", null, 0f, 0f));
		pegs.totalScoreText = Text("ScoreTotal", null, "");
		GameObject popup = Host.Asset("ScoreText");
		Add<SpriteText>(popup);
		// scoreTextPrefab is the ScoreText on the popup asset, which also carries the SpriteText.
		pegs.scoreTextPrefab = Add<ScoreText>(popup);
		pegs.levels = new Transform[2];
		for (int l = 0; l < 2; l++)
		{
			GameObject level = Host.Asset("PegLevel" + l);
			for (int i = 0; i < 10; i++)
			{
				GameObject peg = new GameObject("Peg" + i);
				peg.transform.parent = level.transform;
				// Ten pegs per level in two rows of five. x is -4, -2, 0, 2 or 4 from i % 5, and y
				// is 0 or 3 from i / 5, plus the level index, so level 1 sits one unit higher.
				peg.transform.localPosition = new Vector3(i % 5 * 2f - 4f, i / 5 * 3f + l, 0f);
				Add<SphereCollider>(peg);
				Add<MeshRenderer>(peg);
				Add<Peg>(peg).explosion = Effect("PegPop");
			}
			pegs.levels[l] = level.transform;
		}
		// The magazine is a bare Transform at (5, -9).
		pegs.pandaMagazineLoader = Obj("Magazine", null, 5f, -9f).transform;
		pegs.pandaPrefab = panda;
	}

	static void Pinball()
	{
		PlayField();
		PinballManager pinball = Add<PinballManager>(Obj("PinballManager", null, 0f, 0f));
		pinball.pongPanda = PandaPrefab("PinballPanda");
		// FirePandaOnStart is added to the prefab, so every copy made from it carries it.
		Add<FirePandaOnStart>(pinball.pongPanda.gameObject);
		// The powerups are the panda brick and then the EMP brick, both passed as Transforms.
		pinball.powerups = new Transform[] { PandaBrick(pinball.pongPanda).transform, EmpBrick().transform };
		pinball.minPowerupTime = 2f;
		pinball.maxPowerupTime = 4f;
		pinball.powerupSpawnRect = new Rect(0f, 0f, 8f, 6f);
		pinball.playerAScoreText = Text("PlayerAScore", null, "0");
		pinball.playerBScoreText = Text("PlayerBScore", null, "0");
	}
}
