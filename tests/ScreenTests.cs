// The battle's screens: story dialogue, Shamus tutorial, game over with revive, victory results, level-up.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test starts the battle scene for a chosen level. It then either raises the game's events
/// directly or calls screen methods by object name, and checks the screen objects and Inventory.
/// </summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// FindObjectOfType returns the first active object of type T, or null when there is none.
	/// Tests use the null result to check that a screen has closed.
	/// </summary>
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	static string Scene => SceneManager.GetActiveScene().name;

	void Battle(int level, params string[] commands)
	{
		TELROZOLevel.selected_map = level;
		// Points are reset here because the level-up tests depend on the count starting at 0.
		PopupLevelup.points_available = 0;
		Start("_3_GameScene", commands);
	}

	// The hero falls as an enemy's blow leaves him (health 0) and the game raises onHeroDied.
	static void HeroDies()
	{
		TELROZOCharacterHero.currentHeroHealth = 0;
		TELROZOEvents.OnHeroDied();
	}

	[Fact]
	public void LevelIntroDialoguePlaysLineByLineAndHandsOverToShamus()
	{
		// Fourteen seconds covers the level intro, so the first story line, id 1, is on screen.
		Battle(0, "wait 14");
		TELROZODialogueBubble bubble = Find<TELROZODialogueBubble>();
		Assert.Equal(1, bubble.CurrentLine.id);
		Assert.Contains("Goblins on the king's road", bubble.GetComponentInChildren<TELROZOGenericBubble>().bubble_text.text);
		Run("call DialogueBubble(Clone) Speak", "wait 2");
		Assert.Equal("GOBLIN", bubble.WhoIsSpeaking);
		Run("call DialogueBubble(Clone) Speak", "wait 2");
		Assert.Equal(3, bubble.CurrentLine.id);
		Run("call DialogueBubble(Clone) Speak", "wait 2");
		Assert.Null(Find<TELROZODialogueBubble>());
		Assert.Equal(50, Find<TELROZOShamusDialogue>().CurrentLine.id);
	}

	// The king's dialogue, started as the battle starts an NPC wave's turn (SHOW_DIALOGUE).
	void KingSpeaks()
	{
		Battle(2, "wait 1");
		TELROZODialogueBubble.StartAtTurn = 520;
		Object.Instantiate(Resources.Load<TELROZODialogueBubble>("Prefabs/DialogueBubble"));
		Run("wait 2", "call DialogueBubble(Clone) Speak", "wait 2");
	}

	[Fact]
	public void DialogueChoiceGoesToTheChosenLineAndItsAwardGivesCoins()
	{
		KingSpeaks();
		TELROZODialogueBubble bubble = Find<TELROZODialogueBubble>();
		Assert.Equal(522, bubble.CurrentLine.id);
		// CurrentText joins the answers with a newline, in order: Answer0 first, then Answer1.
		Assert.Equal("A reward would be welcome, Your Highness.\nIt was my duty, Your Highness.", bubble.CurrentText);
		int coins = Inventory.Coins;
		Run("call Answer0 OnClicked", "wait 2");
		Assert.Equal(521, bubble.CurrentLine.id);
		Assert.Equal(coins + 1000, Inventory.Coins);
		Assert.NotNull(Find<PopupMysteryGiftReceive>());
	}

	[Fact]
	public void OtherAnswerSkipsTheAwardAndSpeakingOnEndsTheDialogue()
	{
		KingSpeaks();
		int coins = Inventory.Coins;
		Run("call Answer1 OnClicked", "wait 2");
		Assert.Equal(525, Find<TELROZODialogueBubble>().CurrentLine.id);
		Run("call DialogueBubble(Clone) Speak", "wait 2");
		Assert.Null(Find<TELROZODialogueBubble>());
		Assert.Equal(coins, Inventory.Coins);
		Assert.Equal(eUDEAState.Idle, UDEA.State);
	}

	// Level 0 as a new player meets it: the story tapped through, Shamus's greeting and the moves, up to the chain he shows.
	void TutorialUpToTheChain()
	{
		// A fixed seed gives the same board every run, so the touched tiles form the chain that
		// Shamus points at.
		Random.InitState(0);
		TELROZOModalBackground.popups_active = 0;
		Battle(0, "wait 14", "call DialogueBubble(Clone) Speak", "wait 2", "call DialogueBubble(Clone) Speak", "wait 2", "call DialogueBubble(Clone) Speak", "wait 3");
		Run("call ShamusGlobal(Clone) OnAdvanceClicked", "wait 2", "call ShamusGlobal(Clone) OnAdvanceClicked", "wait 2");
	}

	[Fact]
	public void TheTutorialChainIsDrawnOnTheTilesShamusShows()
	{
		TutorialUpToTheChain();
		TELROZOShamusDialogue shamus = Find<TELROZOShamusDialogue>();
		Assert.Equal(52, shamus.CurrentLine.id);
		Assert.True(shamus.hand.gameObject.activeSelf);
		Assert.False(shamus.full_screen_advance_obj.activeSelf);
		Run("touch 0,0 1,1 2,2", "wait 1");
		Assert.Equal(20, TELROZOLevel.RemainingMoves);
		Run("touch 0,6 1,6 2,6", "wait 3");
		Assert.Equal(19, TELROZOLevel.RemainingMoves);
		Assert.Equal(53, shamus.CurrentLine.id);
		Assert.False(shamus.hand.gameObject.activeSelf);
		Run("call ShamusGlobal(Clone) OnAdvanceClicked", "wait 3");
		Assert.Null(Find<TELROZOShamusDialogue>());
		Assert.False(TELROZOShamusDialogue.tutorial_active);
	}

	[Fact]
	public void ShamusComesBackTwoMovesLaterToPointAtTheEnemysCounter()
	{
		TutorialUpToTheChain();
		Run("touch 0,6 1,6 2,6", "wait 3", "call ShamusGlobal(Clone) OnAdvanceClicked", "wait 3");
		for (int move = 0; move < 2; move++)
		{
			// Each move waits up to 600 frames for the board to be ready, then plays a three-tile
			// chain. The limit keeps a stalled board from hanging the test.
			for (int f = 0; f < 600 && !BattleTests.Ready; f++) Run("frames 1");
			Run(BattleTests.Chain(3), "wait 3");
		}
		// Shamus is waited for with the same 600-frame limit. If he never comes, the next Find
		// returns null and the test fails.
		for (int f = 0; f < 600 && null == Find<TELROZOShamusDialogue>(); f++) Run("frames 1");
		Run("wait 2");
		TELROZOShamusDialogue shamus = Find<TELROZOShamusDialogue>();
		Assert.Equal(55, shamus.CurrentLine.id);
		// The arrow sits 60 units left of Enemy1Bar and arrow_y_offset units below it.
		Assert.Equal(GameObject.Find("Enemy1Bar").transform.position + new Vector3(-60, -shamus.arrow_y_offset), shamus.arrow.position);
		Run("call ShamusGlobal(Clone) OnAdvanceClicked", "wait 2", "call ShamusGlobal(Clone) OnAdvanceClicked", "wait 3");
		Assert.Null(Find<TELROZOShamusDialogue>());
		Assert.DoesNotContain("Exception", Printed);
	}

	// A Shamus line's HideContinueButton hook: hide=true hides the magic shop's continue button, hide=false shows it.
	[Fact]
	public void ShamusHidesTheContinueButtonWhenHisLineSaysHideAndShowsItOtherwise()
	{
		Battle(0, "wait 14", "call DialogueBubble(Clone) Speak", "wait 2", "call DialogueBubble(Clone) Speak", "wait 2", "call DialogueBubble(Clone) Speak", "wait 3");
		TELROZOShamusDialogue shamus = Find<TELROZOShamusDialogue>();
		GameObject button = HPowerup._instance.continue_button_obj;
		// The CML text parses to one node named HideContinueButton with hide set. SendMessage
		// passes that node to the method of the same name on Shamus's object.
		shamus.SendMessage("HideContinueButton", new MBS.CML("<HideContinueButton>\nhide=true")[0]);
		Assert.False(button.activeSelf);
		shamus.SendMessage("HideContinueButton", new MBS.CML("<HideContinueButton>\nhide=false")[0]);
		Assert.True(button.activeSelf);
	}

	[Fact]
	public void GameOverRevivesForCoinsAtTheNextCostAndOnceByVideo()
	{
		Battle(0, "wait 1");
		HeroDies();
		Run("wait 1");
		// The first revive costs 500. Coins fall to 500 after it, so the test expects 1000 coins
		// at the start.
		Assert.Equal("500", Find<TELROZOLevelGameOver>().revive_cost.text);
		Run("call GameOver(Clone) OnCloseGameOverScreenClick", "wait 1");
		Assert.Equal(500, Inventory.Coins);
		Assert.Equal(TELROZOCharacterHero.TotalHealth, TELROZOCharacterHero.currentHeroHealth);
		Assert.False(TELROZOLevel.isGameOver);
		Assert.Null(Find<TELROZOLevelGameOver>());

		// The second death raises the price to 1000. Paying by video instead restores half of
		// TotalHealth and grants the thanks achievement, and the coins stay at 500.
		HeroDies();
		Run("wait 1");
		Assert.Equal("1000", Find<TELROZOLevelGameOver>().revive_cost.text);
		Assert.True(Find<TELROZOLevelGameOver>().video_rewards_button.interactable);
		Run("call GameOver(Clone) OnCloseGameOverScreenClickVideo", "wait 1");
		Assert.Contains("[ads] rewarded video 'DefaultRewardedVideo' watched to the end", Printed);
		Assert.Equal(TELROZOCharacterHero.TotalHealth / 2, TELROZOCharacterHero.currentHeroHealth);
		Assert.True(Inventory.HasAchievement(DBTypes.ACHIEVEMENTS.eID.The_Game_Developer_Thanks));
		Assert.Equal(500, Inventory.Coins);

		HeroDies();
		Run("wait 1");
		TELROZOLevelGameOver screen = Find<TELROZOLevelGameOver>();
		// Once the one video revive is used, the third death leaves the video button and its
		// half-power marker off.
		Assert.False(screen.video_rewards_button.interactable);
		Assert.False(screen.HalfPowerObject.activeSelf);
	}

	[Fact]
	public void GameOverShortOfCoinsOpensTheCoinStoreAndGivingUpLeavesForTheMap()
	{
		Battle(0, "wait 1");
		// 100 coins is below the 500 revive price, so the store opens and the game stays over.
		Inventory.Coins = 100;
		HeroDies();
		Run("wait 1", "call GameOver(Clone) OnCloseGameOverScreenClick", "wait 1");
		Assert.NotNull(Find<GKSIAP>());
		Assert.Equal(100, Inventory.Coins);
		Assert.True(TELROZOLevel.isGameOver);
		Assert.NotNull(Find<TELROZOLevelGameOver>());
		Run("call GameOver(Clone) OnGiveUp", "wait 2");
		// Giving up loads the map through the loading scene, and after two seconds either scene
		// can be active, so both are accepted.
		Assert.Contains(Scene, new[] { "_2_LoadScene", "_1_WorldMap" });
		Assert.Contains("Revive_Cancel", Printed);
	}

	// A won level: its score and XP as the battle made them, then the game raises onVictory.
	void Win(int score, int xp)
	{
		TELROZOLevel.currentScore = score;
		TELROZOLevel.level_xp = xp;
		// The score and XP must be set before the event because the victory screen reads them.
		// Seven seconds lets the count finish.
		TELROZOEvents.OnVictory();
		Run("wait 7");
	}

	[Fact]
	public void VictoryCountsTheScoreAwardsStarsAndCoinsAndTheVideoDoublesThem()
	{
		Battle(0, "wait 1");
		Win(6000, 0);
		Assert.Equal(1, Inventory.StagesUnlocked);
		// A score of 6000 earns 2 stars and is saved as the level's best.
		Assert.Equal(2, Inventory.LevelStars(0));
		Assert.Equal(6000, Inventory.LevelScore(0));
		Assert.Equal(1000 + TELROZOLevelVictory.gold_bonus, Inventory.Coins);
		TELROZOLevelVictory screen = Find<TELROZOLevelVictory>();
		Assert.True(screen.video_rewards_object.activeSelf);
		Run("call LevelVictory(Clone) WatchVideo", "wait 3");
		// The video pays gold_bonus a second time, records one use in Doubler and hides its
		// button.
		Assert.Equal(1000 + 2 * TELROZOLevelVictory.gold_bonus, Inventory.Coins);
		Assert.Equal(1, Inventory.Doubler);
		Assert.False(screen.video_rewards_object.activeSelf);
		Run("call LevelVictory(Clone) OnCloseGameOverScreenClick", "wait 4");
		Assert.Equal("_1_WorldMap", Scene);
	}

	[Fact]
	public void VictoryWithMovesLeftGivesTheirBonusWithTheLevelsCoins()
	{
		Battle(0, "wait 1");
		Win(6000, 0);
		// On a first win the bonus is 500 plus 1000 for each of the level's Moves. For example,
		// with 20 moves: 500 + 20000 = 20500 bonus, and coins end at 21500.
		Assert.Equal(500 + DB.LEVEL_DATA[0].Moves * 1000, TELROZOLevelVictory.gold_bonus);
		Assert.Equal(1000 + TELROZOLevelVictory.gold_bonus, Inventory.Coins);
		Assert.Equal("x " + TELROZOLevelVictory.gold_bonus, Find<TELROZOLevelVictory>().loot_gold_text.text);
	}

	[Fact]
	public void SkippingTheVictoryCountShowsTheEndAndCreditsTheCoins()
	{
		Battle(0, "wait 1");
		TELROZOLevel.currentScore = 6000;
		TELROZOEvents.OnVictory();
		// Four seconds stops partway through the count, while the skip button is still shown.
		Run("wait 4");
		TELROZOLevelVictory screen = Find<TELROZOLevelVictory>();
		Assert.True(screen.star_screen_skip_button.gameObject.activeSelf);
		Run("call LevelVictory(Clone) SkipTheEntireThing", "wait 2");
		// Skipping still pays the full amount: the 1000 start plus the 500 and per-move bonus.
		Assert.Equal(1000 + 500 + DB.LEVEL_DATA[0].Moves * 1000, Inventory.Coins);
		Assert.Equal("x " + TELROZOLevelVictory.gold_bonus, screen.loot_gold_text.text);
		Assert.True(screen.continue_button.activeSelf);
		Assert.DoesNotContain("Exception", Printed);
		Assert.DoesNotContain("Invalid audio clip key", Printed);
	}

	[Fact]
	public void WithoutAVideoToShowTheVideoButtonsStayOffAndShamusSaysSo()
	{
		// This static outlives the test, so finally restores it even when an assert fails.
		AdService.RewardedVideoAvailable = false;
		try
		{
			Battle(0, "wait 1");
			HeroDies();
			Run("wait 1");
			Assert.False(Find<TELROZOLevelGameOver>().video_rewards_button.interactable);
			Run("call GameOver(Clone) OnCloseGameOverScreenClick", "wait 1");
			// The revive comes first so that a video button is also checked on the victory screen.
			Win(100, 0);
			Assert.False(Find<TELROZOLevelVictory>().video_rewards_object.activeSelf);
			int coins = Inventory.Coins;
			Run("call LevelVictory(Clone) WatchVideo", "wait 2");
			Assert.Equal(coins, Inventory.Coins);
			// With no video to show, WatchVideo pays nothing and Shamus says his VideoDidntPlay
			// line.
			Assert.Equal(DB.SHAMUSDATA[0].VideoDidntPlay, Find<TELROZOShamusDialogue>().CurrentLine.id);
		}
		finally
		{
			AdService.RewardedVideoAvailable = true;
		}
	}

	[Fact]
	public void VictoryKeepsTheBetterStarsAndScoreAndGivesTheReplayCoins()
	{
		// The stored record beats this win on stars, score and XP, so each value must stay as it
		// was.
		Inventory.SetLevelStars(0, 3);
		Inventory.SetLevelScore(0, 20000);
		Inventory.SetLevelXP(0, 500);
		Battle(0, "wait 1");
		Win(400, 100);
		Assert.Equal(3, Inventory.LevelStars(0));
		Assert.Equal(20000, Inventory.LevelScore(0));
		Assert.Equal(500, Inventory.LevelXP(0));
		// A replay adds 100 in place of the first win's 500, plus the same 1000 for each move.
		Assert.Equal(1000 + 100 + DB.LEVEL_DATA[0].Moves * 1000, Inventory.Coins);
	}

	[Fact]
	public void LevelUpAfterVictoryRaisesTheChosenStatAndLoadsTheMap()
	{
		Battle(0, "wait 1");
		// 1200 XP takes the hero to level 2. The victory screen's close button then opens the
		// level-up popup.
		Win(100, 1200);
		Assert.Equal(2, Inventory.Level);
		Run("call LevelVictory(Clone) OnCloseGameOverScreenClick", "wait 1");
		PopupLevelup popup = Find<PopupLevelup>();
		Assert.Equal("Level 2!", popup.level_text.text);
		Assert.Equal("+20 Health", popup.upgrade_hp_text.text);
		// Stat 2 raises LevelHP. The other test shows stat 0 raises LevelAtt. The choice is saved,
		// as the reload below checks.
		Run("call LevelUpScreen(Clone) OnWindowLoaded", "call LevelUpScreen(Clone) SelectStat 2", "wait 5");
		Assert.Equal(1, Inventory.LevelHP);
		Assert.Equal(0, Inventory.LevelAtt + Inventory.LevelDef);
		Assert.Equal("_1_WorldMap", Scene);
		Inventory.LoadInventory(true);
		Assert.Equal(1, Inventory.LevelHP);
		Assert.False(Inventory.ShamusFirstLvlUp);
	}

	[Fact]
	public void LevelUpWithoutPointsStillGivesOne()
	{
		Battle(0, "wait 1");
		// Battle left points_available at 0, yet choosing a stat still adds one point and the
		// count stays at 0.
		TELROZOEvents.OnShowLevelUp();
		Run("wait 1", "call LevelUpScreen(Clone) SelectStat 0", "wait 1");
		Assert.Equal(1, Inventory.LevelAtt);
		Assert.Equal(0, PopupLevelup.points_available);
	}
}
