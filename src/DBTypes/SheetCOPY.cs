// Game data sheet COPY: the screens' texts, keyed by did, in every language column.
using System;

namespace DBTypes
{
	/// <summary>
	/// One text row. The constructor stores a number, a key and one string per language column into
	/// fields that this class does not declare; they come from DTranslation. Adding a language
	/// therefore means changing that base type, this constructor, labels and every row below.
	/// </summary>
	public class COPY : DTranslation
	{
		/// <summary>
		/// Leaves every field at its default, 0 for id and null for each string. None of the rows
		/// below are built this way; they all use the full constructor.
		/// </summary>
		public COPY()  {}
		/// <summary>
		/// The argument order must match labels and the positional values in each row. All language
		/// columns are strings, so swapping two of them, such as fr and de, still compiles and only
		/// shows up as text in the wrong language.
		/// </summary>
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
	/// <summary>
	/// A table of text rows built into the program. A row can be reached by position, by its did
	/// key, through one named property per row, or by foreach. Every route returns the same row
	/// objects held in _rows, not copies.
	/// </summary>
	public class SheetCOPY : global::System.Collections.IEnumerable
	{
		public DateTime updated = new System.DateTime(2016,6,1,11,0,12); 
			/// <summary>
			/// Each call creates a new enumerator positioned before the first row, so two loops
			/// over the same sheet keep separate positions, even when nested.
			/// </summary>
			public global::System.Collections.IEnumerator GetEnumerator ()
		       { return new SheetEnumerator(this); }
		/// <summary>
		/// One "type name" entry per COPY column, in the same order as the constructor parameters.
		/// The lookups below do not consult it.
		/// </summary>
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

