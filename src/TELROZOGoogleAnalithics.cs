// The game's analytics: screens, game/IAP/settings/achievement events and purchases.
public static class TELROZOGoogleAnalithics
{
	public static void LogScreen(string screen)
	{
		AnalyticsService.LogScreen(screen);
	}

	public static void CreateGameEvent(eGALabels label, int value = 1, string text = "", bool non_interaction = false)
	{
		// Sends category "Game" with the enum member's name as the action (for example
		// "Revive_Coins"), plus the text and value.
		AnalyticsService.LogEvent("Game", label.ToString(), text, value);
	}

	public static void CreateIAPEvent(eGALabels label, int value, string status, string id = "")
	{
		// Trim drops the space left by an empty id. For example, status "ok" with no id logs "ok",
		// and with id "p1" logs "ok p1".
		AnalyticsService.LogEvent("IAP", label.ToString(), (status + " " + id).Trim(), value);
	}

	public static void CreateSettingsEvent(eGALabels label, int value, string text)
	{
		AnalyticsService.LogEvent("Settings", label.ToString(), text, value);
	}

	public static void CreateAchievementEvent(DBTypes.ACHIEVEMENTS.eID id, int value)
	{
		AnalyticsService.LogEvent("Achievement", id.ToString(), string.Empty, value);
	}

	public static void LogTransaction(string sku, string title, float price, int tax, int shipping)
	{
		AnalyticsService.LogTransaction(sku, title, price, tax, shipping);
	}
}

// Event labels; 6 (coin revive) and 19 (coin store opened from the revive screen) are used by number.
public enum eGALabels
{
	STORY_START,
	REPLAY_LEVEL,
	COMPLETE_LEVEL,
	COMPLETE_STORY,
	Fail,
	Revive_Video,
	/// <summary>
	/// Its position makes it 6, counting up from STORY_START at 0, so inserting or reordering a
	/// member above it changes that number.
	/// </summary>
	Revive_Coins,
	Revive_Cancel,
	Double_Coins,
	Used_Powerup,
	Weapon_Name,
	From_Powerup_NAME,
	IAP_ID,
	LanguageID,
	/// <summary>
	/// Values 14 to 18 have no member; a cast of one prints as its digits, so 15 prints as "15".
	/// </summary>
	From_Revive = 19
}
