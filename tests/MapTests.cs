// The world map's jobs: title menu, credits, settings, language, level start, armoury, magic shop, tavern,
// loading scene, mystery gift, reminder, coin store, end of game, back button and the save.
using System.Linq;
using MBS;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test builds on Map, which boots the game and lands on the world map, and then sends text
/// commands by object name. It checks the active scene, objects found by name and Inventory fields,
/// often after rereading the save.
/// </summary>
public class MapTests : GameTest
{
	/// <summary>
	/// Static fields live for the whole test run, so every test sets these before its scene starts.
	/// Nothing left over from an earlier test can change the result, and with parallel tests turned
	/// off only one test touches them at a time.
	/// </summary>
	public MapTests()
	{
		TELROZOLevel.load_main_menu = true;
		HEquipment.equipped_weapon = null;
		TELROZOLevelLoader.level_to_load = eTELROZOLevelNames._1_WorldMap;
		// With this false, a purchase fails. ACoinPackIsCreditedOnlyWhenPaid sets it per case to
		// test both outcomes.
		AndroidInAppPurchaseManager.TestPaid = false;
		Inventory.FirstIntroMessage = false;
	}

	// The boot scene (a returning player's: no intro) and then the world map with its title menu.
	void Map(params string[] commands)
	{
		// The commands run only after the two-second wait, so each one finds the map objects
		// already loaded.
		Start(Scenes.Boot, "wait 2");
		Run(commands);
	}

	static string Scene => SceneManager.GetActiveScene().name;
	static GameObject Find(string name) => GameObject.Find(name);
	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so Text then throws and fails
	/// the test instead of comparing against null.
	/// </summary>
	static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

	[Fact]
	public void PlayStartsTheFirstBattleForANewPlayer()
	{
		// No level is unlocked here, so Play counts the player as new: it plays the intro movie
		// and goes straight into the battle scene.
		Map("call _0_MenuScene LoadLevel", "wait 4");
		Assert.Contains("Intro_Small.mp4", Handheld.moviesPlayed);
		Assert.Equal("_3_GameScene", Scene);
	}

	[Fact]
	public void PlayOpensTheMapForAReturningPlayer()
	{
		// Unlocking one level turns the player into a returning one, so the same LoadLevel call
		// stays on the map and only hides the menu.
		Inventory.UnlockLevel(1);
		Map("call _0_MenuScene LoadLevel", "wait 2");
		Assert.Equal("_1_WorldMap", Scene);
		Assert.Null(Find("_0_MenuScene"));
		// Escape acts on whichever screen holds the focus, so the focus must have moved to the
		// map.
		Assert.Equal(eBackButtonFocus.Map, BackButtonScanner.current_focus);
	}

	[Fact]
	public void CreditsOpenAndBackClosesThem()
	{
		Map("call _0_MenuScene ShowCredits");
		Assert.NotNull(Find("Credits(Clone)"));
		Assert.Equal(eBackButtonFocus.Credits, BackButtonScanner.current_focus);
		// Escape goes through BackButtonScanner. It closes the credits only because they hold the
		// focus, and the focus then falls back to the main menu.
		Run("key Escape", "frames 2");
		Assert.Null(Find("Credits(Clone)"));
		Assert.Equal(eBackButtonFocus.MainMenu, BackButtonScanner.current_focus);
	}

