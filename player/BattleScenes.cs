// The scene table's battle rows and the battle's prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddBattle()
	{
		table["_3_GameScene"] = BuildGameScene;
		prefabs["Prefabs/FloatingText"] = c => { if (c is RiseToTarget) Resources.Load<Text>("Prefabs/FloatingText"); };
		prefabs["Prefabs/FlyingItem"] = c => { if (c is RiseToTarget) Resources.Load<Image>("Prefabs/FlyingItem"); };
		prefabs["Effects/Effects"] = c =>
		{
			TELROZOSpecialEffects effects = c as TELROZOSpecialEffects;
			if (null == effects) return;
			effects.powerup_view = Use(effects.powerup_view, null);
			EffectClips(effects);
		};
		prefabs["Prefabs/Tile"] = c =>
		{
			TELROZOTile tile = c as TELROZOTile;
			if (null == tile) return;
			Resources.Load<BoxCollider2D>("Prefabs/Tile");
			tile.special_effect = Use(tile.special_effect, null);
			tile.rectTransform = Use(tile.rectTransform, tile.GetComponent<RectTransform>());
			tile.speed_lines.AddComponent<RawImage>();
			tile.soft_rock_sprites = new Sprite[4];
			tile.ice_sprites = new Sprite[3];
		};
	}

	// A field that the blank filling gave a live child of its own, pointed at the scene's or the Resources' object
	// (the blank leaves at once, so that a prefab cloned in the same frame has no trace of it).
	static T Use<T>(T blank, T real) where T : Component
	{
		blank.gameObject.SetActive(false);
		blank.transform.SetParent(null);
		UnityEngine.Object.Destroy(blank.gameObject);
		return real;
	}

	// The battle. Prefab fields get their Resources prefab. Started on its own (as in the editor) it brings the
	// character pool the boot scene would have left; a second pool removes itself.
	static void BuildGameScene()
	{
		TELROZOTile tile = Resources.Load<TELROZOTile>("Prefabs/Tile");
		Transform overlay = Add<Canvas>("OverlayCanvas").transform;
		Add<RectTransform>("PreGamePopups", overlay);
		Add<RectTransform>("Interface");
		foreach (string layer in new[] { "GAFLayer", "GAFLayerAttack", "GAFDead", "HeroView", "VideoDoubler" }) Add<RectTransform>(layer);
		Add<UITileSpecialEffectManager>("TileSpecialEffects");
		AddAudio();

		// The slots start before the battle, which fills GPPowerupManager.scrolls at its start; asleep until their
		// blank parent_object (a battle of its own) is swapped for the real one.
		GPPowerupManager slots = Add<GPPowerupManager>("ItemArea");
		slots.gameObject.SetActive(false);
		slots.bottom_scrolls = new GPBottomScroll[4];
		for (int i = 0; i < 4; i++)
		{
			slots.bottom_scrolls[i] = Add<GPBottomScroll>("Slot" + i, slots.transform);
			slots.bottom_scrolls[i]._id = i;
		}

		GAME.GKSGAMESTATE game = Add<GAME.GKSGAMESTATE>("GameState");
		game.itemsPanel = slots.gameObject;
		foreach (GPBottomScroll slot in slots.bottom_scrolls) slot.parent_object = Use(slot.parent_object, game);
		slots.gameObject.SetActive(true);
		game.speed_line_gradients = new Sprite[6];
		game.nuke_prefab = Use(game.nuke_prefab, Resources.Load<NukeBehavior>("Prefabs/Nuke"));
		game.objectives_obj.name = "Objectives";
		game.weaknesses.name = "Weaknesses";

		BOARD.GKSBOARDSTATE board = Add<BOARD.GKSBOARDSTATE>("Board", Add<RectTransform>("GridSection"));
		board.GetComponent<RectTransform>().sizeDelta = new Vector2(630, 630);
		board.tile_prefab = Use(board.tile_prefab, tile);
		board.tile_audio = new[] { Resources.Load<AudioClip>("Audio/FX/tile_select") };
		board.floating_item_prefab = Resources.Load<RiseToTarget>("Prefabs/FlyingItem").gameObject;

		Add<PauseButton>("PauseButton");
		Add<TELROZOCharacterPool>("CharacterPool");

		EnemyStatsView enemies = Add<EnemyStatsView>("EnemyStatsView");
		for (int i = 0; i < 2; i++)
		{
			enemies.health_bars[i] = Add<Slider>("Enemy" + (i + 1) + "Bar", enemies.transform);
			enemies.moves_texts[i] = Add<Text>("Moves", enemies.health_bars[i].transform);
			Add<Image>("Fill", enemies.health_bars[i].transform);
		}
		GAME.PlayerStatsView hero = Add<GAME.PlayerStatsView>("PlayerStatsView");
		hero.moves_text = Use(hero.moves_text, Add<Text>("MovesShield", hero.transform));
	}
}
