// Game data sheet SHAMUSDATA (one row): the DIALOGUE line ids of the guide's one-off talks; VideoTutorialTurn is the level whose victory shows AboutVideo.
using System;

namespace DBTypes
{
	/// <summary>
	/// Every field except ID is an int. All of them are DIALOGUE line ids except VideoTutorialTurn,
	/// which counts levels, so mixing it with the others would look up the wrong kind of value.
	/// </summary>
	public class SHAMUSDATA
	{
		public string ID;
		public int AllEnemiesDead;
		public int BuyGold;
		public int ContactingAppStore;
		public int AppStoreError;
		public int FirstWeapon;
		public int UpgradeTraining;
		public int EqMagicTraining;
		public int FirstLevelUp;
		public int AboutVideo;
		public int VideoDidntPlay;
		public int VideoTutorialTurn;
		public SHAMUSDATA()  {}
		public SHAMUSDATA(string ID,int AllEnemiesDead,int BuyGold,int ContactingAppStore,int AppStoreError,int FirstWeapon,int UpgradeTraining,int EqMagicTraining,int FirstLevelUp,int AboutVideo,int VideoDidntPlay,int VideoTutorialTurn) 
		{
			this.ID=ID;
			this.AllEnemiesDead=AllEnemiesDead;
			this.BuyGold=BuyGold;
			this.ContactingAppStore=ContactingAppStore;
			this.AppStoreError=AppStoreError;
			this.FirstWeapon=FirstWeapon;
			this.UpgradeTraining=UpgradeTraining;
			this.EqMagicTraining=EqMagicTraining;
			this.FirstLevelUp=FirstLevelUp;
			this.AboutVideo=AboutVideo;
			this.VideoDidntPlay=VideoDidntPlay;
			this.VideoTutorialTurn=VideoTutorialTurn;
		}
	}
	public class SheetSHAMUSDATA : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"int AllEnemiesDead", 
		"int BuyGold", 
		"int ContactingAppStore", 
		"int AppStoreError", 
		"int FirstWeapon", 
		"int UpgradeTraining", 
		"int EqMagicTraining", 
		"int FirstLevelUp", 
		"int AboutVideo", 
		"int VideoDidntPlay", 
		"int VideoTutorialTurn"
		};

		/// <summary>
		/// The only row. this["TURNS"], this[0] and the TURNS property all return this same object.
		/// </summary>
		private SHAMUSDATA[] _rows = new SHAMUSDATA[] {
		new SHAMUSDATA("TURNS",100,110,111,112,120,130,140,150,160,170,1),
		};

		public int Length { get { return _rows.Length; } }
		public SHAMUSDATA this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// With one row the scan makes at most one comparison. Any ID other than "TURNS" gives
		/// null.
		/// </summary>
		public SHAMUSDATA this[string id] {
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
		/// Returns the backing one-element array rather than a copy.
		/// </summary>
		public SHAMUSDATA[] ToArray() { return _rows; }
		public SHAMUSDATA TURNS { get {return _rows[0];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetSHAMUSDATA t;
		private int idx = -1;
		public SheetEnumerator(SheetSHAMUSDATA t) { this.t = t; }
		public bool MoveNext ()
		{
		// Returns true once, then false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
