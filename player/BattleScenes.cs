// The scene table's battle rows and the battle's prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddBattle()
	{
		table["_3_GameScene"] = BuildGameScene;
	}

	// A field that the blank filling gave a live child of its own, pointed at the scene's or the Resources' object.
	static T Use<T>(T blank, T real) where T : Component
	{
		blank.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(blank.gameObject);
		return real;
	}

	// The battle. Prefab fields get their Resources prefab; the prefabs read as more than their own component get it.
	static void BuildGameScene()
	{
		Resources.Load<Text>("Prefabs/FloatingText");
		Resources.Load<Image>("Prefabs/FlyingItem");
		TELROZOSpecialEffects effects = Resources.Load<TELROZOSpecialEffects>("Effects/Effects");
		effects.powerup_view = Use(effects.powerup_view, null);
		Resources.Load<BoxCollider2D>("Prefabs/Tile");
		TELROZOTile tile = Resources.Load<TELROZOTile>("Prefabs/Tile");
		tile.special_effect = Use(tile.special_effect, null);
		tile.rectTransform = Use(tile.rectTransform, tile.GetComponent<RectTransform>());
		tile.speed_lines.AddComponent<RawImage>();

		Transform overlay = Add<Canvas>("OverlayCanvas").transform;
		Add<RectTransform>("PreGamePopups", overlay);
		Add<RectTransform>("Interface");
		foreach (string layer in new[] { "GAFLayer", "GAFLayerAttack", "GAFDead", "HeroView", "VideoDoubler" }) Add<RectTransform>(layer);
		Add<UITileSpecialEffectManager>("TileSpecialEffects");
		TELROZOAudioManager audio = Add<TELROZOAudioManager>("AudioManager");
		foreach (eTELROZOAudioChannels channel in Enum.GetValues(typeof(eTELROZOAudioChannels))) audio.gameObject.AddComponent<TELROZOAudio>().channel = channel;

		GAME.GKSGAMESTATE game = Add<GAME.GKSGAMESTATE>("GameState");
		game.nuke_prefab = Use(game.nuke_prefab, Resources.Load<NukeBehavior>("Prefabs/Nuke"));
		game.objectives_obj.name = "Objectives";
		game.weaknesses.name = "Weaknesses";

		BOARD.GKSBOARDSTATE board = Add<BOARD.GKSBOARDSTATE>("Board", Add<RectTransform>("GridSection"));
		board.GetComponent<RectTransform>().sizeDelta = new Vector2(630, 630);
		board.tile_prefab = Use(board.tile_prefab, tile);
		board.tile_audio = new[] { Resources.Load<AudioClip>("Audio/FX/tile_select") };
		board.floating_item_prefab = Resources.Load<RiseToTarget>("Prefabs/FlyingItem").gameObject;

		GPPowerupManager slots = Add<GPPowerupManager>("ItemArea");
		slots.gameObject.SetActive(false);
		game.itemsPanel = slots.gameObject;
		slots.bottom_scrolls = new GPBottomScroll[4];
		for (int i = 0; i < 4; i++)
		{
			GPBottomScroll slot = slots.bottom_scrolls[i] = Add<GPBottomScroll>("Slot" + i, slots.transform);
			slot._id = i;
			slot.parent_object = Use(slot.parent_object, game);
		}
		slots.gameObject.SetActive(true);
		Add<PauseButton>("PauseButton");

		EnemyStatsView enemies = Add<EnemyStatsView>("EnemyStatsView");
		for (int i = 0; i < 2; i++)
		{
			enemies.health_bars[i] = Add<Slider>("Enemy" + (i + 1) + "Bar", enemies.transform);
			enemies.moves_texts[i] = Add<Text>("Moves", enemies.health_bars[i].transform);
		}
		GAME.PlayerStatsView hero = Add<GAME.PlayerStatsView>("PlayerStatsView");
		hero.moves_text = Use(hero.moves_text, Add<Text>("MovesShield", hero.transform));
	}
}
