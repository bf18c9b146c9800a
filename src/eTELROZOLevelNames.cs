// Scene names; the in-scene panels switched by TELROZOEvents.OnSelectScene are named after them too.
public enum eTELROZOLevelNames
{
	_0_MenuScene,
	_1_WorldMap,
	_2_LoadScene,
	_3_GameScene,
	_4_LevelStart,
	_5_LanguageSelect,
	_6_PostLast,
	Config_0_WeaponEquip,
	Config_1_MagicSelect
}
