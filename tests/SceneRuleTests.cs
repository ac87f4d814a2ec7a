/*
 * Each test starts from Title and then drives the example's real scenes with the statically
 * imported helpers, passing command strings such as key, wait, tap and hit to Do. Components are
 * then checked through Get, Pandas, Progress and Panel, with private counters and speeds read by
 * reflection through World.Field. Waits are timed to land just before or after a transition, such
 * as a level load or a panda's life span.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>Rules the jobs rest on, checked in the example's scenes: launchers, panda guards and life
/// spans, skip, the chapter list's fling, Pong's difficulty, and where the menus open after a level.</summary>
public class SceneRuleTests
{
	[Fact]
	public void LauncherLightsCountThePandasLeftAndAnEmptyLauncherDoesNotFire()
	{
		Title();
		Level(0, 0);
		PackedSprite lights = Get<PackedSprite>("LauncherLightsSprite");
		Do("wait 0.5");
		// The lights' animation name is the number of pandas left in the launcher, and each key
		// press lowers it by one.
		Assert.Equal("3", lights.GetCurAnim().name);
		foreach (string left in new[] { "2", "1", "0" })
		{
			Do("key Alpha1", "wait 1");
			Assert.Equal(left, lights.GetCurAnim().name);
		}
		Do("key Alpha1", "wait 1");
		// The fourth press fires nothing: only the three earlier pandas are alive.
		Assert.Equal(3, Pandas().Count(p => p.IsAlive()));
		Assert.False(Get<Launcher>("Launcher0").HasPandas());
	}

	[Fact]
	public void PandaFiresOnceAndDiesOnce()
	{
		Title();
		Level(0, 0);
		LevelManager level = LevelManager.GetInstance();
		Assert.Equal(1, World.Field<int>(level, "numPandasAlive"));
		Do("key Alpha1", "wait 1");
		Assert.Equal(2, World.Field<int>(level, "numPandasAlive"));
		Panda panda = Pandas().Single(p => p.IsAlive());
		Vector3 velocity = panda.rigidbody.velocity;
		panda.Fire(Vector3.right);
		// A second Fire on a panda already moving leaves its velocity unchanged.
		Assert.Equal(velocity, panda.rigidbody.velocity);
		panda.Kill();
		// The second Kill does not lower the count again.
		panda.Kill();
		Assert.Equal(1, World.Field<int>(level, "numPandasAlive"));
	}

	[Fact]
	public void AFiredPandaDiesAfterItsLifeSpanAndOneWithoutLivesOn()
	{
		Title();
		Level(0, 0);
		Do("key Alpha1", "wait 4.9");
		Panda first = Pandas().Single(p => p.IsAlive());
		foreach (Panda p in Pandas()) p.lifeSpan = 0f;
		Do("key Alpha1", "wait 0.2");
		Assert.False(first.IsAlive());
		Do("wait 6");
		// Six seconds later the panda still alive is one with a zero lifeSpan, so a zero span sets
		// no limit.
		Assert.True(Pandas().Single(p => p.IsAlive()).lifeSpan == 0f);
	}

	[Fact]
	public void AWinDuringTheLoadAfterSkipCreditsNothing()
	{
		Title();
		Level(0, 0);
		Do("key Alpha1", "wait 0.5", "tap PauseButton", "tap SkipButton", "hit Panda PowerCore0", "wait 1.5");
		Assert.Equal("Level0-1", Application.loadedLevelName);
		Assert.Equal(GameProgressManager.LevelProgressState.Unlocked, Progress.GetLevelProgress(0, 1));
		Assert.Equal(GameProgressManager.LevelProgressState.Locked, Progress.GetLevelProgress(0, 2));
		// The next level only becomes Unlocked, the one after it stays Locked, and no win panel is
		// shown.
		Assert.Equal("-", Panel("WinMessagePanelManager"));
	}

	[Fact]
	public void AFlingMovesTheChapterListOneItemWithoutMakingALockedChapterCurrent()
	{
		Title();
		Do("tap PlayButton", "wait 1");
		UIScrollList list = Get<UIScrollList>("ChapterScrollList(Clone)");
		Assert.Equal(0f, list.ScrollPosition);
		UIManager.instance.Press(list);
		UIManager.instance.Drag(list);
		for (int i = 0; i < 5; i++)
		{
			// Five frames of 0.02 drag the list 0.1 in all, less than one item's width of 0.25.
			list.ScrollPosition += 0.02f;
			Host.Frame();
		}
		UIManager.instance.Release(list);
		Do("wait 2");
		Assert.Equal(0.25f, list.ScrollPosition, 2);
		// The list still settles one item along, but the current chapter stays 0.
		Assert.Equal(0, Progress.GetCurrentChapter());
	}

	[Fact]
	public void PongComputerGetsQuickerAsThePlayerScores()
	{
		Title();
		Do("tap UnlocksButton", "tap PongButton", "wait 1.5", "tap P1vsAIButton", "wait 1.1");
		PongAI ai = Get<PongAI>("PaddleB");
		Assert.Equal(3f, World.Field<float>(ai, "lerpSpeed"), 3);
		Do("hit Panda BarrierB", "wait 4.1");
		Assert.Equal("1", Get<SpriteText>("PlayerAScore").Text);
		// One point of the 30 it interpolates over moves lerpSpeed one thirtieth of the way from 3
		// toward 10.
		Assert.Equal(Mathf.Lerp(3f, 10f, 1f / 30f), World.Field<float>(ai, "lerpSpeed"), 3);
	}

	[Theory]
	[InlineData(0, "Chapter0Panel")]
	[InlineData(1, "ChapterSelectPanel")]
	public void MenusOpenOnTheLevelsChapterUnlessItIsLocked(int chapter, string panel)
	{
		Title();
		Level(chapter, 0);
		Do("tap PauseButton", "tap PausedMenuButton", "wait 1.5");
		Assert.Equal("Menus", Application.loadedLevelName);
		Assert.Equal(panel, Panel());
	}
}
