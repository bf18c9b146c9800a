// Game data sheet POWERUPS: the spells, their element, damage and duration per spell level, effect, cost and localised name.
using System;

namespace DBTypes
{
	/// <summary>
	/// One spell row. Besides its own fields, the constructor fills the id, did and trailing text
	/// fields inherited from DTranslation.
	/// </summary>
	public class POWERUPS : DTranslation
	{
		/// <summary>
		/// NONE is the element of the spells that have none, namely HEALTHBOOST, LIGHTSHIELD and
		/// BERSERKER.
		/// </summary>
		public enum eElement { NONE, FIRE, ICE, LIGHTNING, POISON }
		public string ID;
		public POWERUPS.eElement Element;
		/// <summary>
		/// True only for the four rows that also set AttackFrames: FIREBALLSTORM, BLIZZARD,
		/// LIGHTSTORM and ACIDRAIN.
		/// </summary>
		public bool AttackAll;
		/// <summary>
		/// True only for FREEZE.
		/// </summary>
		public bool PauseIdle;
		/// <summary>
		/// Holds either five entries, one per spell level, or a single entry, as in FREEZE {0f} and
		/// BERSERKER {2f}. The scale differs between rows, from 0.5–0.7 for LIGHTSHIELD to 30–70
		/// for HEALTHBOOST, so a value only makes sense alongside the spell's ID. A level index
		/// must stay below the array's length.
		/// </summary>
		public float[] AttackDamage;
		/// <summary>
		/// A comma-separated list: "5,15,25" on the four AttackAll rows and empty on all others.
		/// </summary>
		public string AttackFrames;
		/// <summary>
		/// Has the same five-or-one shape as AttackDamage. HEALTHBOOST and the four AttackAll rows
		/// hold {1}, and the others hold five entries.
		/// </summary>
		public int[] Duration;
		/// <summary>
		/// EffectName and EffectSound hold one entry each in every row, and each EffectSound entry
		/// is a path under Audio/FX.
		/// </summary>
		public string[] EffectName;
		public string[] EffectSound;
		/// <summary>
		/// DialogueText is 300 and TutorialText is 310 in every row, so all spells share the same
		/// two values.
		/// </summary>
		public int DialogueText;
		public int TutorialText;
		/// <summary>
		/// Ranges from 1 to 5 across the rows.
		/// </summary>
		public int LevelRequired;
		/// <summary>
		/// Set to 1 in every row.
		/// </summary>
		public int LoopBeforeDestroy;
		public int cost;
		/// <summary>
		/// Has four components in every row. All are 1f except in FREEZE and BERSERKER.
		/// </summary>
		public float[] TintColor;
		public POWERUPS()  {}
		/// <summary>
		/// Parameters follow the labels order. id, did and the last twelve strings go to inherited
		/// fields, and the rest go to this class's own fields.
		/// </summary>
		public POWERUPS(int id,string did,string ID,POWERUPS.eElement Element,bool AttackAll,bool PauseIdle,float[] AttackDamage,string AttackFrames,int[] Duration,string[] EffectName,string[] EffectSound,int DialogueText,int TutorialText,int LevelRequired,int LoopBeforeDestroy,int cost,float[] TintColor,string en,string es,string zh_CN,string zh_TW,string ja,string ko,string fr,string de,string it,string pt_PT,string ru,string ar) 
		{
			this.id=id;
			this.did=did;
			this.ID=ID;
			this.Element=Element;
			this.AttackAll=AttackAll;
			this.PauseIdle=PauseIdle;
			this.AttackDamage=AttackDamage;
			this.AttackFrames=AttackFrames;
			this.Duration=Duration;
			this.EffectName=EffectName;
			this.EffectSound=EffectSound;
			this.DialogueText=DialogueText;
			this.TutorialText=TutorialText;
			this.LevelRequired=LevelRequired;
			this.LoopBeforeDestroy=LoopBeforeDestroy;
			this.cost=cost;
			this.TintColor=TintColor;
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
	/// <summary>
	/// Uses the same access pattern as the other sheets: positional index, ID scan, named
	/// properties and an enumerator, all over one array.
	/// </summary>
	public class SheetPOWERUPS : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// Starts with id and did, matching the two extra leading constructor parameters that the
		/// other sheets' label lists lack.
		/// </summary>
		public string[] labels = new string[] {
		"int id", 
		"string did", 
		"string ID", 
		"enum Element", 
		"bool AttackAll", 
		"bool PauseIdle", 
		"float[] AttackDamage", 
		"string AttackFrames", 
		"int[] Duration", 
		"string[] EffectName", 
		"string[] EffectSound", 
		"int DialogueText", 
		"int TutorialText", 
		"int LevelRequired", 
		"int LoopBeforeDestroy", 
		"int cost", 
		"float[] TintColor", 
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

		/// <summary>
		/// id runs from 1 to 12 while the position runs from 0 to 11, so id is one more than the
		/// index. For example, BERSERKER has id 12 and sits at _rows[11], and this[int] takes the
		/// position, not id. In each row, did is "powerup_" plus the lowercase ID.
		/// </summary>
		private POWERUPS[] _rows = new POWERUPS[] {
		new POWERUPS(1,"powerup_healthboost","HEALTHBOOST",POWERUPS.eElement.NONE,false,false,new float[]{30f,40f,50f,60f,70f},"",new int[]{1},new string[]{"fx_heal"},new string[]{"Audio/FX/spell_heal"},300,310,1,1,1000,new float[]{1f,1f,1f,1f},"Healing Potion","Poción curativa","治疗药水","治療藥水","回復ポーション","치유 물약","Potion de soin","Heiltrank","Pozione curativa","Poção de cura","Лечебное зелье","Healing Potion"),
		new POWERUPS(2,"powerup_lightshield","LIGHTSHIELD",POWERUPS.eElement.NONE,false,false,new float[]{0.5f,0.55f,0.6f,0.65f,0.7f},"",new int[]{3,3,4,4,5},new string[]{"fx_shield"},new string[]{"Audio/FX/spell_shield"},300,310,2,1,1500,new float[]{1f,1f,1f,1f},"Light Shield","Escudo de luz","光之盾","光之盾","光の盾","빛의 방패","Bouclier de lumière","Lichtschild","Scudo di luce","Escudo de luz","Щит света","Light Shield"),
		new POWERUPS(3,"powerup_fireballstorm","FIREBALLSTORM",POWERUPS.eElement.FIRE,true,false,new float[]{2f,2.5f,3f,3.5f,4f},"5,15,25",new int[]{1},new string[]{"fx_fireball"},new string[]{"Audio/FX/spell_fireball"},300,310,3,1,2500,new float[]{1f,1f,1f,1f},"Fireball Storm","Tormenta de bolas de fuego","火球风暴","火球風暴","ファイアボールストーム","화염구 폭풍","Tempête de boules de feu","Feuerballsturm","Tempesta di palle di fuoco","Tempestade de bolas de fogo","Шквал огненных шаров","Fireball Storm"),
		new POWERUPS(4,"powerup_blizzard","BLIZZARD",POWERUPS.eElement.ICE,true,false,new float[]{2f,2.5f,3f,3.5f,4f},"5,15,25",new int[]{1},new string[]{"fx_blizzard"},new string[]{"Audio/FX/spell_blizzard"},300,310,3,1,2500,new float[]{1f,1f,1f,1f},"Blizzard","Ventisca","暴风雪","暴風雪","ブリザード","눈보라","Blizzard","Schneesturm","Bufera di neve","Nevasca","Буран","Blizzard"),
		new POWERUPS(5,"powerup_lightstorm","LIGHTSTORM",POWERUPS.eElement.LIGHTNING,true,false,new float[]{2f,2.5f,3f,3.5f,4f},"5,15,25",new int[]{1},new string[]{"fx_lightstorm"},new string[]{"Audio/FX/spell_lightstorm"},300,310,4,1,2500,new float[]{1f,1f,1f,1f},"Lightning Storm","Tormenta eléctrica","雷电风暴","雷電風暴","ライトニングストーム","번개 폭풍","Tempête de foudre","Blitzsturm","Tempesta di fulmini","Tempestade de relâmpagos","Грозовая буря","Lightning Storm"),
		new POWERUPS(6,"powerup_acidrain","ACIDRAIN",POWERUPS.eElement.POISON,true,false,new float[]{2f,2.5f,3f,3.5f,4f},"5,15,25",new int[]{1},new string[]{"fx_acidrain"},new string[]{"Audio/FX/spell_acidrain"},300,310,4,1,2500,new float[]{1f,1f,1f,1f},"Acid Rain","Lluvia ácida","酸雨","酸雨","アシッドレイン","산성비","Pluie acide","Säureregen","Pioggia acida","Chuva ácida","Кислотный дождь","Acid Rain"),
		new POWERUPS(7,"powerup_freeze","FREEZE",POWERUPS.eElement.ICE,false,true,new float[]{0f},"",new int[]{2,2,3,3,4},new string[]{"fx_freeze"},new string[]{"Audio/FX/spell_freeze"},300,310,5,1,2000,new float[]{0.6f,0.8f,1f,1f},"Freeze","Congelación","冰冻","冰凍","フリーズ","빙결","Gel","Einfrieren","Congelamento","Congelar","Заморозка","Freeze"),
		new POWERUPS(8,"powerup_poisonmultiply","POISONMULTIPLY",POWERUPS.eElement.POISON,false,false,new float[]{1.5f,1.6f,1.7f,1.8f,2f},"",new int[]{3,3,4,4,5},new string[]{"fx_poisonboost"},new string[]{"Audio/FX/spell_poisonboost"},300,310,2,1,1000,new float[]{1f,1f,1f,1f},"Poison Boost","Potenciador de veneno","剧毒强化","劇毒強化","毒ブースト","독 강화","Bonus de poison","Giftverstärkung","Potenziamento veleno","Reforço de veneno","Усиление яда","Poison Boost"),
		new POWERUPS(9,"powerup_lightdammultiply","LIGHTDAMMULTIPLY",POWERUPS.eElement.LIGHTNING,false,false,new float[]{1.5f,1.6f,1.7f,1.8f,2f},"",new int[]{3,3,4,4,5},new string[]{"fx_lightboost"},new string[]{"Audio/FX/spell_lightboost"},300,310,2,1,1000,new float[]{1f,1f,1f,1f},"Lightning Boost","Potenciador de rayo","雷电强化","雷電強化","雷ブースト","번개 강화","Bonus de foudre","Blitzverstärkung","Potenziamento fulmine","Reforço de relâmpago","Усиление молнии","Lightning Boost"),
		new POWERUPS(10,"powerup_firedammultiply","FIREDAMMULTIPLY",POWERUPS.eElement.FIRE,false,false,new float[]{1.5f,1.6f,1.7f,1.8f,2f},"",new int[]{3,3,4,4,5},new string[]{"fx_fireboost"},new string[]{"Audio/FX/spell_fireboost"},300,310,1,1,1000,new float[]{1f,1f,1f,1f},"Fire Boost","Potenciador de fuego","火焰强化","火焰強化","炎ブースト","화염 강화","Bonus de feu","Feuerverstärkung","Potenziamento fuoco","Reforço de fogo","Усиление огня","Fire Boost"),
		new POWERUPS(11,"powerup_icedammultiply","ICEDAMMULTIPLY",POWERUPS.eElement.ICE,false,false,new float[]{1.5f,1.6f,1.7f,1.8f,2f},"",new int[]{3,3,4,4,5},new string[]{"fx_iceboost"},new string[]{"Audio/FX/spell_iceboost"},300,310,1,1,1000,new float[]{1f,1f,1f,1f},"Ice Boost","Potenciador de hielo","冰霜强化","冰霜強化","氷ブースト","얼음 강화","Bonus de glace","Eisverstärkung","Potenziamento ghiaccio","Reforço de gelo","Усиление льда","Ice Boost"),
		new POWERUPS(12,"powerup_berserker","BERSERKER",POWERUPS.eElement.NONE,false,false,new float[]{2f},"",new int[]{2,2,3,3,3},new string[]{"fx_berserker"},new string[]{"Audio/FX/spell_berserker"},300,310,5,1,3000,new float[]{1f,0.5f,0.5f,1f},"Berserker","Furia berserker","狂战士","狂戰士","バーサーカー","광전사","Berserker","Berserker","Berserker","Berserker","Берсерк","Berserker"),
		};

		public int Length { get { return _rows.Length; } }
		public POWERUPS this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Matches on ID, such as "FREEZE", not on id or did, and returns null for unknown names.
		/// </summary>
		public POWERUPS this[string id] {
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
		public POWERUPS[] ToArray() { return _rows; }
		/// <summary>
		/// These properties read fixed positions, so reordering _rows changes what each one
		/// returns.
		/// </summary>
		public POWERUPS HEALTHBOOST { get {return _rows[0];} } 
		public POWERUPS LIGHTSHIELD { get {return _rows[1];} } 
		public POWERUPS FIREBALLSTORM { get {return _rows[2];} } 
		public POWERUPS BLIZZARD { get {return _rows[3];} } 
		public POWERUPS LIGHTSTORM { get {return _rows[4];} } 
		public POWERUPS ACIDRAIN { get {return _rows[5];} } 
		public POWERUPS FREEZE { get {return _rows[6];} } 
		public POWERUPS POISONMULTIPLY { get {return _rows[7];} } 
		public POWERUPS LIGHTDAMMULTIPLY { get {return _rows[8];} } 
		public POWERUPS FIREDAMMULTIPLY { get {return _rows[9];} } 
		public POWERUPS ICEDAMMULTIPLY { get {return _rows[10];} } 
		public POWERUPS BERSERKER { get {return _rows[11];} } 

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetPOWERUPS t;
		private int idx = -1;
		public SheetEnumerator(SheetPOWERUPS t) { this.t = t; }
		public bool MoveNext ()
		{
		// Returns true twelve times, then false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		public void Reset () { idx = -1; }
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
