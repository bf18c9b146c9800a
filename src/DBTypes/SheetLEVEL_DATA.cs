// Game data sheet LEVEL_DATA: one row per level (the row index is the level ID): its waves and enemy stats (per wave slot), goals,
// scoring, moves, dialogue, tavern, collectable drops and board layout (Tiles: 7 columns of 7 cells, top to bottom, each a tile name and a code).
using System;

namespace DBTypes
{
	/// <summary>
	/// Plain holder for one level row. Every field is public, and the constructor stores each
	/// argument as given, arrays included. Rows built from one shared array therefore share that
	/// array.
	/// </summary>
	public class LEVEL_DATA
	{
		/// <summary>
		/// Only DEFAULT exists, and every row in SheetLEVEL_DATA uses it.
		/// </summary>
		public enum eSheetLayout { DEFAULT }
		public string ID;
		public string Background;
		public string BackgroundMusic;
		public string Tileset;
		public LEVEL_DATA.eSheetLayout SheetLayout;
		public int Moves;
		/// <summary>
		/// One entry per wave slot. In every row EnemyHealth, EnemyDefense and EnemySpecialType
		/// have the same length as this array, so index i of each describes slot i. LEVEL_2 has six
		/// slots, the battle rows four and the tavern rows none.
		/// </summary>
		public string[] EnemyWaves;
		public int[] EnemyHealth;
		public int[] EnemyDefense;
		/// <summary>
		/// These three strings hold one '|'-separated entry per wave slot instead of an array. For
		/// example, "3||3|" in LEVEL_0 splits into four entries, "3", "", "3" and "", and the empty
		/// ones stand where EnemyWaves is NONE.
		/// </summary>
		public string EnemyAttackRate;
		public string EnemyAttackDamage;
		public string EnemySpecialRate;
		public string[] EnemySpecialType;
		/// <summary>
		/// Objectives, ObjectiveValue and ObjectiveText run in parallel, with one entry each in
		/// battle rows and none in tavern rows.
		/// </summary>
		public string[] Objectives;
		public int[] ObjectiveValue;
		public string[] ObjectiveText;
		/// <summary>
		/// In every row, taverns included, StarRequirements and ContinuePlayCost carry three
		/// entries and coins carries two.
		/// </summary>
		public int[] StarRequirements;
		public int[] coins;
		public int[] ContinuePlayCost;
		public int DialogueIntro;
		/// <summary>
		/// Trigger, TriggerValue, Action and ActionValue are parallel arrays. Only LEVEL_2 fills
		/// them, pairing WAVESTART with 1 and DIALOGUE with "520". ActionValue stays a string even
		/// when it holds a number.
		/// </summary>
		public string[] Trigger;
		public int[] TriggerValue;
		public string[] Action;
		public string[] ActionValue;
		public int TavernDialogue;
		public int TavernName;
		/// <summary>
		/// CollectableObjects, ColDropRate and ColDropCount are parallel: one GEM entry in LEVEL_1
		/// and empty in every other row.
		/// </summary>
		public string[] CollectableObjects;
		/// <summary>
		/// Has two entries in every row, however many collectables the row lists.
		/// </summary>
		public int[] CollectableXP;
		public int[] ColDropRate;
		public int[] ColDropCount;
		/// <summary>
		/// Holds 98 strings: 49 cells, each a name followed by a code, seven cells per column. The
		/// name of cell k in column c sits at 2*(7*c+k) and its code right after it. So LEVEL_2's
		/// FIRE with code I2, in column 1 at cell 4, is at indexes 22 and 23.
		/// </summary>
		public string[] Tiles;
		/// <summary>
		/// Leaves every field at its default: null strings and arrays, zero ints, and the DEFAULT
		/// layout.
		/// </summary>
		public LEVEL_DATA()  {}
		/// <summary>
		/// Arguments follow the order of the labels array in SheetLEVEL_DATA. Nothing is checked or
		/// defaulted, and arrays are stored as the same references.
		/// </summary>
		public LEVEL_DATA(string ID,string Background,string BackgroundMusic,string Tileset,LEVEL_DATA.eSheetLayout SheetLayout,int Moves,string[] EnemyWaves,int[] EnemyHealth,int[] EnemyDefense,string EnemyAttackRate,string EnemyAttackDamage,string EnemySpecialRate,string[] EnemySpecialType,string[] Objectives,int[] ObjectiveValue,string[] ObjectiveText,int[] StarRequirements,int[] coins,int[] ContinuePlayCost,int DialogueIntro,string[] Trigger,int[] TriggerValue,string[] Action,string[] ActionValue,int TavernDialogue,int TavernName,string[] CollectableObjects,int[] CollectableXP,int[] ColDropRate,int[] ColDropCount,string[] Tiles) 
		{
			this.ID=ID;
			this.Background=Background;
			this.BackgroundMusic=BackgroundMusic;
			this.Tileset=Tileset;
			this.SheetLayout=SheetLayout;
			this.Moves=Moves;
			this.EnemyWaves=EnemyWaves;
			this.EnemyHealth=EnemyHealth;
			this.EnemyDefense=EnemyDefense;
			this.EnemyAttackRate=EnemyAttackRate;
			this.EnemyAttackDamage=EnemyAttackDamage;
			this.EnemySpecialRate=EnemySpecialRate;
			this.EnemySpecialType=EnemySpecialType;
			this.Objectives=Objectives;
			this.ObjectiveValue=ObjectiveValue;
			this.ObjectiveText=ObjectiveText;
			this.StarRequirements=StarRequirements;
			this.coins=coins;
			this.ContinuePlayCost=ContinuePlayCost;
			this.DialogueIntro=DialogueIntro;
			this.Trigger=Trigger;
			this.TriggerValue=TriggerValue;
			this.Action=Action;
			this.ActionValue=ActionValue;
			this.TavernDialogue=TavernDialogue;
			this.TavernName=TavernName;
			this.CollectableObjects=CollectableObjects;
			this.CollectableXP=CollectableXP;
			this.ColDropRate=ColDropRate;
			this.ColDropCount=ColDropCount;
			this.Tiles=Tiles;
		}
	}
	/// <summary>
	/// Holds the level rows in one array and exposes them by position, by ID string, by one
	/// property per level and by enumeration. All of these read the same _rows array.
	/// </summary>
	public class SheetLEVEL_DATA : global::System.Collections.IEnumerable
	{
		/// <summary>
		/// A fixed timestamp set when the sheet is built; nothing in this class reads it.
		/// </summary>
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			/// <summary>
			/// Each call returns a new enumerator with its own position, so separate foreach loops
			/// over the sheet don't interfere.
			/// </summary>
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// One "type Name" entry per LEVEL_DATA column, in the same order as the constructor's
		/// parameters.
		/// </summary>
		public string[] labels = new string[] {
		"string ID", 
		"string Background", 
		"string BackgroundMusic", 
		"string Tileset", 
		"enum SheetLayout", 
		"int Moves", 
		"string[] EnemyWaves", 
		"int[] EnemyHealth", 
		"int[] EnemyDefense", 
		"string EnemyAttackRate", 
		"string EnemyAttackDamage", 
		"string EnemySpecialRate", 
		"string[] EnemySpecialType", 
		"string[] Objectives", 
		"int[] ObjectiveValue", 
		"string[] ObjectiveText", 
		"int[] StarRequirements", 
		"int[] coins", 
		"int[] ContinuePlayCost", 
		"int DialogueIntro", 
		"string[] Trigger", 
		"int[] TriggerValue", 
		"string[] Action", 
		"string[] ActionValue", 
		"int TavernDialogue", 
		"int TavernName", 
		"string[] CollectableObjects", 
		"int[] CollectableXP", 
		"int[] ColDropRate", 
		"int[] ColDropCount", 
		"string[] Tiles"
		};

