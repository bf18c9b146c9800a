// The services the screens call: achievements and Google Play, screenshots, ReplayKit, audio, the character pool.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test reaches a service through the game: it boots or plays a scene, then checks the objects
/// the service keeps or the text it prints or logs.
/// </summary>
public class ServiceTests : GameTest
{
	// The battle lost, as GKSGAMESTATE's game-over test raises it.
	void LoseTheBattle()
	{
		// Health 0 together with isGameOver set raises game over, and with it the stat checks for
		// achievements.
		TELROZOLevel.selected_map = 4;
		Start("_3_GameScene", "wait 14");
		TELROZOCharacterHero.currentHeroHealth = 0;
		TELROZOLevel.isGameOver = true;
		TELROZOEvents.OnHeroDied();
		Run("wait 1");
	}

	[Fact]
	public void ThePoolKeepsItsCharactersAcrossScenesAndLendsTheKnight()
	{
		Start(Scenes.Boot, "wait 1");
		TELROZOCharacterPool pool = TELROZOCharacterPool.Instance;
		TELROZOCharacterBase[] pooled = pool.GetComponentsInChildren<TELROZOCharacterBase>(true);
		// Boot fills the pool with two characters, and one of them has a name starting with
		// Knight.
		Assert.Equal(2, pooled.Length);
		GameObject knight = pooled.First(c => c.name.StartsWith("Knight")).gameObject;
		SceneManager.LoadScene("MysteryBoxTest");
		Run("wait 3");
		Assert.Same(pool, TELROZOCharacterPool.Instance);
		Assert.Equal(pooled, pool.GetComponentsInChildren<TELROZOCharacterBase>(true));
		// After a scene change the pool is the same instance with the same children, but its
		// object is turned off.
		Assert.False(pool.gameObject.activeSelf);
		Run("key Space", "frames 2");
		// Space opens the gift popup, which borrows the knight under PreGamePopups. Closing it
		// gives the knight back to the pool at x -1500.
		Assert.Equal("PreGamePopups", knight.transform.parent.name);
		Run("call MysteryGiftReceive(Clone) OnCloseClicked");
		Assert.Same(pool.transform, knight.transform.parent);
		Assert.Equal(-1500f, knight.transform.localPosition.x);
	}

