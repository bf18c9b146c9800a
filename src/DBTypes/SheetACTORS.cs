// Game data sheet ACTORS: the non-fighting characters and the Resources path of their avatar.
using System;

namespace DBTypes
{
	/// <summary>
	/// One row: an actor's ID and the Resources path of its avatar.
	/// </summary>
	public class ACTORS
	{
		public string ID;
		public string avatar;
		public ACTORS()  {}
		public ACTORS(string ID,string avatar) 
		{
			this.ID=ID;
			this.avatar=avatar;
		}
	}
	public class SheetACTORS : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"string avatar"
		};

		private ACTORS[] _rows = new ACTORS[] {
		new ACTORS("SHAMUS","Actors/Shamus"),
		};

		public int Length { get { return _rows.Length; } }
		public ACTORS this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// This is a linear search that returns the first row whose ID is equal, or null. For
		/// example, ["SHAMUS"] gives row 0.
		/// </summary>
		public ACTORS this[string id] {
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
		/// This returns the sheet's own array, so any write to it changes the sheet.
		/// </summary>
		public ACTORS[] ToArray() { return _rows; }
		/// <summary>
		/// SHAMUS is bound to index 0, not looked up by ID, so it depends on the row order.
		/// </summary>
		public ACTORS SHAMUS { get {return _rows[0];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetACTORS t;
		private int idx = -1;
		public SheetEnumerator(SheetACTORS t) { this.t = t; }
		public bool MoveNext ()
		{
		// idx starts at -1, before the first row. Each MoveNext steps once, and it returns false
		// after the last row. Reset goes back to -1.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
