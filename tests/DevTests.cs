// The developer scenes: the DB debug screen against the debug server, the tile editor, the animation and map tools.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes one instance for the whole test class, starting the debug server on port 8085 before
/// its first test and stopping it after the last; a test that stops it must start it again.
/// </summary>
public sealed class DebugServerFixture : IDisposable
{
	public DebugServerFixture() { DebugServer.Program.Start("8085"); }
	public void Dispose() { DebugServer.Program.Stop(); }
}

public class DevTests : GameTest, IClassFixture<DebugServerFixture>
{
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// Fetch results are read here as "fetchresults -&gt; ..." lines.
	/// </summary>
	static string Status => Get<Text>("status_message").text;

	[Fact]
	public void ASavedStateFetchedByIdRestoresTheInventory()
	{
		Start("InGameDBFetching", "frames 2", "call StoreDebugInfo SendInventory", "frames 2");
		// The stored id is taken from printed output; Groups[1].Value is empty if no "stored as"
		// line appeared.
		string id = Regex.Match(Printed, @"stored as (\d+)").Groups[1].Value;
		// 500000 coins make it visible when a fetch replaces the inventory.
		Run("call DebugDBAccess GetManyCoins");
		Assert.Equal(500000, Inventory.Coins);
		Run("call did_input set_text " + id, "call DebugDBAccess ValidateDID", "click fetch_button", "frames 2");
		Assert.StartsWith("fetchresults -> Operation successful", Status);
		Assert.Equal(DB.GAMEDATA[0].InitialCoins, Inventory.Coins);
		// LoadInventory(true) still gives the initial coins, so the fetched inventory was kept
		// past memory.
		Inventory.LoadInventory(true);
		Assert.Equal(DB.GAMEDATA[0].InitialCoins, Inventory.Coins);
	}

	[Fact]
	public void TheDebugScreenRefusesBadIdsAndBacksUpOnlyASavedInventory()
	{
		// "abc" fails validation, so fetch_button turns off, and a backup fetch with it must not
		// write a StoredInventory key.
		Start("InGameDBFetching", "frames 2", "call did_input set_text abc", "call DebugDBAccess ValidateDID", "call DebugDBAccess GetManyCoins");
		Assert.False(Get<Button>("fetch_button").interactable);
		Run("click backup_fetch_button", "frames 2");
		Assert.False(PlayerPrefs.HasKey("StoredInventory"));

		// With a well-formed but unknown id the fetch fails with the server's message, the coins
		// stay at 500000, and the backup of the current inventory is written anyway.
		Run("call did_input set_text 99999", "call DebugDBAccess ValidateDID", "click backup_fetch_button", "frames 2");
		Assert.Equal("fetchresults -> Error:no inventory with id 99999", Status);
		Assert.Equal(500000, Inventory.Coins);
		Assert.Contains("value=500000", PlayerPrefs.GetString("StoredInventory"));

		// PLAYER_DATA is pointed at a directory that does not exist yet before UnityHost.Reset
		// reloads PlayerPrefs; the restarted screen's backup must then store nothing, and the
		// directory is deleted only if something created it.
		string empty = Path.Combine(Path.GetTempPath(), "player-test-empty-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PLAYER_DATA", empty);
		UnityHost.Reset();
		Start("InGameDBFetching", "frames 2", "call DebugDBAccess BackupCurrentAndFetch");
		Assert.False(PlayerPrefs.HasKey("StoredInventory"));
		if (Directory.Exists(empty)) Directory.Delete(empty, true);
	}

	[Fact]
	public void TheDebugScreenSlidersSetStatsAndStages()
	{
		// A first level_slider value of 3 leaves Level at 1; after a second's wait, 4 sets Level 4
		// with the XP of HERO_LEVELS[3], the table being read from index 0.
		Start("InGameDBFetching", "frames 2", "call level_slider set_value 3");
		Assert.Equal(1, Inventory.Level);
		Run("wait 1", "call level_slider set_value 4", "call att_slider set_value 2", "call stages_slider set_value 2", "call DebugDBAccess UnlockStages");
		Assert.Equal(4, Inventory.Level);
		Assert.Equal((int)DB.HERO_LEVELS[3].XP, Inventory.XP);
		Assert.Equal(2, Inventory.LevelAtt);
		Assert.Equal(2, Inventory.StagesUnlocked);
		Assert.Equal("2", Get<Text>("stages_text").text);
		Run("click weapons_toggle");
		Assert.True(Inventory.Weapons.defined.Count > 2);
		// GodMode sets Level 15 and unlocks every stage, LEVEL_DATA.Length - 1, which the stages
		// slider follows.
		Run("call DebugDBAccess GodMode");
		Assert.Equal(15, Inventory.Level);
		Assert.Equal(DB.LEVEL_DATA.Length - 1, Inventory.StagesUnlocked);
		Assert.Equal(DB.LEVEL_DATA.Length - 1, Get<Slider>("stages_slider").value);
	}

