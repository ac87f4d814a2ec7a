using System;
using UnityEngine;
using Xunit;
using State = GameProgressManager.LevelProgressState;

/// <summary>Level rules (star award, launcher keys), the Pong AI and paddle, the level grid, touch dragging.</summary>
public class PlayRuleTests
{
	/// <summary>Counts the touches a Touchable passes on.</summary>
	class TouchCounter : MonoBehaviour
	{
		public int began;
		void TouchBegan() { began++; }
	}

	/// <summary>What a play scene's win path needs: simulation, background, and a kept menu manager
	/// (disabled so it starts no menu load) with its panel managers, sliders, steam and overlay.</summary>
	static UIPanelManager PlayScene()
	{
		new GameObject("SimulationManager").AddComponent<SimulationManager>();
		new GameObject("Background").AddComponent<ScrollingBackgroundPattern>().size = new Vector2(5f, 5f);
		new GameObject("UIManager").AddComponent<UIManager>();
		new GameObject("MusicSlider").AddComponent<UISlider>();
		new GameObject("SFXSlider").AddComponent<UISlider>();
		GameObject gui = new GameObject("EZGUIManager");
		World.Child(gui, "MenusPanelManager").AddComponent<UIPanelManager>();
		GameObject messages = World.Child(gui, "WinMessagePanelManager");
		World.Child(messages, "YouWinPanel").AddComponent<UIPanel>();
		GameObject steam = new GameObject("Steam");
		steam.AddComponent<ParticleEmitter>();
		GameObject overlay = new GameObject("LoadingOverlay");
		World.Child(overlay, "Image").AddComponent<MeshRenderer>().gameObject.AddComponent<SimpleImageMesh>();
		EZGUIManager manager = gui.AddComponent<EZGUIManager>();
		manager.lowerSteamParticleAnimator = steam.AddComponent<ParticleAnimator>();
		manager.loadingOverlay = overlay.AddComponent<LoadingOverlay>();
		manager.enabled = false;
		return messages.AddComponent<UIPanelManager>();
	}

	[Theory]
	[InlineData(3, 0, 0)]
	[InlineData(3, 1, 1)]
	[InlineData(3, 2, 2)]
	[InlineData(3, 3, 3)]
	[InlineData(0, 0, 3)]
	public void WinAwardsStarsByTheShareOfTargetsTaken(int targets, int taken, int stars)
	{
		World.New();
		UIPanelManager messages = null;
		LevelManager level = null;
		World.Scene(() =>
		{
			messages = PlayScene();
			level = new GameObject("LevelManager").AddComponent<LevelManager>();
			for (int i = 0; i < targets; i++)
			{
				GameObject target = new GameObject("OptionalTarget");
				target.AddComponent<BoxCollider>();
				target.AddComponent<PackedSprite>();
				target.AddComponent<OptionalTarget>();
			}
		});
		// No power cores: the level is won once no panda is left.
		level.RegisterPanda();
		Host.Frame();
		for (int i = 0; i < taken; i++) level.OptionalTargetDestroyed();
		Host.Wait(0.1f);
		// While a panda is still out, the win waits for the last target.
		Assert.Equal(taken == targets, level.LevelIsEnded());
		level.DeregisterPanda();
		Host.Wait(0.1f);
		GameProgressManager progress = GameProgressManager.GetInstance();
		Assert.Equal(stars, progress.GetLastLevelProgress());
		Assert.Equal((State)((int)State.NoStars + stars), progress.GetLevelProgress(0, 0));
		Assert.Equal(State.Unlocked, progress.GetLevelProgress(0, 1));
		Assert.Equal("YouWinPanel", messages.CurrentPanel.name);
	}

