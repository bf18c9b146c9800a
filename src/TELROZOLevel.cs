using System;
using System.Collections.Generic;
using UnityEngine;
using DBTypes;
using GAME;

// The level being played: its data (selected_map), waves and targets, moves, goals, score and the flags the menus
// and screens share across scenes.
public class TELROZOLevel
{
	public static readonly TELROZOLevel Instance = new TELROZOLevel();

	public void __append_Error(string error)
	{
		Debug.LogError(error);
	}

	#region level data
	private static int _selected_map;
	private static TELROZOLevelData _level_info;

	// Choosing a level (even the same again) starts a fresh TELROZOLevelData for it.
	public static int selected_map
	{
		get { return _selected_map; }
		set
		{
			if (null != _level_info)
			{
				_level_info.Dispose();
			}
			_level_info = null;
			_selected_map = value;
		}
	}

	public static TELROZOLevelData CurrentLevelInfo
	{
		get
		{
			if (null == _level_info)
			{
				_level_info = new TELROZOLevelData(_selected_map);
			}
			return _level_info;
		}
	}

	public static TELROZOLevelData CurrentLevel { get { return CurrentLevelInfo; } }

	public static void ParseLevel()
	{
		CurrentLevelInfo.GenerateObjectives();
	}
	#endregion

	#region flags kept across scenes
	public static bool load_main_menu = true;
	public static bool auto_open_options;
	public static bool show_dialogue;
	public static int last_level_played;
	public static DateTime LastTimePlayed;
	#endregion

	#region per level state
	public static bool isGameOver;
	public static bool isPaused;
	public static bool video_revive_used;
	public static int coin_revives;
	public static float level_starting_time;
	public static int currentScore;
	public static int level_xp;
	public static int total_overkill;
	public static int TotalKills;
	public static int collected_items;
	public static int remainingMoves;
	public static int[] PointsFromTiles = new int[6];
	public static List<string[]> TurnSTILES;

	// Every change of the moves left goes out as onRemainingMovesChange (enemy countdowns, drops, the moves display).
	public static int RemainingMoves
	{
		get { return remainingMoves; }
		set
		{
			remainingMoves = value;
			TELROZOEvents.OnRemainingMovesChange();
		}
	}

	// Called by the game scene at its start: clears the last level's state and builds this level's goals.
	public static void initLevelSettings()
	{
		currentScore = level_xp = total_overkill = collected_items = 0;
		isPaused = video_revive_used = false;
		PointsFromTiles = new int[6];
		remainingMoves = GKSGAMESTATEBASE.Instance.use_level_turns_system ? DB.LEVEL_DATA[CurrentLevelInfo.ID].Moves : Int32.MaxValue;
		PlayerStatsView.Instance.SetMoves(remainingMoves);
		TurnSTILES = new List<string[]>();
		CurrentLevelInfo.GenerateObjectives();
	}
	#endregion

	#region goals
	public static bool LevelObjectivesDone
	{
		get
		{
			foreach (TELROZOLevelObjectives objective in CurrentLevelInfo.objectives)
			{
				if (!objective.Completed)
				{
					return false;
				}
			}
			return true;
		}
	}

	// Won once every goal is met and no chest or NPC is left to deal with.
	public static LevelStatusTypes LevelStatus
	{
		get { return LevelObjectivesDone && !ThereIsAChest && !ThereIsAnNPC ? LevelStatusTypes.SUCCESS : LevelStatusTypes.IN_PROGRESS; }
	}

	public static void CollectTile(TELROZOTile tile)
	{
		CollectTile(tile.tile_type);
	}

	public static void CollectTile(TILES tile)
	{
		foreach (TELROZOLevelObjectives objective in CurrentLevelInfo.objectives)
		{
			if ((LevelObjectiveTypes.COLLECT == objective.objective || LevelObjectiveTypes.MINTILES == objective.objective) && objective.s_param == tile.ID)
			{
				objective.achieved++;
			}
		}
	}

	public static void AddToKillCount()
	{
		TotalKills++;
		foreach (TELROZOLevelObjectives objective in CurrentLevelInfo.objectives)
		{
			if (LevelObjectiveTypes.MINKILLS == objective.objective || LevelObjectiveTypes.MAXKILLS == objective.objective)
			{
				objective.achieved++;
			}
		}
	}
	#endregion

	#region tiles
	// A chain's damage: its tiles times the hero's attack, doubled when the tiles' element is the enemy's weakness.
	public static void CalculateDamageFromTiles(int tileCount, ENEMIES.eElement tileElement, ENEMIES.eElement enemyElement, int tileIndex)
	{
		if (tileIndex < 0 || tileIndex >= PointsFromTiles.Length)
		{
			return;
		}
		int points = tileCount < DB.GAMEDATA[0].MinTiles ? 0 : tileCount * TELROZOCharacterHero.AttackStrength;
		PointsFromTiles[tileIndex] = enemyElement.ElementalOpposite(tileElement) ? points * 2 : points;
	}

	// One of the normal tiles (the elements, hearts and shields).
	public static TILES getRandomTile()
	{
		List<TILES> normal = new List<TILES>();
		foreach (TILES tile in DB.TILES)
		{
			if (TILES.eTileType.NORMAL == tile.TileType)
			{
				normal.Add(tile);
			}
		}
		return normal[UnityEngine.Random.Range(0, normal.Count)];
	}