		/// <summary>
		/// Row n has ID "LEVEL_n" for all 44 rows, so the position, the ID and the LEVEL_n property
		/// agree. Inserting or removing a row shifts every later index, and the named properties
		/// would then return the wrong level.
		/// </summary>
		private LEVEL_DATA[] _rows = new LEVEL_DATA[] {
		new LEVEL_DATA("LEVEL_0","Forest","Music/battle_forest","Default",LEVEL_DATA.eSheetLayout.DEFAULT,20,
			new string[]{"GOBLIN","NONE","GOBLIN","NONE"},new int[]{40,0,40,0},new int[]{0,0,0,0},"3||3|","5||5|","0||0|",new string[]{"NONE","NONE","NONE","NONE"},
			new string[]{"MINKILLS"},new int[]{2},new string[]{"Defeat the goblins"},new int[]{50,3000,8000},new int[]{500,100},new int[]{500,1000,2000},
			1,new string[]{},new int[]{},new string[]{},new string[]{},-1,0,new string[]{},new int[]{0,0},new int[]{},new int[]{},
			new string[]{
			"ICE","N0","POISON","N0","FIRE","N0","SHIELD","N0","HEALTH","N0","LIGHTNING","N0","FIRE","N0",
			"FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","SHIELD","N0","HEALTH","N0","FIRE","N0",
			"POISON","N0","FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","SHIELD","N0","FIRE","N0",
			"LIGHTNING","N0","SHIELD","N0","HEALTH","N0","ICE","N0","FIRE","N0","POISON","N0","LIGHTNING","N0",
			"HEALTH","N0","LIGHTNING","N0","POISON","N0","FIRE","N0","ICE","N0","SHIELD","N0","HEALTH","N0",
			"SHIELD","N0","POISON","N0","ICE","N0","HEALTH","N0","LIGHTNING","N0","FIRE","N0","ICE","N0",
			"ICE","N0","HEALTH","N0","SHIELD","N0","LIGHTNING","N0","POISON","N0","ICE","N0","POISON","N0"}),
		new LEVEL_DATA("LEVEL_1","Graveyard","Music/battle_graveyard","Default",LEVEL_DATA.eSheetLayout.DEFAULT,25,
			new string[]{"SKELETON","GOBLIN","SKELETON","NONE"},new int[]{50,40,60,0},new int[]{2,0,2,0},"3|4|3|","6|5|6|","2|0|2|",new string[]{"ICE","NONE","ICE","NONE"},
			new string[]{"COLLECT_GEM"},new int[]{5},new string[]{"Collect the gems"},new int[]{100,3000,8000},new int[]{600,120},new int[]{500,1000,2000},
			10,new string[]{},new int[]{},new string[]{},new string[]{},-1,0,new string[]{"GEM"},new int[]{50,15},new int[]{2},new int[]{1},
			new string[]{
			"LIGHTNING","N0","FIRE","N0","ICE","N0","POISON","N0","HEALTH","N0","SHIELD","N0","FIRE","N0",
			"ICE","N0","POISON","N0","HEALTH","N0","SHIELD","N0","GEM","N0","LIGHTNING","N0","ICE","N0",
			"HEALTH","N0","SHIELD","N0","LIGHTNING","N0","FIRE","N0","ICE","N0","POISON","N0","SHIELD","N0",
			"FIRE","N0","ICE","N0","POISON","N0","LIGHTNING","N0","SHIELD","N0","HEALTH","N0","POISON","N0",
			"POISON","N0","LIGHTNING","N0","FIRE","N0","ICE","N0","POISON","N0","FIRE","N0","HEALTH","N0",
			"SHIELD","N0","HEALTH","N0","SHIELD","N0","POISON","N0","GEM","N0","LIGHTNING","N0","ICE","N0",
			"LIGHTNING","N0","ICE","N0","POISON","N0","HEALTH","N0","FIRE","N0","SHIELD","N0","LIGHTNING","N0"}),
		new LEVEL_DATA("LEVEL_2","Hills","Music/battle_hills","Default",LEVEL_DATA.eSheetLayout.DEFAULT,30,
			new string[]{"OGRE","SKELETON","KING","NONE","DRAGON","NONE"},new int[]{80,50,10,0,150,0},new int[]{3,2,0,0,5,0},"3|3|99||4|","8|6|0||12|","2|2|0||2|",new string[]{"STONE","ICE","NONE","NONE","FIRE","NONE"},
			new string[]{"MINKILLS"},new int[]{3},new string[]{"Defeat the monsters"},new int[]{300,5000,12000},new int[]{800,150},new int[]{500,1000,2000},
			20,new string[]{"WAVESTART"},new int[]{1},new string[]{"DIALOGUE"},new string[]{"520"},-1,0,new string[]{},new int[]{0,0},new int[]{},new int[]{},
			new string[]{
			"POISON","N0","ICE","N0","LIGHTNING","N0","HEALTH","N0","SHIELD","N0","FIRE","N0","LIGHTNING","N0",
			"LIGHTNING","N0","SHIELD","N0","FIRE","N0","ICE","N0","FIRE","I2","POISON","N0","HEALTH","N0",
			"FIRE","N0","HEALTH","N0","POISON","N0","SHIELD","N0","LIGHTNING","N0","ICE","N0","FIRE","N0",
			"SHIELD","N0","LIGHTNING","N0","ICE","N0","SOFTROCK","S4","POISON","N0","HEALTH","N0","SOLID","N0",
			"ICE","N0","POISON","N0","HEALTH","N0","FIRE","N0","FIRE","N0","SHIELD","N0","SOFTROCK","S4",
			"HEALTH","N0","ICE","P1","SHIELD","N0","LIGHTNING","N0","FIRE","N0","ICE","N0","POISON","N0",
			"NUKE","N8","FIRE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0","LIGHTNING","N0","SHIELD","N0"}),
		Tavern(3,600,0),
		Battle(4),
		Battle(5),
		Battle(6),
		Battle(7),
		Battle(8),
		Battle(9),
		Battle(10),
		Battle(11),
		Battle(12),
		Battle(13),
		Battle(14),
		Battle(15),
		Battle(16),
		Battle(17),
		Battle(18),
		Battle(19),
		Battle(20),
		Battle(21),
		Battle(22),
		Battle(23),
		Battle(24),
		Battle(25),
		Tavern(26,630,1),
		Battle(27),
		Battle(28),
		Battle(29),
		Battle(30),
		Battle(31),
		Tavern(32,600,2),
		Battle(33),
		Battle(34),
		Battle(35),
		Battle(36),
		Battle(37),
		Battle(38),
		Battle(39),
		Tavern(40,620,0),
		Tavern(41,620,1),
		Battle(42),
		Battle(43),
		};

