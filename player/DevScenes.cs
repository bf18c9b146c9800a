// The scene table's developer rows: the DB debug screen, the tile editor, the animation and map-editor tools.
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddDev()
	{
		table["InGameDBFetching"] = BuildDBFetching;
		table["TileEditor"] = BuildTileEditor;
		table["AnimationTools"] = BuildAnimationTools;
		table["MapEditor"] = BuildMapEditor;
		table["MysteryBoxTest"] = BuildMysteryBoxTest;
		prefabs["Prefabs/ScreenShotsPanelPrefab"] = c =>
		{
			if (!(c is TELROZOScreenshots)) return;
			TELROZOScreenshots panel = (TELROZOScreenshots)c;
			panel.screenshot_images = new Image[4];
			for (int i = 0; i < 4; i++) panel.screenshot_images[i] = Part<Image>("Prefabs/ScreenShotsPanelPrefab/shot" + i, panel.transform);
		};
		prefabs["Prefabs/EditorTile"] = c =>
		{
			if (!(c is TELROZOTileEditor)) return;
			TELROZOTileEditor tile = (TELROZOTileEditor)c;
			tile.gameObject.AddComponent<BoxCollider2D>();
			tile.rectTransform = Use(tile.rectTransform, tile.GetComponent<RectTransform>());
			tile.soft_rock_sprites = new Sprite[4];
			tile.ice_sprites = new Sprite[3];
		};
	}

	// The debug screen: its sliders and toggles wired as in the scene, the fetch buttons off until ValidateDID.
	static void BuildDBFetching()
	{
		DebugDBAccess db = Add<DebugDBAccess>("DebugDBAccess");
		Add<StoreDebugInfo>("StoreDebugInfo");
		foreach (Slider s in new[] { db.stages_slider, db.level_slider, db.att_slider, db.def_slider, db.hp_slider })
		{
			s.wholeNumbers = true;
			s.maxValue = DB.HERO_LEVELS.Length - 1;
			if (s != db.stages_slider) s.onValueChanged.AddListener(v => db.UpdateStats(true));
		}
		db.stages_slider.maxValue = DB.LEVEL_DATA.Length - 1;
		db.level_slider.maxValue = DB.HERO_LEVELS.Length;
		db.stages_slider.onValueChanged.AddListener(v => db.UpdateStagesSliderText());
		db.weapons_toggle.onValueChanged.AddListener(v => db.UlockAllWeapons());
		db.powerups_toggle.onValueChanged.AddListener(v => db.UnlockAllPowerups());
		db.fetch_button.onClick.AddListener(db.FetchFromOnline);
		db.backup_fetch_button.onClick.AddListener(db.BackupCurrentAndFetch);
		db.fetch_button.interactable = db.backup_fetch_button.interactable = false;
	}

	static void BuildTileEditor()
	{
		TELROZOTileEditorManager editor = Add<TELROZOTileEditorManager>("TileEditor", Add<Canvas>("Canvas").transform);
		editor.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 700);
		editor.tile_prefab = Use(editor.tile_prefab, Resources.Load<TELROZOTileEditor>("Prefabs/EditorTile"));
		editor.levelSlider.wholeNumbers = true;
		editor.levelSlider.maxValue = DB.LEVEL_DATA.Length - 1;
	}

	// Two characters whose clips have renderers (named *_clip, as ShowSortingLayers lists) and a few sequences, and the sorting-layer test.
	static void BuildAnimationTools()
	{
		foreach (string name in new[] { "Goblin", "Mummy" })
		{
			TELROZOCharacterBase character = Add<TELROZOCharacterBase>(name);
			character.gameObject.AddComponent<ShowSortingLayers>();
			GAFMovieClip clip = Add<GAFMovieClip>("character_clip", character.transform);
			foreach (string part in new[] { "weapon_clip", "shield_clip", "helmet_clip", "body_clip", "effect_clip" }) Add<GAFMovieClip>(part, clip.transform).gameObject.AddComponent<Renderer>();
			clip.gameObject.AddComponent<Renderer>();
			foreach (string state in new[] { "Idle", "Walk", "Attack", "Hit", "Die" }) clip.setSequence(state, false);
		}
		Add<PreviewAnimations>("PreviewAnimations");
		TestSortingLayersOnGaf test = Add<TestSortingLayersOnGaf>("TestSortingLayersOnGaf");
		test.enemy_character = Use(test.enemy_character.transform, GameObject.Find("Mummy").transform).gameObject;
		test.enemy_scale = new[] { 1f, 1.5f, 2f };
		foreach (string name in new[] { "Explosion", "Smoke" }) Add<GAFMovieClip>(name, test.effects.transform).gameObject.AddComponent<Renderer>();
		Add<SpriteContents>("SpriteContents");
	}

	// Space spawns the mystery gift popup: it borrows the pool's knight, shows him over "PreGamePopups" and sounds on the audio channels.
	static void BuildMysteryBoxTest()
	{
		Add<TELROZOCharacterPool>("CharacterPool");
		AddAudio();
		Add<RectTransform>("PreGamePopups");
		Add<LoadMysteryBox>("MysteryBoxTest");
	}

	// Map nodes under one parent: MapNodeNumber numbers them (edit mode), each names itself, MapNodeUpdater writes positions.
	static void BuildMapEditor()
	{
		GameObject map = new GameObject("Map");
		map.SetActive(false);
		for (int i = 0; i < 3; i++)
		{
			WMapArea area = Add<WMapArea>("Node", map.transform);
			area.transform.position = new Vector3(100 * i, 50 * i, 0);
			area.gameObject.AddComponent<MatchLevelNames>().map_area = area;
			Add<HEquipmentItem>("Item", area.transform).transform.position = area.transform.position;
		}
		map.AddComponent<MapNodeNumber>();
		map.AddComponent<MapNodeUpdater>();
		map.SetActive(true);
	}
}
