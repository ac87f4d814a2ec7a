/*
 * Drives the SoundManager and GoogleAnalyticsHelper singletons, then checks what they saved in
 * PlayerPrefs, the private musicAudioSource read by reflection, and the lines they log to standard
 * output.
 */
using UnityEngine;
using Xunit;

/// <summary>Sound volumes and music, and the analytics tracking URL.</summary>
public class ServiceRuleTests
{
	[Fact]
	public void VolumesAreStoredSquaredAndKeptAcrossANewStart()
	{
		World.New();
		SoundManager.GetInstance().SetMusicVolume(0.5f);
		SoundManager.GetInstance().SetSFXVolume(0.3f);
		SoundManager.GetInstance().SetSFX(false);
		// 0.5 squared is 0.25, and 0.3 squared is 0.09.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume", -1f), 5);
		Assert.Equal(0.09f, PlayerPrefs.GetFloat("SFXVolume", -1f), 5);

		Host.Reset();
		SoundManager sound = SoundManager.GetInstance();
		// After the reset the getters return the square roots of the stored values.
		Assert.Equal(0.5f, sound.GetMusicVolume(), 5);
		Assert.Equal(0.3f, sound.GetSFXVolume(), 5);
		Assert.False(sound.AreSFXOn());
		sound.PlayMusicAtPath("Audio/Music/MenuPanda");
		Assert.Equal(0.25f, World.Field<AudioSource>(sound, "musicAudioSource").volume, 5);
		// With SFX off, the returned click source still carries the squared volume.
		Assert.Equal(0.09f, sound.PlayPreloadedAudio("click", true, 1f).volume, 5);
	}

	[Fact]
	public void SameMusicKeepsPlayingAndOtherMusicReplacesIt()
	{
		World.New();
		SoundManager sound = SoundManager.GetInstance();
		sound.PlayMusicAtPath("Audio/Music/MenuPanda");
		AudioSource menu = World.Field<AudioSource>(sound, "musicAudioSource");
		sound.PlayMusicAtPath("Audio/Music/MenuPanda");
		// Asking for the music already playing keeps the same AudioSource.
		Assert.Same(menu, World.Field<AudioSource>(sound, "musicAudioSource"));
		Assert.True(menu.isPlaying);

		sound.PlayMusicAtPath("Audio/Music/InGamePanda");
		AudioSource game = World.Field<AudioSource>(sound, "musicAudioSource");
		Host.Frame();
		Assert.False(menu.isPlaying);
		// After a frame the old music source is stopped and destroyed, so Unity's bool conversion
		// gives false.
		Assert.False(menu);
		Assert.True(game.isPlaying && game.loop);
		Assert.Equal("InGamePanda", game.clip.name);

		// A jingle stops the music and is stopped by the next music in turn.
		AudioSource win = sound.PlayPreloadedMusic("win", true, 1f);
		Assert.False(game.isPlaying);
		sound.PlayMusicAtPath("Audio/Music/MenuPanda");
		Assert.False(win.isPlaying);
	}

	[Fact]
	public void AnalyticsEventBuildsItsTrackingUrlOnceSettingsAreGiven()
	{
		World.New();
		GoogleAnalyticsHelper ga = GoogleAnalyticsHelper.Instance;
		// The helper is one for the whole run: the case before Settings only while no test has set it.
		if (string.IsNullOrEmpty(World.Field<string>(ga, "domain")))
		{
			string unset = World.Output(() => ga.LogEvent("p", "c", "tap", "menu", 3));
			Assert.Contains("settings not set", unset);
			Assert.DoesNotContain("WWW:", unset);
		}
		ga.Settings("UA-1", "example.org");
		string labelled = World.Output(() => ga.LogEvent("p", "c", "tap", "menu", 3));
		string bare = World.Output(() => ga.LogEvent("p", "c", "tap", "", 3));
		Assert.StartsWith("WWW: http://www.google-analytics.com/__utm.gif?", labelled);
		// The label follows the action after a star and the value sits in its own brackets.
		Assert.Contains("utme=5(android*tap*menu)(3)&utmt=event", labelled);
		Assert.Contains("utmac=UA-1&", labelled);
		Assert.Contains("utmhn=example.org&", labelled);
		// With an empty label both the label and the value are left out of utme.
		Assert.Contains("utme=5(android*tap)&utmt=event", bare);
		// The page name is URL-encoded: a space becomes + and & becomes %26.
		Assert.Contains("&utmp=Fish+%26+Chips&", World.Output(() => ga.LogPage("Fish & Chips")));
	}
}
