// Game data sheet DIALOGUE: the dialogue lines (who speaks, the following line ids, bubble placement, the hooks as CML text) in every language column.
using System;

namespace DBTypes
{
	public class DIALOGUE : DTranslation
	{
		public enum eArrowAnchor { left, left_bottom, right, right_bottom, top_left, top_right, bottom_left, bottom_right }
		public string Who;
		public int[] Next;
		public float[] BubbleSize;
		public float[] BubblePosition;
		public DIALOGUE.eArrowAnchor ArrowAnchor;
		public float ArrowOffset;
		public string Actions;
		public DIALOGUE()  {}
		public DIALOGUE(int id,string did,string Who,int[] Next,float[] BubbleSize,float[] BubblePosition,DIALOGUE.eArrowAnchor ArrowAnchor,float ArrowOffset,string Actions,string en,string es,string zh_CN,string zh_TW,string ja,string ko,string fr,string de,string it,string pt_PT,string ru,string ar) 
		{
			this.id=id;
			this.did=did;
			this.Who=Who;
			this.Next=Next;
			this.BubbleSize=BubbleSize;
			this.BubblePosition=BubblePosition;
			this.ArrowAnchor=ArrowAnchor;
			this.ArrowOffset=ArrowOffset;
			this.Actions=Actions;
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
	public class SheetDIALOGUE : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		public string[] labels = new string[] {
		"int id", 
		"string did", 
		"string Who", 
		"int[] Next", 
		"float[] BubbleSize", 
		"float[] BubblePosition", 
		"enum ArrowAnchor", 
		"float ArrowOffset", 
		"string Actions", 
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

		private DIALOGUE[] _rows = new DIALOGUE[] {
		En(1,"KNIGHT",new int[]{2},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Goblins on the king's road again? Time to teach them some manners!"),
		En(2,"GOBLIN",new int[]{3},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>","Hand over your coins, tin can!"),
		En(3,"KNIGHT",new int[]{4},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Come and take them!"),
		En(4,"KNIGHT",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<TriggerShamus>\nturn=50",""),
		En(10,"KNIGHT",new int[]{11},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","The road to the castle runs through this graveyard. I should pick up any gems I find."),
		En(11,"SKELETON",new int[]{},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>","None shall pass!"),
		En(20,"KNIGHT",new int[]{21},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","An ogre! And I hear wings beating beyond the hill..."),
		En(21,"OGRE",new int[]{},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>","OGRE SMASH!"),
		En(50,"SHAMUS",new int[]{51},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Greetings, {hero}! I am Shamus, and I will show you how to fight."),
		En(51,"SHAMUS",new int[]{52},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<PointArrow>\ntarget=hero\nrefine=moves","These are your moves. Every chain you draw uses one of them."),
		En(52,"SHAMUS",new int[]{53},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<HideArrow>\n<FadeTiles>\nout=false\n<HandSlide>\n0_6|1_6|2_6\n0.8","Drag across three or more matching tiles to attack!"),
		En(53,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<HideHand>\nEnableClick=true\n<ScheduleShamus>\ncount=2\nturn=55","Well done! Fire tiles hurt poison creatures twice as much."),
		En(55,"SHAMUS",new int[]{56},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<PointArrow>\ntarget=enemy\nrefine=moves","When an enemy's counter reaches zero, it attacks you!"),
		En(56,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<HideArrow>","Chain shields to block its blows and hearts to heal your wounds."),
		En(100,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","All the enemies are beaten! Use your remaining moves to finish your goals."),
		En(110,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Short of coins? Pick a pack and I will fetch it for you!"),
		En(111,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Contacting the store, one moment..."),
		En(112,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","The store could not complete your purchase. No coins were taken."),
		En(120,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","A new weapon! Equip it here to hit harder."),
		En(130,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","You have enough coins to upgrade your sword. Give it a try!"),
		En(140,"SHAMUS",new int[]{141},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<PointArrow>\ntarget=powerup","Tap the spell scroll to take it into battle."),
		En(141,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<HideArrow>","Good! Your spell is ready. Press continue to fight."),
		En(150,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","You reached a new level! Choose which skill to improve."),
		En(160,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<PointArrow>\ntarget=video\nrefine=tut","Watch a short video here to double the coins you won!"),
		En(170,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","The video could not be played. Please try again later."),
		En(300,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","This is a spell. Tap it to cast it when you need it most!"),
		En(310,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Choose spells to take into battle. Each one costs coins."),
		En(-100,"SHAMUS",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Sorry, there is no video to watch right now."),
		En(520,"KING",new int[]{522},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>\n<MeetTheKing>","Well fought, brave knight! My road is safe thanks to you."),
		En(522,"KNIGHT",new int[]{523,524},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","What do I answer?"),
		En(523,"KNIGHT",new int[]{521},DIALOGUE.eArrowAnchor.bottom_left,"","A reward would be welcome, Your Highness."),
		En(524,"KNIGHT",new int[]{525},DIALOGUE.eArrowAnchor.bottom_left,"","It was my duty, Your Highness."),
		En(525,"KING",new int[]{},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>\n<MakeNPC>","Such modesty! Go with my blessing, and beware the dragon ahead!"),
		En(521,"KING",new int[]{},DIALOGUE.eArrowAnchor.bottom_right,"<Bubble>\n<Award>\nreward=coins\nqty=1000\n<MakeNPC>","Take this gold. But beware: a dragon guards the pass ahead!"),
		En(600,"BARK",new int[]{601},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Welcome, stranger! What'll it be?"),
		En(601,"KNIGHT",new int[]{602,604,607},DIALOGUE.eArrowAnchor.bottom_left,"","What will I have?"),
		En(602,"KNIGHT",new int[]{603},DIALOGUE.eArrowAnchor.bottom_left,"","A mug of orc juice, please."),
		En(603,"BARK",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<DrinkOrcJuice>\n<FadeOutIn>\nspeed=0.3\npause=0.5","One freshly squeezed orc juice! Don't ask how it's made."),
		En(604,"KNIGHT",new int[]{605},DIALOGUE.eArrowAnchor.bottom_left,"","Any news from the road?"),
		En(605,"BARK",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<Award>\nreward=coins\nqty=500","They say a dragon guards the pass. Here, take this for the journey."),
		En(607,"KNIGHT",new int[]{608},DIALOGUE.eArrowAnchor.bottom_left,"","Tell me a tale, bard!"),
		En(608,"BARK",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<WatchVideo>\nreward=coins\nqty=1000\nerror=609","Gather round for the bard's tale!"),
		En(609,"BARK",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","The bard has lost his voice. Come back another time."),
		En(606,"BARK",new int[]{699},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Safe travels, hero. Come back any time!"),
		En(699,"KNIGHT",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"","Farewell!"),
		En(620,"BARK",new int[]{621},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","We're closing for the night, hero. The road ahead is open!"),
		En(621,"KNIGHT",new int[]{},DIALOGUE.eArrowAnchor.bottom_left,"<BarsClosed>","Then I am off!"),
		En(630,"BARK",new int[]{631},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>","Enjoying your adventure, hero? Would you tell others about it?"),
		En(631,"KNIGHT",new int[]{632,634},DIALOGUE.eArrowAnchor.bottom_left,"","What do I say?"),
		En(632,"KNIGHT",new int[]{633},DIALOGUE.eArrowAnchor.bottom_left,"","Gladly!"),
		En(633,"BARK",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"<Bubble>\n<ReviewTELROZO>","Thank you, friend! The next drink is on the house."),
		En(634,"KNIGHT",new int[]{606},DIALOGUE.eArrowAnchor.bottom_left,"","Maybe later."),
		};

		// no translations yet: every language column holds the English text; bubbles take their default size and place
		static DIALOGUE En(int id, string Who, int[] Next, DIALOGUE.eArrowAnchor ArrowAnchor, string Actions, string en)
		{
			return new DIALOGUE(id, "line_" + id, Who, Next, new float[]{0f,0f}, new float[]{0f,0f}, ArrowAnchor, 0f, Actions, en, en, en, en, en, en, en, en, en, en, en, en);
		}

		public int Length { get { return _rows.Length; } }
		public DIALOGUE this[int idx] { get { return _rows[idx]; } }
		public DIALOGUE this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					if (_rows[a].did == id) {
						return _rows[a];
					}
				}
				return null;
			} 
		}
		public DIALOGUE[] ToArray() { return _rows; }

		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetDIALOGUE t;
		private int idx = -1;
		public SheetEnumerator(SheetDIALOGUE t) { this.t = t; }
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