	// A layout's tile name; a name that is no tile gives a random one.
	public static TILES GetTileFromName(string name)
	{
		return DB.TILES[name] ?? getRandomTile();
	}
	#endregion

	#region waves and enemies
	public static List<TELROZOCharacterEnemy> currentWaveEnemies = new List<TELROZOCharacterEnemy>();
	public static List<TELROZOCharacterEnemy> deadEnemies = new List<TELROZOCharacterEnemy>();
	public static TELROZOCharacterEnemy currentlyTargetedEnemy;
	public static eTargetSearchResult EnemySearchResult;
	// The wave (counting only waves with an enemy) that is fought or about to run in.
	public static int currentWave;
	// Set when currentWave moves on, until the new wave has run in.
	public static bool WaveChanged;

	public static int LivingEnemies
	{
		get
		{
			int count = 0;
			foreach (TELROZOCharacterEnemy enemy in currentWaveEnemies)
			{
				if (null != enemy && !enemy.isDead)
				{
					count++;
				}
			}
			return count;
		}
	}

	public static bool all_wave_enemies_killed { get { return 0 == LivingEnemies; } }
	public static bool IsLastWave { get { return currentWave >= CurrentLevelInfo.EnemyWaveCount - 1; } }
	public static bool ThereIsAChest { get { return currentWaveEnemies.Exists(e => null != e && !e.isDead && e.IsChest); } }
	public static bool ThereIsAnNPC { get { return currentWaveEnemies.Exists(e => null != e && !e.isDead && e.IsNPC); } }

	public static ENEMIES RandomEnemy
	{
		get
		{
			List<ENEMIES> enemies = new List<ENEMIES>();
			foreach (ENEMIES enemy in DB.ENEMIES)
			{
				if (!enemy.IsChest())
				{
					enemies.Add(enemy);
				}
			}
			return enemies[UnityEngine.Random.Range(0, enemies.Count)];
		}
	}

	// Called by the game scene at its start: the first wave stands ready (off screen) while the hero runs on.
	public static void InitEnemies()
	{
		currentWaveEnemies = new List<TELROZOCharacterEnemy>();
		deadEnemies = new List<TELROZOCharacterEnemy>();
		currentlyTargetedEnemy = null;
		currentWave = 0;
		WaveChanged = false;
		SpawnEnemyWave();
		SelectNextTarget();
	}

	// Raised with onRunToWaveCommense: unless the wave still has living enemies, spawns the enemies of currentWave
	// from its two slots in EnemyWaves (the slot indexes the level's per-enemy columns).
	public static void SpawnEnemyWave()
	{
		DoEnemyHouseCleaning();
		if (currentWaveEnemies.Count > 0)
		{
			return;
		}
		string[] slots = CurrentLevelInfo.EnemyWaves;
		int wave = -1;
		for (int slot = 0; slot < slots.Length; slot++)
		{
			if (slot % 2 == 0 && !(IsEmptySlot(slots[slot]) && IsEmptySlot(slots[slot + 1])))
			{
				wave++;
			}
			if (wave == currentWave && !IsEmptySlot(slots[slot]))
			{
				ENEMIES type = DB.ENEMIES[slots[slot]] ?? RandomEnemy;
				TELROZOCharacterEnemy enemy = TELROZOCharacterEnemy.SpawnInstance(type.Prefab);
				int rate_position = 0;
				enemy.level_index = slot;
				enemy.load_powerups_prefab = true;
				enemy.first_wave = 0 == currentWave;
				enemy.IsChest = type.IsChest();
				enemy.IsNPC = 99 == CurrentLevelInfo.EnemyAttackRates(slot, ref rate_position);
				enemy.startPosition = new Vector3(150f + 200f * (slot % 2), 320f, TELROZOCharacterBase.z_depth);
				enemy.transform.SetParent(enemy.IdleLayer, true);
				enemy.Initialize();
				currentWaveEnemies.Add(enemy);
			}
		}
	}

	static bool IsEmptySlot(string slot)
	{
		return string.Empty == slot || "NONE" == slot;
	}

	// Moves the dead (and destroyed) enemies out of the wave.
	public static void DoEnemyHouseCleaning()
	{
		for (int i = currentWaveEnemies.Count - 1; i >= 0; i--)
		{
			TELROZOCharacterEnemy enemy = currentWaveEnemies[i];
			if (null == enemy || enemy.isDead)
			{
				currentWaveEnemies.RemoveAt(i);
				if (null != enemy && !deadEnemies.Contains(enemy))
				{
					deadEnemies.Add(enemy);
				}
			}
		}
	}

	// Targets the wave's first living enemy. With none left the wave is over: currentWave moves on (once) and the
	// result tells whether another wave comes.
	public static void SelectNextTarget()
	{
		currentlyTargetedEnemy = currentWaveEnemies.Find(e => null != e && !e.isDead);
		if (null != currentlyTargetedEnemy)
		{
			EnemySearchResult = eTargetSearchResult.Found;
			return;
		}
		if (!WaveChanged)
		{
			currentWave++;
			WaveChanged = true;
		}
		EnemySearchResult = currentWave < CurrentLevelInfo.EnemyWaveCount ? eTargetSearchResult.NextWave : eTargetSearchResult.None;
	}

	public static void EnemyKilled(TELROZOCharacterEnemy enemy)
	{
		SelectNextTarget();
	}
	#endregion
}