	[Fact]
	public void LaunchersGetNumberKeysThenSpace()
	{
		World.New();
		TouchCounter[] counters = new TouchCounter[12];
		World.Scene(() =>
		{
			// Found but not updated, as in the mini-games.
			new GameObject("LevelManager").AddComponent<LevelManager>().enabled = false;
			for (int i = 0; i < counters.Length; i++)
			{
				GameObject launcher = new GameObject("Launcher" + i);
				launcher.AddComponent<Touchable>();
				counters[i] = launcher.AddComponent<TouchCounter>();
			}
		});
		Host.Frame();
		KeyCode[] expected = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6,
			KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0, KeyCode.Space, KeyCode.Space };
		Assert.Equal(expected, Array.ConvertAll(counters, c => c.GetComponent<Touchable>().fireKey));
		Host.KeyDown(KeyCode.Alpha0);
		Host.Wait(0.1f);
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0 }, Array.ConvertAll(counters, c => c.began));
	}

	[Fact]
	public void PongAIPredictsWallBouncesAndWeighsPandasByArrivalTime()
	{
		World.New();
		PongAI ai = null;
		Attractor[] pandas = new Attractor[5];
		World.Scene(() =>
		{
			new GameObject("SimulationManager").AddComponent<SimulationManager>();
			GameObject paddle = new GameObject("PaddleB");
			paddle.transform.position = new Vector3(0f, -5f, 0f);
			World.Child(paddle, "PaddleButton");
			ai = paddle.AddComponent<PongAI>();
			ai.xBounceMin = -5f;
			ai.xBounceMax = 5f;
			for (int i = 0; i < pandas.Length; i++)
			{
				GameObject panda = new GameObject("Panda" + i);
				panda.AddComponent<Rigidbody>().isKinematic = true;
				pandas[i] = panda.AddComponent<Attractor>();
			}
		});
		Host.Frame();
		Action<int, Vector3, Vector3> place = (i, at, velocity) =>
		{
			pandas[i].transform.position = at;
			pandas[i].rigidbody.velocity = velocity;
			SimulationManager.GetInstance().RegisterAttractor(pandas[i]);
		};
		// Crosses y = -5 after 5 s at x = -19: off the left wall to 9, off the right wall to 1.
		place(0, new Vector3(1f, 0f, 0f), new Vector3(-4f, -1f, 0f));
		ai.SetDifficulty(1f);
		Assert.Equal(1f, World.Field<float>(ai, "imminentPos"), 4);
		Assert.Equal(1f, World.Field<float>(ai, "averageXPos"), 4);

		// Then one crossing after 1 s at x = 2 (weight 1, the first to arrive), one after 2.5 s at x = -2
		// (weight 0.16) and one moving away (not counted).
		place(1, new Vector3(1f, -3f, 0f), new Vector3(1f, -2f, 0f));
		place(2, new Vector3(-2f, 0f, 0f), new Vector3(0f, -2f, 0f));
		place(3, new Vector3(0f, 0f, 0f), new Vector3(0f, 1f, 0f));
		ai.SetDifficulty(1f);
		Assert.Equal(2f, World.Field<float>(ai, "imminentPos"), 4);
		Assert.Equal((0.04f * 1f + 1f * 2f + 0.16f * -2f) / (0.04f + 1f + 0.16f), World.Field<float>(ai, "averageXPos"), 4);

		// One moving sideways with no vertical speed never arrives: not counted, and the AI doesn't hang.
		place(4, new Vector3(0f, -6f, 0f), new Vector3(3f, 0f, 0f));
		Assert.True(System.Threading.Tasks.Task.Run(() => ai.SetDifficulty(1f)).Wait(5000));
		Assert.Equal(2f, World.Field<float>(ai, "imminentPos"), 4);
	}

	[Fact]
	public void PaddleFanCollidersSpanTheChordOfTheirAngle()
	{
		World.New();
		World.Scene(() =>
		{
			PaddleBuilder builder = new GameObject("PaddleA").AddComponent<PaddleBuilder>();
			builder.numColliders = 5;
			builder.angleSpread = 60f;
			builder.colliderScale = new Vector3(1f, 0.5f, 1f);
			builder.pivotPos = new Vector3(0f, -10f, 0f);
		});
		Host.Frame();
		double o = Math.PI * 12.0 / 180.0, p = 9.5;
		float chord = (float)(Math.Sin(o) * p / Math.Sin(0.5 * (Math.PI - o)));
		Component[] colliders = GameObject.Find("Pivot").GetComponentsInChildren(typeof(BoxCollider));
		Assert.Equal(5, colliders.Length);
		foreach (Component c in colliders)
			Assert.Equal(chord, c.transform.localScale.x, 4);
	}

	[Fact]
	public void LevelGridHasFourRowsOfFourCentredOnIt()
	{
		World.New();
		GameObject prefab = Host.Asset("LevelButton");
		UIButton button = prefab.AddComponent<UIButton>();
		button.width = 2f;
		button.height = 1f;
		prefab.AddComponent<EZLevelSelectButton>();
		PackedSprite sprite = World.Child(prefab, "Background").AddComponent<PackedSprite>();
		sprite.animations = Array.ConvertAll(new[] { "Locked", "Unlocked", "NoStars", "OneStar", "TwoStars", "ThreeStars" }, n => new UVAnimation(n, 0.1f));
		GameObject grid = null;
		World.Scene(() =>
		{
			grid = new GameObject("Chapter0Grid");
			grid.AddComponent<LevelSelectGrid>().levelSelectButtonPrefab = button;
		});
		Host.Frame();
		Assert.Equal(16, grid.transform.childCount);
		// Buttons 2.4 wide and 1.2 high: four rows for 16 levels, the first top left, the last bottom right.
		Assert.Equal(new Vector3(-3.6f, 1.8f, 0f), grid.transform.GetChild(0).localPosition);
		Assert.Equal(new Vector3(3.6f, -1.8f, 0f), grid.transform.GetChild(15).localPosition);
	}

	[Fact]
	public void DraggablePaddleStaysWhereItStartsUntilTouched()
	{
		World.New();
		GameObject paddle = null;
		World.Scene(() =>
		{
			paddle = new GameObject("PaddleA");
			paddle.transform.position = new Vector3(3f, 2f, 0f);
			World.Child(paddle, "Collider").AddComponent<BoxCollider>();
			paddle.AddComponent<TouchDrag>();
		});
		Host.Wait(0.5f);
		Assert.Equal(new Vector3(3f, 2f, 0f), paddle.transform.position);
	}
}