	[Fact]
	public void AFetchWithTheServerDownShowsTheErrorAndLeavesTheFetchButtonsOn()
	{
		// The shared server is stopped for this test only and restarted in finally, so the rest of
		// the class still has it even when an assertion fails.
		DebugServer.Program.Stop();
		try
		{
			Start("InGameDBFetching", "frames 2", "call did_input set_text 1", "call DebugDBAccess ValidateDID", "click fetch_button", "frames 2");
			Assert.StartsWith("fetchresults -> Error:", Status);
			Assert.True(Get<Button>("fetch_button").interactable);
		}
		finally
		{
			DebugServer.Program.Start("8085");
		}
	}

	/// <summary>
	/// Export writes rows separated by newlines and cells by tabs; the trailing newline is trimmed
	/// so no empty last row appears.
	/// </summary>
	static string[][] Clipboard() => UniPasteBoard.GetClipBoardString().TrimEnd('\n').Split('\n').Select(l => l.Split('\t')).ToArray();

	[Fact]
	public void TileEditsAreExportedToTheClipboard()
	{
		Start("TileEditor", "frames 1");
		string first = TELROZOTileEditorManager.grid[0, 0].tile_type.ID;
		// Each key command comes just before a click on a different tile: a plain click on
		// Tile_0_0, LeftShift then Tile_1_0, Z then Tile_2_0.
		Run("call Tile_0_0 OnMouseDown", "key LeftShift", "call Tile_1_0 OnMouseDown", "key Z", "call Tile_2_0 OnMouseDown", "call TileEditor Export");
		string[][] rows = Clipboard();
		// 7 rows of 14 cells, two cells per column, so column c of row r is rows[r][c * 2] and the
		// cell after it; cells 2 and 3 of row 0 belong to Tile_1_0, cell 5 to Tile_2_0.
		Assert.Equal(7, rows.Length);
		Assert.All(rows, r => Assert.Equal(14, r.Length));
		Assert.NotEqual(first, rows[0][0]);
		Assert.Equal(new[] { "SOLID", "0" }, rows[0].Skip(2).Take(2));
		Assert.Equal("P1", rows[0][5]);
	}

	[Fact]
	public void ShiftClicksCycleRockLevelsRefillKeepsThemAndLoadLevelReadsTheLayout()
	{
		Start("TileEditor", "frames 1");
		string[] seen = new string[6];
		// Six Shift clicks on one tile run SOLID 0 through HEART S1 to S4 and back to SOLID 0, a
		// cycle of five.
		for (int i = 0; i < 6; i++)
		{
			Run("key LeftShift", "call Tile_0_0 OnMouseDown", "call TileEditor Export");
			seen[i] = rows0(Clipboard());
		}
		Assert.Equal(new[] { "SOLID 0", "HEART S1", "HEART S2", "HEART S3", "HEART S4", "SOLID 0" }, seen);
		// A random refill of the non-solid tiles must leave the SOLID tile as it was and all 49
		// editor tiles in place.
		Run("call TileEditor FillRandomGridNonSolids", "frames 1", "call TileEditor Export");
		Assert.Equal("SOLID 0", rows0(Clipboard()));
		Assert.Equal(49, UnityEngine.Object.FindObjectsOfType<TELROZOTileEditor>().Length);

		// levelSlider value 1 loads LEVEL_DATA[1], shown as "Level Num 2".
		Run("call levelSlider set_value 1", "call TileEditor LoadLevel", "frames 10", "call TileEditor Export");
		Assert.Equal("Level Num 2", Get<Text>("levelText").text);
		string[] tiles = DB.LEVEL_DATA[1].Tiles;
		string[][] rows = Clipboard();
		// LEVEL_DATA tiles run column by column with two entries per cell, the clipboard row by
		// row: c = 1, r = 0 is tiles[(1 * 7 + 0) * 2] = tiles[14] against rows[0][2].
		for (int r = 0; r < 7; r++)
			for (int c = 0; c < 7; c++)
				Assert.Equal(tiles[(c * 7 + r) * 2], rows[r][c * 2]);
	}

