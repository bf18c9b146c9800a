/*
 * Static store for the player's saved progress and settings, backed by one CMLGameKeys document in
 * the file named by inventory_filename. The inventory getter loads it lazily and reloads it
 * whenever it holds fewer than two nodes; if the file itself yields fewer than two, a default file
 * is written and read again. Most members read or write one named field on one named node such as
 * Data, Stats, Settings, Shamus or Coins. Data also holds four equip slots, EQ0 to EQ3, kept
 * packed from slot 0 upward, and Stock holds each powerup's count. SaveInventory writes the
 * document back to the file.
 */
using UnityEngine;
using DBTypes;
using System.Collections.Generic;

public class Inventory {
    public static readonly string inventory_filename = "inventory_db";
    /// <summary>
    /// Null until first loaded; replaced by a new object on every forced load.
    /// </summary>
    private static CMLGameKeys _inventory;
    public static CMLGameKeys inventory {
        get {
            // A document with fewer than two nodes counts as not loaded, so every access retries a
            // full forced load until it has at least two.
            if (null == _inventory || _inventory.Count < 2) {
                LoadInventory (true);
            }
            return _inventory;
        }
    }

    /// <summary>
    /// Without force an already loaded document is kept and the file is not read again.
    /// </summary>
    public static void LoadInventory (bool force  = false) {
        if (force) {
            if (null != _inventory) {
                _inventory.Clear (false);
            }
            _inventory = null;
        }
        if (null != _inventory) return;
        _inventory = new CMLGameKeys ();
        _inventory.Load (inventory_filename);
        // A missing or near-empty file is replaced by the default one and then read again.
        if (_inventory.Count < 2) {
            GenerateDefaultFile ();
            _inventory.Load (inventory_filename);
        }
    }
    

    /// <summary>
    /// Builds a fresh starting inventory: fists at level 1, the language taken from the system
    /// language, starting coins and volumes from DB.GAMEDATA[0], and level 1. For example, with
    /// InitialCoins of 100 the Coins node is stored as value=100.
    /// </summary>
    public static void GenerateDefaultFile() {
		MBS.CML document = new MBS.CML (string.Empty);
		document.ImbedCMLData();

        document.AddNode("Shamus", string.Empty);
        document.AddNode("Powerups", string.Empty);
        document.AddNode ("Stock", string.Empty);
        document.AddNode ("Weapons", "FISTS=1");
        document.AddNode("WOW", string.Empty);
        document.AddNode("Played", string.Empty);
        document.AddNode("Won", string.Empty);
        document.AddNode("Continued", string.Empty);
        
        document.AddNode("Data", "Lang="+(int)DTranslation.FromSystemLanguage(Application.systemLanguage));
        document.AddNode("Coins", "value=" + DB.GAMEDATA[0].InitialCoins);
        document.AddNode ("Stats", "Level=1");
        // Notify, AutoEquip and autoLoginGooglePlay all start at 1, so a first launch connects to
        // Google Play by itself.
        document.AddNode ("Settings",
                         string.Format("BGVol={0};SFXVol={1};Notify={2};AutoEquip={3};autoLoginGooglePlay={4}",
                          DB.GAMEDATA[0].InitialAudioBGFX[0].ToString(),
                          DB.GAMEDATA[0].InitialAudioBGFX[1].ToString(),
                          1,
                          1,
                          1)
                          );
        
        document.AddNode ("Stars", string.Empty);
        document.AddNode("Achievements", string.Empty);
        
        document.Save(inventory_filename, true);
    }

    public static void SaveInventory () {
        // Uses the backing field directly, so the document must already have been loaded through
        // inventory or LoadInventory.
        _inventory.Save (inventory_filename, true);
    }
    
    public static MBS.cmlData WOW {
        get {
            return inventory.GetFirstNodeOfType ("WOW");
        }
    }

    public static MBS.cmlData Weapons {
        get {
            return inventory.GetFirstNodeOfType ("Weapons");
        }
    }
    public static MBS.cmlData Powerups {
        get {
            return inventory.GetFirstNodeOfType ("Powerups");
        }
    }
    public static MBS.cmlData Stock {
        get {
            return inventory.GetFirstNodeOfType ("Stock");
        }
    }
    public static MBS.cmlData Stars {
        get {
            return inventory.GetFirstNodeOfType ("Stars");
        }
    }