	[Fact]
	public void APopupSoundPlaysAtTheSfxVolumeAndChannelsKeepTheirVolume()
	{
		Inventory.SFXVolume = 0.4f;
		Start("MysteryBoxTest", "frames 2", "key Space", "frames 1");
		AudioSource source = TELROZOAudioLoader.Instance.audio[2];
		Assert.Equal("Fanfare-02b", source.oneShot.name);
		// The popup fanfare plays on audio[2] at the saved SFX volume of 0.4.
		Assert.Equal(0.4f, source.volume, 3);

		AudioClip clip = Resources.Load<AudioClip>("Audio/FX/Fanfare-02b");
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, clip, Inventory.SFXVolume);
		Assert.Equal(0.4f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Explosions), 3);
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, clip);
		// Passing a volume sets the channel to it. Playing without one keeps the channel at 0.4.
		Assert.Equal(0.4f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Explosions), 3);
		TELROZOAudioManager.StopAudio(eTELROZOAudioChannels.Explosions);
		Assert.DoesNotContain(GameObject.Find("AudioManager").GetComponents<TELROZOAudio>(), a => a.source.isPlaying);

		TELROZOAudioLoader.Instance.Play("NO_SUCH_SOUND", 1);
		Assert.Contains("Audio clip was not found in the project:NO_SUCH_SOUND", Printed);
		// An unknown key prints its name and leaves the source's clip empty.
		Assert.Null(TELROZOAudioLoader.Instance.audio[1].clip);
	}

	[Fact]
	public void ARepeatingSoundStopsWhenItsSourcePlaysAnother()
	{
		Start(Scenes.Boot, "wait 1");
		AudioSource source = TELROZOAudioLoader.Instance.audio[0];
		TELROZOAudioLoader.Instance.Play("COIN", 0);
		Run("wait 1");
		Assert.Equal("coin_counter", source.oneShot.name);
		TELROZOAudioLoader.Instance.Play("PAUSE", 0);
		// oneShot is cleared after PAUSE plays. It stays null a second later, which shows the
		// repeating coin sound no longer sets it again.
		source.oneShot = null;
		Run("wait 1");
		Assert.Null(source.oneShot);
	}

	[Fact]
	public void AnAchievementFromItsTriggerIsSavedAndSentToGooglePlay()
	{
		Start(Scenes.Boot, "frames 2");
		Assert.True(AchievementManager.isReady);
		Inventory.Language = 1;
		SceneManager.LoadScene("_3_GameScene");
		Run("wait 3");
		DBTypes.ACHIEVEMENTS.eID id = DBTypes.ACHIEVEMENTS.eID.The_Conquistador;
		Assert.True(Inventory.HasAchievement(id));
		Assert.Contains(TELROZOAchievements.AchievementByID(id).GoogleID, GooglePlayManager.Instance.Achievements);
		// A save and reload show that the achievement is kept on disk, not only in memory.
		Inventory.SaveInventory();
		Inventory.LoadInventory(true);
		Assert.True(Inventory.HasAchievement(id));
	}

	[Fact]
	public void AchievementsFromStatsAreKeptButNotSentWhileSignedOut()
	{
		GooglePlayConnection.Instance.Disconnect();
		// While signed out, achievements are granted locally, but the cleared list must stay
		// empty.
		GooglePlayManager.Instance.Achievements.Clear();
		// Ten kills earn First_Blood and Fists_Of_Fury but not The_Veteran.
		Inventory.Kills = 10;
		LoseTheBattle();
		Assert.True(Inventory.HasAchievement(DBTypes.ACHIEVEMENTS.eID.First_Blood));
		Assert.True(Inventory.HasAchievement(DBTypes.ACHIEVEMENTS.eID.Fists_Of_Fury));
		Assert.False(Inventory.HasAchievement(DBTypes.ACHIEVEMENTS.eID.The_Veteran));
		Assert.Empty(GooglePlayManager.Instance.Achievements);
	}

	[Fact]
	public void TheLongestChainsScreenshotIsPreviewedAndShared()
	{
		TELROZOLevel.selected_map = 4;
		Start("_3_GameScene", "wait 14");
		// A three-tile chain stores the first screenshot.
		Run(BattleTests.Chain(3), "frames 2");
		Assert.NotNull(TELROZOScreenshots.screenshots[0]);
		TELROZOEvents.OnVictory();
		Run("wait 7");
		while (TELROZOStarAward.queue.Count > 0) Run("call " + TELROZOStarAward.queue[0].name + " OnStarSettled");
		Run("wait 2", "call ScreenShotsPanelPrefab(Clone) PreviewImage 0", "wait 1");
		TELROZOScreenshots panel = Object.FindObjectOfType<TELROZOScreenshots>();
		TELROZOScreenshotShare share = Object.FindObjectOfType<TELROZOScreenshotShare>();
		Assert.NotNull(share.to_share.sprite);
		// The share window shows the same sprite as the panel's first image.
		Assert.Same(panel.screenshot_images[0].sprite, share.to_share.sprite);
		Run("call ScreenShotsSharePrefab(Clone) PostTwitterScreenshot", "wait 1");
		Assert.Contains("twitter post: Check out this sick chain, man!", NativeCalls.Log);
		// Posting logs the tweet text and closes the share window.
		Assert.Null(Object.FindObjectOfType<TELROZOScreenshotShare>());
	}

	[Fact]
	public void ReplayKitRecordsFromTheLevelStartAndTheVictoryScreenSharesIt()
	{
		Start("_1_WorldMap", "wait 3", "click Level_0", "wait 3", "call _4_LevelStart StartReplayKit");
		Assert.True(GKSSLevelStart.replayKitOn);
		Assert.Equal("replay: recording started", NativeCalls.Log.Last());
		// StartReplayKit toggles recording, so a second call stops it.
		Run("call _4_LevelStart StartReplayKit");
		Assert.False(GKSSLevelStart.replayKitOn);
		Assert.Equal("replay: recording stopped", NativeCalls.Log.Last());

		SceneManager.LoadScene("_3_GameScene");
		Run("wait 14");
		// Results are raised directly, so the victory screen opens without a battle being played.
		TELROZOEvents.OnShowResults();
		Run("wait 2", "call LevelVictory(Clone) ShareReplayKitVideo");
		Assert.Equal("replay: share dialog shown", NativeCalls.Log.Last());
	}
}
