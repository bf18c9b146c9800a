/*
 * Runs the weapon armory screen. Start records the singleton, makes sure a weapon is equipped,
 * wires the pagination callbacks and hides the object, so ShowArmory can only be used after Start
 * has run. Opening takes back-button focus, spawns a pooled hero model and shows its stats.
 * SelectCategory builds the weapon list for the current mode, and ShowPage fills the fixed item
 * slots from it. LoadMap saves the equipped weapon, gives focus back and leaves the store.
 */
using UnityEngine;
using System;
using System.Linq;

using TMPro;
using MBS;
using System.Collections.Generic;

public class HEquipment : MonoBehaviour, IBackButton
{
	public static HEquipment Instance;
	/// <summary>
	/// Shared across screens. LoadMap persists its ID as the inventory's selected weapon.
	/// </summary>
	static public DBTypes.WEAPONS equipped_weapon;

	public TextMeshProUGUI stat_hp;
	public TextMeshProUGUI stat_att;
	public TextMeshProUGUI stat_def;

	/// <summary>
	/// equip_button is selected each time the screen opens.
	/// </summary>
	public UIEquipUpgradeSelect equip_button;
	public UIEquipUpgradeSelect upgrade_button;

	public HEquipmentItem[] items;
	public Sprite[] weapon_icons; 

	/// <summary>
	/// Weapons listed for the current mode, rebuilt by SelectCategory and read by ShowPage by
	/// index.
	/// </summary>
	List<DBTypes.WEAPONS> weapons;
	public mbsPagination pagination;
	public eTELROZOLevelNames level_to_load_alt;
	TELROZOCharacterBase hero;
	public Vector3 hero_position = new Vector3(0,100,-200);
	public eTELROZOLevelNames level_to_load = eTELROZOLevelNames._1_WorldMap;

	public eEquipmentMode state { get; set; }

	GameObject[] gaf_weapons;
	public GameObject nav_armory;

	[NonSerialized]
	public Color unchanged_color;

	[NonSerialized]
	public Color upgraded_color = Color.green;

	[NonSerialized]
	public Color downgraded_color = Color.red;

	[NonSerialized]
	public Color outline_up;

	[NonSerialized]
	public Color outline_down;

	[NonSerialized]
	public Color outline_same;

	List<DBTypes.WEAPONS> available_to_buy;


	/// <summary>
	/// Focus held before the armory opened. LoadMap restores it.
	/// </summary>
	eBackButtonFocus PreviousFocus;
	public eBackButtonFocus Focus;

