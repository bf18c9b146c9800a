// Game data sheet TILES: the board's tile kinds (ID doubles as the tile animator state) and their type.
using System;

namespace DBTypes
{
	/// <summary>
	/// Every tile name used in the LEVEL_DATA layouts appears as an ID here, including FIRE, ICE,
	/// GEM, SOFTROCK, SOLID and NUKE. The four POWERTILES IDs are exactly the SPECIAL rows.
	/// </summary>
	public class TILES
	{
		/// <summary>
		/// OBSTACTLE is spelled as shown, and code that names this value must use that spelling.
		/// The rows split into six NORMAL, five COLLECTABLE, one TIMED, two OBSTACTLE, four SPECIAL
		/// and one EMPTY.
		/// </summary>
		public enum eTileType { NORMAL, SPECIAL, OBSTACTLE, COLLECTABLE, POWERUP, TIMED, EMPTY }
		public string ID;
		public TILES.eTileType TileType;
		public TILES()  {}
		public TILES(string ID,TILES.eTileType TileType) 
		{
			this.ID=ID;
			this.TileType=TileType;
		}
	}
	public class SheetTILES : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"enum TileType"
		};

		/// <summary>
		/// There are 19 rows at positions 0 to 18, and the named properties below hard-code these
		/// positions. Inserting any row moves EMPTY off _rows[18]. The SPECIAL rows are in a
		/// different order from SheetPOWERTILES, so a position in one sheet does not match the same
		/// position in the other.
		/// </summary>
		private TILES[] _rows = new TILES[] {
		new TILES("FIRE",TILES.eTileType.NORMAL),
		new TILES("ICE",TILES.eTileType.NORMAL),
		new TILES("LIGHTNING",TILES.eTileType.NORMAL),
		new TILES("POISON",TILES.eTileType.NORMAL),
		new TILES("HEALTH",TILES.eTileType.NORMAL),
		new TILES("SHIELD",TILES.eTileType.NORMAL),
		new TILES("GEM",TILES.eTileType.COLLECTABLE),
		new TILES("MEAT",TILES.eTileType.COLLECTABLE),
		new TILES("VEGGIES",TILES.eTileType.COLLECTABLE),
		new TILES("DRINK",TILES.eTileType.COLLECTABLE),
		new TILES("KEY",TILES.eTileType.COLLECTABLE),
		new TILES("NUKE",TILES.eTileType.TIMED),
		new TILES("SOLID",TILES.eTileType.OBSTACTLE),
		new TILES("SOFTROCK",TILES.eTileType.OBSTACTLE),
		new TILES("AREA_BLAST",TILES.eTileType.SPECIAL),
		new TILES("ROW_BLAST",TILES.eTileType.SPECIAL),
		new TILES("COL_BLAST",TILES.eTileType.SPECIAL),
		new TILES("ROW_COL_BLAST",TILES.eTileType.SPECIAL),
		new TILES("EMPTY",TILES.eTileType.EMPTY),
		};

		public int Length { get { return _rows.Length; } }
		public TILES this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Case-sensitive scan on ID. "TIMEBOMB" is not an ID, so this["TIMEBOMB"] returns null
		/// even though the TIMEBOMB property returns the NUKE row.
		/// </summary>
		public TILES this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					if (_rows[a].ID == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		public TILES[] ToArray() { return _rows; }
		public TILES FIRE { get {return _rows[0];} } 
		public TILES ICE { get {return _rows[1];} } 
		public TILES LIGHTNING { get {return _rows[2];} } 
		public TILES POISON { get {return _rows[3];} } 
		public TILES HEALTH { get {return _rows[4];} } 
		public TILES SHIELD { get {return _rows[5];} } 
		public TILES GEM { get {return _rows[6];} } 
		public TILES MEAT { get {return _rows[7];} } 
		public TILES VEGGIES { get {return _rows[8];} } 
		public TILES DRINK { get {return _rows[9];} } 
		public TILES KEY { get {return _rows[10];} } 
		public TILES NUKE { get {return _rows[11];} } 
		// the board's older name for the countdown tile: the same row as NUKE
		public TILES TIMEBOMB { get {return _rows[11];} } 
		public TILES SOLID { get {return _rows[12];} } 
		public TILES SOFTROCK { get {return _rows[13];} } 
		public TILES AREA_BLAST { get {return _rows[14];} } 
		public TILES ROW_BLAST { get {return _rows[15];} } 
		public TILES COL_BLAST { get {return _rows[16];} } 
		public TILES ROW_COL_BLAST { get {return _rows[17];} } 
		public TILES EMPTY { get {return _rows[18];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetTILES t;
		private int idx = -1;
		public SheetEnumerator(SheetTILES t) { this.t = t; }
		public bool MoveNext ()
		{
		// Returns true 19 times, then false. TIMEBOMB adds no extra row to the enumeration.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
