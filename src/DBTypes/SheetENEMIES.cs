// Game data sheet ENEMIES: the enemy kinds, their element, special attack, prefab (Enemies/<Prefab>), sounds and attack frames.
using System;

namespace DBTypes
{
	public class ENEMIES
	{
		/// <summary>
		/// Element and special attack are separate enums, so rows combine them freely. OGRE has no
		/// element but the STONE special attack, and MUMMY has LIGHTNING with no special attack.
		/// Both enums begin with NONE, so NONE is their value 0 and what the parameterless
		/// constructor leaves in these fields.
		/// </summary>
		public enum eElement { NONE, FIRE, ICE, LIGHTNING, POISON }
		public enum eSpecialAttacks { NONE, SLIME, FIRE, ICE, STONE }
		public string ID;
		public string Name;
		public string Prefab;
		public ENEMIES.eElement Element;
		public ENEMIES.eSpecialAttacks SpecialAttacks;
		public float CharacterScale;
		/// <summary>
		/// Every row gives Range three entries and gives attackFrames and ProjectileOffset two
		/// entries each. The constructor does not check these lengths.
		/// </summary>
		public float[] Range;
		public int[] attackFrames;
		public float[] ProjectileOffset;
		public bool HasAltAttack;
		public bool DontFlip;
		public bool UseAltSpawnPoint;
		/// <summary>
		/// The audio and chunk fields are arrays even when a row lists a single name. Rows whose
		/// SpecialAttacks is NONE, such as MUMMY, CHEST and KING, still carry a SpecialAttackAudio
		/// name.
		/// </summary>
		public string[] AttackAudio;
		public string SpecialAttackAudio;
		public string[] TakeDamageSounds;
		public string[] DieSounds;
		public string[] DeathChunks;
		public ENEMIES()  {}
		/// <summary>
		/// Stores the array arguments by reference, so the row shares them with whatever passed
		/// them in.
		/// </summary>
		public ENEMIES(string ID,string Name,string Prefab,ENEMIES.eElement Element,ENEMIES.eSpecialAttacks SpecialAttacks,float CharacterScale,float[] Range,int[] attackFrames,float[] ProjectileOffset,bool HasAltAttack,bool DontFlip,bool UseAltSpawnPoint,string[] AttackAudio,string SpecialAttackAudio,string[] TakeDamageSounds,string[] DieSounds,string[] DeathChunks) 
		{
			this.ID=ID;
			this.Name=Name;
			this.Prefab=Prefab;
			this.Element=Element;
			this.SpecialAttacks=SpecialAttacks;
			this.CharacterScale=CharacterScale;
			this.Range=Range;
			this.attackFrames=attackFrames;
			this.ProjectileOffset=ProjectileOffset;
			this.HasAltAttack=HasAltAttack;
			this.DontFlip=DontFlip;
			this.UseAltSpawnPoint=UseAltSpawnPoint;
			this.AttackAudio=AttackAudio;
			this.SpecialAttackAudio=SpecialAttackAudio;
			this.TakeDamageSounds=TakeDamageSounds;
			this.DieSounds=DieSounds;
			this.DeathChunks=DeathChunks;
		}
	}
	/// <summary>
	/// Built the same way as the text sheet, but its nine rows are keyed by the ID column.
	/// </summary>
	public class SheetENEMIES : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"string Name", 
		"string Prefab", 
		"enum Element", 
		"enum SpecialAttacks", 
		"float CharacterScale", 
		"float[] Range", 
		"int[] attackFrames", 
		"float[] ProjectileOffset", 
		"bool HasAltAttack", 
		"bool DontFlip", 
		"bool UseAltSpawnPoint", 
		"string[] AttackAudio", 
		"string SpecialAttackAudio", 
		"string[] TakeDamageSounds", 
		"string[] DieSounds", 
		"string[] DeathChunks"
		};

		/// <summary>
		/// The named properties below depend on this order, from GOBLIN at 0 to KING at 8. IDs are
		/// upper-case and can differ from Prefab in case, as with ALIENQUEEN and AlienQueen.
		/// </summary>
		private ENEMIES[] _rows = new ENEMIES[] {
		new ENEMIES("GOBLIN","Goblin","Goblin",ENEMIES.eElement.POISON,ENEMIES.eSpecialAttacks.SLIME,1f,new float[]{150f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"goblin_attack"},"goblin_special",new string[]{"goblin_hit"},new string[]{"goblin_die"},new string[]{"goblin_head","goblin_arm"}),
		new ENEMIES("SKELETON","Skeleton","Skeleton",ENEMIES.eElement.ICE,ENEMIES.eSpecialAttacks.ICE,1f,new float[]{150f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"skeleton_attack"},"skeleton_special",new string[]{"skeleton_hit"},new string[]{"skeleton_die"},new string[]{"skeleton_head","skeleton_arm"}),
		new ENEMIES("OGRE","Ogre","Ogre",ENEMIES.eElement.NONE,ENEMIES.eSpecialAttacks.STONE,1.1f,new float[]{170f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"ogre_attack"},"ogre_special",new string[]{"ogre_hit"},new string[]{"ogre_die"},new string[]{"ogre_head","ogre_arm"}),
		new ENEMIES("DRAGON","Dragon","Dragon",ENEMIES.eElement.FIRE,ENEMIES.eSpecialAttacks.FIRE,1.2f,new float[]{0f,0f,0f},new int[]{345,1125},new float[]{0f,60f},true,false,true,new string[]{"dragon_attack"},"dragon_special",new string[]{"dragon_hit"},new string[]{"dragon_die"},new string[]{"dragon_head","dragon_arm"}),
		new ENEMIES("ALIENQUEEN","Alien Queen","AlienQueen",ENEMIES.eElement.POISON,ENEMIES.eSpecialAttacks.SLIME,1f,new float[]{150f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"alienqueen_attack"},"alienqueen_special",new string[]{"alienqueen_hit"},new string[]{"alienqueen_die"},new string[]{"alienqueen_head","alienqueen_arm"}),
		new ENEMIES("MUMMY","Mummy","Mummy",ENEMIES.eElement.LIGHTNING,ENEMIES.eSpecialAttacks.NONE,1f,new float[]{150f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"mummy_attack"},"mummy_special",new string[]{"mummy_hit"},new string[]{"mummy_die"},new string[]{"mummy_head","mummy_arm"}),
		new ENEMIES("BADKNIGHT","Bad Knight","BadKnight",ENEMIES.eElement.ICE,ENEMIES.eSpecialAttacks.ICE,1f,new float[]{150f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"badknight_attack"},"badknight_special",new string[]{"badknight_hit"},new string[]{"badknight_die"},new string[]{"badknight_head","badknight_arm"}),
		new ENEMIES("CHEST","Chest","Chest",ENEMIES.eElement.NONE,ENEMIES.eSpecialAttacks.NONE,1f,new float[]{0f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"chest_attack"},"chest_special",new string[]{"chest_hit"},new string[]{"chest_die"},new string[]{"chest_head","chest_arm"}),
		new ENEMIES("KING","King","King",ENEMIES.eElement.NONE,ENEMIES.eSpecialAttacks.NONE,1f,new float[]{0f,0f,0f},new int[]{345,1125},new float[]{0f,60f},false,false,false,new string[]{"king_attack"},"king_special",new string[]{"king_hit"},new string[]{"king_die"},new string[]{"king_head","king_arm"}),
		};

		public int Length { get { return _rows.Length; } }
		public ENEMIES this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Compares against ID case-sensitively. this["GOBLIN"] returns the first row, while
		/// this["Goblin"], which is the Name and Prefab value, returns null.
		/// </summary>
		public ENEMIES this[string id] {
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
		/// Hands out the internal array itself, so replacing an element changes what the indexers
		/// and named properties return.
		/// </summary>
		public ENEMIES[] ToArray() { return _rows; }
		public ENEMIES GOBLIN { get {return _rows[0];} } 
		public ENEMIES SKELETON { get {return _rows[1];} } 
		public ENEMIES OGRE { get {return _rows[2];} } 
		public ENEMIES DRAGON { get {return _rows[3];} } 
		public ENEMIES ALIENQUEEN { get {return _rows[4];} } 
		public ENEMIES MUMMY { get {return _rows[5];} } 
		public ENEMIES BADKNIGHT { get {return _rows[6];} } 
		public ENEMIES CHEST { get {return _rows[7];} } 
		/// <summary>
		/// KING is the last row, at position 8. Length is 9, and this[9] throws
		/// IndexOutOfRangeException.
		/// </summary>
		public ENEMIES KING { get {return _rows[8];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetENEMIES t;
		private int idx = -1;
		public SheetEnumerator(SheetENEMIES t) { this.t = t; }
		public bool MoveNext ()
		{
		// With nine rows, MoveNext succeeds nine times, stepping idx from -1 to 8, and then
		// returns false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
