// The battle: a level played through the scene table with chains drawn on the board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GAME;
using BOARD;
using DBTypes;
using Xunit;

/// <summary>
/// Each test drives one battle through GameTest's Start and Run script commands, then reads the
/// game's static state directly; the helpers below search the board for chains and turn them into
/// touch commands.
/// </summary>
public class BattleTests : GameTest
{
	/// <summary>
	/// Best weighs tiles with these IDs 2 instead of 1, and tests pick Chain(3, Elements) where the
	/// turn must hurt the enemy, since a drop in its health is checked afterwards.
	/// </summary>
	static readonly string[] Elements = { "FIRE", "ICE", "LIGHTNING", "POISON" };

	/// <summary>
	/// Chains skips any cell for which this gives null.
	/// </summary>
	static TELROZOTile At(int c, int r) => TELROZOJewelsPanel.GetTileAt(c, r);
	static GKSGAMESTATE Game => GKSGAMESTATEBASE.Instance;
	static TELROZOCharacterEnemy Target => TELROZOLevel.currentlyTargetedEnemy;

	// The level's battle started as the map starts it, the story dialogue clicked through, until the board takes a chain.
	void Battle(int level)
	{
		TELROZOLevel.selected_map = level;
		TELROZOModalBackground.popups_active = 0;
		// Seeding with the level number makes draws from UnityEngine.Random repeat from run to run
		// for a given level.
		UnityEngine.Random.InitState(level);
		Start("_3_GameScene", "wait 14");
		// At most ten dialogue bubbles are clicked through, waiting 2 after each, so a bubble that
		// never goes away cannot keep the loop running.
		for (int i = 0; i < 10 && null != GameObject.Find("DialogueBubble(Clone)"); i++) Run("call DialogueBubble(Clone) Speak", "wait 2");
		AwaitInput();
	}

	/// <summary>
	/// Besides the idle flags, the tile at 3,3 must have an Alpha of at least 1, so a board that is
	/// still fading in is not touched.
	/// </summary>
	internal static bool Ready => Game.IsIdle && GKSBOARDSTATE.CurrentState == BoardState.ACCEPT_INPUT && TELROZOCharacterHero.IsIdle && TELROZOCharacterEnemy.standing_idle && TELROZOEnemyProjectile.NoProjectilesFlying && At(3, 3).Alpha >= 1f;

	void AwaitInput()
	{
		// Polls one frame at a time for at most 1800 frames, 30 seconds at the stub's 60 frames a
		// second, and stops early on game over, when Ready may never hold.
		for (int f = 0; f < 1800 && !Ready && !TELROZOLevel.isGameOver; f++) Run("frames 1");
	}

	// Every chain that starts with the path and grows through adjacent selectable tiles of its kind, up to max tiles.
	static IEnumerable<List<TELROZOTile>> Chains(List<TELROZOTile> path, int max)
	{
		// The path is yielded before any extension, so shorter chains come first and callers
		// filter by length; each extension copies the list, so yielded paths never share storage.
		yield return path;
		if (path.Count == max) yield break;
		TELROZOTile last = path[path.Count - 1];
		// The nine offsets include diagonals; dc and dr both 0 give the last tile itself, which
		// path.Contains rejects.
		for (int dc = -1; dc <= 1; dc++)
			for (int dr = -1; dr <= 1; dr++)
			{
				TELROZOTile t = At(last.grid_index_col + dc, last.grid_index_row + dr);
				// Each added tile must have the previous tile's type, so a whole chain shares the
				// type of its start tile, the only tile the other overload checks for NORMAL.
				if (null == t || path.Contains(t) || !t.isSelectable || t.tile_type != last.tile_type) continue;
				foreach (List<TELROZOTile> p in Chains(new List<TELROZOTile>(path) { t }, max)) yield return p;
			}
	}

	/// <summary>
	/// A search starts from every selectable NORMAL tile, or only from those whose ID is in kinds;
	/// the same tiles in reverse order come out as a separate chain.
	/// </summary>
	static IEnumerable<List<TELROZOTile>> Chains(int max, string[] kinds = null) => TELROZOJewelsPanel.grid.Cast<TELROZOTile>()
		.Where(t => null != t && t.isSelectable && t.tile_type.TileType == TILES.eTileType.NORMAL && (null == kinds || kinds.Contains(t.tile_type.ID)))
		.SelectMany(t => Chains(new List<TELROZOTile> { t }, max));