	[Fact]
	public void ControlAndCClicksCycleSpecialAndCollectableTilesOfTheClickedCellOnly()
	{
		Start("TileEditor", "frames 1");
		DBTypes.TILES first = TELROZOTileEditorManager.grid[0, 0].tile_type, second = TELROZOTileEditorManager.grid[1, 0].tile_type;
		string[] seen = new string[6];
		for (int i = 0; i < 3; i++)
		{
			// Each round Control-clicks Tile_0_0 and C-clicks Tile_1_0; seen[0..2] record cell 0,0
			// and seen[3..5] column 1's first entry, so three rounds show three specials and three
			// collectables.
			Run("key LeftControl", "call Tile_0_0 OnMouseDown", "key C", "call Tile_1_0 OnMouseDown", "call TileEditor Export");
			seen[i] = Clipboard()[0][0];
			seen[i + 3] = Clipboard()[0][2];
		}
		Assert.Equal(new[] { "AREA_BLAST", "ROW_BLAST", "COL_BLAST", "NUKE", "GEM", "MEAT" }, seen);
		Assert.Equal(DBTypes.TILES.eTileType.NORMAL, first.TileType);
		Assert.Equal(DBTypes.TILES.eTileType.NORMAL, second.TileType);
		Assert.Equal(DBTypes.TILES.eTileType.TIMED, DB.TILES.NUKE.TileType);
	}

	/// <summary>
	/// Row 0's first cell and the entry after it joined by a space, such as "HEART S1".
	/// </summary>
	static string rows0(string[][] rows) => rows[0][0] + " " + rows[0][1];

	[Fact]
	public void AnimationToolsPlayStatesSwapLayersAndFireTriggers()
	{
		// After button_Attack every character's clip is on the Attack sequence; after
		// button_Special they are all back at Idle.
		Start("AnimationTools", "frames 2", "click button_Attack");
		foreach (TELROZOCharacterBase c in UnityEngine.Object.FindObjectsOfType<TELROZOCharacterBase>())
			Assert.Equal("Attack", c.characterClip.sequenceIndexToName(c.characterClip.getCurrentSequenceIndex()));
		Assert.Contains(GUI.shown, s => s.StartsWith("character_clip\t"));
		Run("click button_Special");
		Assert.All(UnityEngine.Object.FindObjectsOfType<TELROZOCharacterBase>(), c => Assert.Equal("Idle", c.characterClip.sequenceIndexToName(c.characterClip.getCurrentSequenceIndex())));

		// After the L, S and E key commands the two renderers' sorting layers are swapped, Mummy's
		// scale is 1.5 and Explosion is gone.
		Renderer enemy = Get<Renderer>("Mummy/character_clip"), effect = Get<Renderer>("Explosion");
		Assert.Equal(new[] { "GAF", "GafOverlay" }, new[] { enemy.sortingLayerName, effect.sortingLayerName });
		Run("key L", "key S", "key E");
		Assert.Equal(new[] { "GafOverlay", "GAF" }, new[] { enemy.sortingLayerName, effect.sortingLayerName });
		Assert.Contains("character_clip\tGafOverlay", GUI.shown);
		Assert.Equal(1.5f, GameObject.Find("Mummy").transform.localScale.x);
		Assert.Null(GameObject.Find("Explosion"));
		GAFMovieClip smoke = Get<GAFMovieClip>("Smoke");
		// Four seconds after T let Smoke play through; frames count from 0, so the last is
		// getFramesCount() - 1.
		Run("key T", "wait 4");
		Assert.Contains("Triggered event running on frame " + (smoke.getFramesCount() - 1), Printed);
	}

	[Fact]
	public void MapToolsNumberAndNameNodesInTheEditorAndWritePositionsInPlay()
	{
		// In edit mode the map scene names its nodes Level_0 to Level_2; UnityHost.Reset sets
		// EditMode back to false for the play run below.
		UnityHost.EditMode = true;
		Start("MapEditor", "frames 1");
		Assert.Equal(new[] { "Level_0", "Level_1", "Level_2" }, GameObject.Find("Map").GetComponentsInChildren<WMapArea>().Select(a => a.name));

		UnityHost.Reset();
		// The play run writes Assets/Resources/node_positions.txt under the working directory, so
		// a fresh temp directory is made current, then restored and deleted in finally.
		string cwd = Directory.GetCurrentDirectory(), temp = Directory.CreateTempSubdirectory().FullName, written;
		Directory.SetCurrentDirectory(temp);
		try
		{
			Start("MapEditor", "frames 1");
			written = File.ReadAllText("Assets/Resources/node_positions.txt");
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(temp, true);
		}
		// Three <instance> entries, one of them at (200, 100, 0).
		Assert.Equal(3, Regex.Matches(written, "<instance>").Count);
		Assert.Contains("position=(200.0, 100.0, 0.0)", written);
	}
}