		/// <summary>
		/// The named properties below return fixed array positions, so inserting, removing or
		/// reordering a row moves later texts under the wrong property without any compile error.
		/// Each row currently sits at position id - 1; for example, id 4,
		/// item_unlocked_receivecoins, is _rows[3].
		/// </summary>
		private COPY[] _rows = new COPY[] {
		new COPY(1,"Bundle_3","Mystery gift","Regalo misterioso","神秘礼物","神秘禮物","ミステリーギフト","미스터리 선물","Cadeau mystère","Überraschungsgeschenk","Regalo misterioso","Presente mistério","Таинственный подарок","Mystery gift"),
		new COPY(2,"error_novideo","There is no video to share.","No hay ningún vídeo para compartir.","没有可分享的视频。","沒有可分享的影片。","共有できる動画がありません。","공유할 동영상이 없습니다.","Il n'y a aucune vidéo à partager.","Es gibt kein Video zum Teilen.","Non c'è nessun video da condividere.","Não há nenhum vídeo para partilhar.","Нет видео, которым можно поделиться.","There is no video to share."),
		new COPY(3,"iap_coins_title","Buy Coins","Comprar monedas","购买金币","購買金幣","コインを購入","코인 구매","Acheter des pièces","Münzen kaufen","Acquista monete","Comprar moedas","Купить монеты","Buy Coins"),
		new COPY(4,"item_unlocked_receivecoins","You receive {0} coins!","¡Recibes {0} monedas!","你获得了{0}枚金币！","你獲得了{0}枚金幣！","{0}コインを手に入れた！","코인 {0}개를 받았습니다!","Vous recevez {0} pièces !","Du erhältst {0} Münzen!","Ricevi {0} monete!","Recebes {0} moedas!","Вы получаете монеты: {0}!","You receive {0} coins!"),
		new COPY(5,"item_unlocked_receiveitem","You receive the spell {0}!","¡Recibes el hechizo {0}!","你获得了法术“{0}”！","你獲得了法術「{0}」！","呪文「{0}」を手に入れた！","주문 '{0}'을(를) 받았습니다!","Vous recevez le sort {0} !","Du erhältst den Zauber {0}!","Ricevi l'incantesimo {0}!","Recebes o feitiço {0}!","Вы получаете заклинание «{0}»!","You receive the spell {0}!"),
		new COPY(6,"item_unlocked_receiveupgrade","Your hero grows stronger!","¡Tu héroe se hace más fuerte!","你的英雄变得更强了！","你的英雄變得更強了！","ヒーローが強くなった！","영웅이 더 강해졌습니다!","Votre héros devient plus fort !","Dein Held wird stärker!","Il tuo eroe diventa più forte!","O teu herói fica mais forte!","Ваш герой становится сильнее!","Your hero grows stronger!"),
		new COPY(7,"item_unlocked_receiveweapon","You receive the weapon {0}!","¡Recibes el arma {0}!","你获得了武器“{0}”！","你獲得了武器「{0}」！","武器「{0}」を手に入れた！","무기 '{0}'을(를) 받았습니다!","Vous recevez l'arme {0} !","Du erhältst die Waffe {0}!","Ricevi l'arma {0}!","Recebes a arma {0}!","Вы получаете оружие «{0}»!","You receive the weapon {0}!"),
		new COPY(8,"item_unlocked_title","Item unlocked","Objeto desbloqueado","物品已解锁","物品已解鎖","アイテム解放","아이템 잠금 해제","Objet débloqué","Gegenstand freigeschaltet","Oggetto sbloccato","Objeto desbloqueado","Предмет открыт","Item unlocked"),
		new COPY(9,"level_complete_bestscore","Best score: {0}","Mejor puntuación: {0}","最高分：{0}","最高分：{0}","ベストスコア：{0}","최고 점수: {0}","Meilleur score : {0}","Höchstpunktzahl: {0}","Miglior punteggio: {0}","Melhor pontuação: {0}","Лучший счёт: {0}","Best score: {0}"),
		new COPY(10,"level_start_collectales","Collect {0} ales","Recoge {0} jarras de cerveza","收集{0}杯麦酒","收集{0}杯麥酒","エールを{0}杯集める","에일 {0}잔 모으기","Récupérez {0} chopes de bière","Sammle {0} Bierkrüge","Raccogli {0} boccali di birra","Recolhe {0} canecas de cerveja","Соберите эль: {0}","Collect {0} ales"),
		new COPY(11,"level_start_collectgems","Collect {0} gems","Recoge {0} gemas","收集{0}颗宝石","收集{0}顆寶石","宝石を{0}個集める","보석 {0}개 모으기","Récupérez {0} gemmes","Sammle {0} Edelsteine","Raccogli {0} gemme","Recolhe {0} gemas","Соберите самоцветы: {0}","Collect {0} gems"),
		new COPY(12,"level_start_collectkeys","Collect {0} keys","Recoge {0} llaves","收集{0}把钥匙","收集{0}把鑰匙","鍵を{0}個集める","열쇠 {0}개 모으기","Récupérez {0} clés","Sammle {0} Schlüssel","Raccogli {0} chiavi","Recolhe {0} chaves","Соберите ключи: {0}","Collect {0} keys"),
		new COPY(13,"level_start_collectmeat","Collect {0} meat","Recoge {0} piezas de carne","收集{0}块肉","收集{0}塊肉","肉を{0}個集める","고기 {0}개 모으기","Récupérez {0} morceaux de viande","Sammle {0} Stück Fleisch","Raccogli {0} pezzi di carne","Recolhe {0} pedaços de carne","Соберите мясо: {0}","Collect {0} meat"),
		new COPY(14,"level_start_collectveggies","Collect {0} veggies","Recoge {0} verduras","收集{0}份蔬菜","收集{0}份蔬菜","野菜を{0}個集める","채소 {0}개 모으기","Récupérez {0} légumes","Sammle {0} Gemüse","Raccogli {0} verdure","Recolhe {0} legumes","Соберите овощи: {0}","Collect {0} veggies"),
		new COPY(15,"level_start_defeatmonsters","Defeat {0} monsters","Derrota a {0} monstruos","击败{0}只怪物","擊敗{0}隻怪物","モンスターを{0}体倒す","몬스터 {0}마리 처치","Battez {0} monstres","Besiege {0} Monster","Sconfiggi {0} mostri","Derrota {0} monstros","Победите монстров: {0}","Defeat {0} monsters"),
		new COPY(16,"level_start_goals","Goals","Objetivos","目标","目標","目標","목표","Objectifs","Ziele","Obiettivi","Objetivos","Цели","Goals"),
		new COPY(17,"level_start_title","Level {0}","Nivel {0}","第{0}关","第{0}關","レベル{0}","레벨 {0}","Niveau {0}","Level {0}","Livello {0}","Nível {0}","Уровень {0}","Level {0}"),
		new COPY(18,"level_up_attack","+{0} Attack","+{0} de ataque","攻击力 +{0}","攻擊力 +{0}","攻撃力 +{0}","공격력 +{0}","+{0} en attaque","+{0} Angriff","+{0} Attacco","+{0} de Ataque","+{0} к атаке","+{0} Attack"),
		new COPY(19,"level_up_defense","+{0} Defense","+{0} de defensa","防御力 +{0}","防禦力 +{0}","防御力 +{0}","방어력 +{0}","+{0} en défense","+{0} Verteidigung","+{0} Difesa","+{0} de Defesa","+{0} к защите","+{0} Defense"),
		new COPY(20,"level_up_health","+{0} Health","+{0} de salud","生命值 +{0}","生命值 +{0}","体力 +{0}","체력 +{0}","+{0} points de vie","+{0} Lebenspunkte","+{0} Salute","+{0} de Vida","+{0} к здоровью","+{0} Health"),
		new COPY(21,"level_up_level","Level {0}!","¡Nivel {0}!","等级{0}！","等級{0}！","レベル{0}！","레벨 {0}!","Niveau {0} !","Stufe {0}!","Livello {0}!","Nível {0}!","Уровень {0}!","Level {0}!"),
		new COPY(22,"map_mysterygift","Mystery gift","Regalo misterioso","神秘礼物","神秘禮物","ミステリーギフト","미스터리 선물","Cadeau mystère","Überraschungsgeschenk","Regalo misterioso","Presente mistério","Таинственный подарок","Mystery gift"),
		new COPY(23,"map_nextmysterygift","Next gift in {0}","Próximo regalo en {0}","下一份礼物：{0}后","下一份禮物：{0}後","次のギフトまで {0}","다음 선물까지 {0}","Prochain cadeau dans {0}","Nächstes Geschenk in {0}","Prossimo regalo tra {0}","Próximo presente daqui a {0}","Следующий подарок через {0}","Next gift in {0}"),
		new COPY(24,"notify_first_request","Shall we tell you when your next mystery gift is ready?","¿Quieres que te avisemos cuando tu próximo regalo misterioso esté listo?","下一份神秘礼物准备好时要通知你吗？","下一份神秘禮物準備好時要通知你嗎？","次のミステリーギフトの準備ができたらお知らせしましょうか？","다음 미스터리 선물이 준비되면 알려 드릴까요?","Voulez-vous être prévenu quand votre prochain cadeau mystère sera prêt ?","Sollen wir dir Bescheid geben, wenn dein nächstes Überraschungsgeschenk bereit ist?","Vuoi che ti avvisiamo quando il tuo prossimo regalo misterioso sarà pronto?","Queres que te avisemos quando o teu próximo presente mistério estiver pronto?","Сообщить вам, когда следующий таинственный подарок будет готов?","Shall we tell you when your next mystery gift is ready?"),
		new COPY(25,"notify_message","Your mystery gift is waiting for you!","¡Tu regalo misterioso te está esperando!","你的神秘礼物正在等着你！","你的神秘禮物正在等著你！","ミステリーギフトが待っています！","미스터리 선물이 기다리고 있습니다!","Votre cadeau mystère vous attend !","Dein Überraschungsgeschenk wartet auf dich!","Il tuo regalo misterioso ti aspetta!","O teu presente mistério está à tua espera!","Ваш таинственный подарок ждёт вас!","Your mystery gift is waiting for you!"),
		new COPY(26,"notify_no","No","No","不用","不用","いいえ","아니요","Non","Nein","No","Não","Нет","No"),
		new COPY(27,"notify_yes","Yes","Sí","好的","好的","はい","예","Oui","Ja","Sì","Sim","Да","Yes"),
		new COPY(28,"options_button_language","Language","Idioma","语言","語言","言語","언어","Langue","Sprache","Lingua","Idioma","Язык","Language"),
		new COPY(29,"options_pushnotifications","Notifications","Notificaciones","通知","通知","通知","알림","Notifications","Benachrichtigungen","Notifiche","Notificações","Уведомления","Notifications"),
		new COPY(30,"options_button_login","Log in","Iniciar sesión","登录","登入","ログイン","로그인","Se connecter","Anmelden","Accedi","Iniciar sessão","Войти","Log in"),
		new COPY(31,"options_button_logout","Log out","Cerrar sesión","退出登录","登出","ログアウト","로그아웃","Se déconnecter","Abmelden","Esci","Terminar sessão","Выйти","Log out"),
		new COPY(32,"loading_1","Sharpening the sword...","Afilando la espada...","正在磨剑……","正在磨劍……","剣を研いでいます…","검을 가는 중...","Affûtage de l'épée...","Schwert wird geschärft...","Affilando la spada...","A afiar a espada...","Точим меч...","Sharpening the sword..."),
		new COPY(33,"loading_2","Polishing the armour...","Puliendo la armadura...","正在擦亮盔甲……","正在擦亮盔甲……","鎧を磨いています…","갑옷을 닦는 중...","Lustrage de l'armure...","Rüstung wird poliert...","Lucidando l'armatura...","A polir a armadura...","Полируем доспехи...","Polishing the armour..."),
		new COPY(34,"loading_3","Feeding the goblins...","Dando de comer a los goblins...","正在喂哥布林……","正在餵哥布林……","ゴブリンに餌をやっています…","고블린에게 먹이를 주는 중...","On nourrit les gobelins...","Goblins werden gefüttert...","Dando da mangiare ai goblin...","A alimentar os goblins...","Кормим гоблинов...","Feeding the goblins..."),
		new COPY(35,"revive_text_1","You have fallen! Rise again?","¡Has caído! ¿Te levantas de nuevo?","你倒下了！要重新站起来吗？","你倒下了！要重新站起來嗎？","倒れてしまった！もう一度立ち上がる？","쓰러졌습니다! 다시 일어나시겠습니까?","Vous êtes tombé ! Vous relever ?","Du bist gefallen! Wieder aufstehen?","Sei caduto! Ti rialzi?","Caíste! Levantas-te outra vez?","Вы пали! Подняться снова?","You have fallen! Rise again?"),
		new COPY(36,"revive_text_2","Not yet, hero! Get back up?","¡Todavía no, héroe! ¿Vuelves a levantarte?","英雄，还没结束！要站起来吗？","英雄，還沒結束！要站起來嗎？","まだだ、ヒーロー！立ち上がる？","포기하기엔 이릅니다, 영웅이여! 다시 일어나시겠습니까?","Pas encore, héros ! Vous relever ?","Noch nicht, Held! Wieder aufstehen?","Non ancora, eroe! Ti rialzi?","Ainda não, herói! Levantas-te?","Рано сдаваться, герой! Встать снова?","Not yet, hero! Get back up?"),
		new COPY(37,"revive_text_3","The fight is not over! Continue?","¡La batalla no ha terminado! ¿Continuar?","战斗还没结束！要继续吗？","戰鬥還沒結束！要繼續嗎？","戦いはまだ終わっていない！続ける？","전투는 아직 끝나지 않았습니다! 계속하시겠습니까?","Le combat n'est pas terminé ! Continuer ?","Der Kampf ist nicht vorbei! Weitermachen?","La battaglia non è finita! Continuare?","A luta ainda não acabou! Continuar?","Бой ещё не окончен! Продолжить?","The fight is not over! Continue?"),
		new COPY(38,"item_unlocked_luck_1","Lucky you!","¡Qué suerte!","你真幸运！","你真幸運！","ラッキー！","운이 좋군요!","Quelle chance !","Glück gehabt!","Che fortuna!","Que sorte!","Вам повезло!","Lucky you!"),
		new COPY(39,"item_unlocked_luck_2","Fortune smiles on you!","¡La fortuna te sonríe!","好运眷顾着你！","好運眷顧著你！","幸運の女神がほほえんだ！","행운이 당신에게 미소 짓습니다!","La fortune vous sourit !","Das Glück ist mit dir!","La fortuna ti sorride!","A sorte sorri-te!","Удача улыбается вам!","Fortune smiles on you!"),
		new COPY(40,"item_unlocked_luck_3","What a find!","¡Menudo hallazgo!","真是意外收获！","真是意外收穫！","すごい掘り出し物だ！","대단한 발견이군요!","Quelle trouvaille !","Was für ein Fund!","Che scoperta!","Que achado!","Вот это находка!","What a find!"),
		new COPY(41,"tavern_1","The Rusty Tankard","La Jarra Oxidada","锈酒杯酒馆","鏽酒杯酒館","錆びたジョッキ亭","녹슨 맥주잔","La Chope Rouillée","Zum Rostigen Krug","Il Boccale Arrugginito","A Caneca Enferrujada","Ржавая кружка","The Rusty Tankard"),
		new COPY(42,"tavern_2","The Prancing Goblin","El Goblin Saltarín","跃舞哥布林酒馆","躍舞哥布林酒館","跳ねるゴブリン亭","춤추는 고블린","Le Gobelin Fringant","Zum Tänzelnden Goblin","Il Goblin Saltellante","O Goblin Saltitante","Гарцующий гоблин","The Prancing Goblin"),
		new COPY(43,"tavern_3","The Last Drop","La Última Gota","最后一滴酒馆","最後一滴酒館","最後の一滴亭","마지막 한 방울","La Dernière Goutte","Zum Letzten Tropfen","L'Ultima Goccia","A Última Gota","Последняя капля","The Last Drop"),
		new COPY(44,"end_of_game_screen","You have saved the kingdom! Thank you for playing.","¡Has salvado el reino! Gracias por jugar.","你拯救了王国！感谢你的游玩。","你拯救了王國！感謝你的遊玩。","王国を救った！プレイしてくれてありがとう。","왕국을 구했습니다! 플레이해 주셔서 감사합니다.","Vous avez sauvé le royaume ! Merci d'avoir joué.","Du hast das Königreich gerettet! Danke fürs Spielen.","Hai salvato il regno! Grazie per aver giocato.","Salvaste o reino! Obrigado por jogares.","Вы спасли королевство! Спасибо за игру.","You have saved the kingdom! Thank you for playing."),
		};

