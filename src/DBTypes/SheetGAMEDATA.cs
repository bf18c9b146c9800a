// Game data sheet GAMEDATA: the game's settings (one row): chain length, start coins and volumes, board speeds, hint delay, offsets, timeouts, debug server.
using System;

namespace DBTypes
{
	public class GAMEDATA
	{
		public string ID;
		public int MinTiles;
		public int InitialCoins;
		public int MaxLives;
		/// <summary>
		/// The DEFAULT row gives InitialAudioBGFX and EnemyScale two values each. The constructor
		/// keeps these array references as passed.
		/// </summary>
		public float[] InitialAudioBGFX;
		public float InitialSpeed;
		public float Gravity;
		public float GetAClue;
		public float CriticalChance;
		public int HPDivideM1;
		public int OverkillBonus;
		public int SpecialsStartAt;
		/// <summary>
		/// A list of plain strings. Its first four entries are spelled like eElement member names,
		/// but nothing here converts them or checks them against that enum.
		/// </summary>
		public string[] AnimationOrder;
		public float[] EnemyScale;
		public float EnemyOffScreen;
		public float EnemyOffScreenAlt;
		public float EnemyOffScreenInitial;
		public float EnemyOffScreenLeft;
		public float HeroOffScreen;
		public float ReplayDialogueTimeout;
		public float iTunesTimeout;
		public float powerupLevelCostModifier;
		public string DebugURL;
		public GAMEDATA()  {}
		public GAMEDATA(string ID,int MinTiles,int InitialCoins,int MaxLives,float[] InitialAudioBGFX,float InitialSpeed,float Gravity,float GetAClue,float CriticalChance,int HPDivideM1,int OverkillBonus,int SpecialsStartAt,string[] AnimationOrder,float[] EnemyScale,float EnemyOffScreen,float EnemyOffScreenAlt,float EnemyOffScreenInitial,float EnemyOffScreenLeft,float HeroOffScreen,float ReplayDialogueTimeout,float iTunesTimeout,float powerupLevelCostModifier,string DebugURL) 
		{
			this.ID=ID;
			this.MinTiles=MinTiles;
			this.InitialCoins=InitialCoins;
			this.MaxLives=MaxLives;
			this.InitialAudioBGFX=InitialAudioBGFX;
			this.InitialSpeed=InitialSpeed;
			this.Gravity=Gravity;
			this.GetAClue=GetAClue;
			this.CriticalChance=CriticalChance;
			this.HPDivideM1=HPDivideM1;
			this.OverkillBonus=OverkillBonus;
			this.SpecialsStartAt=SpecialsStartAt;
			this.AnimationOrder=AnimationOrder;
			this.EnemyScale=EnemyScale;
			this.EnemyOffScreen=EnemyOffScreen;
			this.EnemyOffScreenAlt=EnemyOffScreenAlt;
			this.EnemyOffScreenInitial=EnemyOffScreenInitial;
			this.EnemyOffScreenLeft=EnemyOffScreenLeft;
			this.HeroOffScreen=HeroOffScreen;
			this.ReplayDialogueTimeout=ReplayDialogueTimeout;
			this.iTunesTimeout=iTunesTimeout;
			this.powerupLevelCostModifier=powerupLevelCostModifier;
			this.DebugURL=DebugURL;
		}
	}
	/// <summary>
	/// Holds a single settings row, looked up the same way as in the other sheets.
	/// </summary>
	public class SheetGAMEDATA : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"int MinTiles", 
		"int InitialCoins", 
		"int MaxLives", 
		"float[] InitialAudioBGFX", 
		"float InitialSpeed", 
		"float Gravity", 
		"float GetAClue", 
		"float CriticalChance", 
		"int HPDivideM1", 
		"int OverkillBonus", 
		"int SpecialsStartAt", 
		"string[] AnimationOrder", 
		"float[] EnemyScale", 
		"float EnemyOffScreen", 
		"float EnemyOffScreenAlt", 
		"float EnemyOffScreenInitial", 
		"float EnemyOffScreenLeft", 
		"float HeroOffScreen", 
		"float ReplayDialogueTimeout", 
		"float iTunesTimeout", 
		"float powerupLevelCostModifier", 
		"string DebugURL"
		};

		/// <summary>
		/// With one row, Length is 1 and the int indexer accepts only 0. DEFAULT, this[0] and
		/// this["DEFAULT"] all return the same object.
		/// </summary>
		private GAMEDATA[] _rows = new GAMEDATA[] {
		new GAMEDATA("DEFAULT",3,1000,5,new float[]{0.5f,1f},600f,400f,5f,0.1f,20,10,2,new string[]{"FIRE","ICE","LIGHTNING","POISON","HEALTH","SHIELD"},new float[]{0.95f,1.05f},600f,700f,600f,-800f,600f,300f,10f,0.05f,"http://127.0.0.1:8085/debug.php"),
		};

		public int Length { get { return _rows.Length; } }
		public GAMEDATA this[int idx] { get { return _rows[idx]; } }
		public GAMEDATA this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					// Case-sensitive comparison: "default" or any key other than "DEFAULT" returns
					// null.
					if (_rows[a].ID == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		/// <summary>
		/// Returns the internal array, so replacing element 0 also changes what DEFAULT and both
		/// indexers return.
		/// </summary>
		public GAMEDATA[] ToArray() { return _rows; }
		public GAMEDATA DEFAULT { get {return _rows[0];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetGAMEDATA t;
		private int idx = -1;
		public SheetEnumerator(SheetGAMEDATA t) { this.t = t; }
		public bool MoveNext ()
		{
		// With one row, MoveNext succeeds once and then returns false, so a foreach visits only
		// DEFAULT.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