	/// <summary>
	/// Sets the outline and text colours used by ShowUpdatedStats, then hides the screen until
	/// ShowArmory reactivates it.
	/// </summary>
	void Start ()
	{
		outline_up = UIUtilities.HexToColor("2D5423");
		outline_down = UIUtilities.HexToColor("FF0000");
		outline_same = UIUtilities.HexToColor("4A4941");
		unchanged_color = UIUtilities.HexToColor("ffffff");

		upgraded_color = Color.green;
		downgraded_color = Color.white;

		Instance = this;
		EquipLastUsedWeapon ();
		pagination.onClickedPage = ShowPage;
		pagination.onClickedBack = LoadMap;
		pagination.onClickedContinue = LoadNextScreen;

		weapons = new List<DBTypes.WEAPONS> ();

		state = eEquipmentMode.Equip;

		ShowUpdatedStats ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Resolves the equipped weapon from the saved ID when none is set. Weapon 0 is the fallback
	/// and is unlocked on every call.
	/// </summary>
	public static void EquipLastUsedWeapon()
	{
		if (null == equipped_weapon) {
			string last_weapon_equipped = Inventory.SelectedWeapon;
			// if passed weapon does not exist or the player does not have it, select the dumb fists
			if ( last_weapon_equipped != DB.WEAPONS[0].ID && Inventory.Weapons.Int (last_weapon_equipped) == 0)
			{
				last_weapon_equipped = DB.WEAPONS[0].ID;
			}
			equipped_weapon = DB.WEAPONS[last_weapon_equipped];
		}

		if (null == Inventory.inventory) 
		{
			Debug.LogWarning ("inventory does not exist");
		}
		DB.WEAPONS[0].Unlock ();
	}


	public static void ShowArmory()
	{
		Instance._showArmory ();
	}

	/// <summary>
	/// Each opening registers the back handler again, and LoadMap removes it.
	/// </summary>
	void _showArmory()
	{
		PreviousFocus = BackButtonScanner.current_focus;
		BackButtonScanner.current_focus = Focus;
		RegisterBackButton ( );

		gameObject.SetActive(true);

		available_to_buy = new List<DBTypes.WEAPONS> ();
		if (!Inventory.ShamusFirstLvlUp) {
			foreach (DBTypes.WEAPONS w in DB.WEAPONS) {
				if (w.Buyable && w.LevelNeeded <= Inventory.Level && Inventory.Weapons.Int(w.ID) == 0){
					available_to_buy.Add (w);
				}
			}
		}

		// Moves the screen to the last sibling position so it draws over its siblings.
		transform.SetSiblingIndex (transform.parent.childCount - 1);
		// The hero comes from the character pool, and HideHero hands it back.
		hero = TELROZOCharacterPool.Requisition(ePooledCharacters.Knight, transform, 1.0f);	
		hero.transform.position = hero_position;

		equip_button.OnSelected(true,true,false);
		ShowUpdatedStats ();

		// Tutorial checks run half a second after opening.
		Invoke ("ContinueLoading", 0.5f);

		TELROZOEvents.OnGoldUpdated (Inventory.Coins);

		TELROZOGoogleAnalithics.LogScreen ("Weapons Page");
	}

	/// <summary>
	/// Shows at most one tutorial dialogue per opening. Each flag is cleared when its dialogue is
	/// spawned, so neither repeats. The upgrade tip needs more coins than weapon 1's first upgrade
	/// cost.
	/// </summary>
	void ContinueLoading(){
		if (Inventory.ShamusFirstWeapon && (Inventory.Weapons.defined.Count == 3)) {
			Inventory.ShamusFirstWeapon = false;
			TELROZOShamusDialogue.SpawnInstance (DB.SHAMUSDATA [0].FirstWeapon, 0f, true);
		} else if (Inventory.Coins > DB.WEAPONS [1].upgradeCostAmount [0] && Inventory.ShamusFirstWUpgrade && (Inventory.Weapons.defined.Count > 2)){
			Inventory.ShamusFirstWUpgrade = false;
			TELROZOShamusDialogue.SpawnInstance (DB.SHAMUSDATA [0].UpgradeTraining, 0f, true);
		}
	}

	public void HideHero()
	{
		TELROZOCharacterPool.Instance.ReturnCharacter(hero.transform);
	}

	/// <summary>
	/// Adds the equipped weapon's bonuses to the hero's base stats and colours each stat by
	/// direction. Example: base defence 10 plus a +3 bonus shows 13 in upgraded_color with
	/// outline_up, while a -2 bonus shows 8 in downgraded_color with outline_down.
	/// </summary>
	public void ShowUpdatedStats()
	{
		int def = TELROZOCharacterHero.HeroDef;
		int att = TELROZOCharacterHero.HeroAtt;
		int hp = TELROZOCharacterHero.HeroHP;

		int def_upd = def;
		int att_upd = att;
		int hp_upd = hp;

		// With no weapon, weapon 0 is equipped and broadcast instead, and the stat texts are left
		// unchanged.
		if (null == equipped_weapon) {
			equipped_weapon = DB.WEAPONS [0];
			BroadcastMessage ("__equipPowerup", equipped_weapon);
			hero.HideWeapon (true);
		} else {
			if (!(null == equipped_weapon)) {
				def_upd += TELROZOExtentionWEAPONS.DefenseBonus (equipped_weapon, false);
				att_upd += TELROZOExtentionWEAPONS.AttackBonus (equipped_weapon, false);
				hp_upd += TELROZOExtentionWEAPONS.HealthBonus (equipped_weapon, false);
			}

			string sign_def = " ";
			string sign_att = " ";
			string sign_hp = " ";

			if (def_upd < def) {
				stat_def.outlineColor = outline_down;
				stat_def.color = downgraded_color;
			} else if (def_upd > def) {
				stat_def.outlineColor = outline_up;
				stat_def.color = upgraded_color;
			} else {
				stat_def.outlineColor = outline_same;
				stat_def.color = unchanged_color;
			}

			if (att_upd < att) {
				stat_att.outlineColor = outline_down;
				stat_att.color = downgraded_color;
			} else if (att_upd > att) {
				stat_att.outlineColor = outline_up;
				stat_att.color = upgraded_color;
			} else {
				stat_att.outlineColor = outline_same;
				stat_att.color = unchanged_color;
			}

			if (hp_upd < hp) {
				stat_hp.outlineColor = outline_down;
				stat_hp.color = downgraded_color;
			} else if (hp_upd > hp) {
				stat_hp.outlineColor = outline_up;
				stat_hp.color = upgraded_color;
			} else {
				stat_hp.color = unchanged_color;
				stat_hp.outlineColor = outline_same;
			}

			stat_def.text = sign_def + def_upd;
			stat_att.text = sign_att + att_upd;
			stat_hp.text = sign_hp + hp_upd;
		}
	}


	/// <summary>
	/// The back path out of the armory. It clears the auto-open and new-weapon flags before saving,
	/// so they do not trigger again on the map.
	/// </summary>
	void LoadMap()
	{
		// Save whatever was changed;
		TELROZOAchievements.AwardAchievements();
		UnregisterBackButton ();
		WMap.auto_open_equipment = false;
		Inventory.NewlyUnlockedWeapon = false;
		Inventory.SelectedWeapon = equipped_weapon.ID;
		Inventory.SaveInventory ();
		UIFastFadeToScene.Instance.LeaveStore(false);
		BackButtonScanner.current_focus = PreviousFocus;

		TELROZOGoogleAnalithics.CreateGameEvent (eGALabels.Weapon_Name, 1, equipped_weapon.ID, true);
	}

	void LoadNextScreen()
	{	
		// Load next scene here
		TELROZOEvents.OnSelectScene(level_to_load_alt);
	}

	/// <summary>
	/// The first weapon index on a page is page * items.Length. Example: 4 slots on page 1 show
	/// weapons 4 to 7, and slots past the list's end are hidden.
	/// </summary>
	void ShowPage(int page)
	{
		int num_item = page * items.Length;

		for (int i = 0; i < items.Length; ++i) 
		{
			int index = num_item + i;

			switch (state) 
			{
				case eEquipmentMode.Equip:
					if (index >= weapons.Count) 
					{
						items [i].gameObject.SetActive(false);
					}
					else 
					{
						items [i].gameObject.SetActive(true);
							
						items [i].item = weapons [index];
						// The buy object shows for unowned weapons, and the sell button only for
						// owned ones that are neither fists nor equipped.
						items [i].buy_obj.SetActive (!items[i].HasWeapon);
						items [i].ShowSellButton (items [i].item != DB.WEAPONS.FISTS
						                         && Inventory.Weapons.Int (items [i].item.ID) > 0
						                         && items [i].item.ID != equipped_weapon.ID);
					}
					break;

				// Upgrade mode shows only weapons the player owns, with buying and selling hidden.
				case eEquipmentMode.Upgrade:
				default:
	
					if (index >= weapons.Count)
					{
						items [i].gameObject.SetActive (false);
						continue;
					}

					if (index < weapons.Count) {
						items[i].item = weapons [index];
						items [i].gameObject.SetActive (items [i].HasWeapon);
						items [i].buy_obj.SetActive (false);
						items [i].ShowSellButton (false);
					}
					break;
			}

			// Only visible slots get their info and equipped state refreshed.
			if (items [i].gameObject.activeSelf) {
				items [i].ShowItemInfo (state);	
				items[i].__equipPowerup(equipped_weapon);	
			}
		}
	}
	// UI EQUIP/ UPGRADE BUTTON LISTENERS
	public void SetMode(eEquipmentMode target_mode)
	{
		state = target_mode;
		SelectCategory ();
	}

	/// <summary>
	/// Weapon 0 hides the hero's weapon clip. Any other weapon shows its frame.
	/// </summary>
	public void __equipPowerup (DBTypes.WEAPONS w)
	{
		hero.weaponClip.stop ();
		hero.HideWeapon (w == DB.WEAPONS [0]);
		if (w != DB.WEAPONS [0]) {
			SelectWeapon (w);
		}
	}

	public void SelectWeapon (DBTypes.WEAPONS w)
	{
		hero.weaponClip.stop ();
		hero.HideWeapon (w == DB.WEAPONS [0]);
		// The clip is stopped on the frame numbered by the weapon's WeaponClipId.
		hero.weaponClip.gotoAndStop ((uint)w.WeaponClipId);
	}


	/// <summary>
	/// Always falls back to weapon 0, whatever item is passed.
	/// </summary>
	public void __unequipPowerup (DBTypes.WEAPONS item)
	{
		hero.weaponClip.stop ();
		equipped_weapon = DB.WEAPONS [0];
		hero.HideWeapon (true);
	}

	/// <summary>
	/// Lists owned weapons in both modes. Equip mode also lists unowned buyable weapons at or below
	/// the player's level. Insert(0) puts them in reverse database order.
	/// </summary>
	public void SelectCategory()
	{
		weapons.Clear ();
		int amt = 0;

		// Insert and add already purchased weapons
		foreach(DBTypes.WEAPONS w in DB.WEAPONS)
		{
			if ( Inventory.Weapons.Int(w.ID) > 0 ||
				state == eEquipmentMode.Equip && w.Buyable && w.LevelNeeded <= Inventory.Level && Inventory.Weapons.Int(w.ID) == 0){
				weapons.Insert (0, w);
			}
		}
		amt = weapons.Count;

		if (amt > 0) {
			// Rounds the page count up. Example: 7 weapons with 3 slots gives remainder 1, then 2
			// full pages, then 3.
			int remainder = amt % items.Length;
			int pages = (amt - remainder) / items.Length;
			if (remainder > 0) {
				pages++;
			}
			pagination.__createTabs (pages);
		} else {
			pagination.__createTabs (0);
		}

		pagination.OnPageSelected (0); 
	}

	public void RegisterBackButton()
	{
		TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}

	public void UnregisterBackButton()
	{
		if (null != TELROZOEvents.Instance) {
			TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
		}
	}

	/// <summary>
	/// Acts only when the armory holds focus and no tutorial dialogue is open, so the dialogue is
	/// dismissed first.
	/// </summary>
	public void BackButtonResponse()
	{
		if (BackButtonScanner.current_focus == Focus) {
			// please return back dialog first
			TELROZOShamusDialogue dialog = FindObjectOfType<TELROZOShamusDialogue> ();
			if (null != dialog) {
				return;
			}
			LoadMap ();
		}
	}
}
