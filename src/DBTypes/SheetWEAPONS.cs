// Game data sheet WEAPONS: the hero's weapons (row 0 is the bare fists) with their bonuses per weapon level, prices and favoured enemy.
using System;

namespace DBTypes
{
	/// <summary>
	/// One weapon row. Every field is public and writable, so a change made through a row fetched
	/// from the sheet alters that row for all later readers.
	/// </summary>
	public class WEAPONS
	{
		public string ID;
		public string Name;
		public int[] Attack;
		public int[] Defense;
		public int[] Health;
		public bool Buyable;
		public int LevelNeeded;
		public int MaxLevel;
		public int WeaponClipId;
		public int cost;
		public int sell;
		/// <summary>
		/// In the rows with MaxLevel 5, the stat arrays hold five entries and this one holds four.
		/// HEquipmentItem reads entry Level()-1 only while Level() is below MaxLevel, so the last
		/// entry it reads is index 3.
		/// </summary>
		public int[] upgradeCostAmount;
		public float bonus;
		public string enemyID;
		public WEAPONS()  {}
		/// <summary>
		/// Keeps the passed arrays by reference; the sheet passes a fresh array literal for each
		/// row.
		/// </summary>
		public WEAPONS(string ID,string Name,int[] Attack,int[] Defense,int[] Health,bool Buyable,int LevelNeeded,int MaxLevel,int WeaponClipId,int cost,int sell,int[] upgradeCostAmount,float bonus,string enemyID) 
		{
			this.ID=ID;
			this.Name=Name;
			this.Attack=Attack;
			this.Defense=Defense;
			this.Health=Health;
			this.Buyable=Buyable;
			this.LevelNeeded=LevelNeeded;
			this.MaxLevel=MaxLevel;
			this.WeaponClipId=WeaponClipId;
			this.cost=cost;
			this.sell=sell;
			this.upgradeCostAmount=upgradeCostAmount;
			this.bonus=bonus;
			this.enemyID=enemyID;
		}
	}
	public class SheetWEAPONS : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// Column headings, one per constructor parameter in the same order, each written as type
		/// and name.
		/// </summary>
		public string[] labels = new string[] {
		"string ID", 
		"string Name", 
		"int[] Attack", 
		"int[] Defense", 
		"int[] Health", 
		"bool Buyable", 
		"int LevelNeeded", 
		"int MaxLevel", 
		"int WeaponClipId", 
		"int cost", 
		"int sell", 
		"int[] upgradeCostAmount", 
		"float bonus", 
		"string enemyID"
		};

		/// <summary>
		/// The named properties and the int indexer below rely on each row's position, so inserting
		/// a row shifts them.
		/// </summary>
		private WEAPONS[] _rows = new WEAPONS[] {
		new WEAPONS("FISTS","Fists",new int[]{1},new int[]{0},new int[]{0},false,1,1,0,0,0,new int[]{0},1f,"NONE"),
		new WEAPONS("RUSTYSWORD","Rusty Sword",new int[]{3,4,5,6,8},new int[]{1,1,2,2,3},new int[]{0,5,10,15,20},true,1,5,1,500,250,new int[]{500,1000,2000,4000},1f,"NONE"),
		new WEAPONS("LIGHTSABRE","Light Sabre",new int[]{8,10,12,14,16},new int[]{2,3,3,4,5},new int[]{10,15,20,25,30},true,5,5,2,5000,2500,new int[]{3000,6000,9000,12000},1.5f,"ALIENQUEEN"),
		new WEAPONS("OGRESLAYER","Ogre Slayer",new int[]{5,6,8,10,12},new int[]{1,2,2,3,3},new int[]{5,10,15,20,25},true,3,5,3,2000,1000,new int[]{1500,3000,4500,6000},2f,"OGRE"),
		};

		public int Length { get { return _rows.Length; } }
		public WEAPONS this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Linear scan with case-sensitive ordinal comparison that returns the first row whose ID
		/// matches, or null. For example, "OGRESLAYER" gives row 3 and "ogreslayer" gives null.
		/// </summary>
		public WEAPONS this[string id] {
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
		/// Hands out the backing array itself, so writing an element replaces that row for every
		/// reader.
		/// </summary>
		public WEAPONS[] ToArray() { return _rows; }
		public WEAPONS FISTS { get {return _rows[0];} } 
		public WEAPONS RUSTYSWORD { get {return _rows[1];} } 
		public WEAPONS LIGHTSABRE { get {return _rows[2];} } 
		public WEAPONS OGRESLAYER { get {return _rows[3];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetWEAPONS t;
		private int idx = -1;
		public SheetEnumerator(SheetWEAPONS t) { this.t = t; }
		public bool MoveNext ()
		{
		// With four rows, idx goes -1, 0, 1, 2, 3 over four true calls; the fifth call returns
		// false and leaves idx at 3.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		/// <summary>
		/// Read before the first MoveNext or after Reset, idx is -1 and the array access throws.
		/// </summary>
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