    public static MBS.cmlData Data {
        get {
            return inventory.GetFirstNodeOfType ("Data");
        }
    }

    public static MBS.cmlData Achieved {
        get {
            return inventory.GetFirstNodeOfType("Achievements");
        }
    }

    public static int FetchPowerupLevelFromInventory (string item_id) {
        return Powerups.Int(item_id);
    }

    public static int FetchWeaponLevelFromInventory (string item_id) {
        return Weapons.Int (item_id);
    }

    /// <summary>
    /// Adds to the stored level: level 2 with amt 1 becomes 3, and a negative amt lowers it.
    /// </summary>
    public static void UpdatePowerupLevel (string item_id, int amt = 1) {
        int level = FetchPowerupLevelFromInventory (item_id);
        inventory.Seti("Powerups", (level + amt), item_id);
    }
    
    /// <summary>
    /// Makes sure the inventory has a node named after the powerup ID, then writes its values for
    /// the current level. inventory.Node must point at that node, which the
    /// PositionAtFirstNodeOfType call in the if condition, or the one after AddNode, sets up.
    /// </summary>
    public static void UpdatePowerup (string id) {
        DBTypes.POWERUPS powerup = DB.POWERUPS[id];
		bool before_multiplier = false;

		switch (powerup.ID) {
		case "ICEDAMMULTIPLY":
		case "FIREDAMMULTIPLY":
		case "POISONMULTIPLY":
		case "LIGHTDAMMULTIPLY":
		case "LIGHTSHIELD":
			// These types store AttackDamage multiplied by 100 as an int, so a multiplier of 1.5
			// is stored as 150.
			before_multiplier = true;
			break;
		}

        //set up the powerup data
        if(!inventory.PositionAtFirstNodeOfType(id))
        {
			// Only a newly created node gets Level, LevelRequired, LoopBeforeDestroy, AttackAll
			// and TimerOnHero; an existing node keeps the values it already has for these.
			inventory.AddNode (powerup.ID, string.Format ("Level={0}; LevelRequired={1}; LoopBeforeDestroy={2}",powerup.Level(),powerup.LevelRequired,powerup.LoopBeforeDestroy));
			inventory.PositionAtFirstNodeOfType (id);
			inventory.Node.Set ("AttackAll", (powerup.AttackAll == false)? "false" : "true");
			switch (powerup.ID) {
			case "ICEDAMMULTIPLY":
			case "FIREDAMMULTIPLY":
			case "POISONMULTIPLY":
			case "LIGHTDAMMULTIPLY":
			// TimerOnHero is set for the four damage multipliers, BERSERKER and HEALTHBOOST, but
			// not LIGHTSHIELD.
			case "BERSERKER":
			case "HEALTHBOOST":
				inventory.Node.Set ("TimerOnHero", "true");
				break;
			}
        }


		// Level() is one-based and the arrays are zero-based; a powerup at level 0 gives -1 and
		// stops here, with no damage, duration or cost written.
		int level = powerup.Level() - 1;
		if (level < 0)
			return;

        //update the level stuff for the powerup
        MBS.cmlData Item = inventory.Node;
		// With several damage entries one is picked by level, which must be within the array; with
		// one entry it is used at every level.
		if (powerup.AttackDamage.Length > 1) {
			Item.Seti ("AttackDamage", ((before_multiplier == false) ?(int)powerup.AttackDamage [level] : (int)(powerup.AttackDamage [level]*100f)));
		}
		else
		{
			Item.Seti ("AttackDamage", (int)powerup.AttackDamage[0]);
		}
        if (powerup.Duration.Length > 0) {
            // Controlling max duration
            Item.Seti ("Duration", ((level < powerup.Duration.Length) ? powerup.Duration [level] : powerup.Duration [powerup.Duration.Length - 1]));
        }
        Item.Seti ("EquipCost", powerup.cost);
    }

    /// <summary>
    /// Deducts only when coins cover the amount; otherwise opens the purchase dialog and returns
    /// false with the balance unchanged. With 50 coins, a cost of 80 opens the dialog.
    /// </summary>
    public static bool PayOrDoIAP(int amount) {
        if (Coins >= amount) {
            Pay(amount);
            return true;
        } else {
            ShowInAppPurchaseDialog();
            return false;
        }

    }

