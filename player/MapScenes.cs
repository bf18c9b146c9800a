// The scene table's world-map rows (map, title menu, level start, armoury, stores), the loading, language and
// end-of-game scenes, and the prefabs of these screens.
using System;
using MBS;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The title menu's developer switch, as a developer build sets it in the inspector (the player's --developer).
	public static bool Developer;

	/// <summary>
	/// This registers the map-side scene builders and prefab fillers in the shared tables. The
	/// static constructor calls it after AddScreens and before AddDev.
	/// </summary>
	static partial void AddMap()
	{
		table["_1_WorldMap"] = BuildWorldMap;
		// The loading scene is a single LevelLoader, and its loadingText object gets a
		// TextMeshProUGUI component.
		table["_2_LoadScene"] = () => Add<TELROZOLevelLoader>("LevelLoader").loadingText.AddComponent<TextMeshProUGUI>();
		table["_5_LanguageSelect"] = BuildLanguageSelect;
		table["_6_PostLast"] = () => Add<TELROZOEndOfGame>("EndOfGame");

		// The store console's price list for the game's coin packs.
		for (int i = 0; i < DB.IAP.Length; i++)
		{
			// Prices are formatted with two decimals in the invariant culture, so 0.99 becomes
			// "$0.99" and 4.5 becomes "$4.50" on any machine locale. A repeated googleid
			// overwrites the earlier entry.
			AndroidInAppPurchaseManager.StorePrices[DB.IAP[i].googleid] = "$" + DB.IAP[i].price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		}

		prefabs["Prefabs/Options"] = c =>
		{
			// The pattern test both checks the type and binds it. Any other component made at this
			// path is left as it is.
			if (!(c is TELROZOSettingsWindow w)) return;
			w.Focus = eBackButtonFocus.WorldMapMenu;
			w.language_select_scene = eTELROZOLevelNames._5_LanguageSelect;
			w.button_positions = new[] { Layout(), Layout(), Layout() };
			// A void persistent listener calls the handler with no arguments, so the slider's new
			// value is not passed to it.
			UnityEventTools.AddVoidPersistentListener(w.music_vol.onValueChanged, w.OnBGVolumeChanged);
			UnityEventTools.AddVoidPersistentListener(w.sound_effects_vol.onValueChanged, w.OnSFXVolumeChanged);
		};
		prefabs["Screens/Config_1_MagicSelect"] = c =>
		{
			if (!(c is HPowerup p)) return;
			p.Focus = eBackButtonFocus.MagicShop;
			p.powerup_item_view = null;
		};
		prefabs["Prefabs/GKSIAP"] = c =>
		{
			if (!(c is GKSIAP iap)) return;
			iap.Focus = eBackButtonFocus.IAPScreen;
			iap.close_button.gameObject.AddComponent<TELROZOSheetAudio>().clip_id = "QUIT";
			UnityEventTools.AddVoidPersistentListener(iap.close_button.onClick, iap.OnCloseClicked);
			iap.coins = new GKSIAPDATA[4];
			// Each pack's button calls OnPurchaseClicked with its own index, so Pack2 calls
			// OnPurchaseClicked(2). Its child paths name the blank objects behind the fields of
			// that pack's GKSIAPDATA.
			for (int i = 0; i < 4; i++)
			{
				string pack = "Prefabs/GKSIAP/Pack" + i;
				Transform parent = Part<Button>(pack, iap.transform).transform;
				UnityEventTools.AddIntPersistentListener(parent.GetComponent<Button>().onClick, iap.OnPurchaseClicked, i);
				iap.coins[i] = new GKSIAPDATA
				{
					price = Part<TextMeshProUGUI>(pack + "/price", parent), price_locked = Part<TextMeshProUGUI>(pack + "/price_locked", parent),
					label_text = Part<TextMeshProUGUI>(pack + "/label", parent), reward_text = Part<TextMeshProUGUI>(pack + "/reward", parent),
					ribbon = Part<Transform>(pack + "/ribbon", parent).gameObject, disabled_button = Part<Transform>(pack + "/disabled", parent).gameObject
				};
				// The disabled overlay of every pack starts hidden.
				iap.coins[i].disabled_button.SetActive(false);
			}
		};
		prefabs["Prefabs/MysteryGiftReceive"] = c =>
		{
			if (!(c is PopupMysteryGiftReceive g)) return;
			g.all_item_sprites = new[] { Resources.Load<Sprite>("Items/unknown"), Resources.Load<Sprite>("Items/COIN") };
			// Row 0 of WEAPONS is skipped, so row i fills slot i-1. With 5 rows, rows 1 to 4 fill
			// slots 0 to 3.
			g.weapon_sprites = new Sprite[DB.WEAPONS.Length - 1];
			for (int i = 1; i < DB.WEAPONS.Length; i++) g.weapon_sprites[i - 1] = Resources.Load<Sprite>("Items/" + DB.WEAPONS[i].ID);
		};
		prefabs["Prefabs/TavernPrefab"] = c =>
		{
			if (!(c is TELROZOTavern t)) return;
			t.hero_text = Part<TextMeshProUGUI>("Prefabs/TavernPrefab/hero_text", t.hero_text_obj.transform);
			t.hero_responses_obj = new RectTransform[3];
			// The three response texts go under hero_response_obj, and their RectTransforms are
			// kept in hero_responses_obj.
			for (int i = 0; i < 3; i++) t.hero_responses_obj[i] = Part<TextMeshProUGUI>("Prefabs/TavernPrefab/response" + i, t.hero_response_obj.transform).rectTransform;
			Part<mbsPagination>("Prefabs/TavernPrefab/pagination", t.transform);
			Resources.Load<Barkeep>("Barkeep/barkeep");
		};
	}

	/// <summary>
	/// This is a layout with no buttons and no exclusions.
	/// </summary>
	static TELROZOSettingsWindow.ButtonLayoutArray Layout()
	{
		return new TELROZOSettingsWindow.ButtonLayoutArray { Buttons = new TELROZOSettingsWindow.ButtonLayout[0], exclusions = new GameObject[0] };
	}

	// A part of a prefab: a blank object made as the prefabs are, placed under the prefab's object.
	static T Part<T>(string path, Transform parent) where T : Component
	{
		T part = Resources.Load<T>(path);
		// worldPositionStays is false, so the part keeps its local position under the new parent.
		part.transform.SetParent(parent, false);
		return part;
	}

	static void BuildWorldMap()
	{
		Transform canvas = Add<Canvas>("Canvas").transform;
		// The level start is built before the map, so map.level_start can be swapped to it. Use
		// destroys the blank it replaces.
		GKSSLevelStart start = Add<GKSSLevelStart>("_4_LevelStart", canvas);
		start.Focus = eBackButtonFocus.LevelStart;
		start.element_prefab.gameObject.AddComponent<Image>();
		Add<TextMeshProUGUI>("count", start.element_prefab);

		WMap map = Add<WMap>("Map", canvas);
		map.level_start = Use(map.level_start, start);
		map.nav_armoury.name = "NavArmoury";
		map.nav_armoury.AddComponent<Button>().onClick.AddListener(map.OpenArmoury);
		// There is one area per LEVEL_DATA row, and its level is the row index.
		for (int i = 0; i < DB.LEVEL_DATA.Length; i++) Add<WMapArea>("Level_" + i, map.transform).level = i;

		MainMenu menu = Add<MainMenu>("_0_MenuScene", canvas);
		menu.alt_levl_to_load = eTELROZOLevelNames._1_WorldMap;
		menu.Focus = eBackButtonFocus.MainMenu;
		// This comes from the --developer option that Program.Launch reads.
		menu.DeveloperMode = Developer;
		menu.developerMenu.AddComponent<Button>().onClick.AddListener(menu.EnterDeveloperMenu);
		UnityEngine.Object.Destroy(menu.CreditsScreen);
		menu.CreditsScreen = Resources.Load<Transform>("Credits").gameObject;
		// The Text part is added only while Credits has no children, so a Credits object that
		// already holds it doesn't get a second one.
		if (menu.CreditsScreen.transform.childCount == 0) Part<GSKCreditsScreen>("Credits/Text", menu.CreditsScreen.transform);

		HEquipment armoury = Add<HEquipment>("Config_0_WeaponEquip", canvas);
		armoury.Focus = eBackButtonFocus.Armoury;
		armoury.level_to_load_alt = eTELROZOLevelNames.Config_1_MagicSelect;
		armoury.items = new HEquipmentItem[3];
		for (int i = 0; i < 3; i++) armoury.items[i] = Add<HEquipmentItem>("Item" + i, armoury.transform);
		armoury.upgrade_button.name = "Ceiling_Button_Right";

		Add<UIFastFadeToScene>("FastFade", canvas);
		Add<TELROZOModalBackground>("ModalBackground", canvas);
		Add<TELROZOMysterboxSelect>("MysteryBox", canvas);
		Add<RectTransform>("PreGamePopups", canvas);
	}

	static void BuildLanguageSelect()
	{
		Add<TELROZOLanguageScreen>("LanguageScreen");
		foreach (DTranslation.eLanguage l in Enum.GetValues(typeof(DTranslation.eLanguage)))
		{
			// Each eLanguage value gets a Language_ object named after it, with a LanguageButton
			// child set to that value.
			Add<LanguageButton>("Button", Add<TELROZOLanguageSelect>("Language_" + l).transform).language = l;
		}
	}
}