	/// <summary>
	/// Coordinates are written column first, as "touch c,r c,r ..."; a null path gives null, which
	/// callers meet with ?? to fall back when no chain of that kind exists.
	/// </summary>
	static string Touch(List<TELROZOTile> path) => null == path ? null : "touch " + string.Join(" ", path.Select(p => p.grid_index_col + "," + p.grid_index_row));

	// The first chain of that length (of one of the kinds given) as a "touch" command.
	internal static string Chain(int length, string[] kinds = null) => Touch(Chains(length, kinds).FirstOrDefault(p => p.Count == length));

	// The chain of 3 to 6 tiles with the highest score (the sum of its tiles'), else a special tile to tap.
	static string Best(Func<TELROZOTile, int> score)
	{
		List<TELROZOTile> best = null;
		int top = 0;
		foreach (List<TELROZOTile> path in Chains(6))
		{
			int sum = path.Sum(score);
			// top starts at 0 and the comparison is strict, so on a tie the first chain found is
			// kept; with the Elements weights three FIRE tiles score 2+2+2 = 6 and beat four plain
			// tiles at 4.
			if (path.Count >= 3 && sum > top) { top = sum; best = path; }
		}
		// The special tapped is the first one in grid order.
		if (null == best)
		{
			TELROZOTile special = TELROZOJewelsPanel.grid.Cast<TELROZOTile>().FirstOrDefault(t => null != t && t.isSpecial);
			return null == special ? null : "touch " + special.grid_index_col + "," + special.grid_index_row;
		}
		return Touch(best);
	}

	void Turn(string touch)
	{
		// Ten frames pass after the touch before AwaitInput starts polling for Ready.
		Run(touch, "frames 10");
		AwaitInput();
	}

	/// <summary>
	/// Tiles infected by an enemy's ICE special attack, whatever their own type.
	/// </summary>
	static IEnumerable<TELROZOTile> Iced => TELROZOJewelsPanel.grid.Cast<TELROZOTile>().Where(t => null != t && t.isInfected && ENEMIES.eSpecialAttacks.ICE == t.InfectionType);