    public static void ShowInAppPurchaseDialog() {
        GKSIAP iap = GameObject.FindObjectOfType<GKSIAP>();

        // At most one purchase dialog is created; if one already exists, nothing happens.
        if (null != iap)
            return;

        iap = GameObject.Instantiate(Resources.Load<GKSIAP>("Prefabs/GKSIAP"));
    }

    /// pay returns the amount rmaining
    public static int Pay(int amount) {
        Coins -= amount;
        TELROZOEvents.OnGoldUpdated(Coins);
        return Coins;
    }
    /// <summary>
    /// Played, Won and Continued keep a count per level in a field named by the level number; each
    /// Set call adds 1 to it.
    /// </summary>
    public static bool LevelWon(int level) {
        return inventory.DoesHave("Won", 1F, level.ToString());
    }
    public static int LevelWonCount(int level) {
        return inventory.Valuei("Won", level.ToString());
    }
    public static bool LevelPlayed(int level) {
        return inventory.DoesHave("Played", 1F, level.ToString());
    }
    public static int LevelPlayCount(int level) {
        return inventory.Valuei("Played", level.ToString());
    }
    public static void SetLevelPlayed(int level) {
        inventory.Add("Played", 1F, level.ToString());
    }
    public static void SetLevelWon(int level) {
        inventory.Add("Won", 1F, level.ToString());
    }
    public static int LevelContinueCount(int level) {
        return inventory.Valuei("Continued", level.ToString());
    }
    public static void SetLevelContinue(int level) {
        inventory.Add("Continued", 1F, level.ToString());
    }
    public static void SetLevelScore(int level, int score) {
        inventory.Seti("Scores", score, level.ToString());
    }

    /// Stores the achieved stars for the given level
    public static void SetLevelStars(int level, int score) {
        inventory.Seti("Stars", score, level.ToString());
    }
    /// Stores the achieved XP for the given level
    public static void SetLevelXP(int level, int score) {
        inventory.Seti("XPPL", score, level.ToString());
    }
    public static int LevelScore(int level) {
        return inventory.Valuei("Scores", level.ToString());
    }

    /// Returns the achieved stars for the given level
    public static int LevelStars(int level) {
        return inventory.Valuei("Stars", level.ToString());
    }
    /// Returns the achieved XP for the given level
    public static int LevelXP(int level) {
        return inventory.Valuei("XPPL", level.ToString());
    }

    /// <summary>
    /// Adds coins by paying a negative amount: 30 raises the balance by 30 and returns the new
    /// total.
    /// </summary>
    public static int GetVirtualCurrency(int amount) {
        return Pay(-amount);
    }

    public static bool HasNode(string node) {
        // Also moves the document's current node to the one found, which inventory.Node reads
        // afterwards.
        return inventory.PositionAtFirstNodeOfType (node);
    }

    public static bool HasAchievement(ACHIEVEMENTS.eID id) {
        // An achievement is stored as a field named after its enum value, set to 1 once awarded.
        return Achieved.Int(id.ToString()) > 0;
    }

    /// <summary>
    /// Always records the achievement and raises the unlock and analytics events. It is sent to
    /// Google Play only if the connection is ready at that moment; this method does not send it
    /// later.
    /// </summary>
    public static void AwardAchievement(ACHIEVEMENTS.eID id) {
        Achieved.Seti(id.ToString(), 1);
        TELROZOEvents.OnAchievementUnlocked(id);
        TELROZOGoogleAnalithics.CreateAchievementEvent(id, 1);

        //native send to google play if its logged in
		if (AchievementManager.isReady) {
			DBTypes.ACHIEVEMENTS a = TELROZOAchievements.AchievementByID(id);
			AchievementManager.SubmitAchievementAndroid(a.GoogleID);
		}
    }

    /// <summary>
    /// Emptying a slot also deletes that powerup's Stock entry, then moves the higher slots down
    /// one step. With EQ0=A, EQ1=B and EQ2=C, clearing slot 1 deletes B's stock and leaves EQ0=A
    /// and EQ1=C, with EQ2 removed.
    /// </summary>
    public static void ClearPowerupSlot(int index) {
        MBS.cmlData Node = Data;
        var equip = "EQ" + index;
        if(Node.defined.ContainsKey(equip))
        {
            Stock.Remove(Node.String(equip));
			Node.Remove (equip);
        }
        for (var i = index + 1; i < 4; i++) {
            ShiftPowerupASlotDown(i);
        }
    }
    
