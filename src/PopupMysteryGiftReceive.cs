/*
 * Shows a reusable mystery-gift popup that picks one reward (coins, a spell, a weapon or a hero
 * stat upgrade), grants it to the inventory and displays it with a pooled hero character.
 * SpawnInstance keeps a single instance, resets its forced-reward state, optionally applies a
 * forced reward through ForceItem, then calls OnCreated, which builds the gift-type table, starts
 * the countdown to the next gift and runs CalculateBonus to choose and award the gift. Closing
 * goes through OnCloseClicked and OnDestroyThis, which deactivate the object rather than
 * destroying it, restore back-button focus and may ask for or schedule push notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupMysteryGiftReceive : MonoBehaviour, IBackButton 
{
    public string popup_sound = "POPUPOPEN";
	public Action onClose;
    public float audio_fade_speed = 1.2f;
	public TextMeshProUGUI wow_text;
	public TextMeshProUGUI item_text;
	public TextMeshProUGUI stat_message_text;
	public TextMeshProUGUI att_textpro;
	public TextMeshProUGUI def_textpro;
	public TextMeshProUGUI hp_textpro;
    public TextMeshProUGUI header;
    public TextMeshProUGUI next_gift_text;
    public TextMeshProUGUI stat_text;
    public Image item_image;
    public GameObject wow_object;
	public GameObject item_object;
	public GameObject stat_object;
	public GameObject health_object;
	public GameObject attack_object;
	public GameObject defense_object;
    public Transform stats_left_obj;
    public Transform stats_right_obj;
    public Transform header_obj;
    public Transform parchment_obj;

    /// <summary>
    /// Scene loaded by FadeAudioThenLoadLevel when load_new_level is true; otherwise that coroutine
    /// fades the ambient volume back up instead.
    /// </summary>
    public eTELROZOLevelNames level_to_Load_next = eTELROZOLevelNames._1_WorldMap;
    public bool load_new_level = false;
    public Sprite[] all_item_sprites;
    public Sprite[] weapon_sprites;
    public Color upgraded_color;
    public Color current_colour;
    public Color outline_colour;
    public Vector3 hero_position;
    public Color downgraded_color;

    private static PopupMysteryGiftReceive _instance;
    private AudioClip original_audio_clip;
    public bool show_timer = true;
    /// <summary>
    /// Seconds left until the next gift, clamped at zero; only refreshed while the timer view is
    /// shown.
    /// </summary>
    private int timer = 0;
    /// <summary>
    /// Meaning depends on bonus_mode: coin amount for Coins, an index into DB.WEAPONS for Weapon,
    /// an index into DB.POWERUPS for Spell, and 0, 1 or 2 (HP, attack, defence) for PositiveStat.
    /// </summary>
    private int bonus_item = -1;
    /// <summary>
    /// Reward forced by ForceItem, read with the same meaning as bonus_item; -1 lets CalculateBonus
    /// pick at random.
    /// </summary>
    public int force_item = -1;
    /// <summary>
    /// Number of stat levels granted by a stat reward; 1 unless ForceItem sets it from the reward
    /// quantity.
    /// </summary>
    private int stat_upgrades = 1;
    private eMysterygifts bonus_mode = eMysterygifts.Coins;
    /// <summary>
    /// Maps each gift type to a test that tries to pick a concrete item; a test returns 100 on
    /// success or its counter unchanged on failure.
    /// </summary>
    private Dictionary<eMysterygifts, Func<int,int>> mysteries;
    /// <summary>
    /// True only when the timer is shown, notifications are enabled and the permission prompt has
    /// been shown fewer than two times.
    /// </summary>
    private bool show_notification_prompt = false;
    public eMysterygifts force_gift_type = eMysterygifts.None;
    /// <summary>
    /// Count of "item_unlocked_luck_" copy entries; luck messages are picked as
    /// item_unlocked_luck_1 up to this count.
    /// </summary>
    public int luckMessageCounter = 0;
    private TELROZOCharacterBase hero;

    /// <summary>
    /// With hide_on_create and an existing instance, it is returned untouched. Otherwise a new
    /// instance is loaded from Resources, or the existing one is reactivated with its forced
    /// reward, gift type and stat count reset, so a forced reward from an earlier showing is not
    /// reused. A newly created hidden instance skips OnCreated entirely.
    /// </summary>
    public static PopupMysteryGiftReceive SpawnInstance(MBS.cmlData data = null, bool timer = true, bool hide_on_create = false)
    {
        if(hide_on_create && _instance != null)
        {
            return _instance;
        }
        if(_instance == null)
        {     
            _instance = Instantiate(Resources.Load<PopupMysteryGiftReceive>("Prefabs/MysteryGiftReceive"));
            _instance.show_timer = timer;
            _instance.force_item = -1;
            if (hide_on_create)
            {
                _instance.gameObject.SetActive(false);
            }
            else if (data != null)
            {
                _instance.ForceItem(data);
            }
            if (!hide_on_create)
            {
                _instance.OnCreated();
            }

        }
        else
        {
            _instance.show_timer = timer;
            _instance.gameObject.SetActive(true);
            _instance.force_item = -1;
            _instance.force_gift_type = eMysterygifts.None;
            _instance.stat_upgrades = 1;
            if (data != null)
            {
                _instance.ForceItem(data);
            }else{
                Debug.LogWarning("No data found when instantiating the popup");
            }

            _instance.OnCreated();
        }

        // The three checks narrow the flag in order: timer shown, then notifications enabled, then
        // fewer than two prompts so far.
        _instance.show_notification_prompt = _instance.show_timer;
        if (_instance.show_notification_prompt) { _instance.show_notification_prompt = Inventory.Notifications; }
        if (_instance.show_notification_prompt) { _instance.show_notification_prompt = Inventory.NotificationPrompt < 2; }
        // Closing from the main menu returns focus to the world map menu instead.
        _instance.PreviousFocus = BackButtonScanner.current_focus == eBackButtonFocus.MainMenu ? eBackButtonFocus.WorldMapMenu : BackButtonScanner.current_focus;
        // Focus is claimed after a short delay; SetFocus ignores the call if the popup is
        // inactive, so a hidden instance never registers for the back button.
        _instance.Invoke("SetFocus", 0.05f);
        return _instance;
    }
    void SetFocus()
    {
        if( this.gameObject.activeSelf)
        {
            BackButtonScanner.current_focus = Focus;
            RegisterBackButton();
        }
    }
    /// <summary>
    /// A quantity of zero only fixes the gift type ("stat", "spell" or "weapon") and leaves
    /// force_item at -1, so CalculateBonus still picks a random item of that type. With a quantity,
    /// "coins" gives that many coins and "hp", "att", "def" give that many levels of stat 0, 1 or
    /// 2. Any other reward is matched, case-sensitively and untrimmed, against weapon IDs and then
    /// powerup IDs; with no match it falls back to the level-based coin amount.
    /// </summary>
    public void ForceItem(MBS.cmlData data)
    {
        if(data.Int("qty")==0)
        {
            string key = data.String("reward").ToLower().Trim();
            switch (key)
            {
                case "stat": force_gift_type = eMysterygifts.PositiveStat; break;
                case "spell": force_gift_type = eMysterygifts.Spell; break;
                case "weapon": force_gift_type = eMysterygifts.Weapon; break;
            }
        }else{
            string key = data.String("reward").ToLower().Trim();

            switch (key)
            {
                case "coins":
                    {
                        force_gift_type = eMysterygifts.Coins;
                        force_item = data.Int("qty");
                    }
                    return;
                case "hp":
                    {
                        force_gift_type = eMysterygifts.PositiveStat;
                        force_item = 0;
                        stat_upgrades = data.Int("qty");
                    }
                    return;
                case "att":
                    {
                        force_gift_type = eMysterygifts.PositiveStat;
                        force_item = 1;
                        stat_upgrades = data.Int("qty");
                    }
                    return;
                case "def":
                    {
                        force_gift_type = eMysterygifts.PositiveStat;
                        force_item = 2;
                        stat_upgrades = data.Int("qty");
                    }
                    return;
            }

            int i, j;

            for (i = 0, j = DB.WEAPONS.Length; i<j;i++)
            {
                if (DB.WEAPONS[i].ID == data.String("reward"))
                {
                    force_gift_type = eMysterygifts.Weapon;
                    force_item = i;
                    return;
                }
            }
            i = 0;
            // i is reset and stepped once per pass, so it always equals k; force_item ends up as
            // the powerup's index in DB.POWERUPS.
            for (int k = 0; k < DB.POWERUPS.Length; k++)
            {
                if (DB.POWERUPS[k].ID == data.String("reward"))
                {
                    force_gift_type = eMysterygifts.Spell;
                    force_item = i;
                    return;
                }
                i++;
            }

            force_gift_type = eMysterygifts.Coins;
            force_item = GetCoins();
        }
    }

    private void AwardItems()
    {
        // A bonus_mode of None awards nothing.
        switch(bonus_mode)
        {
            case eMysterygifts.Coins: { AwardCoins(); }break;
            case eMysterygifts.Weapon: { AwardAWeapon(); } break;
            case eMysterygifts.Spell: { AwardASpell(); } break;
            case eMysterygifts.PositiveStat: { AwardAStat(); } break;
        }
    }

    /// <summary>
    /// Notifications are only scheduled on exit once the permission prompt has been shown at least
    /// once and the player has notifications enabled.
    /// </summary>
    private void ScheduleNotification()
    {
        GKSNTP.checkForTimeOnResume = true;
        Debug.Log("PopupMysteryGiftReceive ScheduleNotification() Inventory.NotificationPrompt: " + Inventory.NotificationPrompt + " Inventory.Notifications: " + Inventory.Notifications);
        if (Inventory.NotificationPrompt >= 1 && Inventory.Notifications)
        {
            GKSNTP.Instance.scheduleNotificationOnExit = true;
        }
    }

    /// <summary>
    /// The prompt counter is increased and saved before the dialog appears, so every display counts
    /// toward the two-prompt limit checked in SpawnInstance even if the dialog is dismissed.
    /// </summary>
    private void RequestNotificationPermission()
    {
        if (!show_notification_prompt) { return; }
        Inventory.NotificationPrompt += 1;
        Inventory.SaveInventory();

        string message = DB.COPY.notify_first_request.copy;
        string title = DB.COPY.options_pushnotifications.copy;
        string yes = DB.COPY.notify_yes.copy;
        string no = DB.COPY.notify_no.copy;
        

        Debug.LogWarning("Showing header: " + title + " message " + message+"\nyes:"+yes+" no:"+no );
        // Time checking on resume is paused while the dialog is up; the YES answer turns it back
        // on.
        GKSNTP.checkForTimeOnResume = false;

        AndroidDialog aDialog = AndroidDialog.Create(title, message, yes, no);
        aDialog.ActionComplete += new Action<AndroidDialogResult>(onDialogCloseAndroid);

    }

    /// <summary>
    /// YES enables notifications and schedules them half a second later; NO cancels all pending
    /// notifications. Either answer is saved, as is any other result.
    /// </summary>
    private void onDialogCloseAndroid(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.YES:
            {
                Inventory.Notifications = true;
                Invoke("ScheduleNotification", 0.5f);
                GKSNTP.checkForTimeOnResume = true;
            }break;
            case AndroidDialogResult.NO:{
                GKSNTP.Instance.CancelAllNotifications();
                Inventory.Notifications = false;
            }break;
        }
        Inventory.SaveInventory();
    }

    /// <summary>
    /// DECLINED is handled the same as NO: pending notifications are cancelled and notifications
    /// are switched off.
    /// </summary>
    private void onDialogClose(IOSDialogResult result)
    {
        switch (result)
        {
            case IOSDialogResult.YES:
                {
                    Inventory.Notifications = true;
                    Inventory.SaveInventory();
                }
                break;
            case IOSDialogResult.NO:
            case IOSDialogResult.DECLINED:
                {
                    GKSNTP.Instance.CancelAllNotifications();
                    Inventory.Notifications = false;
                    Inventory.SaveInventory();
                }
                break;
        }
    }

    /// <summary>
    /// Must run before any award, because CalculateBonus looks up the mysteries table built here
    /// and the award methods read luckMessageCounter.
    /// </summary>
    public void OnCreated()
    {
        luckMessageCounter = 0;
        for(int i=0;i<DB.COPY.Length;i++)
        {
            if (DB.COPY[i].did.IndexOf("item_unlocked_luck_") != -1)
                luckMessageCounter++;
        }

        downgraded_color = UIUtilities.HexToColor("ff0000");
        upgraded_color = UIUtilities.HexToColor("63B526");
        current_colour = UIUtilities.HexToColor("714C24");
        outline_colour = Color.white;
        att_textpro.outlineColor = outline_colour;
        def_textpro.outlineColor = outline_colour;
        hp_textpro.outlineColor = outline_colour;
        // AwardCoins shrinks the image by 0.6 each time, so the scale is reset here; without this
        // a reused popup would shrink further on every coin gift.
        item_image.transform.localScale = Vector3.one;

        mysteries = new Dictionary<eMysterygifts, Func<int,int>>();
        // None maps to no test; CalculateBonus always replaces None with a random available type
        // before the lookup.
        mysteries.Add(eMysterygifts.None, null);
        mysteries.Add(eMysterygifts.Spell, doSelectSpellTest);
        mysteries.Add(eMysterygifts.Coins, doAwardCoinsTest);
        mysteries.Add(eMysterygifts.Weapon, doAwardWeaponTest);
        mysteries.Add(eMysterygifts.PositiveStat, doAwardStatTest);

        // Moves the popup to the end of its parent's children so it draws over its siblings.
        transform.SetAsLastSibling();
        LoadHero();

        next_gift_text.gameObject.SetActive(show_timer);
        next_gift_text.text = string.Empty;

        if (show_timer && GKSNTP.Instance && GKSNTP.Instance.isTimeAvailable)
        {       
            // Example: a MysteryTimer 90 seconds ahead of CurrentTime gives 90; a time already
            // passed gives a negative value, clamped to 0.
            timer = (int)(Inventory.MysteryTimer - GKSNTP.Instance.CurrentTime);
            if (timer <= 0)
            {
                timer = 0;
            }
            if (show_timer)
            {
                Debug.LogWarning("Timer set to: " + timer);
            }
            // An owed gift shows a countdown of zero regardless of the stored timer.
            if(TELROZOMysterboxSelect.gift_owed)
            {
                timer = 0;
            }

            header.text = DB.COPY.map_mysterygift.copy.ToUpper();
            header.characterSpacing = DTranslation.characterSpacing;
            header.lineSpacing = DTranslation.lineSpacing;
            header.enableWordWrapping = true;

            SetTimerText();
            // Refreshes the countdown once per second; UpdateTimer cancels itself when it reaches
            // zero, and OnDestroyThis cancels it on close.
            InvokeRepeating("UpdateTimer", 1f, 1f);
            

        }
        else
        {
            header.text =  DB.COPY.item_unlocked_title.copy.ToUpper();
            header.lineSpacing = DTranslation.lineSpacing;
            header.characterSpacing = DTranslation.characterSpacing;
        }

        // Remembers the ambient channel's clip (the last one found) so FadeAudioThenLoadLevel only
        // fades back in when one exists.
        TELROZOAudio[] audios = TELROZOAudioManager.Instance.GetComponents<TELROZOAudio>();
        foreach (TELROZOAudio audio in audios)
        {
            if(audio.channel == eTELROZOAudioChannels.Ambient)
            {
                original_audio_clip = audio.clip;
            }
        }
        // -1 changes no stat; it only resets label colours and writes the current stat values
        // before a reward may alter them.
        ShowNewStat(-1);
        CalculateBonus();
        TELROZOAudioLoader.Instance.Play(popup_sound, 2);
    }

    private void LoadHero()
    {
        // The pooled knight is handed back in OnDestroyThis; it is reparented under the
        // "PreGamePopups" object after positioning.
        hero = TELROZOCharacterPool.Requisition(ePooledCharacters.Knight, this.transform);
        hero.transform.position = hero_position;
        hero.gameObject.SetSortingLayer("PreGamePopups");
        hero.transform.SetParent(GameObject.Find("PreGamePopups").transform); //This is to ensure the character is on the top layer
    }

    /// <summary>
    /// Resets state so the deactivated instance can be shown again: close guard cleared, time scale
    /// restored, hero returned to the pool, back button unregistered, timers and coroutines stopped
    /// and the animated panels moved back to fixed start positions. onClose fires at most once per
    /// showing because it is cleared right after.
    /// </summary>
    private void OnDestroyThis()
    {
        close_clicked = false;
        Time.timeScale = 1;
        if (null != hero)
        {
            TELROZOCharacterPool.Instance.ReturnCharacter(hero.transform);
        }
        UnregisterBackButton();
        if (onClose != null) {

            onClose();
        }
        onClose = null;
        CancelInvoke();
        StopAllCoroutines();
        stats_left_obj.localPosition = new Vector3(-583.6f, 283, 0);
        stats_right_obj.localPosition = new Vector3(700, 283, 0);
        header_obj.localPosition = new Vector3(7, 765, 0);
        parchment_obj.localPosition = new Vector3(0, -999, 0);

        Inventory.SaveInventory();
        TELROZOEvents.OnMysteryGiftClosed();
        gameObject.SetActive(false);
        BackButtonScanner.current_focus = PreviousFocus;
        // With the timer shown, a player never prompted is asked for permission (still subject to
        // show_notification_prompt); otherwise notifications are scheduled.
        if (show_timer)
        {
            if (Inventory.NotificationPrompt < 1)
            {
                RequestNotificationPermission();
            }
            else
            {
                ScheduleNotification();
            }
        }
    }

    /// <summary>
    /// Clearing the static reference makes the next SpawnInstance load a fresh prefab.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
    }

    private void SetTimerText()
    {
        next_gift_text.text = string.Format(DB.COPY.map_nextmysterygift.copy, TELROZOExtensionFunctions.ConvertToTimer(timer));
        next_gift_text.characterSpacing = DTranslation.characterSpacing;
    }

    private void UpdateTimer()
    {
        if (GKSNTP.Instance && GKSNTP.Instance.isTimeAvailable)
        {
            timer = (int)(Inventory.MysteryTimer - GKSNTP.Instance.CurrentTime);
            if (timer <= 0)
            {
                timer = 0;
                CancelInvoke("UpdateTimer");
            }
            SetTimerText();
        }
    }

    /// <summary>
    /// Index 1 is reserved for the coin sprite and index 0 is the fallback when no sprite name
    /// matches, so the search starts at index 2.
    /// </summary>
    private Sprite FindGraphic(string name)
    {
        if (name == "COIN") return all_item_sprites[1];
        for (int i = 2; i < all_item_sprites.Length; i++)
        {
            if (all_item_sprites[i].name == name)
                return all_item_sprites[i];
        }

        return all_item_sprites[0];
    }

    /// <summary>
    /// Coins and stat gifts are always candidates; spells need a Fireball Storm in the inventory
    /// and weapons need the Rusty Sword count check to pass. A forced item skips selection
    /// entirely.
    /// </summary>
    private void CalculateBonus()
    {
        int i = 0; //Emergency counter exit
        bool emergency_exit = false;
        List<int> availables = new List<int> {
            (int)eMysterygifts.Coins,
            (int)eMysterygifts.PositiveStat,
        };
        if (Inventory.Powerups.Int(DB.POWERUPS.FIREBALLSTORM.ID) > 0) { availables.Add((int)eMysterygifts.Spell); }
        if (Inventory.Weapons.Int(DB.WEAPONS.RUSTYSWORD.ID) >= 0) { availables.Add((int)eMysterygifts.Weapon); }

        bonus_item = force_item;
        bonus_mode = force_gift_type;
        if(force_item < 0)
        {
			// Up to 50 attempts. A successful test returns 100, so ++i gives 101 and ends the
			// loop; a failed test returns i unchanged. If the attempt at i = 49 fails, the
			// emergency flag is set and coins are awarded instead. With a forced type, every
			// attempt retries that same type, so a spell or weapon that can never be found ends in
			// coins.
			do{
				if(force_gift_type == eMysterygifts.None){
					bonus_mode = (eMysterygifts)availables[UnityEngine.Random.Range(0,availables.Count)];
				}
				i = mysteries[bonus_mode](i);
				if(i == 49)
				{
					emergency_exit = true;
				}
			}while(++i < 50);
        }
        
        if (emergency_exit)
        {
            AwardDefault();
        }else{
            AwardItems();
        }
    }

    /// <summary>
    /// The multiply and divide by 1000 cancel, so this rounds 2 + Level/50 to a whole number,
    /// multiplies by 1000 and adds 500. Level 30: 2.6 rounds to 3, giving 3500; level 100: 4,
    /// giving 4500.
    /// </summary>
    public static int GetCoins()
    {
        int coins = (int)Mathf.Round(((2+(Inventory.Level / 50f)) * 1000) / 1000)*1000 + 500;
        Debug.Log("Mystery Gift awarding " + coins);
        return coins;
    }

    private void AwardDefault()
    {
        bonus_mode = eMysterygifts.Coins;
        bonus_item = GetCoins();
        AwardItems();
    }

    /// <summary>
    /// A spell the player already has is replaced by the coin reward, so forced spells cannot be
    /// received twice.
    /// </summary>
    private void AwardASpell()
    {
        if (Inventory.FetchPowerupLevelFromInventory(DB.POWERUPS[bonus_item].ID) > 0)
        {
            AwardDefault();
            return;
        }

        item_object.SetActive(true);
        stat_object.SetActive(false);	
		item_image.sprite = FindGraphic(DB.POWERUPS[bonus_item].ID);
        item_text.characterSpacing = DTranslation.characterSpacing;
        item_text.lineSpacing = DTranslation.lineSpacing;
		item_text.text = string.Format(DB.COPY.item_unlocked_receiveitem.copy, DB.POWERUPS[bonus_item].Name);
        Inventory.Add("Powerups", 1, DB.POWERUPS[bonus_item].ID);
    }

    /// <summary>
    /// An owned weapon is replaced by the coin reward. Weapon sprites are indexed by WeaponClipId
    /// minus one, so clip IDs start at 1.
    /// </summary>
    private void AwardAWeapon()
    {
        DBTypes.WEAPONS new_weapon = DB.WEAPONS[bonus_item];
        if (Inventory.Weapons.Int(new_weapon.ID) > 0)
        {
            AwardDefault();
            return;
        }

        item_text.characterSpacing = DTranslation.characterSpacing;
        item_text.lineSpacing = DTranslation.lineSpacing;
        item_text.text = string.Format(DB.COPY.item_unlocked_receiveweapon.copy, new_weapon.Name);
        item_image.gameObject.SetActive(true);
        item_image.sprite = weapon_sprites[new_weapon.WeaponClipId - 1];
        item_image.rectTransform.sizeDelta = new Vector2(180, 261);
        item_object.SetActive(true);
        stat_object.SetActive(false);
        TELROZOExtentionWEAPONS.Unlock(new_weapon);
    }

    /// <summary>
    /// The luck message number is drawn from 1 to luckMessageCounter inclusive. The coins are
    /// granted before the text is built.
    /// </summary>
    private void AwardCoins()
    {
        string luckMessage =  DB.COPY["item_unlocked_luck_" + UnityEngine.Random.Range(1, luckMessageCounter + 1).ToString()].copy;
        Inventory.GetVirtualCurrency(this.bonus_item);
        item_text.characterSpacing = DTranslation.characterSpacing;
        item_text.text = luckMessage + "\n" + string.Format(DB.COPY.item_unlocked_receivecoins.copy, this.bonus_item);
        item_text.lineSpacing = DTranslation.lineSpacing;
        stat_object.SetActive(false);
        item_object.SetActive(true);
        item_image.sprite = FindGraphic("COIN");
        item_image.transform.localScale *= 0.6f;
    }

    /// <summary>
    /// Only the panel for the chosen stat is shown (0 HP, 1 attack, 2 defence); ShowNewStat then
    /// applies the upgrade and writes the gain.
    /// </summary>
    private void AwardAStat()
    {
        string luckMessage = DB.COPY["item_unlocked_luck_" + UnityEngine.Random.Range(1, luckMessageCounter + 1).ToString()].copy;
        this.health_object.SetActive(false);
        this.attack_object.SetActive(false);
        this.defense_object.SetActive(false);
        switch (this.bonus_item)
        {
            case 0:
                this.health_object.SetActive(true);
                break;
            case 1:
                this.attack_object.SetActive(true);
                break;
            case 2:
                this.defense_object.SetActive(true);
                break;
        }
        this.stat_object.SetActive(true);
        this.item_object.SetActive(false);

        stat_message_text.characterSpacing = DTranslation.characterSpacing;
        stat_message_text.text = luckMessage + "\n" + DB.COPY.item_unlocked_receiveupgrade.copy;
        ShowNewStat(bonus_item);
    }

    /// <summary>
    /// Candidates are powerups unlocked at the player's level. Up to 10 random draws reject any the
    /// player already holds. A hit is converted from its position in the candidate list back to its
    /// index in DB.POWERUPS. Fails, returning counter, when there is no Powerups node, no candidate
    /// or all 10 draws were owned.
    /// </summary>
    private int doSelectSpellTest(int counter)
    {
        int number = -1;
        MBS.cmlData powerup_list = Inventory.inventory.GetFirstNodeOfType("Powerups");
        if (powerup_list != null)
        {

            List<DBTypes.POWERUPS> availables = new List<DBTypes.POWERUPS>();
            for (int i = 0; i < DB.POWERUPS.Length; i++)
            {
                if (DB.POWERUPS[i].LevelRequired <= Inventory.Level)
                {
                    availables.Add(DB.POWERUPS[i]);
                }
            }
            number = -1;
            Debug.LogWarning("Available " + availables.Count);
            if (availables.Count > 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    number = UnityEngine.Random.Range(0, availables.Count);
                    if (powerup_list.Int(availables[number].ID) > 0)
                    {
                        number = -1;
                    }
                    else
                    {
                        Debug.LogWarning(number);
                        for (int j = 0; j < DB.POWERUPS.Length; j++)
                        {
                            if (DB.POWERUPS[j].ID == availables[number].ID)
                            {
                                number = j;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }
        if (number < 0)
        {
            return counter;
        }
        this.bonus_item = number;
        return 100;
    }

    /// <summary>
    /// Fails when the inventory already defines as many weapon entries as DB.WEAPONS holds (one
    /// extra entry is allowed). Index 0 of DB.WEAPONS is never offered. Owned means a non-empty
    /// inventory string for that ID. Up to 10 draws, and a hit is mapped back to its DB.WEAPONS
    /// index.
    /// </summary>
    private int doAwardWeaponTest(int counter)
    {
        if (Inventory.Weapons.defined.Count - 1 >= DB.WEAPONS.Length)
        {
            return counter;
        }
        int number = 0;
        List<DBTypes.WEAPONS> availables = new List<DBTypes.WEAPONS>();
        for (int i = 1; i < DB.WEAPONS.Length; i++)
        {
            if (DB.WEAPONS[i].LevelNeeded <= Inventory.Level)
            {
                availables.Add(DB.WEAPONS[i]);
            }
        }

        number = -1;
        for (int i = 0; i < 10 && availables.Count > 0; i++)
        {
            number = UnityEngine.Random.Range(0, availables.Count);
            if (Inventory.Weapons.String(availables[number].ID) != string.Empty)
            {
                number = -1;
            }
            else
            {
                break;
            }
        }

        if (number < 0)
        {
            return counter;
        }

        for (int i = 0; i < DB.WEAPONS.Length; i++)
        {
            if (DB.WEAPONS[i].ID == availables[number].ID)
            {
                this.bonus_item = i;
            }
        }
        return 100;
    }

    /// <summary>
    /// Coin and stat tests always succeed, so a random pick landing on either ends CalculateBonus
    /// at once.
    /// </summary>
    private int doAwardCoinsTest(int counter)
    {
        this.bonus_item = GetCoins();
        return 100;
    }

    private int doAwardStatTest(int counter)
    {

        this.bonus_item = UnityEngine.Random.Range(0, 3);
        return 100;
    }

    /// <summary>
    /// The ambient volume falls by audio_fade_speed per second; at the default 1.2, a volume of 1
    /// reaches zero in about 0.83 seconds. Then it loads the next scene, or fades back up to the
    /// saved background volume if an ambient clip was recorded.
    /// </summary>
    IEnumerator FadeAudioThenLoadLevel()
    {
        float volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        while (volume > 0)
        {
            yield return 1;
            volume -= Time.deltaTime * audio_fade_speed;
            if (volume < 0)
                volume = 0;
            TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, volume);
        }

        if (load_new_level)
        {
            SceneManager.LoadScene(level_to_Load_next.ToString());
        }
        else
        {
            if (null != original_audio_clip)
            {
                float target_vlume = Inventory.BGVolume;
                while (volume < target_vlume)
                {
                    yield return 1;
                    volume += Time.deltaTime * audio_fade_speed;
                    if (volume > target_vlume)
                        volume = target_vlume;
                    TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, volume);
                }
            }
        }
    }

    /// <summary>
    /// For stat 0, 1 or 2, stat_upgrades levels are added and the hero stat is read before and
    /// after. If the displayed stat did not rise, single levels are added until it rises by at
    /// least 1. o then holds the rise from the last step only: for example, HP 10 stays 10 after
    /// one level, the next level gives 12, so "+2" is shown.
    /// </summary>
    protected void ShowNewStat(int stat)
    {

        Color color = this.current_colour;
        def_textpro.color = color;
        att_textpro.color = color;
        hp_textpro.color = color;
        int inc = this.stat_upgrades;
        int o = 0;
        int p = 0;
        switch (stat)
        {
            case 0:
                o = TELROZOCharacterHero.HeroHP;
                Inventory.LevelHP += inc;
                p = TELROZOCharacterHero.HeroHP;
                o = p - o;
                hp_textpro.color = this.upgraded_color;
                while (o < 1)
                {
                    o = TELROZOCharacterHero.HeroHP;
                    Inventory.LevelHP += 1;
                    p = TELROZOCharacterHero.HeroHP;
                    o = p - o;
                }

                break;
            case 1:
                o = TELROZOCharacterHero.HeroAtt;
                Inventory.LevelAtt += inc;
                p = TELROZOCharacterHero.HeroAtt;
                o = p - o;
                att_textpro.color = this.upgraded_color;
                while (o < 1)
                {
                    o = TELROZOCharacterHero.HeroAtt;
                    Inventory.LevelAtt += 1;
                    p = TELROZOCharacterHero.HeroAtt;
                    o = p - o;
                }
                break;

            case 2:
                o = TELROZOCharacterHero.HeroDef;
                Inventory.LevelDef += inc;
                p = TELROZOCharacterHero.HeroDef;
                o = p - o;
                def_textpro.color = this.upgraded_color;
                while (o < 1)
                {
                    o = TELROZOCharacterHero.HeroDef;
                    Inventory.LevelDef += 1;
                    p = TELROZOCharacterHero.HeroDef;
                    o = p - o;
                }

                break;
        }

        // -1 leaves the gain label untouched.
        if (stat >= 0)
        {
            stat_text.color = this.upgraded_color;
            stat_text.outlineColor = Color.white;
            stat_text.text = string.Format("+{0}", o);

        }

        hp_textpro.text = TELROZOCharacterHero.HeroHP.ToString();
        att_textpro.text = TELROZOCharacterHero.HeroAtt.ToString();
        def_textpro.text = TELROZOCharacterHero.HeroDef.ToString();

    }

    /// <summary>
    /// Guards against a second close while the delayed close is pending; OnDestroyThis clears it.
    /// </summary>
    private bool close_clicked = false;
    public void OnCloseClicked()
    {
        if (close_clicked)
        {
            return;
        }
        close_clicked = true;

        // Focus is cleared first so BackButtonResponse cannot trigger another close during the
        // delay.
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        // Closing in the tavern is delayed by 0.25 seconds; elsewhere it happens immediately.
        if( TELROZOTavern.tavern_open)
        {
            Invoke("OnDestroyThis", 0.25f);
        }
        else
        {
            OnDestroyThis();
        }
    }
    void OnWindowLoaded(){}
    /// <summary>
    /// Focus that was active before the popup opened, restored by OnDestroyThis.
    /// </summary>
    eBackButtonFocus PreviousFocus;
    public eBackButtonFocus Focus = eBackButtonFocus.NONE;
    /// <summary>
    /// Called from SetFocus; each call adds another handler, and UnregisterBackButton removes one
    /// on close.
    /// </summary>
    public void RegisterBackButton()
    {
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }

    /// <summary>
    /// Reacts only while this popup's Focus is the current focus, so a back press meant for another
    /// menu is ignored.
    /// </summary>
    public void BackButtonResponse()
    {
        if (BackButtonScanner.current_focus == Focus)
        {
            OnCloseClicked();
        }
    }
}
