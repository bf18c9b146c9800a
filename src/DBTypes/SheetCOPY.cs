// Game data sheet COPY: the screens' texts, keyed by did, in every language column.
using System;

namespace DBTypes
{
	public class COPY : DTranslation
	{
		public COPY()  {}
		public COPY(int id,string did,string en,string es,string zh_CN,string zh_TW,string ja,string ko,string fr,string de,string it,string pt_PT,string ru,string ar) 
		{
			this.id=id;
			this.did=did;
			this.en=en;
			this.es=es;
			this.zh_CN=zh_CN;
			this.zh_TW=zh_TW;
			this.ja=ja;
			this.ko=ko;
			this.fr=fr;
			this.de=de;
			this.it=it;
			this.pt_PT=pt_PT;
			this.ru=ru;
			this.ar=ar;
		}
	}
	public class SheetCOPY : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"int id", 
		"string did", 
		"string en", 
		"string es", 
		"string zh_CN", 
		"string zh_TW", 
		"string ja", 
		"string ko", 
		"string fr", 
		"string de", 
		"string it", 
		"string pt_PT", 
		"string ru", 
		"string ar"
		};

		private COPY[] _rows = new COPY[] {
		En(1,"Bundle_3","Mystery gift"),
		En(2,"error_novideo","There is no video to share."),
		En(3,"iap_coins_title","Buy Coins"),
		En(4,"item_unlocked_receivecoins","You receive {0} coins!"),
		En(5,"item_unlocked_receiveitem","You receive the spell {0}!"),
		En(6,"item_unlocked_receiveupgrade","Your hero grows stronger!"),
		En(7,"item_unlocked_receiveweapon","You receive the weapon {0}!"),
		En(8,"item_unlocked_title","Item unlocked"),
		En(9,"level_complete_bestscore","Best score: {0}"),
		En(10,"level_start_collectales","Collect {0} ales"),
		En(11,"level_start_collectgems","Collect {0} gems"),
		En(12,"level_start_collectkeys","Collect {0} keys"),
		En(13,"level_start_collectmeat","Collect {0} meat"),
		En(14,"level_start_collectveggies","Collect {0} veggies"),
		En(15,"level_start_defeatmonsters","Defeat {0} monsters"),
		En(16,"level_start_goals","Goals"),
		En(17,"level_start_title","Level {0}"),
		En(18,"level_up_attack","+{0} Attack"),
		En(19,"level_up_defense","+{0} Defense"),
		En(20,"level_up_health","+{0} Health"),
		En(21,"level_up_level","Level {0}!"),
		En(22,"map_mysterygift","Mystery gift"),
		En(23,"map_nextmysterygift","Next gift in {0}"),
		En(24,"notify_first_request","Shall we tell you when your next mystery gift is ready?"),
		En(25,"notify_message","Your mystery gift is waiting for you!"),
		En(26,"notify_no","No"),
		En(27,"notify_yes","Yes"),
		En(28,"options_button_language","Language"),
		En(29,"options_pushnotifications","Notifications"),
		En(30,"options_button_login","Log in"),
		En(31,"options_button_logout","Log out"),
		En(32,"loading_1","Sharpening the sword..."),
		En(33,"loading_2","Polishing the armour..."),
		En(34,"loading_3","Feeding the goblins..."),
		En(35,"revive_text_1","You have fallen! Rise again?"),
		En(36,"revive_text_2","Not yet, hero! Get back up?"),
		En(37,"revive_text_3","The fight is not over! Continue?"),
		En(38,"item_unlocked_luck_1","Lucky you!"),
		En(39,"item_unlocked_luck_2","Fortune smiles on you!"),
		En(40,"item_unlocked_luck_3","What a find!"),
		En(41,"tavern_1","The Rusty Tankard"),
		En(42,"tavern_2","The Prancing Goblin"),
		En(43,"tavern_3","The Last Drop"),
		En(44,"end_of_game_screen","You have saved the kingdom! Thank you for playing."),
		};

		// no translations yet: every language column holds the English text
		static COPY En(int id, string did, string en)
		{
			return new COPY(id, did, en, en, en, en, en, en, en, en, en, en, en, en);
		}

		public int Length { get { return _rows.Length; } }
		public COPY this[int idx] { get { return _rows[idx]; } }
		public COPY this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					if (_rows[a].did == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		public COPY[] ToArray() { return _rows; }
		public COPY Bundle_3 { get {return _rows[0];} } 
		public COPY error_novideo { get {return _rows[1];} } 
		public COPY iap_coins_title { get {return _rows[2];} } 
		public COPY item_unlocked_receivecoins { get {return _rows[3];} } 
		public COPY item_unlocked_receiveitem { get {return _rows[4];} } 
		public COPY item_unlocked_receiveupgrade { get {return _rows[5];} } 
		public COPY item_unlocked_receiveweapon { get {return _rows[6];} } 
		public COPY item_unlocked_title { get {return _rows[7];} } 
		public COPY level_complete_bestscore { get {return _rows[8];} } 
		public COPY level_start_collectales { get {return _rows[9];} } 
		public COPY level_start_collectgems { get {return _rows[10];} } 
		public COPY level_start_collectkeys { get {return _rows[11];} } 
		public COPY level_start_collectmeat { get {return _rows[12];} } 
		public COPY level_start_collectveggies { get {return _rows[13];} } 
		public COPY level_start_defeatmonsters { get {return _rows[14];} } 
		public COPY level_start_goals { get {return _rows[15];} } 
		public COPY level_start_title { get {return _rows[16];} } 
		public COPY level_up_attack { get {return _rows[17];} } 
		public COPY level_up_defense { get {return _rows[18];} } 
		public COPY level_up_health { get {return _rows[19];} } 
		public COPY level_up_level { get {return _rows[20];} } 
		public COPY map_mysterygift { get {return _rows[21];} } 
		public COPY map_nextmysterygift { get {return _rows[22];} } 
		public COPY notify_first_request { get {return _rows[23];} } 
		public COPY notify_message { get {return _rows[24];} } 
		public COPY notify_no { get {return _rows[25];} } 
		public COPY notify_yes { get {return _rows[26];} } 
		public COPY options_button_language { get {return _rows[27];} } 
		public COPY options_pushnotifications { get {return _rows[28];} } 
		public COPY options_button_login { get {return _rows[29];} } 
		public COPY options_button_logout { get {return _rows[30];} } 
		public COPY loading_1 { get {return _rows[31];} } 
		public COPY loading_2 { get {return _rows[32];} } 
		public COPY loading_3 { get {return _rows[33];} } 
		public COPY revive_text_1 { get {return _rows[34];} } 
		public COPY revive_text_2 { get {return _rows[35];} } 
		public COPY revive_text_3 { get {return _rows[36];} } 
		public COPY item_unlocked_luck_1 { get {return _rows[37];} } 
		public COPY item_unlocked_luck_2 { get {return _rows[38];} } 
		public COPY item_unlocked_luck_3 { get {return _rows[39];} } 
		public COPY tavern_1 { get {return _rows[40];} } 
		public COPY tavern_2 { get {return _rows[41];} } 
		public COPY tavern_3 { get {return _rows[42];} } 
		public COPY end_of_game_screen { get {return _rows[43];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetCOPY t;
		private int idx = -1;
		public SheetEnumerator(SheetCOPY t) { this.t = t; }
		public bool MoveNext ()
		{
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