    public static void ClearPowerupSlot(string name) {
        var index = PowerupSlotNumber(name);
        // A name found in no slot is only logged, and nothing is changed.
        if (index < 0) {
            Debug.LogError(name + " was not an equipped powerup");
        } else {
            Inventory.ClearPowerupSlot(index);
        }
    }
    
    public static void SetPowerup(int position, string name) {
        // An empty name clears the slot and closes the gap instead of storing an empty entry.
        if (name == string.Empty) {
            ClearPowerupSlot(position);
        } else {
            Data.Set("EQ" + position, name);
        }
    }
    
    public static string GetPowerup(int position) {
        return Data.String("EQ" + position);
    }
    
    public static void SetPowerupStock(string name, int value) {
		// Setting an equipped powerup's stock to zero removes it from its slot and deletes its
		// stock entry; an unequipped powerup just gets 0 stored.
		if (value == 0 && PowerupSlotNumber (name) >= 0) {
			ClearPowerupSlot (name);
		} else {
			Inventory.Stock.Seti (name, value);
		}
    }
    
    public static int GetPowerupStock(string name) {
        return Inventory.Stock.Int(name);
    }
    
    public static int GetPowerupStock(int index) {
        return Inventory.Stock.Int(Data.String("EQ" + index));
    }
    
    private static void ShiftPowerupASlotDown(int index) {
        var equip_name = "EQ" + index;
        // Does nothing for slot 0, for indexes above 3, or when the slot is not defined, so
        // shifting past the last filled slot is harmless.
        if (index <= 0 || index > 3 || !Data.defined.ContainsKey(equip_name))
            return;
        Inventory.SetPowerup(index - 1, Data.String(equip_name));
        Data.Remove(equip_name);
    }
    
    /// <summary>
    /// Returns the first slot from 0 to 3 holding the name, or -1 if none does.
    /// </summary>
    private static int PowerupSlotNumber(string name) {
        MBS.cmlData Node = Data;
        for (var i = 0; i < 4; i++) {
            var n = Node.String("EQ" + i);
            if (n == name)
                return i;
        }
        return -1;
    }

    public static void UnlockLevel(int level) {
        // Only ever raises the unlocked count, and saves to the file at once when it does.
        if (StagesUnlocked < level) {
            StagesUnlocked = level;
            SaveInventory();
        }
    }
    
    public static string Value(string name, string field = "value") {
        return inventory.Value (name, field);
    }

    public static int Valuei(string name, string field = "value") {
        return inventory.Valuei (name, field);
    }

    public static long Valuel(string name, string field = "value") {
        return inventory.Valuel (name, field);
    }

    public static float Valuef(string name, string field = "value") {
        return inventory.Valuef (name, field);
    }
    
    public static void Remove(string name) {
        inventory.Remove (name);
    }
    
    public static bool Add(string name, float amount, string field = "value") {
        return inventory.Add (name, amount, field);
    }
    


	//nudity mode flag
	public static int NoNudity {
        get {
            return inventory.Valuei("Data", "Nude");
        }
        set {
            inventory.Seti("Data", value, "Nude");
        }
    }

    // Shamus Video Tutorial
    public static bool ShamusFirstVideoTut {
        get {
            // Shamus flags are stored the other way round: a stored 0, as in a fresh file, reads
            // as true. Setting false stores 1.
            return inventory.Valuei("Shamus", "FVT") == 0 ? true : false;
        }
        set {
            inventory.Seti ("Shamus", value ? 0 : 1, "FVT");
        }
    }
    
    // Shamus First Weapon tutorial dialog
    public static bool ShamusFirstWeapon {
        get {
            return inventory.Valuei("Shamus", "FW") == 0 ? true : false;
        }
        set {
            inventory.Seti ("Shamus", value ? 0 : 1, "FW");
        }
    }
    
    // Shamus First Power Up tutorial dialog
    public static bool ShamusFirstLvlUp {
        get {
            return inventory.Valuei("Shamus", "FLU") == 0 ? true : false;
        }
        set {
            inventory.Seti ("Shamus", value ? 0 : 1, "FLU");
        }
    }
    
    public static bool ShamusFirstWUpgrade {
        get {
            return inventory.Valuei("Shamus", "FWU") == 0 ? true : false;
        }
        set {
            inventory.Seti ("Shamus", value ? 0 : 1, "FWU");
        }
    }
    
