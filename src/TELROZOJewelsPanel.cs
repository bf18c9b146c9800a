/*
 * Lays out a 7x7 board of tiles on a UI panel, builds it from a level layout, and keeps it in a
 * static grid indexed [col, row] that static helpers read, write and swap. When tiles settle or an
 * infection occurs, it looks for a chain of same-type normal tiles long enough to match. If there
 * is none, it shuffles tile types among eligible positions, or forces a match. Hints run on Invoke
 * timers: ScheduleAClue waits, LookForAClue builds a chain into clue, and ShowClue draws speed
 * lines along it. all_positions is shared state that IsolateAvailableTiles must rebuild before any
 * shuffle, scan or forced match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using GAME;
using BOARD;


/// <summary>
/// The grid and the cell sizes are static, so GetTileAt, SetTileAt, SwapTiles and swapTilePositions
/// work without an instance. Clue, shuffle and move-count state belongs to the instance.
/// </summary>
public class TELROZOJewelsPanel : MonoBehaviour
{
	static TELROZOJewelsPanel _instance;

	/// <summary>
	/// Looks up the panel with FindObjectOfType on first access and caches it. While none exists in
	/// the scene it returns null and searches again on every access.
	/// </summary>
	public static TELROZOJewelsPanel Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = FindObjectOfType<TELROZOJewelsPanel>();
			}
			return _instance;
		}
	}

	public TELROZOTile tile_prefab;

	public Transform speed_lines_parent;

	public GameObject floating_text_prefab;
	public GameObject floating_item_prefab;
	
	/// <summary>
	/// One UISpeedLines per cell, indexed [col, row] like grid, and filled only by GenerateArrows.
	/// </summary>
	[System.NonSerialized]
	public UISpeedLines[,] arrows;

    /// <summary>
    /// Null until GenerateGrid runs. Its cells stay null until LoadFromLayout creates each tile, so
    /// readers must allow for empty cells while loading.
    /// </summary>
    [System.NonSerialized]
    public static TELROZOTile[,] grid;

	public static List<TELROZOTile> emptyTiles;

	/// <summary>
	/// Grid arrays, loops and cell size all read these values, so they must be set before
	/// InitializeBoard. Changing them while a grid exists makes DestroyGrid walk the wrong bounds.
	/// </summary>
	public static int rows = 7;
	public static int cols = 7;

	/// <summary>
	/// Stays zero until InitializeBoard, so positions from getPositionOfGridLocation all come out
	/// at the origin before then.
	/// </summary>
	static Vector2 tile_size = Vector2.zero;
	public static float tile_width
	{
		get { return tile_size.x; }
	}
	public static float tile_height
	{
		get { return tile_size.y; }
	}

	/// <summary>
	/// One entry per column, allocated and filled by InitStackSpeed.
	/// </summary>
	public float[] speedForEachStack
	{
		get;
		set;
	}
	
	public float[] colDelay
	{
		get;
		set;
	}

	protected bool is_dragging;

	/// <summary>
	/// Holds the grid positions of uninfected NORMAL tiles. OnCheckForNoMoreChains and
	/// ForcePreGameReshuffle dispose each entry and null the list when they finish, so every user
	/// must call IsolateAvailableTiles first.
	/// </summary>
	List<MPosition> all_positions;
	int ShuffleCount;
	/// <summary>
	/// Caps the shuffles tried in one pass before a match is forced.
	/// </summary>
	int max_shuffles = 5;

	/// <summary>
	/// Counted up once per onRemainingMovesChange event and reset to zero after the victory bonus
	/// has been paid.
	/// </summary>
	int moves_taken;

	public float hints_arrow_alpha = 0.2f;

	/// <summary>
	/// Every subscription made here is removed in OnDestroy. A subclass that overrides either
	/// method should call the base so the two stay paired.
	/// </summary>
	public virtual void Start()
	{
		TELROZOEvents.Instance.onNewInfection += OnCheckForNoMoreChains;
		TELROZOEvents.Instance.onTilesHaveSettled += OnCheckForNoMoreChains;

        TELROZOEvents.Instance.onRemainingMovesChange += UpdateMoves;
		TELROZOEvents.Instance.onEnableTiles += ScheduleAClue;
		TELROZOEvents.Instance.onVictory += OnVictoryScore;
	}

    public virtual void OnDestroy()
    {
        // On teardown the event singleton may already be gone, and then there is nothing to
        // unsubscribe from.
        if (null == TELROZOEvents.Instance)
        {
            return;
        }
        TELROZOEvents.Instance.onNewInfection -= OnCheckForNoMoreChains;
        TELROZOEvents.Instance.onTilesHaveSettled -= OnCheckForNoMoreChains;

		TELROZOEvents.Instance.onRemainingMovesChange -= UpdateMoves;
		TELROZOEvents.Instance.onEnableTiles -= ScheduleAClue;
		TELROZOEvents.Instance.onVictory -= OnVictoryScore;
	}

	/// <summary>
	/// The order matters: the cell size must be known before tiles are placed, and the old grid
	/// must be destroyed and reallocated before the coroutine fills it. For example, a 700x700
	/// panel gives 100x100 cells.
	/// </summary>
	public void InitializeBoard()
	{
        emptyTiles = new List<TELROZOTile>();

		RectTransform my_rect_transform = GetComponent<RectTransform>();
		Vector2 panel_size = my_rect_transform.sizeDelta;
		// sizeDelta equals the panel's real size only when its anchors coincide, so stretched
		// anchors would give wrong cell sizes.
		tile_size = new Vector2(panel_size.x / cols, my_rect_transform.sizeDelta.y / rows);

		GenerateGrid();
        StartCoroutine(LoadFromLayout());
	}

	void GenerateArrows()
	{
		arrows = new UISpeedLines[cols, rows];
		
		for (int i = 0; i < cols; i++)
		{
			for (int j = 0; j < rows; j++)
			{
				UISpeedLines arrow = UISpeedLines.SpawnInstance(transform, i, j);
                arrows[i, j] = arrow;
			}
		}
	}

    /// <summary>
    /// Destroys the GameObjects of the old tiles before allocating a fresh, empty array.
    /// </summary>
    void GenerateGrid()
    {
        DestroyGrid();
        grid = new TELROZOTile[cols, rows];
    }

	void DestroyGrid()
    {
        if (grid == null)
        {
            return;
        }

        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                if (null != grid[i, j])
                {
                    Destroy(grid[i, j].gameObject);
                }
            }
        }

        grid = null;
    }

    /// <summary>
    /// Places the tile by its grid index so that row 0 sits at the top and higher rows go down. The
    /// collider is 95% of the cell and is offset half a cell right and down. With 100x100 cells,
    /// tile (2,3) is anchored at (200,-300), and its collider is 95x95 with offset (50,-50).
    /// </summary>
    public TELROZOTile GenerateGridTile(int x, int y, DBTypes.TILES tile_type = null, int frozenLevel = 0, DBTypes.ENEMIES.eSpecialAttacks infection = DBTypes.ENEMIES.eSpecialAttacks.NONE)
    {
        TELROZOTile tile = Instantiate(tile_prefab);

        tile.SetTileGridPosition(x, y);

        RectTransform rect_transform = tile.GetComponent<RectTransform>();
        rect_transform.SetParent(transform);

        rect_transform.sizeDelta = tile_size;

        rect_transform.anchoredPosition = new Vector3(x * tile_size.x, -y * tile_size.y);

        BoxCollider2D box2D = tile.GetComponent<BoxCollider2D>();
        box2D.size = rect_transform.sizeDelta * 0.95f;
        box2D.offset = new Vector2(rect_transform.sizeDelta.x / 2, -rect_transform.sizeDelta.y / 2);

        // When tile_type is null the type is left as it is, but BecomeInfected still runs with the
        // given level.
        if (null != tile_type)
        {
            tile.infectionLevel = frozenLevel;
            tile.tile_type = tile_type;
            tile.SelectTile(tile_type);
        }

        tile.BecomeInfected(infection, frozenLevel);

        grid[x, y] = tile;

        return tile;
    }

    /// <summary>
    /// The layout maps a column index to a list of rows from the top, and each row is a string
    /// array [tile name, behaviour code]. The coroutine polls every 10 ms until TurnSTILES is set.
    /// Each entry there replaces a whole column with one row. For example, ["3","GEM,I2"] turns
    /// layout[3] into [["GEM","I2"]].
    /// </summary>
    IEnumerator LoadFromLayout()
    {
        Dictionary<int, List<string[]>> layout = LevelLayout.rl(TELROZOLevel.CurrentLevel.ID);

        int count = 0;
        do
        { 
            count++;
            yield return new WaitForSeconds(0.01f);
        }
        while (null == TELROZOLevel.TurnSTILES);

        if (TELROZOLevel.TurnSTILES != null)
        {
            foreach (string[] chain in TELROZOLevel.TurnSTILES)
            {
                layout[int.Parse(chain[0])] = new List<string[]>(){
                    chain[1].Split(',')
                };
            }
        }

        // The layout must hold keys 0 to cols-1. A missing column throws KeyNotFoundException and
        // stops the coroutine part-way through the board.
        for (int j = 0; j < cols; j++)
        {
            List<string[]> chain = layout[j];

            for (int i = 0; i < chain.Count; i++)
            {
                // Waits one frame per tile, so the board fills in over several frames in column
                // order.
                yield return new WaitForEndOfFrame();
                string[] names = chain[i];

                DBTypes.TILES tile_type = TELROZOLevel.GetTileFromName(names[0]);

                int expected_number = Random.Range(0, 60);

                DBTypes.TILES tile;
                int repeat_count = 20;
                // Retries up to 20 draws to avoid a POWERUP type. After that it logs a warning and
                // keeps the last draw.
                do
                {
                    tile = TELROZOLevel.getRandomTile();
                    if (--repeat_count < 0)
                    {
                        Debug.LogWarning("Repeated too many times trying to build tile");
                        break;
                    }
                } while (tile.TileType == DBTypes.TILES.eTileType.POWERUP);

                #region Optionally change incoming tile
                if (names[0] == DB.TILES.SOFTROCK.ID || names[0] == DB.TILES.TIMEBOMB.ID)
                {
                    tile = tile_type;
                    // Soft rock cells always get code "S4", which means STONE at level 4, whatever
                    // the layout says.
                    if (names[0] == DB.TILES.SOFTROCK.ID)
                    {
                        names[1] = "S4";
                    }
                }
                #endregion

                #region Determine rock type
                // The code is a letter followed by an optional number. "I3" gives level 3. A bare
                // letter such as "P", or a suffix that does not parse, leaves the level at 0.
                int frozenLevel = 0;
                if (names[1].Length > 1)
                {
                    string subString = names[1].Substring(1);
                    int.TryParse(subString, out frozenLevel);
                }

                DBTypes.ENEMIES.eSpecialAttacks special = DBTypes.ENEMIES.eSpecialAttacks.NONE;
                // The code must be non-empty, or indexing [0] throws. For 'N' the digits are a
                // nuke countdown, not an infection level, so the level is reset: "N7" gives level
                // 0 and countdown 7.
                switch (names[1][0])
                {
                    case 'P':
                        special = DBTypes.ENEMIES.eSpecialAttacks.SLIME;
                        break;
                    case 'F':
                        special = DBTypes.ENEMIES.eSpecialAttacks.FIRE;
                        break;
                    case 'I':
                        special = DBTypes.ENEMIES.eSpecialAttacks.ICE;
                        break;
                    case 'S':
                        special = DBTypes.ENEMIES.eSpecialAttacks.STONE;
                        break;
                    case 'N':
                        frozenLevel = 0;
                        break;
                    default:
                        // An unknown letter is reported to the level's error log, but the tile is
                        // still built with no special attack and the level parsed above.
                        TELROZOLevel.Instance.__append_Error("||" + "LEVEL TILE BEHAVIOR RULES(INVALID SPECIES DETERMINATOR GIVEN)" + "||" + ".\r\n");
                        break;
                }
                #endregion

                GenerateGridTile(j, i, tile_type, frozenLevel, special);

                // A NUKE takes its countdown from an "N" code. A countdown left at 0, for example
                // from "N0" or from a code without N, becomes 5 before it is shown.
                switch (tile_type.ID)
                {
                    case "NUKE":
                        if (names[1][0] == 'N')
                        {
                            int.TryParse(names[1].Substring(1), out grid[j, i].nuke_countdown);
                        }
                        if (grid[j, i].nuke_countdown == 0)
                        {
                            grid[j, i].nuke_countdown = 5;
                        }
                        grid[j, i].SetNukeValue(grid[j, i].nuke_countdown);
                        break;
                    default:
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Yielding a plain number waits one frame, so this polls every frame until the game state
	/// exists. Every grid cell must hold a tile by then, or the lock loop hits a null element.
	/// </summary>
	public IEnumerator InitStackSpeed()
	{
        while(null == GKSGAMESTATEBASE.Instance)
        {
			yield return 10;
            Debug.Log("GameLogic does not exist in the scene");
        }

		foreach (TELROZOTile tile in TELROZOJewelsPanel.grid)
		{
			tile.isLocked = true;
		}

		speedForEachStack = new float[cols];
		colDelay = new float[cols];
		for (int i = 0; i < cols; ++i)
		{
			// Each column starts at the first GAMEDATA entry's speed with no delay.
			speedForEachStack[i] = DB.GAMEDATA[0].InitialSpeed;
			colDelay[i] = 0;
		}
	}

	/// <summary>
	/// Uses the same formula as GenerateGridTile's anchoredPosition. With 100-unit cells, column 2
	/// row 3 maps to (200,-300).
	/// </summary>
	public static Vector2 getPositionOfGridLocation(int col, int row)
	{
		return new Vector2(tile_width * col, -tile_height * row);
	}

	/// <summary>
	/// Indexes that are out of range return null instead of throwing, and an empty cell also
	/// returns null.
	/// </summary>
	public static TELROZOTile GetTileAt(int col, int row)
	{
		if (row < 0 || col < 0)
		{
			return null;
		}

		if (row < TELROZOJewelsPanel.rows && col < TELROZOJewelsPanel.cols)
		{
			return TELROZOJewelsPanel.grid[col, row];
		}

		return null;
	}

	/// <summary>
	/// Changes only the tile's type, with no Refresh. An in-range cell must hold a tile, or the
	/// assignment hits null.
	/// </summary>
	public static TELROZOTile SetTileAt(int col, int row, DBTypes.TILES tileType)
	{
		if (row >= 0 && row < rows && col >= 0 && col < cols)
		{
			TELROZOTile tile = GetTileAt(col, row);

			tile.tile_type = tileType;

			return tile;
		}
		return null;
	}

	/// <summary>
	/// Swaps the grid references and updates each tile's stored grid index, but does not move
	/// anything on screen. Only the first tile is unlocked.
	/// </summary>
	public static bool SwapTiles(int col1, int row1, int col2, int row2)
	{
		if (col1 < 0 || col2 < 0 || col1 >= cols || col2 >= cols || row1 < 0 || row1 >= rows || row2 < 0 || row2 >= rows)
		{
			print(string.Format("Aborting: swopping {0},{1} with {2},{3}", col1, row1, col2, row2));
			return false;
		}
		
		TELROZOTile t1 = TELROZOJewelsPanel.GetTileAt(col1, row1);
		TELROZOTile t2 = TELROZOJewelsPanel.GetTileAt(col2, row2);
		
		grid[col1, row1] = t2;
		if (row2 >= 0)
		{			
			grid[col2, row2] = t1;
		}

		if (null != grid[col1, row1])
		{
			grid[col1, row1].SetTileGridPosition(col1, row1);
		}

		if (null != grid[col2, row2])
		{
			grid[col2, row2].SetTileGridPosition(col2, row2);
		}

		if (null != t1)
		{
			t1.isLocked = false;
		}

		return true;
	}

	/// <summary>
	/// After the swap, the tile now indexed at (iValueToSwap, jValueToSwap) is the one that came
	/// from (i, j). Each tile is anchored back at the screen spot it held before, so the grid
	/// indices change while on-screen positions stay the same.
	/// </summary>
	public static void swapTilePositions(int i, int j, int iValueToSwap, int jValueToSwap)
	{
		TELROZOJewelsPanel.SwapTiles(i, j, iValueToSwap, jValueToSwap);

		TELROZOTile tileToSend = TELROZOJewelsPanel.GetTileAt(iValueToSwap, jValueToSwap);

        TELROZOTile destinationTile    = TELROZOJewelsPanel.GetTileAt(i, j);

		if (null != tileToSend)
        {
            tileToSend.rectTransform.anchoredPosition = getPositionOfGridLocation(i, j);
        }
        else
        {
            Debug.LogWarning("TILE_" + iValueToSwap + "_" + jValueToSwap + " is null");
        }

        if (null != destinationTile)
        {
            destinationTile.rectTransform.anchoredPosition = getPositionOfGridLocation(iValueToSwap, jValueToSwap);
        }
        else
        {
            Debug.LogWarning("TILE_" + i + "_" + j + " is null");
        }
    }

	/// <summary>
	/// The text is parented to the root with its world position kept. It starts at 40% of the
	/// screen height, jittered by -10 to 30, and rises 50 units over one second.
	/// </summary>
	public void showDamageText(TELROZOCharacterEnemy enemy, float HPLost)
	{
		GameObject floating_text = Instantiate(floating_text_prefab);
		floating_text.transform.SetParent(transform.root, true);
		floating_text.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Screen.height * 0.4f + Random.Range(-10f, 30f));
		Text damage_text = floating_text.GetComponent<Text>();
		damage_text.text = enemy.name + " - " + HPLost;
		
		RiseToTarget rise_to_target = floating_text.GetComponent<RiseToTarget>();
        rise_to_target.target_pos = floating_text.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 50);
        rise_to_target.time_to_target = 1f;
    }

	public void showFlyingItem(TELROZOTile currentTile, Vector2 destination)
	{
		GameObject flying_item = Instantiate(floating_item_prefab);
		RectTransform item_rect = flying_item.GetComponent<RectTransform>();
		RiseToTarget rise_to_target = flying_item.GetComponent<RiseToTarget>();
		Image item_image = flying_item.GetComponent<Image>();
		// The start point is the tile's world position shifted half a cell right and down, with z
		// pushed to -500. It is set before the item is reparented.
		item_rect.anchoredPosition3D = currentTile.transform.position + new Vector3(tile_width / 2, -tile_height / 2, -500);
		
        // The scene must contain an object named OverlayCanvas, or the reparenting that follows
        // hits null.
        GameObject overlay = GameObject.Find("OverlayCanvas");

        flying_item.transform.SetParent(overlay.transform, true);
		
		flying_item.GetComponent<RiseToTarget>().starting_scale = 2.5f;
		
		item_image.sprite = currentTile.tile_icon.sprite;

		rise_to_target.target_pos = destination;
	}

	/// <summary>
	/// The four multiplier checks are independent, so a tile can get several element overlays at
	/// once.
	/// </summary>
	public void OverlayPowerupDisplay(TELROZOTile tile)
	{
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.FIREDAMMULTIPLY))
		{
			UITileSpecialEffectManager.OnMultiplyPowerupEnabledTest(tile, DBTypes.POWERUPS.eElement.FIRE);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.ICEDAMMULTIPLY))
		{
			UITileSpecialEffectManager.OnMultiplyPowerupEnabledTest(tile, DBTypes.POWERUPS.eElement.ICE);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.LIGHTDAMMULTIPLY))
		{
			UITileSpecialEffectManager.OnMultiplyPowerupEnabledTest(tile, DBTypes.POWERUPS.eElement.LIGHTNING);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.POISONMULTIPLY))
		{
			UITileSpecialEffectManager.OnMultiplyPowerupEnabledTest(tile, DBTypes.POWERUPS.eElement.POISON);
        }
	}

	/// <summary>
	/// Raises one disabled event for each multiplier the hero currently has active.
	/// </summary>
	public void ScanForPowerupRemoval()
	{
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.FIREDAMMULTIPLY))
		{
			TELROZOEvents.OnMultiplyPowerupDisabled(DBTypes.POWERUPS.eElement.FIRE);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.ICEDAMMULTIPLY))
		{
			TELROZOEvents.OnMultiplyPowerupDisabled(DBTypes.POWERUPS.eElement.ICE);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.LIGHTDAMMULTIPLY))
		{
			TELROZOEvents.OnMultiplyPowerupDisabled(DBTypes.POWERUPS.eElement.LIGHTNING);
		}
		if (TELROZOCharacterHero.Instance.char_base.IsInflictedWith(DB.POWERUPS.POISONMULTIPLY))
		{
			TELROZOEvents.OnMultiplyPowerupDisabled(DBTypes.POWERUPS.eElement.POISON);
		}
	}

	private void UpdateMoves()
	{
		this.moves_taken++;
	}

	private void OnVictoryScore()
	{
		// Pays a bonus only in collectable-scored levels whose objectives are done and in which at
		// least one move was counted.
		if (TELROZOLevel.CurrentLevelInfo.ScoringMethod != eScoringMethod.Collectable)
		{
			return;
		}

		if (TELROZOLevel.LevelObjectivesDone == false)
		{
			// We should always be done...
			return;
		}

		if (this.moves_taken <= 0)
		{
			return;
		}

		int xp_value = TELROZOLevel.CurrentLevelInfo.CollectionXP;
		int move_par = TELROZOLevel.CurrentLevelInfo.CollectionMoves;

		// Finishing under par raises the multiplier above 1, and finishing at or over par leaves
		// it at 1. With par 20, 15 moves, 10 XP and 4 items: modifier 1.25, bonus 10*4*1.25 = 50.
		// The cast to int truncates the result.
		float move_modifier = 1f + Mathf.Max(0, (float)(move_par - this.moves_taken) / (float)move_par);
		
		float bonus_score = xp_value * TELROZOLevel.collected_items * move_modifier;
		Debug.Log("bonus_score is " + bonus_score + " from " + move_modifier);
		TELROZOLevel.currentScore += (int) bonus_score;
		TELROZOLevel.level_xp += (int)bonus_score;

		// Reset so that a repeated victory event cannot pay the bonus twice.
		this.moves_taken = 0;
	}

    /// <summary>
    /// ScanForNoMoreMoves returns true when a playable chain exists. Each pass rebuilds the
    /// eligible positions and shuffles up to max_shuffles times until a chain appears, or else
    /// forces a match and tries again.
    /// </summary>
    void OnCheckForNoMoreChains()
    {
        int loop = 0;
		bool powerup_removed = false;
		bool did_shuffle;
		while (true)
        {
			// loop reaches 10 at the start of the eleventh pass. By then ten passes have ended in
			// forced matches, so the objectives are cleared and the game is set to Win.
			if (loop++ == 10)
			{
				TELROZOLevel.CurrentLevelInfo.objectives.Clear();
				GKSGAMESTATEBASE.Instance.SetState(GameState.Win);
				return;
			}

			IsolateAvailableTiles();

			did_shuffle = false;
			ShuffleCount = 0;
			// The loop ends early with ShuffleCount below max_shuffles only when a chain is found.
			// The board left by the fifth shuffle is not scanned in this pass.
			while (ShuffleCount < max_shuffles)
			{
				if (ScanForNoMoreMoves())
				{
					break;
				}

				did_shuffle = true;
				// powerup_removed lives outside the pass loop, so ScanForPowerupRemoval runs at
				// most once per call, on the first shuffle.
				if (did_shuffle && !powerup_removed)
				{
					powerup_removed = true;
					ScanForPowerupRemoval();
				}
				ShuffleBoard();

				ShuffleCount++;
			}

			foreach (MPosition position in all_positions)
			{
				grid[position.col, position.row].Refresh();
			}

			if (ShuffleCount < max_shuffles)
			{
				break;
			}

			// We're out of luck. Force a match.
			ForceMatch();
		}

		// did_shuffle is reset at the start of every pass, so here it reflects only the last pass.
		if (did_shuffle)
		{
			foreach (MPosition position in all_positions)
			{
				grid[position.col, position.row].PlayExplosion();
				OverlayPowerupDisplay(grid[position.col, position.row]);
			}
		}

		// Disposes each position and nulls the list, so any later scan or clue search must rebuild
		// it first.
		for (int i = all_positions.Count - 1; i >= 0; --i)
		{
			all_positions[i].Dispose();
			all_positions.RemoveAt(i);
		}
		
		all_positions = null;
    }

	/// <summary>
	/// Unlike OnCheckForNoMoreChains, this always shuffles at least once, because a chain found
	/// before any shuffle does not end the loop. It also raises no reshuffle event, plays no
	/// explosions and has no pass limit.
	/// </summary>
	private void ForcePreGameReshuffle()
	{
		this.IsolateAvailableTiles();

		while (true)
		{
			this.ShuffleCount = 0;
			while (this.ShuffleCount < this.max_shuffles)
			{
				if (this.ScanForNoMoreMoves())
				{
					if (ShuffleCount > 0)
					{
						break;
					}
				}
				this.ShuffleBoard(true);

				this.ShuffleCount++;
			}
			foreach (MPosition position in this.all_positions)
			{
				TELROZOJewelsPanel.grid[position.col, position.row].Refresh();
			}
			if (this.ShuffleCount < this.max_shuffles)
			{
				break;
			}
			this.ForceMatch();
		}
		for (int i = this.all_positions.Count - 1; i >= 0; i--)
		{
			this.all_positions[i].Dispose();
			this.all_positions.RemoveAt(i);
		}
		this.all_positions = null;
	}

	/// <summary>
	/// Rerolls every eligible tile to a random NORMAL type and refreshes it. This does not itself
	/// guarantee a chain, so the caller's next pass rescans the board.
	/// </summary>
	private void ForceMatch()
	{
		foreach (MPosition position in all_positions)
		{
			TELROZOTile tile = TELROZOJewelsPanel.grid[position.col, position.row];
			// we just want a normal tile
			do
			{
				tile.tile_type = TELROZOLevel.getRandomTile();
			} while (tile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL);

			tile.Refresh();
			tile.PlayExplosion();
		}
	}

	/// <summary>
	/// Keeps the same tiles that ValidateTileAsSelectable accepts, skipping empty cells, infected
	/// tiles and non-NORMAL types.
	/// </summary>
	private void IsolateAvailableTiles()
	{
		// remove all existing positions
		if (null != all_positions)
		{
			for (int i = all_positions.Count - 1; i >= 0; --i)
			{
				all_positions[i].Dispose();
				all_positions.RemoveAt(i);
			}
		}

		all_positions = new List<MPosition>();
		foreach (TELROZOTile tile in TELROZOJewelsPanel.grid)
		{
			if (null == tile)
			{
				continue;
			}
			
			if (tile.isInfected || tile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL)
			{
				continue;
			}

			all_positions.Add(new MPosition(tile.grid_index_col, tile.grid_index_row));
		}
	}

	private void ShuffleBoard(bool pregame = false)
	{
		// Works on a copy so that all_positions itself is left unchanged.
		List<MPosition> randomArray = new List<MPosition>();
		foreach (MPosition pos in all_positions)
		{
			randomArray.Add(pos);
		}
		while (randomArray.Count > 1)
		{
			// Picks two different indices, swaps only the tile types, and removes both from the
			// copy, the larger index first so the smaller one stays valid. With five positions,
			// two swaps happen and one tile keeps its type. Nothing is refreshed here; the caller
			// does that.
			int firstPos = Random.Range(0, randomArray.Count);
			int secondPos = Random.Range(0, randomArray.Count);
			while (secondPos == firstPos)
			{
				secondPos = Random.Range(0, randomArray.Count);
			}

			DBTypes.TILES val = grid[randomArray[firstPos].col, randomArray[firstPos].row].tile_type;
			grid[randomArray[firstPos].col, randomArray[firstPos].row].tile_type = grid[randomArray[secondPos].col, randomArray[secondPos].row].tile_type;
			grid[randomArray[secondPos].col, randomArray[secondPos].row].tile_type = val;

			int remove_random_pos_1 = (firstPos >= secondPos) ? secondPos : firstPos;
			int remove_random_pos_2 = (firstPos <= secondPos) ? secondPos : firstPos;
			randomArray.RemoveAt(remove_random_pos_2);
			randomArray.RemoveAt(remove_random_pos_1);
		}
		if (!pregame)
		{
			TELROZOEvents.OnReshuffleBoard();
		}
	}

	private bool ScanForNoMoreMoves()
	{
		// With fewer eligible tiles than MinTiles no chain can exist, so this reports no move.
		if (all_positions.Count < DB.GAMEDATA[0].MinTiles)
		{
			return false;
		}

		foreach (MPosition position in all_positions)
		{
			TELROZOTile tile = grid[position.col, position.row];

			if (null == tile)
			{
				continue;
			}

			if (tile.isSpecial)
			{
				return true;
			}

			// The count is the number of neighbour hits, and the start tile can be counted again
			// through a neighbour. With MinTiles 3, a pair A-B reaches 2, while a line A-B-C
			// started at A reaches 1, then 3 through B.
			int counter = 0;
			List<TELROZOTile> list_tiles = new List<TELROZOTile>();
			// Iterate through tiles to count sequences above threshhold
			CountChain(ref counter, ref list_tiles, tile);
			if (counter >= DB.GAMEDATA[0].MinTiles)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// list is the visited set for one starting tile. The search stops adding once count reaches
	/// MinTiles, because only the threshold matters here.
	/// </summary>
	void CountChain(ref int count, ref List<TELROZOTile> list, TELROZOTile tile)
	{
		List<TELROZOTile> surrounding = tile.SurroundingTiles();
		List<TELROZOTile> candidates = new List<TELROZOTile>();
		
		if (surrounding.Count == 0)
		{
			return;
		}
		
		foreach (TELROZOTile surrounding_tile in surrounding)
		{
			if (ValidateTileAsSelectable(surrounding_tile) && surrounding_tile.tile_type == tile.tile_type && !list.Contains(surrounding_tile))
			{
				candidates.Add(surrounding_tile);
			}
		}
		
		count += candidates.Count;
		
		
		if (count >= DB.GAMEDATA[0].MinTiles)
		{
			return;
		}
		
		foreach (TELROZOTile as_tile in candidates)
		{
			if (!list.Contains(as_tile))
			{
				list.Add(as_tile);
				CountChain(ref count, ref list, as_tile);
			}
		}
	}

	/// <summary>
	/// Checks the eight neighbours in a fixed order (above-left, above, above-right, before, after,
	/// below-left, below, below-right) and returns the first selectable one with the same type ID.
	/// A null input returns null.
	/// </summary>
	public TELROZOTile SameTileInRange(TELROZOTile tile)
	{
		if (null == tile)
		{
			return tile;
		}

		if (ValidateTileAsSelectable(tile.tileAboveLeft) && tile.tileAboveLeft.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileAboveLeft;
		}
		else if (ValidateTileAsSelectable(tile.tileAbove) && tile.tileAbove.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileAbove;
		}
		else if (ValidateTileAsSelectable(tile.tileAboveRight) && tile.tileAboveRight.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileAboveRight;
		}
		else if (ValidateTileAsSelectable(tile.tileBefore) && tile.tileBefore.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileBefore;
		}
		else if (ValidateTileAsSelectable(tile.tileAfter) && tile.tileAfter.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileAfter;
		}
		else if (ValidateTileAsSelectable(tile.tileBelowLeft) && tile.tileBelowLeft.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileBelowLeft;
		}
		else if (ValidateTileAsSelectable(tile.tileBelow) && tile.tileBelow.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileBelow;
		}
		else if (ValidateTileAsSelectable(tile.tileBelowRight) && tile.tileBelowRight.tile_type.ID == tile.tile_type.ID)
		{
			return tile.tileBelowRight;
		}
		return null;
	}

	public bool ValidateTileAsSelectable(TELROZOTile tile)
	{
		if (null == tile)
		{
			return false;
		}
        if (tile.isInfected || tile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL)
        {
            return false;
        }
        return true;
	}

	/// <summary>
	/// True when hints must wait: an enemy is not idle, a drag is in progress, projectiles are
	/// flying, the game is paused, a tutorial or popup is showing, or the board is not accepting
	/// input.
	/// </summary>
	private bool InvalidClueCriteria
	{
		get
		{
			bool outcome = true;

			if (false == TELROZOCharacterEnemy.standing_idle ||
			    this.is_dragging ||
			    false == TELROZOEnemyProjectile.NoProjectilesFlying ||
			   	TELROZOLevel.isPaused ||
			    TELROZOShamusDialogue.tutorial_active ||
			   	TELROZOModalBackground.popups_active > 0 ||
				BOARD.GKSBOARDSTATE.CurrentState != BoardState.ACCEPT_INPUT)
			{
				outcome = false;
			}


			return !outcome;
		}
	}

	/// <summary>
	/// onEnableTiles drives this overload. Invoke and CancelInvoke go by method name, so renaming
	/// the hint methods would silently break the timers.
	/// </summary>
	protected void ScheduleAClue(bool enabled)
	{
		if (enabled)
		{
			this.ScheduleAClue();
		}
		else
		{
			this.CancelInvoke("ShowClue");
			this.CancelInvoke("LookForAClue");
		}
	}

	protected void ScheduleAClue()
	{		
		// While blocked, every pending hint is cancelled and the check is retried after GetAClue
		// seconds.
		if (this.InvalidClueCriteria)
		{
			this.ScheduleAClue(false);
			this.Invoke("ScheduleAClue", DB.GAMEDATA[0].GetAClue);
			return;
		}

		// Restarting the timer keeps at most one LookForAClue pending.
		if (this.IsInvoking("LookForAClue"))
		{
			this.CancelInvoke("LookForAClue");
		}
		this.Invoke("LookForAClue", DB.GAMEDATA[0].GetAClue);
	}

	protected void LookForAClue()
	{		
		if (this.InvalidClueCriteria)
		{
			Debug.LogWarning("Looking for a clue discovered an abnormality");
			this.ScheduleAClue(false);
			this.Invoke("ScheduleAClue", DB.GAMEDATA[0].GetAClue);
			return;
		}

		// The result is read from the clue field that FetchAClueChain sets, not from the return
		// value.
		this.FetchAClueChain();


		if (null == clue)
		{
			this.ScheduleAClue();
		}
		else
		{
			if (this.IsInvoking("ShowClue"))
			{
				this.CancelInvoke("ShowClue");
			}
			this.ShowClue();
		}
	}

	/// <summary>
	/// Draws a speed line from each clue tile back to the one before it, in the order ReorderClue
	/// produced.
	/// </summary>
	protected void ShowClue()
	{
		if (this.InvalidClueCriteria)
		{
			Debug.LogWarning("ShowClue discovered an abnormality");
			clue = null;
			this.ScheduleAClue(false);
			this.Invoke("ScheduleAClue", DB.GAMEDATA[0].GetAClue);
			return;
		}

		int i = 0;
		foreach (TELROZOTile tile in clue)
		{
			if (i > 0)
			{
				tile.ShowSpeedLines(clue[i - 1], this.hints_arrow_alpha);
			}
			i++;
		}
		// ReorderClue can drop tiles it cannot walk to, so a chain that is now shorter than
		// MinTiles is hidden instead, which also restarts the hint timer.
		if (clue.Count < DB.GAMEDATA[0].MinTiles)
		{
			HideClue();
		}
	}

	/// <summary>
	/// Besides clearing the hint, this always schedules the next one.
	/// </summary>
	public void HideClue()
	{
		if (null != clue)
		{
			foreach (TELROZOTile tile in clue)
			{
				tile.Unselect();
			}
		}
		clue = null;
		this.ScheduleAClue();
	}

	/// <summary>
	/// The current hint chain, ordered along adjacent tiles after ReorderClue. It is null when no
	/// hint is shown.
	/// </summary>
	public List<TELROZOTile> clue;
    /// <summary>
    /// Rebuilds all_positions and leaves it in place. clue is started fresh for each eligible tile,
    /// so a group too small to match is discarded. Unlike ScanForNoMoreMoves, the search takes in
    /// the whole connected group before comparing against MinTiles.
    /// </summary>
    public List<TELROZOTile> FetchAClueChain()
    {
        clue = null;

        IsolateAvailableTiles();

        if (all_positions.Count < DB.GAMEDATA[0].MinTiles)
        {
            return null;
        }

        foreach (MPosition position in all_positions)
        {
            clue = new List<TELROZOTile>();

            TELROZOTile tile = grid[position.col, position.row];

            if (null == tile)
            {
                continue;
            }
            
            if (tile.isSpecial)
            {
                continue;
            }
            
            int count = 0;
            _FetchAChain(ref count, tile);
            if (count >= DB.GAMEDATA[0].MinTiles)
            {
                AssignPointsValue();
                ReorderClue();
                return clue;
            }
        }

        return null;
    }

    /// <summary>
    /// Each tile's counter rises by one for itself and by one for each clue tile among its eight
    /// neighbours. For a horizontal line A-B-C this adds 2 to A, 3 to B and 2 to C, so the chain
    /// ends score lowest. This method only ever adds to clue_counter.
    /// </summary>
    void AssignPointsValue()
    {
        foreach (TELROZOTile tile in clue)
        {
            tile.clue_counter++;
			if (null != tile.tileAbove && clue.Contains(tile.tileAbove))
            {
				tile.tileAbove.clue_counter++;
            }
			if (null != tile.tileAboveLeft && clue.Contains(tile.tileAboveLeft))
            {
				tile.tileAboveLeft.clue_counter++;
            }
			if (null != tile.tileAboveRight && clue.Contains(tile.tileAboveRight))
            {
				tile.tileAboveRight.clue_counter++;
            }
			if (null != tile.tileBefore && clue.Contains(tile.tileBefore))
            {
				tile.tileBefore.clue_counter++;
            }
			if (null != tile.tileAfter && clue.Contains(tile.tileAfter))
            {
				tile.tileAfter.clue_counter++;
            }
			if (null != tile.tileBelowLeft && clue.Contains(tile.tileBelowLeft))
            {
				tile.tileBelowLeft.clue_counter++;
            }
			if (null != tile.tileBelow && clue.Contains(tile.tileBelow))
            {
				tile.tileBelow.clue_counter++;
            }
			if (null != tile.tileBelowRight && clue.Contains(tile.tileBelowRight))
            {
				tile.tileBelowRight.clue_counter++;
            }
        }
    }

    void ReorderClue()
    {
        // Starts from the earliest tile with the lowest counter, which is usually one end of the
        // chain.
        int lowestClueValue = int.MaxValue;
        TELROZOTile firstTile = null;
        for (int i = 0; i < clue.Count; ++i)
        {
            if (clue[i].clue_counter < lowestClueValue)
            {
                firstTile = clue[i];
                lowestClueValue = firstTile.clue_counter;
            }
        }

        List<TELROZOTile> reScannedClue = new List<TELROZOTile>();

        TELROZOTile currentChainTile = firstTile;
        int algo_lock_counter = 0;
        int clue_count = clue.Count;
        // Moves each tile into the new list and steps to the next tile that LowestSurroundingClue
        // picks from those remaining. It stops when no tile is returned or after as many steps as
        // the chain had tiles, and any tiles not reached are left out.
        while (clue.Count > 0 && algo_lock_counter++ < clue_count && null != currentChainTile)
        {
            reScannedClue.Add(currentChainTile);
            clue.Remove(currentChainTile);
            currentChainTile = currentChainTile.LowestSurroundingClue(clue);
        }

        clue = reScannedClue;
    }

    /// <summary>
    /// Entry point of the chain walk, with the same logic as _CountClueChain. The start tile joins
    /// clue only if a neighbour reaches back to it.
    /// </summary>
    void _FetchAChain(ref int count, TELROZOTile tile)
    {
        List<TELROZOTile> surrounding = tile.SurroundingTiles();
        List<TELROZOTile> candidates = new List<TELROZOTile>();
        
        if (surrounding.Count == 0)
        {
            return;
        }
        
        foreach (TELROZOTile surrounding_tile in surrounding)
        {
            if (ValidateTileAsSelectable(surrounding_tile) && surrounding_tile.tile_type == tile.tile_type && !clue.Contains(surrounding_tile))
            {
                candidates.Add(surrounding_tile);
            }
        }
        
        count += candidates.Count;
        
        foreach (TELROZOTile as_tile in candidates)
        {
            if (!clue.Contains(as_tile))
            {
                clue.Add(as_tile);
                _CountClueChain(ref count, as_tile);
            }
        }
    }

    /// <summary>
    /// clue doubles as the visited set, so each tile recurses at most once and the recursion depth
    /// is bounded by the group's size.
    /// </summary>
    void _CountClueChain(ref int count, TELROZOTile tile)
    {
        List<TELROZOTile> surrounding = tile.SurroundingTiles();
        List<TELROZOTile> candidates = new List<TELROZOTile>();
        
        if (surrounding.Count == 0)
        {
            return;
        }
        
        foreach (TELROZOTile surrounding_tile in surrounding)
        {
            if (ValidateTileAsSelectable(surrounding_tile) && surrounding_tile.tile_type == tile.tile_type && !clue.Contains(surrounding_tile))
            {
                candidates.Add(surrounding_tile);
            }
        }
        
        count += candidates.Count;
        
        foreach (TELROZOTile as_tile in candidates)
        {
            if (!clue.Contains(as_tile))
            {
                clue.Add(as_tile);
                _CountClueChain(ref count, as_tile);
            }
        }
    }
}
