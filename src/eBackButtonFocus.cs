// Which screen the Android back button belongs to (BackButtonScanner.current_focus).
public enum eBackButtonFocus
{
	NONE,
	MainMenu,
	WorldMapMenu,
	Map,
	LevelStart,
	Armoury,
	MagicShop,
	Tavern,
	Credits,
	IAPScreen,
	MysteryGiftPopup,
	GamePlay
}