    // Shamus Nothing in the play area
    public static bool ShamusFirstAllDead {
        get {
            return inventory.Valuei("Shamus", "AD") == 0 ? true : false;
        }
        set {
            inventory.Seti ("Shamus", value ? 0 : 1, "AD");
        }
    }

	// Shamus Power Up guidance dialog counter
	public static int ShamusPowerupGuidance {
		get {
			return inventory.Valuei("Shamus", "SM");
		}
		set {
			inventory.Seti ("Shamus", value, "SM");
		}
	}

    // Timer for lives
    public static long LivesTimer {
        get {
            return inventory.Valuel("Data", "LT");
        }
        set {
            inventory.Setl("Data", value, "LT");
        }
    }

    // Timer for the mystery box
    public static long MysteryTimer {
        get {
            return inventory.Valuel("Data", "MT");
        }
        set {
            inventory.Setl("Data", value, "MT");
        }
    }

    // map scroll position
    public static float MapPos {
        get {
            return inventory.Valuef("Data", "mappos");
        }
        set {
            inventory.Setf("Data", value, "mappos");
        }
    }

    public static string SelectedWeapon {
        get {
            string w = inventory.Value("Data", "EQW");
            // When no weapon is stored, the first weapon in DB.WEAPONS is reported without being
            // saved.
            return (string.IsNullOrEmpty(w)) ? DB.WEAPONS[0].ID : w;
        }
        set {
            inventory.Set("Data", value, "EQW");
        }
    }

	public static bool ShowArmoury {
		get { return inventory.Valuei("Data", "SARM") > 0; }
		set { inventory.Seti("Data", (value) ? 1 : 0, "SARM"); }
	}

	public static bool MysteryBoxShown {
		// Read with DoesHave, unlike the other Data flags, which are read with Valuei.
		get { return inventory.DoesHave("Data", 1F, "MBS"); }
		set { inventory.Seti("Data", (value) ? 1 : 0, "MBS"); }
	}

	public static bool FirstIntroMessage {
		// Inverted like the Shamus flags: no stored value reads as true, and setting false stores
		// 1.
		get { return inventory.Valuei("Data", "FI") == 0; }
		set { inventory.Seti("Data", (!value) ? 1 : 0, "FI"); }
	}

	public static bool NewlyUnlockedWeapon {
		get { return inventory.Valuei("Data", "NUW") > 0; }
		set { inventory.Seti("Data", (value) ? 1 : 0, "NUW"); }
	}

	public static bool NewlyUnlockedPowerup {
		get { return inventory.Valuei("Data", "NUP") > 0; }
		set { inventory.Seti("Data", (value) ? 1 : 0, "NUP"); }
	}

    public static int Language {
        get { return inventory.Valuei("Data", "Lang"); }
        set { inventory.Seti("Data", value, "Lang"); }
    }

	public static int NotificationPrompt {
		get { return inventory.Valuei("Data", "NotP"); }
		set { inventory.Seti("Data", value, "NotP"); }
	}

	public static int Kills {
		get {return inventory.Valuei("Data", "Kills"); }
		set { inventory.Seti("Data", value, "Kills"); }
	}

	public static int Deaths {
		get {return inventory.Valuei("Data", "Died"); }
		set { inventory.Seti("Data", value, "Died"); }
	}

	public static int Rebirths {
		get {return inventory.Valuei("Data", "Born"); }
		set { inventory.Seti("Data", value, "Born"); }
	}

	public static int Doubler {
		get {return inventory.Valuei("Data", "Doubler"); }
		set { inventory.Seti("Data", value, "Doubler"); }
	}

	public static int EatenMeat {
		get {return inventory.Valuei("Data", "EM"); }
		set { inventory.Seti("Data", value, "EM"); }
	}

	public static int HadADrink {
		get {return inventory.Valuei("Data", "HAD"); }
		set { inventory.Seti("Data", value, "HAD"); }
	}

	public static int PowerupsUsed {
		get {return inventory.Valuei("Data", "PUU"); }
		set { inventory.Seti("Data", value, "PUU"); }
	}

    // Coins: Total amount of coins
    public static int Coins {
        get {
            // Pay and PayOrDoIAP change the balance through this property.
            return inventory.Valuei("Coins", "value");
        }
        set {
            inventory.Seti("Coins", value, "value");
        }
    }

    // BGVolume: float representing volume level for Background music
    public static float BGVolume {
        get {
            return inventory.Valuef("Settings", "BGVol");
        }
        set {
            inventory.Setf("Settings", value, "BGVol");
        }
    }