		/// <summary>
		/// This table has 44 rows, so valid positions for the int indexer run from 0 to 43.
		/// </summary>
		public int Length { get { return _rows.Length; } }
		/// <summary>
		/// Indexes by array position, not by the id column. sheet[1] is error_novideo, whose id is
		/// 2, and sheet[44] or any negative index throws IndexOutOfRangeException.
		/// </summary>
		public COPY this[int idx] { get { return _rows[idx]; } }
		/// <summary>
		/// Finds a row by its did key with a linear scan from the first row. The cost grows with
		/// the table, so a caller that needs the same text repeatedly can keep the returned row.
		/// </summary>
		public COPY this[string id] {
			    get { 
				for (int a=0; a<_rows.Length; a++) {
					// String == compares ordinally and case-sensitively, so "Notify_yes" finds
					// nothing. A null id finds nothing because no row has a null did. If two rows
					// ever share a key, the earlier one wins.
					if (_rows[a].did == id) {
						return _rows[a];
					}
				}
				// No match returns null instead of throwing, so the caller must check the result
				// before reading a language field.
				return null;
			} 
		}
		/// <summary>
		/// Returns the internal array itself, not a copy. Writing an element through it replaces
		/// the row seen by the indexers, the named properties and the enumerator alike.
		/// </summary>
		public COPY[] ToArray() { return _rows; }
		/// <summary>
		/// Holds the same text as map_mysterygift in every language, but it is a separate row
		/// object that the string indexer finds only under its own key.
		/// </summary>
		public COPY Bundle_3 { get {return _rows[0];} } 
		public COPY error_novideo { get {return _rows[1];} } 
		public COPY iap_coins_title { get {return _rows[2];} } 
		/// <summary>
		/// From here through level_up_level, and again at map_nextmysterygift, the texts contain a
		/// {0} slot. Where the English column has the slot, every language column of that row has
		/// it too, so an edited translation must keep it for the value to appear.
		/// </summary>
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
		/// <summary>
		/// Shares all its texts with Bundle_3. Changing one row does not change the other.
		/// </summary>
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
		/// <summary>
		/// The loading, revive_text, item_unlocked_luck and tavern keys each come in groups of
		/// three consecutive rows whose keys end in 1 to 3. For example, "loading_" + 2 passed to
		/// the string indexer returns the same row as this property's neighbour loading_2.
		/// </summary>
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
		/// <summary>
		/// This is the last row, at position 43, which is Length - 1. A row appended after it needs
		/// a new property at index 44, and no earlier index shifts.
		/// </summary>
		public COPY end_of_game_screen { get {return _rows[43];} } 

		/// <summary>
		/// A forward-only enumerator that holds the sheet and a position. It reads the sheet's
		/// private _rows directly, which a nested class is allowed to do.
		/// </summary>
		private class SheetEnumerator : global::System.Collections.IEnumerator
		{
		private SheetCOPY t;
		/// <summary>
		/// -1 means the position is before the first row, so MoveNext must return true once before
		/// Current is valid.
		/// </summary>
		private int idx = -1;
		public SheetEnumerator(SheetCOPY t) { this.t = t; }
		public bool MoveNext ()
		{
		// Advances only while a next row exists. With 44 rows, idx steps from 0 to 43; the
		// following call returns false and leaves idx on 43. For an empty array, Length - 1 is -1
		// and the first call returns false.
		if (idx < t._rows.Length-1) { idx ++; return true; }
		return false;
		}
		/// <summary>
		/// Moves the position back before the first row, so the next MoveNext starts again at row
		/// 0.
		/// </summary>
		public void Reset () { idx = -1; }
		/// <summary>
		/// Returns the row at the current position. Before the first MoveNext, idx is -1 and the
		/// array access throws IndexOutOfRangeException.
		/// </summary>
		public object Current { get { return t._rows[idx]; } }
		}
	}
}