		/// <summary>
		/// This array is static, so it is filled before any sheet instance is built. That lets
		/// Battle and Tavern pass it while _rows is initialised, even though it is declared later.
		/// Every Battle and Tavern row holds this same array, so a write to one row's Tiles shows
		/// in all of them.
		/// </summary>
		static string[] plain_tiles = new string[]{
				"FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0","SHIELD","N0","SOFTROCK","S4",
				"ICE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0","SHIELD","N0","FIRE","N0","ICE","N0",
				"LIGHTNING","N0","POISON","N0","HEALTH","N0","SHIELD","N0","FIRE","N0","ICE","N0","LIGHTNING","N0",
				"POISON","N0","HEALTH","N0","SHIELD","N0","FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0",
				"HEALTH","N0","SHIELD","N0","FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0",
				"SHIELD","N0","FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0","SHIELD","N0",
				"FIRE","N0","ICE","N0","LIGHTNING","N0","POISON","N0","HEALTH","N0","SHIELD","N0","FIRE","N0"};

		// a level that repeats the plainest fight: mummy and bad knight, then the alien queen with a chest
		static LEVEL_DATA Battle(int n)
		{
			// Each call builds a fresh row with new per-wave arrays, but Tiles is the shared
			// plain_tiles. For example, Battle(7) gives ID "LEVEL_7".
			return new LEVEL_DATA("LEVEL_" + n,"Castle","Music/battle_castle","Default",LEVEL_DATA.eSheetLayout.DEFAULT,30,
				new string[]{"MUMMY","BADKNIGHT","ALIENQUEEN","CHEST"},new int[]{90,100,140,30},new int[]{3,4,5,0},"3|4|3|99","9|10|12|0","0|2|2|0",new string[]{"NONE","ICE","SLIME","NONE"},
				new string[]{"MINKILLS"},new int[]{3},new string[]{"Defeat the monsters"},new int[]{300,5000,12000},new int[]{1000,200},new int[]{500,1000,2000},
				-1,new string[]{},new int[]{},new string[]{},new string[]{},-1,0,new string[]{},new int[]{0,0},new int[]{},new int[]{},
				plain_tiles);
		}

