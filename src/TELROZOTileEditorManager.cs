/*
 * Builds a grid of editor tiles under this UI panel, changes a clicked cell's content according to
 * the key held, and writes the grid to the clipboard as tab-separated text. Start sizes the tiles
 * from the RectTransform and fills a random grid. Update records the held key every frame, so
 * UpdateTile can pick which list to cycle when a cell is clicked. All grid state is static: grid
 * is indexed [column, row], GetTileAt reads it with bounds checks, and GenerateGridTile places a
 * tile on screen and stores it. GenerateGrid must run before any tile is generated, because it
 * allocates the array.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TELROZOTileEditorManager : MonoBehaviour {
	/// <summary>
	/// Only one state holds at a time; Update checks Shift first, then Control, C and Z, so holding
	/// Shift with C reads as SHIFT.
	/// </summary>
	public enum KeyState {
		NONE,
		SHIFT,
		CONTROL,
		C,
		Z,
	}

	public KeyState keyState;
	/// <summary>
	/// The order here is the plain-click cycle: each click moves to the next entry and wraps from
	/// the last entry back to index 0.
	/// </summary>
	public DBTypes.TILES[] normal_tiles = new DBTypes.TILES[]{
		DB.TILES["FIRE"],
		DB.TILES["ICE"],
		DB.TILES["POISON"],
		DB.TILES["LIGHTNING"],
		DB.TILES["SHIELD"],
		DB.TILES["HEALTH"]
	};
	/// <summary>
	/// Index 0 is a plain obstacle and index 1 carries a level from 1 to 4 in infectionLevel;
	/// UpdateTile relies on this order.
	/// </summary>
	public DBTypes.TILES[] solid_tiles = new DBTypes.TILES[]{ DB.TILES.SOLID, DB.TILES.SOFTROCK };
	public DBTypes.TILES[] special_tiles = new DBTypes.TILES[] { DB.TILES.AREA_BLAST, DB.TILES.ROW_BLAST, DB.TILES.COL_BLAST };
	public DBTypes.TILES[] collectable_tiles = new DBTypes.TILES[] { DB.TILES.NUKE,DB.TILES.GEM, DB.TILES.MEAT, DB.TILES.VEGGIES, DB.TILES.DRINK, DB.TILES.KEY };
	public TELROZOTileEditor tile_prefab;
	public Slider levelSlider;
	public Text levelText;
	/// <summary>
	/// GenerateGrid sizes the array from these values, and every loop and bounds check reads them.
	/// </summary>
	public static int rows = 7;
	public static int cols = 7;
	/// <summary>
	/// Set once in Start from the panel size and zero until then; every tile position and collider
	/// is derived from it.
	/// </summary>
	private static Vector2 tile_size = Vector2.zero;
	public static float tile_width { get { return tile_size.x; } }
	public static float tile_height { get { return tile_size.y; } }

    private static TELROZOTileEditorManager _instance;
    public static TELROZOTileEditorManager Instance {
        get {
            // Found in the scene on first access and then cached; stays null when no instance
            // exists.
            if (null == _instance) {
                _instance = FindObjectOfType<TELROZOTileEditorManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Indexed [column, row], matching grid[x, y] in GenerateGridTile and GetTileAt. It is null
    /// until GenerateGrid runs and becomes null again after DestroyGrid.
    /// </summary>
    [NonSerialized]
    public static TELROZOTileEditor[,] grid;

	// Update is called once per frame
	void Update () {

		// Polled every frame, so UpdateTile sees the key that is held when the click arrives.
		if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
			keyState = TELROZOTileEditorManager.KeyState.SHIFT;
		} else if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
			keyState = TELROZOTileEditorManager.KeyState.CONTROL;
		} else if (Input.GetKey (KeyCode.C)) {
			keyState = TELROZOTileEditorManager.KeyState.C;
		} else if (Input.GetKey (KeyCode.Z)) {
			keyState = TELROZOTileEditorManager.KeyState.Z;
		} else {
			keyState = TELROZOTileEditorManager.KeyState.NONE;
		}
	}

	/// <summary>
	/// Finds the tile's position in the list for its current kind, then advances it within the list
	/// chosen by keyState. A tile coming from another kind starts at a fixed entry instead of
	/// continuing.
	/// </summary>
	public void UpdateTile(int row, int col) {
		TELROZOTileEditor tile = GetTileAt (col, row);
		DBTypes.TILES t = tile.tile_type;
		// Stays 0 when the current type is not in its list.
		int index = 0;
		switch (tile.tile_type.TileType) {
		case DBTypes.TILES.eTileType.NORMAL:
			for (int i=0; i<normal_tiles.Length; i++) {
				if (normal_tiles [i] == t) {
					index = i;
				}
			}
			break;
		case DBTypes.TILES.eTileType.OBSTACTLE:
			for (int i = 0; i < solid_tiles.Length; i++) {
				if (solid_tiles [i] == t) {
					index = i;
				}
			}
			break;
		case DBTypes.TILES.eTileType.SPECIAL:
			for (int i =0; i<special_tiles.Length; i++) {
				if (special_tiles [i] == t) {
					index = i;
				}
			}
			break;
		case DBTypes.TILES.eTileType.COLLECTABLE:
			for (int i = 0; i < collectable_tiles.Length; i++) {
				if (collectable_tiles [i] == t) {
					index = i;
				}
			}
			break;
		}

		// On a plain click, a tile of another kind resets to 0 and then steps once, so it becomes
		// normal_tiles[1]. A normal tile steps forward and wraps: HEALTH at index 5 goes to 6,
		// which wraps to FIRE at 0.
		if (keyState == KeyState.NONE) {
			if (tile.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL)
				index = 0;
			index++;
			
			if (index >= normal_tiles.Length) {
				index = 0;
			}
			tile.tile_type = normal_tiles [index];
			tile.tile_type.TileType = DBTypes.TILES.eTileType.NORMAL;
			tile.SelectTile (normal_tiles [index]);
		} else if (keyState == KeyState.SHIFT) {
			// Shift cycle: a non-obstacle becomes SOLID at level 0, and SOLID becomes SOFTROCK at
			// level 1. SOFTROCK then goes to levels 2, 3 and 4. At level 4 the next value, 5,
			// exceeds the limit, so the tile returns to SOLID at level 0.
			int rock_level = 0;
			// Scale up
			if (tile.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE) {
				index = 0;
			}else if (index == 0) {
				index++;
				rock_level = 1;
			} else if (index == 1) {
				rock_level = tile.infectionLevel;
				rock_level++;
				if (rock_level > 4) {
					index = 0;
					rock_level = 0;
				}

			}

			// infectionLevel holds the soft-rock level, which GetAttributeValue exports as S
			// followed by the level.
			tile.infectionLevel = rock_level;
			tile.tile_type = solid_tiles [index];
			tile.tile_type.TileType = DBTypes.TILES.eTileType.OBSTACTLE;
			tile.SelectTile (solid_tiles [index]);
		} else if (keyState == KeyState.CONTROL) {
			// Control cycles the special list: a tile of another kind starts at AREA_BLAST,
			// otherwise the tile steps forward and wraps after the last entry.
			if (tile.tile_type.TileType != DBTypes.TILES.eTileType.SPECIAL) {
				index = 0;
			} else {
				index++;
				if (index >= special_tiles.Length)
					index = 0;
			}
			tile.tile_type = special_tiles [index];
			tile.SelectTile (special_tiles [index]);
		} else if (keyState == KeyState.C) {
			// C cycles the collectable list the same way, starting at NUKE.
			if (Array.IndexOf (collectable_tiles, t) < 0) {
				index = 0;
			} else {
				index++;
				if (index >= collectable_tiles.Length)
					index = 0;
			}
			tile.tile_type = collectable_tiles [index];
			tile.SelectTile (collectable_tiles [index]);
		} else if (keyState == KeyState.Z) {
			
			// Z acts only on normal tiles: no infection becomes slime at level 3, and slime
			// becomes ice at level 3. Ice then counts down 3, 2, 1 before clearing to no
			// infection.
			if (tile.tile_type.TileType == DBTypes.TILES.eTileType.NORMAL) {
				if (tile.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.NONE) {
					tile.BecomeInfected (DBTypes.ENEMIES.eSpecialAttacks.SLIME, 3);
				} else if (tile.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.SLIME) {
					tile.DestroyMonsterOverlay ();
					tile.BecomeInfected (DBTypes.ENEMIES.eSpecialAttacks.ICE, 3);
				} else if (tile.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.ICE) {
					if (tile.infectionLevel == 3) {
						tile.BecomeInfected (DBTypes.ENEMIES.eSpecialAttacks.ICE, 2);
					} else if (tile.infectionLevel == 2) {
						tile.BecomeInfected (DBTypes.ENEMIES.eSpecialAttacks.ICE, 1);
					} else if (tile.infectionLevel == 1) {
						tile.BecomeInfected (DBTypes.ENEMIES.eSpecialAttacks.NONE, 3);
					}
				}
			}
			
		}
	}
		

	void Start() {
		// Tile size is the panel size divided by the grid dimensions; a 700x700 panel with 7x7
		// cells gives 100x100 tiles. It must be set before FillRandomGrid, which positions tiles
		// with it.
		RectTransform rect = this.GetComponent<RectTransform> ();
		Vector2 delta = rect.sizeDelta;
		TELROZOTileEditorManager.tile_size = new Vector2 (delta.x / TELROZOTileEditorManager.cols, 
			rect.sizeDelta.y / TELROZOTileEditorManager.rows);
		FillRandomGrid ();
		levelSlider.onValueChanged.AddListener (ChangeValue);
	}

	private void ChangeValue(float value) {
		// The slider value is zero-based: 0 shows Level Num 1, and the cast truncates 2.7 to 2,
		// which shows 3.
		levelText.text = "Level Num " + ((int)value + 1);
	}

	public string GetAttributeValue(TELROZOTileEditor tile) {
		if (tile.tile_type == DB.TILES.SOFTROCK) {
			return "S" + tile.infectionLevel.ToString ();
		}

		if (tile.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.SLIME) {
			return "P1";
		}

		if (tile.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.ICE) {
			return "I" + tile.infectionLevel.ToString ();
		}

		return "0";
	}

	// Export Grid to Clipboard
	public void Export() {
		// Each output line holds the cells that share the second grid index i, each written as a
		// type name and an attribute separated by tabs. A FIRE tile with ice at level 2 writes
		// FIRE, tab, I2, tab.
		string buffer = string.Empty;
		for (int i=0; i<cols; i++) {
			for (int j=0; j<rows; j++) {
				TELROZOTileEditor tile = TELROZOTileEditorManager.grid [j, i];
				if (tile.tile_type == DB.TILES.FIRE) {
					buffer += "FIRE" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.ICE) {
					buffer += "ICE" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.POISON) {
					buffer += "POISON" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.LIGHTNING) {
					buffer += "LIGHTNING" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.HEALTH) {
					buffer += "HEALTH" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.SHIELD) {
					buffer += "SHIELD" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.SOLID) {
					buffer += "SOLID" + "\t" + "0" + "\t";
				}
				// Soft rock is written under the name HEART, together with its S level attribute.
				if (tile.tile_type == DB.TILES.SOFTROCK) {
					buffer += "HEART" + "\t" + GetAttributeValue (tile) + "\t";
				}
				if (tile.tile_type == DB.TILES.NUKE) {
					buffer += "NUKE" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.AREA_BLAST) {
					buffer += "AREA_BLAST" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.ROW_BLAST) {
					buffer += "ROW_BLAST" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.COL_BLAST) {
					buffer += "COL_BLAST" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.GEM) {
					buffer += "GEM" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.MEAT) {
					buffer += "MEAT" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.VEGGIES) {
					buffer += "VEGGIES" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.DRINK) {
					buffer += "DRINK" + "\t" + "0" + "\t";
				}
				if (tile.tile_type == DB.TILES.KEY) {
					buffer += "KEY" + "\t" + "0" + "\t";
				}
			}
			// Drops the tab left after the line's last cell before the newline is added.
			buffer = buffer.Substring (0, buffer.Length - 1);
			buffer += "\n";
		}
		UniPasteBoard.SetClipBoardString(buffer);
	}
	
	public void LoadLevel() {
		// The coroutine is found by its name string at runtime, so the string must match the
		// method name exactly.
		StartCoroutine("LoadFromLayout");
	}

	IEnumerator LoadFromLayout() {
		GenerateGrid ();
		Dictionary<int, List<string[]>> layout = LevelLayout.rl ((int)levelSlider.value);
		for (int i=0; i<cols; i++) {
			for (int j=0; j<rows; j++) {
				GenerateTileFromLayout (i, j, DB.TILES [layout [i] [j] [0]], layout [i] [j] [1]);
			}
			yield return null;
		}
	}

	// Fill Grid with Random tiles
	public void FillRandomGrid() {
		// Prepare Grid
		GenerateGrid ();

		// Every cell gets a random normal tile with no infection, placed into the fresh array that
		// GenerateGrid has just allocated.
		for (int i=0; i<cols; i++) {
			for (int j=0; j<rows; j++) {
				GenerateGridTile(i, j, normal_tiles[UnityEngine.Random.Range(0, normal_tiles.Length)], 0, DBTypes.ENEMIES.eSpecialAttacks.NONE);
			}
		}
	}

	/// <summary>
	/// Rerolls only selectable tiles and fills empty cells, leaving non-selectable tiles in place;
	/// it needs an allocated grid.
	/// </summary>
	public void FillRandomGridNonSolids() {
		for (int i = 0; i < cols; i++) {
			for (int j = 0; j < rows; j++) {
				if (GetTileAt(i, j) != null) {
					if (GetTileAt (i, j).isSelectable) {
						// The old object is destroyed, and GenerateGridTile overwrites its slot
						// with the new tile.
						Destroy (grid [i, j].gameObject);
						GenerateGridTile(i, j, normal_tiles[UnityEngine.Random.Range(0, normal_tiles.Length)], 0, DBTypes.ENEMIES.eSpecialAttacks.NONE);
					}
				} else {
					GenerateGridTile(i, j, normal_tiles[UnityEngine.Random.Range(0, normal_tiles.Length)], 0, DBTypes.ENEMIES.eSpecialAttacks.NONE);
				}
			}
		}
	}

	// Generates Grid of size cols x rows
	private void GenerateGrid() {
		// Existing tile objects are destroyed before the array is replaced, so none are left
		// behind without a reference.
		DestroyGrid ();
		grid = new TELROZOTileEditor[cols, rows];
	}

	// DESTROYS the Game Board Grid
	public void DestroyGrid() {
		if (grid == null)
			return;
		for (int col=0; col<cols; col++) {
			for (int row=0; row<rows; row++) {
				// Slots can be empty, so each one is checked before its object is destroyed.
				if (null != grid[col, row]) {
					Destroy (grid [col, row].gameObject);
				}
			}
		}
		grid = null;
	}

	/// <summary>
	/// Instantiates a tile, parents it under this panel, places it by grid coordinates and stores
	/// it at grid[x, y]. Position grows right with x and down with y: with 100x100 tiles, cell (2,
	/// 3) sits at (200, -300). When tile_type is null the tile keeps the prefab's type, but the
	/// infection is still applied.
	/// </summary>
	public TELROZOTileEditor GenerateGridTile(int x, int y, DBTypes.TILES tile_type = null, int frozenLevel = 0, DBTypes.ENEMIES.eSpecialAttacks infection = DBTypes.ENEMIES.eSpecialAttacks.NONE) {
		TELROZOTileEditor tile = Instantiate(tile_prefab);
		tile.SetTileGridPosition (x, y);
		RectTransform tile_rect = tile.GetComponent<RectTransform> ();
		tile_rect.SetParent (this.transform);
		tile_rect.sizeDelta = tile_size;
		tile_rect.anchoredPosition = new Vector3 (x * tile_size.x, -y * tile_size.y, 0);

		BoxCollider2D collider = tile.GetComponent<BoxCollider2D>();
		// The collider is 80 percent of the tile, so 80x80 for a 100x100 tile. It is shifted half
		// a tile right and down from the tile origin, which leaves a gap between neighbouring
		// colliders.
		collider.size = tile_rect.sizeDelta * 0.8f;
		collider.offset = new Vector2 (tile_rect.sizeDelta.x / 2, -tile_rect.sizeDelta.y / 2);

		if (tile_type != null) {
			// The same number serves as the soft-rock level and the infection level.
			tile.infectionLevel = frozenLevel;
			tile.tile_type = tile_type;
			tile.SelectTile (tile_type);
		}
		tile.BecomeInfected(infection, frozenLevel);
		grid [x, y] = tile;
		return tile;
	}

	/// <summary>
	/// Turns one cell of level text back into a tile: the first character of attributes picks the
	/// infection, and the rest is parsed as its level. Expects a non-empty attributes string,
	/// because its first character is always read.
	/// </summary>
	private void GenerateTileFromLayout(int x, int y, DBTypes.TILES tileType, string attributes) {
		int freezeLevel = 0;
		// Soft rock ignores the given attributes and always loads as stone at level 4.
		if (tileType == DB.TILES.SOFTROCK) {
			attributes = "S4";
		}
		// I2 gives ice at level 2. A single character such as 0 gives level 0 with no infection,
		// and a failed parse also leaves 0.
		if (attributes.Length > 1) {
			var result = attributes.Substring(1);
			int.TryParse(result, out freezeLevel);
		}

		DBTypes.ENEMIES.eSpecialAttacks infection = DBTypes.ENEMIES.eSpecialAttacks.NONE;
		switch (attributes[0]) {
		case 'P':
			infection = DBTypes.ENEMIES.eSpecialAttacks.SLIME;
			break;
		case 'F':
			infection = DBTypes.ENEMIES.eSpecialAttacks.FIRE;
			break;
		case 'I':
			infection = DBTypes.ENEMIES.eSpecialAttacks.ICE;
			break;
		case 'S':
			infection = DBTypes.ENEMIES.eSpecialAttacks.STONE;
			break;
		case 'N':
			// N marks a nuke countdown rather than a level, so the parsed number is not passed on
			// as a level.
			freezeLevel = 0;
			break;
		}

		GenerateGridTile(x, y, tileType, freezeLevel, infection);

		// N3 sets the countdown to 3; with no N attribute, or a value that parses to 0, the
		// countdown defaults to 5.
		if (tileType.ID == "NUKE") {
			if (attributes[0] == 'N') {
				var nukeLevelStr = attributes.Substring(1);
				int.TryParse(nukeLevelStr, out grid[x, y].nuke_countdown);
			}
			if (grid[x, y].nuke_countdown == 0)
				grid[x, y].nuke_countdown = 5;
			grid[x, y].SetNukeValue(grid[x, y].nuke_countdown);
		}
	}

	public static TELROZOTileEditor GetTileAt(int col, int row) {
		// Takes the column, then the row; returns null outside the grid, such as column 7 when
		// there are 7 columns.
		if (row < 0 || col < 0)
			return null;

		if (row < rows && col < cols) {
			return grid [col, row];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Bounds-checks and then changes only tile_type; it never calls SelectTile, so the tile's
	/// appearance is not refreshed here.
	/// </summary>
	public static TELROZOTileEditor SetTileAt(int row, int col, DBTypes.TILES tileType) {
		if (row >= 0 && row < rows && col >= 0 && col < cols) {
			TELROZOTileEditor tile = GetTileAt (col, row);
			tile.tile_type = tileType;
			return tile;
		} else {
			return null;
		}
	}
}
