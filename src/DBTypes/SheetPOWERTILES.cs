// Game data sheet POWERTILES: the special tile a chain of at least TilesRequired tiles (of TileType, or ANY) leaves behind; the longest match wins.
using System;

namespace DBTypes
{
	/// <summary>
	/// One rule: a chain of at least TilesRequired tiles of TileType turns into the tile named by
	/// ID. Every row here uses ANY.
	/// </summary>
	public class POWERTILES
	{
		public string ID;
		public string TileType;
		public int TilesRequired;
		public POWERTILES()  {}
		public POWERTILES(string ID,string TileType,int TilesRequired) 
		{
			this.ID=ID;
			this.TileType=TileType;
			this.TilesRequired=TilesRequired;
		}
	}
	public class SheetPOWERTILES : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"string TileType", 
		"int TilesRequired"
		};

		/// <summary>
		/// Thresholds rise with row order: 5, 6, 7 and 9. A chain of 8 meets the first three but
		/// not 9, so under the longest-match rule it yields AREA_BLAST. Each ID here is also a
		/// SPECIAL row ID in SheetTILES.
		/// </summary>
		private POWERTILES[] _rows = new POWERTILES[] {
		new POWERTILES("ROW_BLAST","ANY",5),
		new POWERTILES("COL_BLAST","ANY",6),
		new POWERTILES("AREA_BLAST","ANY",7),
		new POWERTILES("ROW_COL_BLAST","ANY",9),
		};

		public int Length { get { return _rows.Length; } }
		public POWERTILES this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Linear, case-sensitive scan on ID that returns null for an unknown ID.
		/// </summary>
		public POWERTILES this[string id] {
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
		/// Returns the backing array rather than a copy.
		/// </summary>
		public POWERTILES[] ToArray() { return _rows; }
		public POWERTILES ROW_BLAST { get {return _rows[0];} } 
		public POWERTILES COL_BLAST { get {return _rows[1];} } 
		public POWERTILES AREA_BLAST { get {return _rows[2];} } 
		public POWERTILES ROW_COL_BLAST { get {return _rows[3];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetPOWERTILES t;
		private int idx = -1;
		public SheetEnumerator(SheetPOWERTILES t) { this.t = t; }
		public bool MoveNext ()
		{
		// Returns true four times, then false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
