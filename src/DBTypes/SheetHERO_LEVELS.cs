// Game data sheet HERO_LEVELS: row n holds the hero's attack, shield and health at stat level n, and the XP that player level n+1 starts at.
using System;

namespace DBTypes
{
	/// <summary>
	/// Attack, Shield and Health grow linearly with the level number n: Attack is 2n + 2, Shield is
	/// n + 1 and Health is 80 + 20n. For example, LEVEL_10 has 22, 11 and 280.
	/// </summary>
	public class HERO_LEVELS
	{
		public string ID;
		public int Attack;
		public int Shield;
		public int Health;
		/// <summary>
		/// The XP gap grows by 1000 each row, which gives 500 × (n - 1) × n for LEVEL_n. LEVEL_5 is
		/// 500 × 4 × 5 = 10000, and LEVEL_31 is 500 × 30 × 31 = 465000. Because the values strictly
		/// increase, the rows stay sorted by XP.
		/// </summary>
		public int XP;
		public HERO_LEVELS()  {}
		public HERO_LEVELS(string ID,int Attack,int Shield,int Health,int XP) 
		{
			this.ID=ID;
			this.Attack=Attack;
			this.Shield=Shield;
			this.Health=Health;
			this.XP=XP;
		}
	}
	public class SheetHERO_LEVELS : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"int Attack", 
		"int Shield", 
		"int Health", 
		"int XP"
		};

		/// <summary>
		/// Position n - 1 holds LEVEL_n, so array positions and level numbers differ by one. The
		/// named properties below depend on this order.
		/// </summary>
		private HERO_LEVELS[] _rows = new HERO_LEVELS[] {
		new HERO_LEVELS("LEVEL_1",4,2,100,0),
		new HERO_LEVELS("LEVEL_2",6,3,120,1000),
		new HERO_LEVELS("LEVEL_3",8,4,140,3000),
		new HERO_LEVELS("LEVEL_4",10,5,160,6000),
		new HERO_LEVELS("LEVEL_5",12,6,180,10000),
		new HERO_LEVELS("LEVEL_6",14,7,200,15000),
		new HERO_LEVELS("LEVEL_7",16,8,220,21000),
		new HERO_LEVELS("LEVEL_8",18,9,240,28000),
		new HERO_LEVELS("LEVEL_9",20,10,260,36000),
		new HERO_LEVELS("LEVEL_10",22,11,280,45000),
		new HERO_LEVELS("LEVEL_11",24,12,300,55000),
		new HERO_LEVELS("LEVEL_12",26,13,320,66000),
		new HERO_LEVELS("LEVEL_13",28,14,340,78000),
		new HERO_LEVELS("LEVEL_14",30,15,360,91000),
		new HERO_LEVELS("LEVEL_15",32,16,380,105000),
		new HERO_LEVELS("LEVEL_16",34,17,400,120000),
		new HERO_LEVELS("LEVEL_17",36,18,420,136000),
		new HERO_LEVELS("LEVEL_18",38,19,440,153000),
		new HERO_LEVELS("LEVEL_19",40,20,460,171000),
		new HERO_LEVELS("LEVEL_20",42,21,480,190000),
		new HERO_LEVELS("LEVEL_21",44,22,500,210000),
		new HERO_LEVELS("LEVEL_22",46,23,520,231000),
		new HERO_LEVELS("LEVEL_23",48,24,540,253000),
		new HERO_LEVELS("LEVEL_24",50,25,560,276000),
		new HERO_LEVELS("LEVEL_25",52,26,580,300000),
		new HERO_LEVELS("LEVEL_26",54,27,600,325000),
		new HERO_LEVELS("LEVEL_27",56,28,620,351000),
		new HERO_LEVELS("LEVEL_28",58,29,640,378000),
		new HERO_LEVELS("LEVEL_29",60,30,660,406000),
		new HERO_LEVELS("LEVEL_30",62,31,680,435000),
		new HERO_LEVELS("LEVEL_31",64,32,700,465000),
		};

		/// <summary>
		/// There are 31 rows, so valid int indexes run from 0 to 30. this[31] throws, and
		/// this["LEVEL_32"] returns null.
		/// </summary>
		public int Length { get { return _rows.Length; } }
		public HERO_LEVELS this[int idx] { get { return _rows[idx]; } }
		public HERO_LEVELS this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					// Keys are "LEVEL_" followed by an unpadded number, so "LEVEL_" + n finds
					// level n. Matching is case-sensitive, so "level_3" returns null.
					if (_rows[a].ID == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		public HERO_LEVELS[] ToArray() { return _rows; }
		/// <summary>
		/// LEVEL_1 is _rows[0], whose XP of 0 is the lowest value in the table.
		/// </summary>
		public HERO_LEVELS LEVEL_1 { get {return _rows[0];} } 
		public HERO_LEVELS LEVEL_2 { get {return _rows[1];} } 
		public HERO_LEVELS LEVEL_3 { get {return _rows[2];} } 
		public HERO_LEVELS LEVEL_4 { get {return _rows[3];} } 
		public HERO_LEVELS LEVEL_5 { get {return _rows[4];} } 
		public HERO_LEVELS LEVEL_6 { get {return _rows[5];} } 
		public HERO_LEVELS LEVEL_7 { get {return _rows[6];} } 
		public HERO_LEVELS LEVEL_8 { get {return _rows[7];} } 
		public HERO_LEVELS LEVEL_9 { get {return _rows[8];} } 
		public HERO_LEVELS LEVEL_10 { get {return _rows[9];} } 
		public HERO_LEVELS LEVEL_11 { get {return _rows[10];} } 
		public HERO_LEVELS LEVEL_12 { get {return _rows[11];} } 
		public HERO_LEVELS LEVEL_13 { get {return _rows[12];} } 
		public HERO_LEVELS LEVEL_14 { get {return _rows[13];} } 
		public HERO_LEVELS LEVEL_15 { get {return _rows[14];} } 
		public HERO_LEVELS LEVEL_16 { get {return _rows[15];} } 
		public HERO_LEVELS LEVEL_17 { get {return _rows[16];} } 
		public HERO_LEVELS LEVEL_18 { get {return _rows[17];} } 
		public HERO_LEVELS LEVEL_19 { get {return _rows[18];} } 
		public HERO_LEVELS LEVEL_20 { get {return _rows[19];} } 
		public HERO_LEVELS LEVEL_21 { get {return _rows[20];} } 
		public HERO_LEVELS LEVEL_22 { get {return _rows[21];} } 
		public HERO_LEVELS LEVEL_23 { get {return _rows[22];} } 
		public HERO_LEVELS LEVEL_24 { get {return _rows[23];} } 
		public HERO_LEVELS LEVEL_25 { get {return _rows[24];} } 
		public HERO_LEVELS LEVEL_26 { get {return _rows[25];} } 
		public HERO_LEVELS LEVEL_27 { get {return _rows[26];} } 
		public HERO_LEVELS LEVEL_28 { get {return _rows[27];} } 
		public HERO_LEVELS LEVEL_29 { get {return _rows[28];} } 
		public HERO_LEVELS LEVEL_30 { get {return _rows[29];} } 
		public HERO_LEVELS LEVEL_31 { get {return _rows[30];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetHERO_LEVELS t;
		private int idx = -1;
		public SheetEnumerator(SheetHERO_LEVELS t) { this.t = t; }
		public bool MoveNext ()
		{
		// Visits rows in array order starting with LEVEL_1, so a foreach sees XP rising and
		// reaches LEVEL_31 on its 31st step.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