		// a tavern: no fight, the barkeep's talk and the tavern's name (COPY tavern_<name+1>)
		static LEVEL_DATA Tavern(int n, int dialogue, int name)
		{
			// Moves is 0, all wave, objective and trigger arrays are empty, and the three rate
			// strings are empty, so no wave slot can be indexed. The dialogue argument goes into
			// TavernDialogue and name into TavernName, where Battle rows carry -1 and 0.
			return new LEVEL_DATA("LEVEL_" + n,"Tavern","Music/tavern","Default",LEVEL_DATA.eSheetLayout.DEFAULT,0,
				new string[]{},new int[]{},new int[]{},"","","",new string[]{},
				new string[]{},new int[]{},new string[]{},new int[]{0,0,0},new int[]{0,0},new int[]{500,1000,2000},
				-1,new string[]{},new int[]{},new string[]{},new string[]{},dialogue,name,new string[]{},new int[]{0,0},new int[]{},new int[]{},
				plain_tiles);
		}

		/// <summary>
		/// Returns 44 for the rows above.
		/// </summary>
		public int Length { get { return _rows.Length; } }
		/// <summary>
		/// Takes the array position, which here equals the number in the ID. Outside 0..Length-1
		/// the array access throws IndexOutOfRangeException.
		/// </summary>
		public LEVEL_DATA this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Scans the rows in order, compares IDs with the case-sensitive string ==, and returns the
		/// first match. An unknown ID or null gives null, so the caller must check the result. Each
		/// call costs a pass over the rows.
		/// </summary>
		public LEVEL_DATA this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					if (_rows[a].ID == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		/// <summary>
		/// Returns the backing array itself rather than a copy, so writes to its elements change
		/// what the indexers and properties return.
		/// </summary>
		public LEVEL_DATA[] ToArray() { return _rows; }
		/// <summary>
		/// Each LEVEL_n property reads the fixed position n and relies on the row order of _rows.
		/// </summary>
		public LEVEL_DATA LEVEL_0 { get {return _rows[0];} } 
		public LEVEL_DATA LEVEL_1 { get {return _rows[1];} } 
		public LEVEL_DATA LEVEL_2 { get {return _rows[2];} } 
		public LEVEL_DATA LEVEL_3 { get {return _rows[3];} } 
		public LEVEL_DATA LEVEL_4 { get {return _rows[4];} } 
		public LEVEL_DATA LEVEL_5 { get {return _rows[5];} } 
		public LEVEL_DATA LEVEL_6 { get {return _rows[6];} } 
		public LEVEL_DATA LEVEL_7 { get {return _rows[7];} } 
		public LEVEL_DATA LEVEL_8 { get {return _rows[8];} } 
		public LEVEL_DATA LEVEL_9 { get {return _rows[9];} } 
		public LEVEL_DATA LEVEL_10 { get {return _rows[10];} } 
		public LEVEL_DATA LEVEL_11 { get {return _rows[11];} } 
		public LEVEL_DATA LEVEL_12 { get {return _rows[12];} } 
		public LEVEL_DATA LEVEL_13 { get {return _rows[13];} } 
		public LEVEL_DATA LEVEL_14 { get {return _rows[14];} } 
		public LEVEL_DATA LEVEL_15 { get {return _rows[15];} } 
		public LEVEL_DATA LEVEL_16 { get {return _rows[16];} } 
		public LEVEL_DATA LEVEL_17 { get {return _rows[17];} } 
		public LEVEL_DATA LEVEL_18 { get {return _rows[18];} } 
		public LEVEL_DATA LEVEL_19 { get {return _rows[19];} } 
		public LEVEL_DATA LEVEL_20 { get {return _rows[20];} } 
		public LEVEL_DATA LEVEL_21 { get {return _rows[21];} } 
		public LEVEL_DATA LEVEL_22 { get {return _rows[22];} } 
		public LEVEL_DATA LEVEL_23 { get {return _rows[23];} } 
		public LEVEL_DATA LEVEL_24 { get {return _rows[24];} } 
		public LEVEL_DATA LEVEL_25 { get {return _rows[25];} } 
		public LEVEL_DATA LEVEL_26 { get {return _rows[26];} } 
		public LEVEL_DATA LEVEL_27 { get {return _rows[27];} } 
		public LEVEL_DATA LEVEL_28 { get {return _rows[28];} } 
		public LEVEL_DATA LEVEL_29 { get {return _rows[29];} } 
		public LEVEL_DATA LEVEL_30 { get {return _rows[30];} } 
		public LEVEL_DATA LEVEL_31 { get {return _rows[31];} } 
		public LEVEL_DATA LEVEL_32 { get {return _rows[32];} } 
		public LEVEL_DATA LEVEL_33 { get {return _rows[33];} } 
		public LEVEL_DATA LEVEL_34 { get {return _rows[34];} } 
		public LEVEL_DATA LEVEL_35 { get {return _rows[35];} } 
		public LEVEL_DATA LEVEL_36 { get {return _rows[36];} } 
		public LEVEL_DATA LEVEL_37 { get {return _rows[37];} } 
		public LEVEL_DATA LEVEL_38 { get {return _rows[38];} } 
		public LEVEL_DATA LEVEL_39 { get {return _rows[39];} } 
		public LEVEL_DATA LEVEL_40 { get {return _rows[40];} } 
		public LEVEL_DATA LEVEL_41 { get {return _rows[41];} } 
		public LEVEL_DATA LEVEL_42 { get {return _rows[42];} } 
		public LEVEL_DATA LEVEL_43 { get {return _rows[43];} } 

		/// <summary>
		/// Walks the _rows of the sheet passed in, reading the array afresh at each step.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetLEVEL_DATA t;
		/// <summary>
		/// Starting at -1 puts the position before the first row. Current is only valid after
		/// MoveNext has returned true.
		/// </summary>
		private int idx = -1;
		public SheetEnumerator(SheetLEVEL_DATA t) { this.t = t; }
		/// <summary>
		/// Advances while a next row exists. With 44 rows it returns true 44 times, moving idx from
		/// -1 to 43, and then returns false.
		/// </summary>
		public bool MoveNext ()
		{
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		/// <summary>
		/// Puts the position back before the first row, so the next MoveNext starts at row 0.
		/// </summary>
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