	[Fact]
	public void AVolumeChangeIsSavedWhenTheSettingsClose()
	{
		// The music slider drives the Ambient channel at once. The saved BGVolume is checked only
		// after the panel closes.
		Map("call _0_MenuScene LoadOptionsPanel", "frames 2", "call music_vol set_value 0.25");
		Assert.Equal(0.25f, TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient));
		Assert.Equal(" v 1.0.4", Text("version"));
		// The panel is destroyed only after both calls. LoadInventory(true) rereads the save, so
		// the check passes only if closing the panel wrote the volume to disk.
		Run("call Options(Clone) CloseOptionsPanel", "call Options(Clone) SlidingWindowClosed", "frames 2");
		Assert.Null(Find("Options(Clone)"));
		Inventory.LoadInventory(true);
		Assert.Equal(0.25f, Inventory.BGVolume);
	}

	[Fact]
	public void TheIntroMovieFromTheSettingsGivesTheSoundItsVolumeBack()
	{
		Map("call _0_MenuScene LoadOptionsPanel", "frames 2", "call music_vol set_value 0.5", "call Options(Clone) ShowIntroMovie", "wait 5");
		Assert.Contains("Intro_Small.mp4", Handheld.moviesPlayed);
		// The slider was set to 0.5 before the movie, yet the listener volume must come back as 1.
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void ChoosingALanguageSavesItAndReturnsToTheMenu()
	{
		Map("call _0_MenuScene LoadOptionsPanel", "frames 2", "call Options(Clone) LoadLanguageSelectScene", "wait 2");
		Assert.Equal("_5_LanguageSelect", Scene);
		// Clicking the flag selects Spanish. ReturnToMainMenu then loads the map with the menu
		// shown.
		Run("click Language_es", "call LanguageScreen ReturnToMainMenu", "wait 2");
		Assert.Equal(DTranslation.eLanguage.es, DTranslation.language);
		Assert.Equal("_1_WorldMap", Scene);
		Assert.NotNull(Find("_0_MenuScene"));
		Run("click Level_0", "frames 2");
		// The Level_0 node shows its number counted from 1, so "Level 1" reads "Nivel 1" once
		// Spanish is on.
		Assert.Equal("Nivel 1", Text("level_text"));
		Inventory.LoadInventory(true);
		// Language is saved as the enum's int value.
		Assert.Equal((int)DTranslation.eLanguage.es, Inventory.Language);
	}

	[Fact]
	public void AMapNodeOpensItsLevelStartAndALockedOneDoesNot()
	{
		// A fresh save unlocks no level past the first, so clicking Level_1 must leave the level
		// start closed.
		Map("click Level_1", "frames 2");
		Assert.False(GKSSLevelStart.IsOpen);
		Run("click Level_0", "frames 2");
		Assert.True(GKSSLevelStart.IsOpen);
		Assert.Equal("Level 1", Text("level_text"));
		Assert.Equal("Defeat 2 monsters", Text("goal_text"));
		Assert.Equal("x2", Text("count"));
		// CloseLevelSelect 0 closes the panel by starting the level.
		Run("call _4_LevelStart CloseLevelSelect 0", "wait 3");
		Assert.Equal("_3_GameScene", Scene);
	}

	[Fact]
	public void UnlockingALevelOnlyRaises()
	{
		Inventory.UnlockLevel(5);
		Inventory.UnlockLevel(2);
		// UnlockLevel keeps the highest value: after 5 and then 2, the count stays 5.
		Assert.Equal(5, Inventory.StagesUnlocked);
	}

	[Fact]
	public void AWeaponIsBoughtUpgradedEquippedAndSold()
	{
		// The rusty sword is the armoury's first card, Item0.
		DBTypes.WEAPONS sword = DB.WEAPONS.RUSTYSWORD;
		Inventory.Coins = 2000;
		// Inventory.Weapons.Int holds the weapon's level: 0 not owned, 1 bought, 2 upgraded once.
		// Starting from 2000 coins, the buy costs sword.cost and the upgrade costs
		// upgradeCostAmount[0].
		Map("click Level_0", "frames 2", "call _4_LevelStart ShowArmourEquipSscreen", "wait 1", "click Item0");
		Assert.Equal(1, Inventory.Weapons.Int(sword.ID));
		Assert.Equal(2000 - sword.cost, Inventory.Coins);
		Run("click Ceiling_Button_Right", "click Item0");
		Assert.Equal(2, Inventory.Weapons.Int(sword.ID));
		Assert.Equal(2000 - sword.cost - sword.upgradeCostAmount[0], Inventory.Coins);
		// Equip mode is turned on first, then the card is picked, then the back button leaves the
		// screen.
		Run("click equip_button", "click Item0", "call pagination OnBackClicked", "wait 1");
		Assert.Equal(sword.ID, Inventory.SelectedWeapon);
		int coins = Inventory.Coins;
		// The static equipped weapon is set to FISTS before Sell runs. The check only asks for
		// more coins than before, not for a set refund.
		HEquipment.equipped_weapon = DB.WEAPONS.FISTS;
		Run("call _4_LevelStart ShowArmourEquipSscreen", "wait 1", "call Item0 Sell");
		Assert.Equal(0, Inventory.Weapons.Int(sword.ID));
		Assert.True(Inventory.Coins > coins);
	}

	[Fact]
	public void AWeaponWithoutCoinsOpensTheStore()
	{
		Inventory.Coins = 100;
		// 100 coins is below the sword's price. The click buys nothing, and the coin store, found
		// as a GKSIAP object, opens instead.
		Map("click Level_0", "frames 2", "call _4_LevelStart ShowArmourEquipSscreen", "wait 1", "click Item0", "frames 2");
		Assert.Equal(0, Inventory.Weapons.Int(DB.WEAPONS.RUSTYSWORD.ID));
		Assert.Equal(100, Inventory.Coins);
		Assert.NotNull(Object.FindObjectOfType<GKSIAP>());
		Run("wait 1", "click close_button", "wait 1");
		Assert.Null(Object.FindObjectOfType<GKSIAP>());
	}

	[Theory]
	[InlineData(10000, true)]
	[InlineData(0, false)]
	public void BuyingAPowerupFillsASlotOrOpensTheStore(int coins, bool paid)
	{
		DBTypes.POWERUPS p = DB.POWERUPS[0];
		p.Unlock();
		Inventory.Coins = coins;
		Map("click Level_0", "frames 2", "call _4_LevelStart ShowMagicEquipSscreen", "wait 1", "click PowerupSelectPrefab(Clone)", "frames 2");
		// Unlocking puts 1 in stock. A paid click raises it to 2 and costs p.Cost(): with 10000
		// coins, 10000 - p.Cost() is left. With 0 coins nothing changes and the store opens.
		Assert.Equal(paid ? 2 : 1, Inventory.Stock.Int(p.ID));
		Assert.Equal(paid ? coins - p.Cost() : coins, Inventory.Coins);
		Assert.Equal(!paid, null != Object.FindObjectOfType<GKSIAP>());
		if (!paid)
		{
			Run("wait 1", "click close_button", "wait 1");
			Assert.Null(Object.FindObjectOfType<GKSIAP>());
			return;
		}
		Run("call pagination OnContinueClicked", "wait 3");
		// Continue saves the chosen powerup's ID as EQ0 in the save's Data node, then loads the
		// battle.
		Assert.Equal(p.ID, Inventory.inventory.GetFirstNodeOfType("Data").String("EQ0"));
		Assert.Equal("_3_GameScene", Scene);
	}

	// The cards all have one name; an unpaid top-up of a slotted spell opens the store and leaves the slots as they were.
	[Fact]
	public void FourSpellsFillFourSlotsAndAnUnpaidTopUpShiftsNone()
	{
		foreach (DBTypes.POWERUPS p in DB.POWERUPS) p.Unlock();
		Inventory.Coins = 20000;
		// 20000 coins covers all four buys. Coins are set to 0 only for the repeat click on card
		// #2, so that click must open the store.
		Map("click Level_0", "frames 2", "call _4_LevelStart ShowMagicEquipSscreen", "wait 1", "click PowerupSelectPrefab(Clone)#2");
		Inventory.Coins = 0;
		Run("click PowerupSelectPrefab(Clone)#2", "wait 1", "click close_button", "wait 1");
		Inventory.Coins = 20000;
		Run("click PowerupSelectPrefab(Clone)#3", "click PowerupSelectPrefab(Clone)#4", "click PowerupSelectPrefab(Clone)#1");
		string[] slots = HPowerup._instance.element_parent.GetComponentsInChildren<UIPowerupElement>().Select(e => e.description.text + " " + e.counter.text).ToArray();
		// Slots are read in element_parent's child order. Each card got one paid buy on top of its
		// unlocked stock of 1 and the unpaid click added none, so every counter reads 2.
		Assert.Equal(new[] { "Ice Boost 2", "Fire Boost 2", "Lightning Boost 2", "Berserker 2" }, slots);
	}

	[Fact]
	public void TheTavernTalkWithAChoiceRunsAndLeavingReturnsToTheMap()
	{
		Inventory.UnlockLevel(3);
		int coins = Inventory.Coins;
		// Level_3 is the tavern node. Opening it raises StagesUnlocked from 3 to 4, as checked
		// next.
		Map("click Level_3", "wait 5");
		Assert.Equal("The Rusty Tankard", Text("tavern_title_text"));
		Assert.Equal(4, Inventory.StagesUnlocked);
		Run("wait 2", "call TavernPrefab(Clone) MakeChoice 1", "wait 3", "call MysteryGiftReceive(Clone) OnCloseClicked", "wait 1");
		// Choice 1 pays 500 coins through the mystery gift popup, which has to be closed before
		// the talk goes on.
		Assert.Equal(coins + 500, Inventory.Coins);
		Run("call TavernPrefab(Clone) ContinueSpeaking", "wait 3", "call TavernPrefab(Clone) SpeakNext", "wait 5");
		Assert.False(TELROZOTavern.tavern_open);
		// Leaving the tavern marks its level as won and gives the focus back to the map.
		Assert.True(Inventory.LevelWon(3));
		Assert.Equal(eBackButtonFocus.Map, BackButtonScanner.current_focus);
	}

	[Fact]
	public void TheLoadingSceneLoadsItsTargetAndResetsIt()
	{
		TELROZOLevelLoader.level_to_load = eTELROZOLevelNames._6_PostLast;
		// The counter is read before the scene starts. The text shown is "loading_" plus that
		// value, for example loading_3 if it was 3.
		int shown = TELROZOLevelLoader.loadingTextCounter;
		Start("_2_LoadScene");
		TextMeshProUGUI text = Object.FindObjectOfType<TELROZOLevelLoader>().loadingText.GetComponent<TextMeshProUGUI>();
		Run("frames 3");
		Assert.Equal(DB.COPY["loading_" + shown].copy, text.text);
		Assert.Equal("_6_PostLast", Scene);
		// Once the target scene has loaded, the loader's target goes back to the world map.
		Assert.Equal(eTELROZOLevelNames._1_WorldMap, TELROZOLevelLoader.level_to_load);
	}

	[Fact]
	public void TheMysteryBoxGivesItsGiftOnlyWhenDue()
	{
		// A timer far in the future means the gift is not due, so clicking the box opens no popup.
		Inventory.MysteryTimer = long.MaxValue / 2;
		Map("click MysteryBox", "frames 2");
		Assert.Null(Object.FindObjectOfType<PopupMysteryGiftReceive>());
		Inventory.MysteryTimer = 0;
		// The whole save is turned into a string so that any change the gift makes, whatever its
		// reward, shows up as a difference.
		string before = Inventory.inventory.ToString(true);
		Run("frames 1", "click MysteryBox", "wait 2", "call MysteryGiftReceive(Clone) OnCloseClicked", "wait 1");
		Assert.NotEqual(before, Inventory.inventory.ToString(true));
		// After a gift, the next one is scheduled later than the NTP clock's current time.
		Assert.True(Inventory.MysteryTimer > GKSNTP.Instance.CurrentTime);
		Assert.Equal(1, Inventory.NotificationPrompt);
	}

	// The popup with that reward forced, received and closed; the coins before it.
	int ReceiveGift(string reward, string qty)
	{
		// The coins are read before the popup spawns, so callers compare the total against this
		// value.
		int coins = Inventory.Coins;
		cmlData gift = new cmlData(0);
		gift.Set("reward", reward);
		gift.Set("qty", qty);
		PopupMysteryGiftReceive.SpawnInstance(gift, false);
		Run("wait 1", "call MysteryGiftReceive(Clone) OnCloseClicked", "wait 1");
		return coins;
	}

	[Fact]
	public void AForcedGiftCreditsItsCoins()
	{
		Map();
		int coins = ReceiveGift("coins", "700");
		Assert.Equal(coins + 700, Inventory.Coins);
	}

	[Fact]
	public void AWeaponGiftWithNoWeaponForTheHerosLevelGivesCoins()
	{
		Map();
		// Level 0 with reward "weapon" sets up a hero with no weapon for his level. The gift is
		// then paid as GetCoins() coins.
		Inventory.Level = 0;
		int coins = ReceiveGift("weapon", "0");
		Assert.Equal(coins + PopupMysteryGiftReceive.GetCoins(), Inventory.Coins);
	}

	[Fact]
	public void AReminderIsScheduledOnQuitAfterAGift()
	{
		// With the prompt already at 1, receiving a gift turns on scheduleNotificationOnExit, and
		// quitting prints the scheduled reminder.
		Inventory.NotificationPrompt = 1;
		Inventory.MysteryTimer = 0;
		Map("frames 1", "click MysteryBox", "wait 2", "call MysteryGiftReceive(Clone) OnCloseClicked", "wait 1");
		Assert.True(GKSNTP.Instance.scheduleNotificationOnExit);
		Run("quit");
		Assert.Contains("notification scheduled in", Printed);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ACoinPackIsCreditedOnlyWhenPaid(bool paid)
	{
		AndroidInAppPurchaseManager.TestPaid = paid;
		Map();
		int coins = Inventory.Coins;
		Inventory.ShowInAppPurchaseDialog();
		Run("frames 2");
		// GameObject.Find sees only active objects, so this checks that no active object named
		// "disabled" is shown over the packs.
		Assert.Null(Find("disabled"));
		Run("click Pack0", "wait 5");
		// Only a paid purchase adds DB.IAP[0].reward and consumes the purchase. An unpaid one
		// prints the IAP error and leaves the coins as they were.
		Assert.Equal(paid ? coins + DB.IAP[0].reward : coins, Inventory.Coins);
		Assert.Contains(paid ? "billing: consume" : "IAP_ID/Error", Printed);
		if (paid) return;
		// A failed purchase makes Shamus say his AppStoreError line, and Escape then closes the
		// store.
		Assert.Equal(DB.SHAMUSDATA[0].AppStoreError, Object.FindObjectOfType<TELROZOShamusDialogue>().CurrentLine.id);
		Run("key Escape", "wait 2");
		Assert.Null(Object.FindObjectOfType<GKSIAP>());
	}

	[Fact]
	public void TheEndOfTheGameLeadsToTheMainMenu()
	{
		Map();
		// The end scene is loaded directly, without playing up to it.
		SceneManager.LoadScene("_6_PostLast");
		Run("frames 2");
		Assert.Equal(DB.COPY["end_of_game_screen"].copy, Text("the_text"));
		Run("call EndOfGame LoadMainMenu", "wait 2");
		Assert.Equal("_1_WorldMap", Scene);
		Assert.NotNull(Find("_0_MenuScene"));
	}

	[Fact]
	public void BackActsOnTheScreenThatHasTheFocus()
	{
		Inventory.UnlockLevel(1);
		// Play hides the menu and the node opens the level start. The first Escape closes only the
		// level start, and the menu stays hidden.
		Map("call _0_MenuScene LoadLevel", "wait 2", "click Level_0", "frames 2", "key Escape", "wait 1");
		Assert.False(GKSSLevelStart.IsOpen);
		Assert.Null(Find("_0_MenuScene"));
		// The second Escape has the map's focus, so it brings back the menu and does not quit.
		Run("wait 1", "key Escape", "frames 2");
		Assert.NotNull(Find("_0_MenuScene"));
		Assert.False(UnityHost.QuitRequested);
		// The third Escape, with the menu's focus, asks to quit.
		Run("wait 1", "key Escape", "frames 1");
		Assert.True(UnityHost.QuitRequested);
	}

	[Fact]
	public void ASavedValueIsSeenAfterAFreshLoad()
	{
		Inventory.Coins = 4321;
		Inventory.UnlockLevel(7);
		Inventory.SaveInventory();
		// Reset followed by LoadInventory(true) forces the values to come back from disk rather
		// than from memory.
		UnityHost.Reset();
		Inventory.LoadInventory(true);
		Assert.Equal(4321, Inventory.Coins);
		Assert.Equal(7, Inventory.StagesUnlocked);
	}
}