    // SFXVolume: float representing volume level for sound effects
    public static float SFXVolume {
        get {
            return inventory.Valuef("Settings", "SFXVol");
        }
        set {
            inventory.Setf("Settings", value, "SFXVol");
        }
    }

    // Notifications: Controls if Notifications are allowed or not
    public static bool Notifications {
        get {
            // Read as a float greater than 0 but written as an int, 1 or 0; AutoEquipScreen and
            // autoLoginGooglePlay do the same.
            return inventory.Valuef("Settings", "Notify") > 0;
        }
        set {
            inventory.Seti("Settings", (value) ? 1 : 0, "Notify");
        }
    }

    // AutoEquipScreen: Controls if AutoEquipScreen is allowed or not
    public static bool AutoEquipScreen {
        get
        {
            return inventory.Valuef("Settings", "AutoEquip") > 0;
        }
        set {
            inventory.Seti("Settings", (value) ? 1 : 0, "AutoEquip");
        }
    }

    //  UnlockStages: Total stages the player can access
    public static int StagesUnlocked {
        get {
            return inventory.Valuei("Stats", "Stages");
        }
        set {
            inventory.Seti("Stats", value, "Stages");
        }
    }

    // MaxLIves: Maximum amount of lives the player has
    public static int Lives {
        get {
            // The getter reads the configured maximum from game data; the setter writes the value
            // field of a Lives node.
            return DB.GAMEDATA[0].MaxLives;
        }
        set {

            inventory.Seti("Lives", value, "value");
        }
    }

    // LevelAtt: Level of Attack current user has
    public static int LevelAtt {
        get {
            return inventory.Valuei("Stats", "LvAtt");
        }
        set {
            inventory.Seti("Stats", value, "LvAtt");
        }
    }

    // LevelDef: Level of Defense current user has
    public static int LevelDef {
        get {
            return inventory.Valuei("Stats", "LvDef");
        }
        set {
            inventory.Seti("Stats", value, "LvDef");
        }
    }

    // LevelHP: Level of Health current user has
    public static int LevelHP {
        get {
            return inventory.Valuei("Stats", "LvHP");
        }
        set {
            inventory.Seti("Stats", value, "LvHP");
        }
    }

    // GiftCount: Gifts that the user has received
    public static int GiftCount {
        get {
            return inventory.Valuei("Stats", "Gifts");
        }
        set {
            inventory.Seti("Stats", value, "Gifts");
        }
    }
    // Level: Player Level
    public static int Level {
        get {
            return inventory.Valuei("Stats", "Level");
        }
        set {
            inventory.Seti("Stats", value, "Level");
        }
    }
    // Building: current building for the app or level
    public static int Building {
        get {
            return inventory.Valuei("Stats", "Building");
        }
        set {
            inventory.Seti("Stats", value, "Building");
        }
    }
    // GameLevel: last level played by the user
    public static int GameLevel {
        get {
            return inventory.Valuei("Stats", "GameLv");
        }
        set {
            inventory.Seti("Stats", value, "GameLv");
        }
    }
    // XP: USer XP
    public static int XP {
        get {
            return inventory.Valuei("Stats", "XP");
        }
        set {
            inventory.Seti("Stats", value, "XP");
        }
    }


    #region GOOGLE PLAY/ANDROID ACHIEVEMENTS ##############################

    /// <summary>
    /// Gets a value indicating whether auto login googleplay or not
    /// </summary>
    /// <value><c>true</c> if Auto login google play; otherwise, <c>false</c>.</value>
    public static bool autoLoginGooglePlay {
        // The default file sets this to 1. AchievementManager sets it true after a successful
        // connection and false after a cancel.
        get { return inventory.Valuef("Settings", "autoLoginGooglePlay") > 0; }
        set { inventory.Seti("Settings", (value) ? 1 : 0, "autoLoginGooglePlay"); }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is first time opened.
    /// </summary>
    /// <value><c>true</c> if first time opened; otherwise, <c>false</c>.</value>
    public static bool firstTimeOpened {
        // Not in the default file, so it reads true until set false, which stores 1.
        get { return inventory.Valuef("Settings", "firstTimeOpened") == 0; }
        set { inventory.Seti("Settings", (value) ? 0 : 1, "firstTimeOpened"); }
    }

    #endregion

}
