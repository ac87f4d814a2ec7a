/*
 * Each test starts a fresh game through NewGame and drives the GameProgressManager singleton only
 * through its public setters, then reads its getters. Award turns a star total into a known set of
 * won levels, so totals can be built up step by step. Several tests depend on call order: stars
 * set by SetLevelProgress show in the unlock point, the progress fraction and chapter locks only
 * after CheckUnlockPoint runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameProgressManager.LevelProgressState;

/// <summary>Stars, unlocks, chapter locks, level ids and achievements kept by GameProgressManager.</summary>
public class ProgressRuleTests
{
	/// <summary>
	/// World.New clears the saved prefs before the singleton is fetched, so the instance it returns
	/// starts with no stars.
	/// </summary>
	static GameProgressManager NewGame()
	{
		World.New();
		return GameProgressManager.GetInstance();
	}

	/// <summary>Wins levels in order (three stars each, the rest on the last) until the total is stars.</summary>
	static void Award(GameProgressManager g, int stars)
	{
		// For 7 stars: i = 0 and i = 1 give levels (0,0) and (0,1) three stars each, i = 2 gives
		// (0,2) Min(3, 1) = one star, and i = 3 stops since 9 is not below 7. The 17th level (i =
		// 16) goes to chapter 1, level 0.
		for (int i = 0; i * 3 < stars; i++)
			g.SetLevelProgress(i / 16, i % 16, (State)((int)State.NoStars + Mathf.Min(3, stars - i * 3)));
	}

	[Fact]
	public void LevelStarsOnlyRiseAndTheRunningTotalAddsOnlyTheGain()
	{
		GameProgressManager g = NewGame();
		g.Reset();
		g.SetLevelProgress(0, 0, State.OneStar);
		g.SetLevelProgress(0, 0, State.ThreeStars);
		g.SetLevelProgress(0, 0, State.TwoStars);
		g.SetLevelProgress(1, 5, State.TwoStars);
		// Unlocked ranks below TwoStars, so this call leaves the level as it was.
		g.SetLevelProgress(1, 5, State.Unlocked);
		Assert.Equal(State.ThreeStars, g.GetLevelProgress(0, 0));
		Assert.Equal(State.TwoStars, g.GetLevelProgress(1, 5));
		// The running total (what the progress bar reads) holds 1 + 2 + 2 stars, not a recount.
		Assert.Equal(5 / 30f, g.GetGameProgress(), 5);
		Assert.Equal(5, g.GetTotalStars());
		// Chapter 0 keeps only the three stars (0,0) finally holds, not the sum of each call.
		Assert.Equal(3, g.GetChapterTotal(0));
		Assert.Equal(2, g.GetChapterTotal(1));
	}

	/// <summary>
	/// For 45 stars, the 45 are 15 past the 30 of point 1, over the 35 stars between 30 and 65,
	/// which gives 15/35.
	/// </summary>
	[Theory]
	[InlineData(29, 0, 29 / 30f)]
	[InlineData(45, 1, 15 / 35f)]
	[InlineData(65, 2, 0f)]
	[InlineData(130, 4, 10 / 120f)]
	public void UnlockPointAndProgressFollowTheStars(int stars, int point, float progress)
	{
		GameProgressManager g = NewGame();
		Award(g, stars);
		// Until the unlock point is checked again, the fraction toward the next one stops at 1.
		Assert.Equal(Mathf.Min(stars / 30f, 1f), g.GetGameProgress(), 5);
		g.CheckUnlockPoint();
		Assert.Equal(point, g.GetCurrentUnlockPoint());
		Assert.Equal(progress, g.GetGameProgress(), 5);
	}

	[Fact]
	public void EachChapterOpensAtTheStarsItAsksFor()
	{
		GameProgressManager g = NewGame();
		// Chapter 4 asks for no stars and is open, while chapter 5 is outside the chapters and
		// counts as locked.
		Assert.Equal(new[] { 0, 30, 65, 100, 0 }, Enumerable.Range(0, 5).Select(g.GetStarsRequiredForChapterUnlock));
		Assert.False(g.IsChapterLocked(0));
		Assert.False(g.IsChapterLocked(4));
		Assert.True(g.IsChapterLocked(5));
		foreach (int chapter in new[] { 1, 2, 3 })
		{
			int needed = g.GetStarsRequiredForChapterUnlock(chapter);
			// Award only ever adds gains here, because stars never fall and each call re-awards
			// the same levels first.
			Award(g, needed - 1);
			g.CheckUnlockPoint();
			Assert.True(g.IsChapterLocked(chapter));
			Award(g, needed);
			g.CheckUnlockPoint();
			Assert.False(g.IsChapterLocked(chapter));
		}
	}

	[Fact]
	public void LoadedLevelSceneNameSetsTheCurrentLevelAndItsIds()
	{
		GameProgressManager g = NewGame();
		Host.RegisterScene("Level2-7", () => { });
		Host.RegisterScene("Menus", () => { });
		Host.Start("Level2-7");
		// Going on to the menus afterwards keeps the level's chapter and level, which the asserts
		// below read.
		Host.Start("Menus");
		Assert.Equal(2, g.GetCurrentChapter());
		Assert.Equal(7, g.GetCurrentLevel());
		// The same chapter and level give two ids: a padded one with two digits each and the plain
		// scene name.
		Assert.Equal("Level02_07", g.GetCurrentLevelString());
		Assert.Equal("Level2-7", g.GetCurrentLevelIdString());
	}

	[Fact]
	public void ChapterAchievementOnlyOnceEveryLevelHasAResult()
	{
		GameProgressManager g = NewGame();
		string before = World.Output(() => { for (int i = 0; i < 15; i++) g.SetLevelProgress(0, i, State.OneStar); });
		// Level 15 is the sixteenth of chapter 0, and a result of NoStars still counts toward the
		// achievement.
		string after = World.Output(() => g.SetLevelProgress(0, 15, State.NoStars));
		Assert.DoesNotContain("883032", before);
		Assert.Contains("achievement 883032 ", after);
		Assert.DoesNotContain("884102", after);
		Assert.DoesNotContain("876732", after);
	}

	[Fact]
	public void ProgressIsKeptAcrossANewStart()
	{
		GameProgressManager g = NewGame();
		Award(g, 30);
		// Unlike World.New, this reset keeps PlayerPrefs, so the new instance loads what the first
		// one saved.
		Host.Reset();
		GameProgressManager again = GameProgressManager.GetInstance();
		Assert.NotSame(g, again);
		Assert.Equal(State.ThreeStars, again.GetLevelProgress(0, 0));
		Assert.Equal(30, again.GetTotalStars());
		Assert.Equal(1, again.GetCurrentUnlockPoint());
		Assert.False(again.IsChapterLocked(1));
	}
}
