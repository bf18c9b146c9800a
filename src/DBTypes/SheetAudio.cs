/*
 * Holds four read-only game data tables (sound effects, coin packs for sale, hero setup and
 * achievements), each as a row class paired with a sheet class that owns a private array of rows
 * built inline when the sheet is constructed. Callers reach a row by position, by scanning for its
 * ID, through a named property fixed to one array index, by foreach through a private nested
 * enumerator, or through ToArray. Each sheet instance owns its own array and no static state is
 * shared between sheets. The named properties depend only on row order, so reordering or inserting
 * rows changes what they return.
 */
using System.Collections;
using System;
using DBTypes;

namespace DBTypes
{
	/// <summary>
	/// Table of sound rows of type AUDIO; each row carries an ID, an asset path, a volume, a loop
	/// flag and a RepeatRate, in the order given by labels.
	/// </summary>
	public class SheetAUDIO : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,8,44,19); 
			/// <summary>
			/// Every call returns a fresh enumerator with its own cursor, so two foreach loops over
			/// the same sheet, even nested ones, do not disturb each other.
			/// </summary>
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// One "type name" string per column, in the same order as the AUDIO constructor arguments:
		/// ID, path, volume, loop, RepeatRate.
		/// </summary>
		public string[] labels = new string[] {
		"string ID", 
		"string path", 
		"float volume", 
		"bool loop", 
		"float RepeatRate"
		};

		/// <summary>
		/// Sixty rows; array position is what the named properties below return, e.g. COIN is
		/// _rows[5], the sixth row, looping with RepeatRate 0.1f. Several IDs reuse one path
		/// (EQUIP, UNEQUIP and UPGRADE all use "FX/Sword_7"). Volumes range from 0f (VICTORY,
		/// COMPLETE, SHAMUSSTART, SHAMUSDONE) up to 1f. Most rows pair loop false with RepeatRate
		/// -1f; XPCOUNTUP (0.05f) and FIRETILEINFECTION (1f) have a positive rate with loop false.
		/// </summary>
		private AUDIO[] _rows = new AUDIO[] {
		new AUDIO
		("POP",
		"FX/pop-sound",
		0.1f,
		false,
		-1f
		),
		new AUDIO
		("BUY",
		"FX/purchase",
		1f,
		false,
		-1f
		),
		new AUDIO
		("BUYOPTION",
		"FX/purchase_option",
		1f,
		false,
		-1f
		),
		new AUDIO
		("STAMP",
		"FX/record_stamp",
		1f,
		false,
		-1f
		),
		new AUDIO
		("SHOWBONUS",
		"FX/show_bonus",
		1f,
		false,
		-1f
		),
		new AUDIO
		("COIN",
		"FX/coin_counter",
		1f,
		true,
		0.1f
		),
		new AUDIO
		("XPCOUNTER",
		"FX/distance_zombie_counter",
		1f,
		true,
		0.05f
		),
		new AUDIO
		("EQUIP",
		"FX/Sword_7",
		1f,
		false,
		-1f
		),
		new AUDIO
		("UNEQUIP",
		"FX/Sword_7",
		1f,
		false,
		-1f
		),
		new AUDIO
		("UPGRADE",
		"FX/Sword_7",
		1f,
		false,
		-1f
		),
		new AUDIO
		("PAUSE",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("EXIT",
		"FX/wood-button-3",
		1f,
		false,
		-1f
		),
		new AUDIO
		("QUIT",
		"FX/wood-button-3",
		1f,
		false,
		-1f
		),
		new AUDIO
		("CONT",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("SETTINGS",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("GOTOMAP",
		"FX/voice-hahaha-sword",
		1f,
		false,
		-1f
		),
		new AUDIO
		("STARTGAME",
		"FX/Sword_1",
		1f,
		false,
		-1f
		),
		new AUDIO
		("GENERICSELECT",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("GENERICBACK",
		"FX/wood-button-3",
		1f,
		false,
		-1f
		),
		new AUDIO
		("VICTORY",
		"FX/pop-sound",
		0f,
		false,
		-1f
		),
		new AUDIO
		("COMPLETE",
		"FX/pop-sound",
		0f,
		false,
		-1f
		),
		new AUDIO
		("LEVELUP",
		"FX/wood-button-heavy",
		1f,
		false,
		-1f
		),
		new AUDIO
		("LEVELUPSTAT",
		"FX/coin_counter",
		0.7f,
		false,
		-1f
		),
		new AUDIO
		("TAVERNCLICK",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("LOCKEDLEVEL",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("UNLOCKEDLEVEL",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("LOCKEDTAVERN",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("ENTERTAVERN",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("UNLOCKED",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("WATCHMOVIE",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("IAPSCREENOPEN",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("IAPBUY",
		"FX/purchase_option",
		1f,
		false,
		-1f
		),
		new AUDIO
		("XPCOUNTUP",
		"FX/distance_zombie_counter",
		0.7f,
		false,
		0.05f
		),
		new AUDIO
		("SHAMUSSTART",
		"FX/medium_basic_whoosh_rnd_04",
		0f,
		false,
		-1f
		),
		new AUDIO
		("SHAMUSDONE",
		"FX/medium_basic_whoosh_rnd_05",
		0f,
		false,
		-1f
		),
		new AUDIO
		("POPUPOPEN",
		"FX/Fanfare-02b",
		1f,
		false,
		-1f
		),
		new AUDIO
		("MYSTERYLOCKED",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("MYSTERYVAILABLE",
		"FX/wood-button-heavy",
		1f,
		false,
		-1f
		),
		new AUDIO
		("POWERUPUSE",
		"FX/wood-button-2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("POWERUPCONTINUE",
		"FX/achievement_stars_002",
		0.8f,
		false,
		-1f
		),
		new AUDIO
		("ELEMENTSELECT",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("CLICKVALID",
		"FX/purchase_option",
		1f,
		false,
		-1f
		),
		new AUDIO
		("CLICKINVALID",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("STARSTOMPER",
		"FX/achievement_stars_004",
		1f,
		false,
		-1f
		),
		new AUDIO
		("SOFTROCKCRACKING",
		"FX/fx_stone_destroy_2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("SOFTROCKBREAKING",
		"FX/fx_stone_destroy_2",
		1f,
		false,
		-1f
		),
		new AUDIO
		("ICECRACKER",
		"FX/impact_rocks_ice_001",
		1f,
		false,
		-1f
		),
		new AUDIO
		("ICEBREAKING",
		"FX/impact_rocks_ice_001",
		1f,
		false,
		-1f
		),
		new AUDIO
		("BREAKICE",
		"FX/impact_rocks_ice_002",
		1f,
		false,
		-1f
		),
		new AUDIO
		("THEBLOBLIVES",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("FIRETILEINFECTION",
		"FX/wood-button",
		1f,
		false,
		1f
		),
		new AUDIO
		("REVIVE",
		"FX/Revive",
		1f,
		false,
		-1f
		),
		new AUDIO
		("POSTCOINSHOWER",
		"FX/wood-button",
		1f,
		false,
		-1f
		),
		new AUDIO
		("WEAPONUNLOCK",
		"FX/purchase_option",
		1f,
		false,
		-1f
		),
		new AUDIO
		("TILEDROPPED",
		"FX/tileimpact_003",
		1f,
		false,
		-1f
		),
		new AUDIO
		("EXPLOSION",
		"FX/fx_explosion_13",
		1f,
		false,
		-1f
		),
		new AUDIO
		("EXPLOSIONSMALL",
		"FX/tile_pop_001",
		1f,
		false,
		-1f
		),
		new AUDIO
		("BUYHEARTS",
		"FX/Revive",
		1f,
		false,
		-1f
		),
		new AUDIO
		("QUITFROMPAUSE",
		"FX/tile_pop_001",
		1f,
		false,
		-1f
		),
		new AUDIO
		("SELL",
		"FX/purchase_option",
		1f,
		false,
		-1f
		),
		};

		/// <summary>
		/// Number of rows, 60 as written; enumeration and the string lookup both run up to this
		/// count.
		/// </summary>
		public int Length { get { return _rows.Length; } }
		/// <summary>
		/// Plain array access with no check of its own, so an index below 0 or at or above Length
		/// throws IndexOutOfRangeException.
		/// </summary>
		public AUDIO this[int idx] { get { return _rows[idx]; } }
		
		/// <summary>
		/// Looks a row up by ID with a linear scan, so the worst case is 60 comparisons here.
		/// </summary>
		public AUDIO this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					// String == is an ordinal, case-sensitive comparison, so "pop" does not match
					// "POP". The first matching row wins if IDs ever repeat.
					if (_rows[a].ID == id) {
						return _rows[a];
					}
				}
				// Reached when no row matches, including for an unknown ID, so callers get null
				// rather than an exception and must check for it.
				return null;
			} 
		}

		/// <summary>
		/// Returns the sheet's own array, not a copy, so assigning an element through the result
		/// changes what the indexers, the named properties and enumeration return afterwards.
		/// </summary>
		public AUDIO[] ToArray() { return _rows; }
		/// <summary>
		/// Each named property is tied to a fixed array index rather than to the ID text, so it
		/// stays correct only while rows keep their current order.
		/// </summary>
		public AUDIO POP { get {return _rows[0];} } 
		public AUDIO BUY { get {return _rows[1];} } 
		public AUDIO BUYOPTION { get {return _rows[2];} } 
		public AUDIO STAMP { get {return _rows[3];} } 
		public AUDIO SHOWBONUS { get {return _rows[4];} } 
		public AUDIO COIN { get {return _rows[5];} } 
		public AUDIO XPCOUNTER { get {return _rows[6];} } 
		public AUDIO EQUIP { get {return _rows[7];} } 
		public AUDIO UNEQUIP { get {return _rows[8];} } 
		public AUDIO UPGRADE { get {return _rows[9];} } 
		public AUDIO PAUSE { get {return _rows[10];} } 
		public AUDIO EXIT { get {return _rows[11];} } 
		public AUDIO QUIT { get {return _rows[12];} } 
		public AUDIO CONT { get {return _rows[13];} } 
		public AUDIO SETTINGS { get {return _rows[14];} } 
		public AUDIO GOTOMAP { get {return _rows[15];} } 
		public AUDIO STARTGAME { get {return _rows[16];} } 
		public AUDIO GENERICSELECT { get {return _rows[17];} } 
		public AUDIO GENERICBACK { get {return _rows[18];} } 
		public AUDIO VICTORY { get {return _rows[19];} } 
		public AUDIO COMPLETE { get {return _rows[20];} } 
		public AUDIO LEVELUP { get {return _rows[21];} } 
		public AUDIO LEVELUPSTAT { get {return _rows[22];} } 
		public AUDIO TAVERNCLICK { get {return _rows[23];} } 
		public AUDIO LOCKEDLEVEL { get {return _rows[24];} } 
		public AUDIO UNLOCKEDLEVEL { get {return _rows[25];} } 
		public AUDIO LOCKEDTAVERN { get {return _rows[26];} } 
		public AUDIO ENTERTAVERN { get {return _rows[27];} } 
		public AUDIO UNLOCKED { get {return _rows[28];} } 
		public AUDIO WATCHMOVIE { get {return _rows[29];} } 
		public AUDIO IAPSCREENOPEN { get {return _rows[30];} } 
		public AUDIO IAPBUY { get {return _rows[31];} } 
		public AUDIO XPCOUNTUP { get {return _rows[32];} } 
		public AUDIO SHAMUSSTART { get {return _rows[33];} } 
		public AUDIO SHAMUSDONE { get {return _rows[34];} } 
		public AUDIO POPUPOPEN { get {return _rows[35];} } 
		public AUDIO MYSTERYLOCKED { get {return _rows[36];} } 
		public AUDIO MYSTERYVAILABLE { get {return _rows[37];} } 
		public AUDIO POWERUPUSE { get {return _rows[38];} } 
		public AUDIO POWERUPCONTINUE { get {return _rows[39];} } 
		public AUDIO ELEMENTSELECT { get {return _rows[40];} } 
		public AUDIO CLICKVALID { get {return _rows[41];} } 
		public AUDIO CLICKINVALID { get {return _rows[42];} } 
		public AUDIO STARSTOMPER { get {return _rows[43];} } 
		public AUDIO SOFTROCKCRACKING { get {return _rows[44];} } 
		public AUDIO SOFTROCKBREAKING { get {return _rows[45];} } 
		public AUDIO ICECRACKER { get {return _rows[46];} } 
		public AUDIO ICEBREAKING { get {return _rows[47];} } 
		public AUDIO BREAKICE { get {return _rows[48];} } 
		public AUDIO THEBLOBLIVES { get {return _rows[49];} } 
		public AUDIO FIRETILEINFECTION { get {return _rows[50];} } 
		public AUDIO REVIVE { get {return _rows[51];} } 
		public AUDIO POSTCOINSHOWER { get {return _rows[52];} } 
		public AUDIO WEAPONUNLOCK { get {return _rows[53];} } 
		public AUDIO TILEDROPPED { get {return _rows[54];} } 
		public AUDIO EXPLOSION { get {return _rows[55];} } 
		public AUDIO EXPLOSIONSMALL { get {return _rows[56];} } 
		public AUDIO BUYHEARTS { get {return _rows[57];} } 
		public AUDIO QUITFROMPAUSE { get {return _rows[58];} } 
		/// <summary>
		/// SELL is the last of the 60 rows, index 59; appending rows after it leaves every property
		/// unchanged, while inserting rows earlier shifts the indexes this list relies on.
		/// </summary>
		public AUDIO SELL { get {return _rows[59];} } 
		
		/// <summary>
		/// Being nested, this enumerator can read the sheet's private _rows directly; it walks the
		/// array from first to last without copying it.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetAUDIO t;
		/// <summary>
		/// -1 means "before the first row"; reading Current in this state indexes _rows[-1] and
		/// throws IndexOutOfRangeException.
		/// </summary>
		private int idx = -1;
		public SheetEnumerator(SheetAUDIO t) { this.t = t; }
		public bool MoveNext ()
		{
		// Advances only while a next row exists: with 60 rows idx goes 0, 1, …, 59 with true each
		// time, then the next call returns false. An empty array makes the first call return
		// false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		/// <summary>
		/// Puts the cursor back before the first row so the next MoveNext yields row 0 again.
		/// </summary>
		public void Reset () { idx = -1; }
		/// <summary>
		/// Typed as object because of the non-generic interface; foreach with an AUDIO loop
		/// variable casts each row back.
		/// </summary>
		public object Current { get { return t._rows[idx]; } }
		}
	}
	/// <summary>
	/// Coin pack row; the en through zh_TW fields set below are not declared in this class, so they
	/// come from the DTranslation base.
	/// </summary>
	public class IAP : DTranslation
	{
		public string ID;
		public string googleid;
		public int reward;
		public float price;
		/// <summary>
		/// Leaves every field at its default: null strings, reward 0 and price 0.
		/// </summary>
		public IAP()  {}
		/// <summary>
		/// Argument order matches the column order in SheetIAP.labels: ID, googleid, reward, price,
		/// then the eleven language names.
		/// </summary>
		public IAP(string ID,string googleid,int reward,float price,string en,string es,string zh_CN,string ja,string ko,string fr,string de,string it,string pt_PT,string ru,string zh_TW) 
		{
			this.ID=ID;
			this.googleid=googleid;
			this.reward=reward;
			this.price=price;
			this.en=en;
			this.es=es;
			this.zh_CN=zh_CN;
			this.ja=ja;
			this.ko=ko;
			this.fr=fr;
			this.de=de;
			this.it=it;
			this.pt_PT=pt_PT;
			this.ru=ru;
			this.zh_TW=zh_TW;
		}
	}
	/// <summary>
	/// Table of coin packs with the same access pattern as the audio sheet: by index, by ID scan,
	/// by named property or by enumeration.
	/// </summary>
	public class SheetIAP : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"string ID", 
		"string googleid", 
		"int reward", 
		"float price", 
		"string en", 
		"string es", 
		"string zh_CN", 
		"string ja", 
		"string ko", 
		"string fr", 
		"string de", 
		"string it", 
		"string pt_PT", 
		"string ru", 
		"string zh_TW"
		};

		/// <summary>
		/// Four packs, rising in both reward and price. Coins per unit of price work out to about
		/// 10101 for 10000 at 0.99f, 25126 for 50000 at 1.99f, 14306 for 100000 at 6.99f and 25013
		/// for 500000 at 19.99f. Prices are float, which cannot hold 0.99 exactly, so any displayed
		/// text depends on how the value is rounded when formatted.
		/// </summary>
		private IAP[] _rows = new IAP[] {
		new IAP
		("GKSIAP_COIN_PACK_1",
		"gksiap_coin_pack_1",
		10000,
		0.99f,
		"Spare Change",
		"Cambio suelto",
		"零钱",
		"小銭",
		"잔돈",
		"petite monnaie",
		"Wechselgeld",
		"spiccioli",
		"Esmola",
		"Сэкономленная сдача",
		"零錢"
		),
		new IAP
		("GKSIAP_COIN_PACK_2",
		"gksiap_coin_pack_2",
		50000,
		1.99f,
		"Money Bag",
		"Bolsa de dinero",
		"钱袋子",
		"マネーバッグ",
		"돈주머니",
		"Sac d'argent",
		"Geldbeutel",
		"borsa dei soldi",
		"Saco de Dinheiro",
		"Мешок с деньгами",
		"錢袋子"
		),
		new IAP
		("GKSIAP_COIN_PACK_3",
		"gksiap_coin_pack_3",
		100000,
		6.99f,
		"Looters Chest",
		"Baúl del botín",
		"抢劫者胸部",
		"略奪者のチェスト",
		"약탈자의상자",
		"Pilleurs de caisse",
		"Räuberstruhe",
		"petto dei saccheggiatori",
		"Arca dos Saqueadores",
		"Сундук грабителя",
		"打劫者寶箱"
		),
		new IAP
		("GKSIAP_COIN_PACK_4",
		"gksiap_coin_pack_4",
		500000,
		19.99f,
		"The Vault",
		"La bóveda",
		"该库",
		"ボールト",
		"금고",
		"coffre",
		"Die Gruft",
		"cassaforte",
		"O Cofre",
		"Хранилище",
		"保險櫃"
		),
		};

		public int Length { get { return _rows.Length; } }
		public IAP this[int idx] { get { return _rows[idx]; } }
		
		/// <summary>
		/// Matches only the ID column: "GKSIAP_COIN_PACK_1" finds the first pack, but its lowercase
		/// googleid "gksiap_coin_pack_1" returns null here.
		/// </summary>
		public IAP this[string id] {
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
		/// Same shared array as the audio sheet's ToArray; changes made through it are seen by
		/// every later lookup.
		/// </summary>
		public IAP[] ToArray() { return _rows; }
		/// <summary>
		/// Packs 1 to 4 map to indexes 0 to 3 in row order.
		/// </summary>
		public IAP GKSIAP_COIN_PACK_1 { get {return _rows[0];} } 
		public IAP GKSIAP_COIN_PACK_2 { get {return _rows[1];} } 
		public IAP GKSIAP_COIN_PACK_3 { get {return _rows[2];} } 
		public IAP GKSIAP_COIN_PACK_4 { get {return _rows[3];} } 
		
		/// <summary>
		/// Same cursor scheme as the audio enumerator: starts at -1, and MoveNext stops after
		/// Length - 1.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetIAP t;
		private int idx = -1;
		public SheetEnumerator(SheetIAP t) { this.t = t; }
		public bool MoveNext ()
		{
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
	/// <summary>
	/// Hero setup row. The constructor stores the given arrays themselves, so changing an element
	/// of a caller's array later also changes this row.
	/// </summary>
	public class HEROES
	{
		public string ID;
		public string Name;
		public string Prefab;
		/// <summary>
		/// For the KNIGHT row this holds twelve frame numbers in ascending order, from 429 to 1102.
		/// </summary>
		public int[] AttackFrames;
		/// <summary>
		/// The eight counts for KNIGHT add up to 1+3+1+1+3+1+1+1 = 12, the length of AttackFrames,
		/// and AttackNames has eight entries, one for each count.
		/// </summary>
		public int[] AttackCounts;
		public string[] AttackNames;
		/// <summary>
		/// The KNIGHT row lists eight death sound names, ten take-damage names and ten attack
		/// names, so these arrays differ in length.
		/// </summary>
		public string[] DieSounds;
		public string[] TakeDamageSounds;
		public string[] AttackSound;
		/// <summary>
		/// A single name, unlike the other sound columns, which are arrays.
		/// </summary>
		public string ShieldSound;
		public HEROES()  {}
		public HEROES(string ID,string Name,string Prefab,int[] AttackFrames,int[] AttackCounts,string[] AttackNames,string[] DieSounds,string[] TakeDamageSounds,string[] AttackSound,string ShieldSound) 
		{
			this.ID=ID;
			this.Name=Name;
			this.Prefab=Prefab;
			this.AttackFrames=AttackFrames;
			this.AttackCounts=AttackCounts;
			this.AttackNames=AttackNames;
			this.DieSounds=DieSounds;
			this.TakeDamageSounds=TakeDamageSounds;
			this.AttackSound=AttackSound;
			this.ShieldSound=ShieldSound;
		}
	}
	/// <summary>
	/// Table of heroes, reached the same ways as the other sheets.
	/// </summary>
	public class SheetHEROES : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// Array columns are labelled with their element type plus "[]", e.g. "int[] AttackFrames".
		/// </summary>
		public string[] labels = new string[] {
		"string ID", 
		"string Name", 
		"string Prefab", 
		"int[] AttackFrames", 
		"int[] AttackCounts", 
		"string[] AttackNames", 
		"string[] DieSounds", 
		"string[] TakeDamageSounds", 
		"string[] AttackSound", 
		"string ShieldSound"
		};

		/// <summary>
		/// Holds a single row, so Length is 1 and the only valid positional index is 0.
		/// </summary>
		private HEROES[] _rows = new HEROES[] {
		new HEROES
		("KNIGHT",
		"Rusty",
		"KnightAS3/KnightAS3",
		new int[]{429,528,562,612,665,828,878,903,934,987, 1060 ,1102
		},
		new int[]{1,3,1,1,3,1,1,1
		},
		new string[]{"Beam","Hammerfist","Strike","Overhead","ThreeStrike","Underhand","JumpStrike","Punch"
		},
		new string[]{"hero_death_01","hero_death_02","hero_death_03","hero_death_04","hero_death_05","hero_death_06","hero_death_07",
			"hero_fart"
		},
		new string[]{"hero_hit_01","hero_hit_02","hero_hit_03","hero_hit_04","hero_hit_05","hero_hit_06","hero_hit_07",
			"hero_hit_08","hero_hit_09","hero_hit_10"
		},
		new string[]{"hero_grunt_01","hero_grunt_02","hero_grunt_03","hero_grunt_04","hero_grunt_05","hero_grunt_06","hero_grunt_07",
			"hero_grunt_08","hero_grunt_09","hero_grunt_10"
		},
		"shield"
		),
		};

		public int Length { get { return _rows.Length; } }
		public HEROES this[int idx] { get { return _rows[idx]; } }
		
		/// <summary>
		/// The linear search runs over a one-row array: "KNIGHT" returns that row, and any other
		/// ID, including "Rusty" (which is the Name, not the ID), returns null.
		/// </summary>
		public HEROES this[string id] {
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
		/// Returns the one-element row array itself, not a copy.
		/// </summary>
		public HEROES[] ToArray() { return _rows; }
		/// <summary>
		/// Fixed to index 0, which is the only row.
		/// </summary>
		public HEROES KNIGHT { get {return _rows[0];} } 
		
		/// <summary>
		/// With one row, MoveNext returns true once and false on the next call.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetHEROES t;
		private int idx = -1;
		public SheetEnumerator(SheetHEROES t) { this.t = t; }
		public bool MoveNext ()
		{
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
	/// <summary>
	/// Achievement row; its ID is an enum value rather than a string, so it can be compared without
	/// text matching.
	/// </summary>
	public class ACHIEVEMENTS
	{
		/// <summary>
		/// Values are implicit, running from 0 for First_Blood to 44 for Bezerke, in the same order
		/// as the rows of SheetACHIEVEMENTS.
		/// </summary>
		public enum eID
		{
			First_Blood,
			Fists_Of_Fury,
			The_Veteran,
			The_Conqueror,
			Yes_Comrade,
			Flash_Back,
			Grinder,
			Live_Fast_Die_Young,
			Live_Die_Repeat,
			Tis_but_a_flesh_wound,
			Never_Give_Up,
			Your_Highness,
			Ogre_before_you_know_it,
			Freshly_Squeezed_Orc_Juice,
			The_Game_Developer_Thanks,
			Lets_make_some_money,
			I_love_to_make_money,
			Money_Bags,
			You_got_some_skills,
			You_got_the_Mad_Skills,
			Legend,
			You_are_just_Showing_Off,
			Dragon_Slayer,
			Crisy_Skin,
			Mummies_Kiss,
			The_Conquistador,
			The_Merchant,
			I_like_new_toys,
			Magicians_Apprentice,
			Feel_the_Power,
			Tremble_before_me,
			Life_Savings,
			Who_wants_to_be_a_Millionaire,
			You_are_GREAT,
			You_are_AWESOME,
			You_are_EPIC,
			Thirst_Quench,
			Thirst_Quench_and_Stagger,
			Meaty_Treat,
			You_dont_make_friend_with_Salad,
			Carnivore,
			Bar_Crawler,
			Game_Over_Man,
			To_the_Victor,
			Bezerke
		}
		public ACHIEVEMENTS.eID ID;
		public string Name;
		public string Description;
		/// <summary>
		/// Each row holds its own distinct text here, numbered 01 to 45 in row order.
		/// </summary>
		public string GoogleID;
		/// <summary>
		/// Several rows share an icon, e.g. "stars" for three rows and "meat" for four, so an icon
		/// name does not identify a single achievement.
		/// </summary>
		public string Icon;
		public ACHIEVEMENTS()  {}
		public ACHIEVEMENTS(ACHIEVEMENTS.eID ID,string Name,string Description,string GoogleID,string Icon) 
		{
			this.ID=ID;
			this.Name=Name;
			this.Description=Description;
			this.GoogleID=GoogleID;
			this.Icon=Icon;
		}
	}
	/// <summary>
	/// Table of achievements, reached by index, by enumeration or through ToArray.
	/// </summary>
	public class SheetACHIEVEMENTS : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// The first column's label is "enum ID", matching the ACHIEVEMENTS.eID type of the ID
		/// field.
		/// </summary>
		public string[] labels = new string[] {
		"enum ID", 
		"string Name", 
		"string Description", 
		"string GoogleID", 
		"string Icon"
		};

		/// <summary>
		/// Rows follow the eID declaration order one to one, so a row's index equals its enum
		/// value: (int)ACHIEVEMENTS.eID.Legend is 20, and _rows[20] is the Legend row.
		/// </summary>
		private ACHIEVEMENTS[] _rows = new ACHIEVEMENTS[] {
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.First_Blood,
		"First Blood",
		"Kill your first Enemy",
		"YOUR_ACHIEVEMENT_ID_01",
		"Kill1"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Fists_Of_Fury,
		"Fists of Fury",
		"Kill 10 Enemies",
		"YOUR_ACHIEVEMENT_ID_02",
		"Kill2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.The_Veteran,
		"The Veteran",
		"Kill 100 Enemies",
		"YOUR_ACHIEVEMENT_ID_03",
		"Kill3"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.The_Conqueror,
		"The Conqueror",
		"Kill 250 Enemies",
		"YOUR_ACHIEVEMENT_ID_04",
		"Kill4"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Yes_Comrade,
		"Yes Comrade",
		"Play a level in Russian",
		"YOUR_ACHIEVEMENT_ID_05",
		"Russian"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Flash_Back,
		"Flash Back",
		"Complete a completed mission again",
		"YOUR_ACHIEVEMENT_ID_06",
		"win"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Grinder,
		"Grinder",
		"Complete 5 times a previously completed level",
		"YOUR_ACHIEVEMENT_ID_07",
		"grindr"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Live_Fast_Die_Young,
		"Live fast die young",
		"First Death",
		"YOUR_ACHIEVEMENT_ID_08",
		"herodie1"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Live_Die_Repeat,
		"Live, Die Repeat",
		"10 Hero Deaths",
		"YOUR_ACHIEVEMENT_ID_09",
		"herodie2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Tis_but_a_flesh_wound,
		"Tis but a flesh wound",
		"100 Hero Deaths",
		"YOUR_ACHIEVEMENT_ID_10",
		"herodie3"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Never_Give_Up,
		"Never Give Up",
		"1000 Hero Deaths",
		"YOUR_ACHIEVEMENT_ID_11",
		"herodie4"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Your_Highness,
		"Your Highness",
		"Meet the King",
		"YOUR_ACHIEVEMENT_ID_12",
		"king"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Ogre_before_you_know_it,
		"Ogre before you know it",
		"Get Killed by an Ogre",
		"YOUR_ACHIEVEMENT_ID_13",
		"ogre"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Freshly_Squeezed_Orc_Juice,
		"Freshly Squeezed Orc Juice",
		"Drink first Orc Juice in Tavern",
		"YOUR_ACHIEVEMENT_ID_14",
		"drink"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.The_Game_Developer_Thanks,
		"The Game Developer Thanks",
		"Revive with a video",
		"YOUR_ACHIEVEMENT_ID_15",
		"revive"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Lets_make_some_money,
		"Lets make some money",
		"Double Coins 1st Time",
		"YOUR_ACHIEVEMENT_ID_16",
		"coins1"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.I_love_to_make_money,
		"I love to make money",
		"Double Coins 10 Times",
		"YOUR_ACHIEVEMENT_ID_17",
		"coins2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Money_Bags,
		"Money Bags",
		"Double Coins 100 Times",
		"YOUR_ACHIEVEMENT_ID_18",
		"coins3"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_got_some_skills,
		"You got some skills",
		"10 3 star levels",
		"YOUR_ACHIEVEMENT_ID_19",
		"stars"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_got_the_Mad_Skills,
		"You got the Mad Skills",
		"20 3 star levels",
		"YOUR_ACHIEVEMENT_ID_20",
		"stars"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Legend,
		"Legend",
		"50 3 star levels",
		"YOUR_ACHIEVEMENT_ID_21",
		"stars"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_are_just_Showing_Off,
		"You are just Showing Off",
		"100 3 star levels",
		"YOUR_ACHIEVEMENT_ID_22",
		"stars100"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Dragon_Slayer,
		"Dragon Slayer",
		"Kill the dragon",
		"YOUR_ACHIEVEMENT_ID_23",
		"dragon1"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Crisy_Skin,
		"Crisy Skin ",
		"Dragon Kills Hero",
		"YOUR_ACHIEVEMENT_ID_24",
		"dragon2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Mummies_Kiss,
		"Mummies Kiss",
		"Mummy Attacks you",
		"YOUR_ACHIEVEMENT_ID_25",
		"mummy"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.The_Conquistador,
		"The Conquistador",
		"Play a level in Spanish",
		"YOUR_ACHIEVEMENT_ID_26",
		"scroll"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.The_Merchant,
		"The Merchant",
		"Sell a weapon",
		"YOUR_ACHIEVEMENT_ID_27",
		"sword"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.I_like_new_toys,
		"I like new toys",
		"Buy first Weapon",
		"YOUR_ACHIEVEMENT_ID_28",
		"weapon"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Magicians_Apprentice,
		"Magicians Apprentice",
		"Use 5 Powerups",
		"YOUR_ACHIEVEMENT_ID_29",
		"powerup"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Feel_the_Power,
		"Feel the Power",
		"Use 10 Powerups",
		"YOUR_ACHIEVEMENT_ID_30",
		"powerup"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Tremble_before_me,
		"Tremble before me!",
		"Use 100 Powerups",
		"YOUR_ACHIEVEMENT_ID_31",
		"powerup"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Life_Savings,
		"Life Savings",
		"Have 100000 Unspent Coins",
		"YOUR_ACHIEVEMENT_ID_32",
		"coins2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Who_wants_to_be_a_Millionaire,
		"Who wants to be a Millionaire",
		"Have 1000000 Unspent Coins",
		"YOUR_ACHIEVEMENT_ID_33",
		"coins2"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_are_GREAT,
		"You are GREAT",
		"Make a Chain 10 Long In Game",
		"YOUR_ACHIEVEMENT_ID_34",
		"chain"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_are_AWESOME,
		"You are AWESOME",
		"Make a Chain 15 Long in Game",
		"YOUR_ACHIEVEMENT_ID_35",
		"chain"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_are_EPIC,
		"You are EPIC!",
		"Make a Chain 20 Long In Game",
		"YOUR_ACHIEVEMENT_ID_36",
		"chain"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Thirst_Quench,
		"Thirst Quench",
		"Collect First Drink ",
		"YOUR_ACHIEVEMENT_ID_37",
		"drink"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Thirst_Quench_and_Stagger,
		"Thirst Quench and Stagger",
		"Collect 10 Drinks",
		"YOUR_ACHIEVEMENT_ID_38",
		"meat"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Meaty_Treat,
		"Meaty Treat",
		"Collect First Meat",
		"YOUR_ACHIEVEMENT_ID_39",
		"meat"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.You_dont_make_friend_with_Salad,
		"You don't make friend with Salad",
		"Collect 10 Meats",
		"YOUR_ACHIEVEMENT_ID_40",
		"meat"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Carnivore,
		"Carnivore ",
		"Collect 20 Meats",
		"YOUR_ACHIEVEMENT_ID_41",
		"meat"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Bar_Crawler,
		"Bar Crawler",
		"Visit Every Tavern",
		"YOUR_ACHIEVEMENT_ID_42",
		"drink"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Game_Over_Man,
		"Game Over Man",
		"Get Killed by Alien Queen",
		"YOUR_ACHIEVEMENT_ID_43",
		"alien"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.To_the_Victor,
		"To the Victor!",
		"Complete the Game ( Finish final Tavern ) ",
		"YOUR_ACHIEVEMENT_ID_44",
		"complete"
		),
		new ACHIEVEMENTS
		(ACHIEVEMENTS.eID.Bezerke,
		"Bezerker",
		"Use the Bezerker Powerup",
		"YOUR_ACHIEVEMENT_ID_45",
		"bicep"
		),
		};

		/// <summary>
		/// 45 rows, one for each eID value.
		/// </summary>
		public int Length { get { return _rows.Length; } }
		/// <summary>
		/// Because row order matches the enum, _rows[(int)id] gives the row for any eID; casting an
		/// out-of-range number to eID and passing it here throws IndexOutOfRangeException.
		/// </summary>
		public ACHIEVEMENTS this[int idx] { get { return _rows[idx]; } }
		
		/// <summary>
		/// Returns the internal array, so reordering it through the result would break the
		/// index-to-eID match described above.
		/// </summary>
		public ACHIEVEMENTS[] ToArray() { return _rows; }
		/// <summary>
		/// Same cursor scheme as the other sheets, starting before the first achievement.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetACHIEVEMENTS t;
		private int idx = -1;
		public SheetEnumerator(SheetACHIEVEMENTS t) { this.t = t; }
		/// <summary>
		/// Yields rows in eID order, 0 through 44, then returns false.
		/// </summary>
		public bool MoveNext ()
		{
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		/// <summary>
		/// Returns the row as object, the same way the other enumerators do.
		/// </summary>
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