	[Fact]
	public void ALevelIsPlayedFromTheRunOnToVictory()
	{
		Battle(4);
		Assert.Equal(new[] { "Mummy", "Bad Knight" }, TELROZOLevel.currentWaveEnemies.Select(e => e.name));
		// Turns are capped at 40, so a board that stalls fails the assertions below instead of
		// running without end.
		for (int i = 0; i < 40 && !TELROZOLevel.isGameOver; i++) Turn(Best(t => Elements.Contains(t.tile_type.ID) ? 2 : 1));
		Run("wait 1");
		Assert.Equal(LevelStatusTypes.SUCCESS, Game.LevelStatus);
		Assert.Equal(GameState.GAME_OVER, Game.CurrentState);
		Assert.Equal(TELROZOLevel.CurrentLevelInfo.EnemyWaveCount, TELROZOLevel.currentWave);
		Assert.True(TELROZOLevel.TotalKills >= 3);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<VictoryScreen>());
	}

	[Fact]
	public void AChainOfThreeDestroysItsTilesAndCostsAMoveAndAChainOfTwoReverts()
	{
		Battle(4);
		string two = Chain(2);
		// The tile types of the whole board are stored so that the chain of two can be shown to
		// leave every cell as it was.
		TILES[] before = TELROZOJewelsPanel.grid.Cast<TELROZOTile>().Select(t => t.tile_type).ToArray();
		Run(two, "wait 1");
		Assert.Equal(30, TELROZOLevel.RemainingMoves);
		Assert.Equal(before, TELROZOJewelsPanel.grid.Cast<TELROZOTile>().Select(t => t.tile_type).ToArray());
		Assert.Equal(BoardState.ACCEPT_INPUT, GKSBOARDSTATE.CurrentState);

		string three = Chain(3, Elements);
		// Split(' ')[1] is the first "c,r" after "touch", so kind is the type of the chain's first
		// tile.
		string kind = At(int.Parse(three.Split(' ')[1].Split(',')[0]), int.Parse(three.Split(' ')[1].Split(',')[1])).tile_type.ID;
		List<string> cleared = new List<string>();
		// Subscribed only now, so only the clears from the chain of three are recorded.
		TELROZOEvents.Instance.onTileCleared += t => cleared.Add(t.ID);
		int health = Target.currentHealth;
		Turn(three);
		Assert.Equal(new[] { kind, kind, kind }, cleared);
		Assert.Equal(29, TELROZOLevel.RemainingMoves);
		Assert.True(Target.currentHealth < health);
		// All 49 cells hold a non-empty tile again after the turn, so the three cleared cells were
		// refilled.
		Assert.Equal(49, TELROZOJewelsPanel.grid.Cast<TELROZOTile>().Count(t => null != t && t.tile_type.TileType != TILES.eTileType.EMPTY));
	}

	[Fact]
	public void AHintAppearsAfterTheClueDelayAndGoesOnTouch()
	{
		Battle(4);
		Turn(Chain(3));
		// After one second less than the clue delay in DB.GAMEDATA no hint may show yet; the loop
		// below then allows up to 600 more frames, 10 seconds, for it to appear.
		Run("wait " + (DB.GAMEDATA[0].GetAClue - 1));
		Assert.Null(TELROZOJewelsPanel.Instance.clue);
		for (int f = 0; f < 600 && null == TELROZOJewelsPanel.Instance.clue; f++) Run("frames 1");
		List<TELROZOTile> clue = TELROZOJewelsPanel.Instance.clue;
		Assert.True(clue.Count >= 3);
		Assert.All(clue, t => Assert.Equal(clue[0].tile_type, t.tile_type));
		Assert.True(clue[1].speed_lines.activeSelf);
		// The chain of two is run with no waiting, so touching alone must clear the hint.
		Run(Chain(2));
		Assert.Null(TELROZOJewelsPanel.Instance.clue);
	}

	[Fact]
	public void AnEnemySpecialInfectsATile()
	{
		Battle(4);
		Assert.Equal(ENEMIES.eSpecialAttacks.ICE, TELROZOLevel.currentWaveEnemies[1].enemyType.SpecialAttacks);
		// Up to 12 turns, each preferring a chain of SHIELD or HEALTH tiles and falling back to
		// any chain of three, until a tile is iced; Single then demands exactly one.
		for (int i = 0; i < 12 && !Iced.Any(); i++) Turn(Chain(3, new[] { "SHIELD", "HEALTH" }) ?? Chain(3));
		TELROZOTile iced = Iced.Single();
		Assert.NotEqual(DB.TILES.ICE, iced.tile_type);
		Assert.False(iced.isSelectable);
	}

	[Fact]
	public void AGemReachingTheBottomIsCollectedAndCounted()
	{
		Inventory.ShamusFirstAllDead = false;
		Battle(1);
		TELROZOLevelObjectives goal = TELROZOLevel.CurrentLevelInfo.objectives[0];
		Assert.Equal(LevelObjectiveTypes.COLLECT, goal.objective);
		string chain = Chain(3);
		// Each coordinate in the touch string follows a space, so " c," matches only entries in
		// column c; the gem goes in the bottom row of the first column the chain does not touch,
		// so the chain cannot clear it itself.
		int col = Enumerable.Range(0, TELROZOJewelsPanel.cols).First(c => !chain.Contains(" " + c + ","));
		TELROZOJewelsPanel.SetTileAt(col, TELROZOJewelsPanel.rows - 1, DB.TILES.GEM).Refresh();
		Turn(chain);
		Assert.Equal(1, TELROZOLevel.collected_items);
		Assert.Equal(TELROZOLevel.collected_items, goal.achieved);
		Assert.Equal(goal.achieved + "/5", goal.counter.text);
	}

	// Two of the spell in stock, in the first slot.
	static void InFirstSlot(POWERUPS spell)
	{
		// Both tests call this before Battle, so the spell is in slot 0 with a stock of 2 by the
		// time the level loads; two casts take the stock from 2 to 1 to 0.
		spell.Unlock();
		Inventory.SetPowerupStock(spell.ID, 2);
		Inventory.SetPowerup(0, spell.ID);
		Inventory.UpdatePowerup(spell.ID);
	}

	[Fact]
	public void APowerupFromASlotIsCastAndItsStockDrops()
	{
		InFirstSlot(DB.POWERUPS.FIREBALLSTORM);
		Battle(4);
		GPBottomScroll slot = GPPowerupManager.scrolls[0];
		Assert.Equal(DB.POWERUPS.FIREBALLSTORM, slot.powerup);
		int[] health = TELROZOLevel.currentWaveEnemies.Select(e => e.currentHealth).ToArray();
		// Five seconds after each cast let its effect land before health and stock are read.
		Run("call Slot0 UsePowerup", "wait 5");
		Assert.Equal(1, slot.stock);
		Assert.Equal(1, Inventory.Stock.Int("FIREBALLSTORM"));
		Assert.All(TELROZOLevel.currentWaveEnemies.Select((e, i) => health[i] - e.currentHealth), lost => Assert.True(lost > 0));
		Run("call Slot0 UsePowerup", "wait 5");
		Assert.Null(slot.powerup);
		Assert.Equal(string.Empty, Inventory.GetPowerup(0));
	}

	[Fact]
	public void ASingleTargetSpellCastAgainGoesToTheEnemyWithoutIt()
	{
		InFirstSlot(DB.POWERUPS.FREEZE);
		Battle(4);
		List<TELROZOCharacterEnemy> enemies = TELROZOLevel.currentWaveEnemies;
		Run("call Slot0 UsePowerup", "wait 5");
		Assert.True(enemies[0].IsInflictedWith(DB.POWERUPS.FREEZE));
		Assert.False(enemies[1].IsInflictedWith(DB.POWERUPS.FREEZE));
		Run("call Slot0 UsePowerup", "wait 5");
		Assert.True(enemies[0].IsInflictedWith(DB.POWERUPS.FREEZE));
		Assert.True(enemies[1].IsInflictedWith(DB.POWERUPS.FREEZE));
	}

	[Fact]
	public void AKilledEnemyIsReportedOnce()
	{
		Battle(4);
		List<TELROZOCharacterEnemy> killed = new List<TELROZOCharacterEnemy>();
		TELROZOEvents.Instance.onEnemyKilled += e => killed.Add(e);
		TELROZOCharacterEnemy target = Target;
		// With the target at 1 health, one elemental chain kills it, and the event must report it
		// exactly once.
		target.currentHealth = 1;
		Turn(Chain(3, Elements));
		Assert.Equal(new[] { target }, killed);
	}

	[Fact]
	public void ABombAmongGemsStillGoesOff()
	{
		Battle(4);
		// The blast tile sits in corner 0,0 and gems fill all three of its neighbours; tapping it
		// alone must still spend a move, 30 to 29, and change the corner's tile.
		TELROZOJewelsPanel.SetTileAt(0, 0, DB.TILES.AREA_BLAST).Refresh();
		foreach (var (c, r) in new[] { (1, 0), (0, 1), (1, 1) }) TELROZOJewelsPanel.SetTileAt(c, r, DB.TILES.GEM).Refresh();
		Turn("touch 0,0");
		Assert.Equal(29, TELROZOLevel.RemainingMoves);
		Assert.Equal(BoardState.ACCEPT_INPUT, GKSBOARDSTATE.CurrentState);
		Assert.NotEqual(DB.TILES.AREA_BLAST, At(0, 0).tile_type);
	}

	[Fact]
	public void PauseStopsTheBoardAndContinueResumes()
	{
		Battle(4);
		Run("call PauseButton OnPause");
		Assert.True(TELROZOLevel.isPaused);
		// Run without AwaitInput, since the paused board will not become Ready; no move may be
		// spent.
		Run(Chain(3));
		Assert.Equal(30, TELROZOLevel.RemainingMoves);
		Run("call PauseWindow(Clone) OnContinue");
		Assert.False(TELROZOLevel.isPaused);
		Assert.Null(GameObject.Find("PauseWindow(Clone)"));
		Turn(Chain(3));
		Assert.Equal(29, TELROZOLevel.RemainingMoves);
	}

	[Fact]
	public void TheDeveloperConsoleTogglesFromTheBattle()
	{
		// Developer mode is set before the battle loads and put back at the end, as it is a static
		// shared by every test.
		MainMenu.__developer_mode__ = true;
		Battle(4);
		Run("gui X");
		Assert.True(DevConsole.Console.isOpen);
		Run("gui X");
		Assert.False(DevConsole.Console.isOpen);
		MainMenu.__developer_mode__ = false;
	}

	[Fact]
	public void LongChainMakesARowBlastWhichClearsItsRowWhenTapped()
	{
		Battle(4);
		string five = Chain(5);
		// The last "c,r" of the five-tile chain is where the ROW_BLAST is expected to appear.
		string[] last = five.Split(' ').Last().Split(',');
		Turn(five);
		TELROZOTile special = At(int.Parse(last[0]), int.Parse(last[1]));
		Assert.Equal("ROW_BLAST", special.tile_type.ID);
		List<string> cleared = new List<string>();
		// Subscribed after the first turn, so only the blast's clears are counted: cols - 1 of
		// them; the two turns take the moves from 30 to 28.
		TELROZOEvents.Instance.onTileCleared += t => cleared.Add(t.ID);
		Turn("touch " + last[0] + "," + last[1]);
		Assert.Equal(TELROZOJewelsPanel.cols - 1, cleared.Count);
		Assert.Equal(28, TELROZOLevel.RemainingMoves);
		Assert.DoesNotContain(TELROZOJewelsPanel.grid.Cast<TELROZOTile>(), t => t.isSpecial);
	}

	[Fact]
	public void DamageIsTilesTimesAttack_DoubledOnTheWeakness_LessDefence()
	{
		Battle(4);
		Assert.Equal(ENEMIES.eElement.LIGHTNING, Target.enemyType.Element);
		int attack = TELROZOCharacterHero.AttackStrength, defence = Target.Defense;
		Assert.Equal(3, defence);
		// With attack A and defence 3: three POISON tiles against the LIGHTNING enemy give 3 * A *
		// 2 - 3, four FIRE tiles give 4 * A - 3, and two tiles give 0.
		foreach (var (tiles, element, index, expected) in new[] {
			(3, ENEMIES.eElement.POISON, 3, 3 * attack * 2 - defence),
			(4, ENEMIES.eElement.FIRE, 0, 4 * attack - defence),
			(2, ENEMIES.eElement.FIRE, 0, 0) })
		{
			TELROZOLevel.CalculateDamageFromTiles(tiles, element, Target.enemyType.Element, index);
			TELROZOCharacterHero.DetermineTotalEnemyDamage(index);
			Assert.Equal(expected, TELROZOCharacterHero.damageToDealEnemy);
		}
	}

	[Fact]
	public void MovesRunningOutEndInTheGameOverScreenAndAVictoryAfterTheReviveEnds()
	{
		PopupLevelup.points_available = 0;
		Battle(4);
		Turn(Chain(3));
		// After one normal turn the moves are set to 1, so the next chain spends the last one; up
		// to 1800 frames, 30 seconds, are then allowed for GAME_OVER.
		TELROZOLevel.RemainingMoves = 1;
		Run(Chain(3, new[] { "SHIELD" }) ?? Chain(3));
		for (int f = 0; f < 1800 && !Game.CurrentState.Equals(GameState.GAME_OVER); f++) Run("frames 1");
		Assert.Equal(0, TELROZOLevel.RemainingMoves);
		Assert.True(TELROZOLevel.isGameOver);
		Assert.Equal(GameState.GAME_OVER, Game.CurrentState);
		Assert.Equal(LevelStatusTypes.IN_PROGRESS, Game.LevelStatus);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TELROZOLevelGameOver>());

		// Closing the game-over screen must give back a playable board, shown by one more turn;
		// victory is then forced through OnVictory, and nine seconds let its screen show the
		// continue button.
		Run("call GameOver(Clone) OnCloseGameOverScreenClick", "wait 1");
		AwaitInput();
		Turn(Chain(3));
		Assert.False(TELROZOLevel.isGameOver);
		int coins = Inventory.Coins;
		TELROZOEvents.OnVictory();
		Run("wait 9");
		Assert.True(UnityEngine.Object.FindObjectOfType<TELROZOLevelVictory>().continue_button.activeSelf);
		Assert.Equal(0, TELROZOLevel.remainingMoves);
		Assert.Equal(TELROZOLevel.currentScore, Inventory.LevelScore(4));
		Assert.Equal(coins + 1000, Inventory.Coins);
		Run("call LevelVictory(Clone) OnCloseGameOverScreenClick", "wait 4");
		Assert.Equal("_1_WorldMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheMovesAreShownFromTheStart()
	{
		Battle(4);
		// The counter reads "30", the move count the other tests start from, before any turn is
		// played.
		Assert.Equal("30", PlayerStatsView.Instance.moves_text.text);
	}

	[Fact]
	public void TheHillsLevelOpensWithAChainToDraw()
	{
		// Level 2 must also reach a board that takes a chain: one turn takes the moves from 30 to
		// 29.
		Battle(2);
		Turn(Chain(3));
		Assert.Equal(29, TELROZOLevel.RemainingMoves);
	}
}
