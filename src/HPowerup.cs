/*
 * Runs the power-up shop and its four equip slots, kept alive across scenes as a singleton. Awake
 * builds the slot elements, and the world-map copy starts hidden. _showStock reopens it and calls
 * Init, which lists owned power-ups in pages and refills the slots from the inventory's EQ0–EQ3
 * entries. Equip buys into a slot, and RemoveItemFromTheTop shifts slots down. SelectableSlot
 * tracks the last filled slot across all of these. Leaving saves the slots and stock, then Fade
 * restores back-button focus one frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using MBS;
using UnityEngine.SceneManagement;

public class HPowerup : MonoBehaviour, IBackButton
{
	public static HPowerup _instance
	{ 
		get;
		private set; 
	}

	/// <summary>
	/// Loads the shop prefab, strips the clone suffix from its name and keeps it across scene
	/// loads.
	/// </summary>
	public static HPowerup SpawnInstance ( )
	{
		_instance = Instantiate (Resources.Load<HPowerup>("Screens/Config_1_MagicSelect"));
		_instance.name = _instance.name.Replace ("(Clone)", string.Empty);
		DontDestroyOnLoad (_instance.gameObject);
	
		return _instance;
	}

	/// <summary>
	/// Index of the last filled equip slot, where -1 means none. Equip advances it, while removal
	/// and failed payments step it back.
	/// </summary>
	public static int? opened_by_slot = null;
	static int SelectableSlot;
	public static bool shop_open = false;

	public string equip_sound = "EQUIP";
	public string unequip_sound = "UNEQUIP";
	public string[] elements_audio_clips = { "ELEMENTSELECT", "ELEMENTSELECT", "ELEMENTSELECT", "ELEMENTSELECT" };
	UIPowerupElement[] elements;
	public UIPowerupElement elements_prefab;
	public GameObject element_parent;
	public GameObject powerup_item_parent;
	public GameObject block_all;
	public GameObject continue_button_obj;
	public mbsPagination pagination;
	public UIPowerupIcons powerup_icons;
	[NonSerialized]
	public SSPowerupSelect[] powerup_item_view;
	public GameObject back_button;
	public GameObject scene_root;
	public PaginationPage pagination_prefab;
	List<DBTypes.POWERUPS> powerups;

	TELROZOShamusDialogue shamus;
	public eTELROZOLevelNames level_to_load = eTELROZOLevelNames._1_WorldMap;
	/// <summary>
	/// Stock count per equipped power-up at load time, filled by LoadPowerupsFromInventory.
	/// </summary>
	Dictionary<DBTypes.POWERUPS, int> started_with;

	eBackButtonFocus PreviousFocus;
	public eBackButtonFocus Focus;

	/// <summary>
	/// A second instance destroys itself so only one shop survives scene loads. The four slot
	/// elements are created once here.
	/// </summary>
	void Awake ()
	{
		if (null != _instance && _instance != this) {
			Destroy (gameObject);
			return;
		} else {
			_instance = this;
			DontDestroyOnLoad (gameObject);
		}

		elements = new UIPowerupElement[4];

		int element_id = 0;
		for (int i = 0; i < 4; i++) {
			elements[element_id] = UIPowerupElement.SpawnInstance (element_id,this,element_parent.transform);
			element_id++;
		}

		pagination.show_back_button = true;
		if (SceneManager.GetActiveScene ().name == eTELROZOLevelNames._1_WorldMap.ToString ()) {
			SelectableSlot = -1;
			pagination.show_continue_button = true;
			gameObject.SetActive (false);
		} else {
			pagination.show_continue_button = false;
		}
	}

	void Start()
	{
		block_all.SetActive (false);

	}

	/// <summary>
	/// Item views are built only on the first enable. The pagination handlers are added here and
	/// removed in OnDisable, so they do not stack across enable cycles.
	/// </summary>
	void OnEnable()
	{
		if (null == powerup_item_view) 
		{
			powerup_item_view = new SSPowerupSelect[4];
			for (int i = 0; i < 4; i++) {
				SSPowerupSelect power = Instantiate (Resources.Load<SSPowerupSelect> ("Prefabs/PowerupSelectPrefab"));
				power.element_group = this;
				powerup_item_view [i] = power;
				power.transform.SetParent (powerup_item_parent.transform);
			}
		}
		pagination.onClickedBack += OnBackButtonPressed;
		pagination.onClickedContinue += OnContinuePressed;
		pagination.onClickedPage += ShowPage;

		RegisterBackButton ();

		// Taking focus is delayed, and SetFocus skips it if the screen has been deactivated in the
		// meantime.
		Invoke ("SetFocus",0.05f);
	}

	void SetFocus()
	{
		if (gameObject.activeSelf) {
			PreviousFocus = BackButtonScanner.current_focus;
			BackButtonScanner.current_focus = Focus;	
		}
	}

	void OnDisable()
	{
		pagination.onClickedBack -= OnBackButtonPressed;
		pagination.onClickedContinue -= OnContinuePressed;
		pagination.onClickedPage -= ShowPage;

		UnregisterBackButton ();
	}

	void OnDestroy()
	{
		if (null != _instance && _instance == this) {
			_instance = null;
			UnregisterBackButton (); 
		}
	}

	/// <summary>
	/// Lists every inventory power-up key except "id", newest key first. It then makes
	/// ceil(count/4) pages: 9 power-ups gives remainder 1, then 2 full pages, then 3. Slots are
	/// filled from the saved loadout and the rest are cleared.
	/// </summary>
	public void Init()
	{
		powerups = new List<DBTypes.POWERUPS>();	

		if (Inventory.Powerups.defined.Count > 1) {
			foreach (string id in Inventory.Powerups.Keys) {
				if (id != "id") {
					powerups.Insert (0, DB.POWERUPS [id]);	
				}
			}
		}

		int amt = powerups.Count;
		int remainder = amt % 4;
		int pages = (amt - remainder) / 4;
		if (remainder > 0) {
			pages++;
		}

		pagination.__createTabs (pages);
		pagination.OnPageSelected (0);

		DBTypes.POWERUPS[] loaded_powerups = LoadPowerupsFromInventory ();
		if (null != loaded_powerups) {
			for (int i = 0; i < loaded_powerups.Length; ++i) {
				elements [i].SetSelected (true, powerup_icons.FetchSprite (loaded_powerups [i]), loaded_powerups [i]);
			}
		}

		int readjustment = (null != loaded_powerups) ? loaded_powerups.Length : 0;
		// Example: 2 loaded power-ups fill slots 0 and 1 and set SelectableSlot to 1, so the next
		// new purchase goes to slot 2.
		SelectableSlot = readjustment - 1;
		for (int i = readjustment; i < 4; i++) 
		{
			elements [i].SetSelected (false, null, null);
		}
	}

	public void ForceContinue ()
	{
		block_all.SetActive (true);
		continue_button_obj.SetActive (true);
	}

	public void PrintEquippedElements ( string prefix )
	{
		for (int i = 0; i < 4; ++i) 
		{	
			if(null != elements)
				Debug.LogWarning ( prefix + ": "+ i + " element " + (null != elements[i].powerup ? elements[i].powerup.ID : "none" ));
		}
	}

	/// <summary>
	/// Saves the equipped slots when elements exist, or clears all four saved slots otherwise. The
	/// screen is disabled only when leaving from the game scene.
	/// </summary>
	public void OnBackButtonPressed()
	{
		// Player has gone to the shop and purchased potions
		if(null != elements )
		{
			SaveStockToInventory ();
		} 
		else 
		{
			for (int i = 0; i < 4; ++i)
				Inventory.ClearPowerupSlot (i);
		}
		Inventory.SaveInventory ();

		Fade (PlayingGame);
		if (null != UIFastFadeToScene.Instance) {
			UIFastFadeToScene.Instance.LeaveStore (!PlayingGame);
		}
	}

	bool PlayingGame {
		get {
			return SceneManager.GetActiveScene ().name == eTELROZOLevelNames._3_GameScene.ToString ();
		}
	}

	/// <summary>
	/// Reads saved slot IDs EQ0–EQ3, skipping empty ones. IDs with zero stock are removed from the
	/// saved data. Returns null rather than an empty array when nothing remains, and needs
	/// _instance to exist.
	/// </summary>
	public static DBTypes.POWERUPS[] LoadPowerupsFromInventory ()
	{
		cmlData data = Inventory.inventory.GetFirstNodeOfType ("Data");
		List<DBTypes.POWERUPS> ret = new List<DBTypes.POWERUPS> ();

		_instance.started_with = new Dictionary<DBTypes.POWERUPS, int> ();

		for (int i = 0; i < 4; i++) 
		{
			string id = data.String ("EQ" + i);
			if(id == string.Empty ){
				continue;
			}

			if (Inventory.Stock.Int (id) == 0) {
				data.Remove ("EQ" + i);
			} else {
				_instance.started_with [DB.POWERUPS [id]] = Inventory.Stock.Int (id);
				ret.Add (DB.POWERUPS [id]);
			}
		}

		if (ret.Count == 0) {
			return null;
		}

		DBTypes.POWERUPS[] powerups = new DBTypes.POWERUPS[ret.Count];
		ret.CopyTo (powerups);

		return powerups;
	}

	/// <summary>
	/// Writes each filled slot's ID to EQn and removes EQn for empty slots. Stock entries for
	/// power-ups not in any slot are then removed.
	/// </summary>
	void SaveStockToInventory ()
	{
		string[] all_elements = Inventory.Stock.Keys;
		List<string> saved_up = new List<string> ();

		cmlData data = Inventory.inventory.GetFirstNodeOfType ("Data");
		for (int i = 0; i < 4; i++) {
			if (elements [i].powerup != null) {
				saved_up.Add (elements[i].powerup.ID);
				data.Set ("EQ"+i, elements [i].powerup.ID);
			} else {
				data.Remove ("EQ"+i);
			}
		}

		if (null != all_elements) {
			foreach (string id in all_elements) {
				if (!saved_up.Contains (id)) {
					Inventory.Stock.Remove (id);
				}
			}
		}
	}

	/// <summary>
	/// Starts the game scene and clears back-button focus, so no handler reacts while the scene
	/// changes.
	/// </summary>
	public void OnContinuePressed()
	{
		WMap.auto_open_map = -1;
		Fade (false);
		BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		TELROZOLevelLoader.level_to_load = eTELROZOLevelNames._3_GameScene;
		SaveStockToInventory ();
		UIFastFadeToScene.Instance.LeaveStore(false); 
	}

	public static void ShowStock()
	{
		_instance._showStock ();
	}

	/// <summary>
	/// Outside the game scene the tutorial runs at most four times, guided by
	/// ShamusPowerupGuidance. During it the back button is hidden and Focus is set to NONE, so
	/// BackButtonResponse ignores back presses. The text shown is that of the power-up at key index
	/// 1.
	/// </summary>
	void _showStock()
	{
		gameObject.SetActive (true);
		int target_index = -(PlayingGame ? 2 : 1);
		scene_root.transform.SetSiblingIndex (target_index);
		TELROZOEvents.OnGoldUpdated (Inventory.Coins);

		if (Inventory.NewlyUnlockedPowerup) {
			Inventory.NewlyUnlockedPowerup = false;
		}

		Init ();

		if (!PlayingGame) {
			int stock_warnings = Inventory.ShamusPowerupGuidance;
			if ((Inventory.Powerups.defined.Count > stock_warnings + 1) && stock_warnings < 4) {
				Focus = eBackButtonFocus.NONE;
				back_button.SetActive (false);
				DBTypes.POWERUPS power_up = DB.POWERUPS [Inventory.Powerups.Keys [1]];
				shamus = FindObjectOfType<TELROZOShamusDialogue> ();
				if (null == shamus) {
					shamus = TELROZOShamusDialogue.SpawnInstance (power_up.TutorialText, 0f, true);
				} else {
					shamus.Speak (power_up.TutorialText);
				}
				Inventory.ShamusPowerupGuidance = stock_warnings + 1;
			}
		}

	}
	/// <summary>
	/// Reuses a slot already holding p. Otherwise it claims the next slot if fewer than four are
	/// filled. Example: with SelectableSlot 1, a new power-up targets slot 2, and a failed payment
	/// steps the counter back to 1.
	/// </summary>
	public void Equip(DBTypes.POWERUPS p, Sprite sprite)
	{
		int target_slot = -1;

		for (int i = 0; i < 4; i++) {
			if (elements [i].powerup == p) {
				target_slot = i;
				break;
			}
		}

		if (target_slot < 0 && SelectableSlot < 3) {
			target_slot = ++SelectableSlot;
		}

		if (target_slot < 0) {
			return;
		}

		if (!Inventory.PayOrDoIAP (p.Cost () )) {
			if (elements [target_slot].powerup != p) SelectableSlot -= 1;
			TELROZOGoogleAnalithics.CreateIAPEvent (eGALabels.From_Powerup_NAME, 1, p.ID, string.Empty);
			return;
		}

		if (elements [target_slot].selectable) {
			elements [target_slot].SetSelected (true, sprite, p);
		}
			
		elements[target_slot].BuyOneItem ();
		elements[target_slot].RefreshCoins ();

		TELROZOAudioLoader.Instance.Play (equip_sound);
	}
	// This is called when the hero has fully purchased all the quantities of a given power up from the marker
	public void RemoveItemFromTheTop ( int index )
	{
		if (index < 3) {
			for (int i = index + 1; i < 4; i++) {				
				if (i == 3) {
					if (!elements [i].selectable) {
						elements [i - 1].SetSelected (true, elements [i].icon.sprite, elements [i].powerup);

					} else if (elements [i].powerup == null) {
						elements [i - 1].SetSelected (false, null, null);
					}

					elements [i].SetSelected (false, null, null);
					break;
				} else {
					if (elements [i].selectable) {
						elements [i - 1].SetSelected (false, null, null);
						break;
					} else {
						elements [i - 1].SetSelected (true, elements [i].icon.sprite, elements [i].powerup);
						elements [i].powerup = null;
						elements [i].icon.sprite = null;
						elements [i].description.text = string.Empty;
						elements [i].counter.text = "0";
						elements [i].selectable = true;
					}
				}

			}
		} else {
			if (!elements [index].selectable) {
				elements [index].SetSelected (false, null, null);
			}
		}
		SelectableSlot -= 1;
		PrintEquippedElements ("OnRemoveFromTop");
	}

	public void Fade(bool and_disable = false)
	{
		StartCoroutine (_fade(and_disable));
	}

	/// <summary>
	/// Waits one frame, then restores the earlier focus, marks the shop closed, optionally disables
	/// it and raises the store-closed event.
	/// </summary>
	IEnumerator _fade( bool and_disable = false )
	{
		yield return 1;
		BackButtonScanner.current_focus = PreviousFocus;

		shop_open = false;
		if ( and_disable ) gameObject.SetActive(false);

		TELROZOEvents.OnStoreClosed();
	}

	/// <summary>
	/// Power-up views show four per page. Example: 6 power-ups on page 1 fill views 0 and 1 with
	/// items 4 and 5 and hide views 2 and 3.
	/// </summary>
	void ShowPage(int page)
	{
		int amt = 4;
		int num_item = page * amt;
		// If the views were not built in OnEnable, any existing ones are found in the scene.
		if (null == powerup_item_view) {
			powerup_item_view = new SSPowerupSelect[4];
			powerup_item_view = FindObjectsOfType<SSPowerupSelect> ();
		}
		for (int i = 0; i < 4; i++) {
			if (i + num_item >= powerups.Count) {
				powerup_item_view [i].gameObject.SetActive (false);
			} else {
				powerup_item_view [i].gameObject.SetActive (true);
				powerup_item_view [i].ShowPowerupInfo(powerups [num_item + i]);
			}
		}		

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

	public void BackButtonResponse()
	{
		// Ignored while Focus is NONE, such as during the tutorial, or while a dialogue is open.
		if (BackButtonScanner.current_focus == Focus && Focus != eBackButtonFocus.NONE) {
			TELROZOShamusDialogue dialog = FindObjectOfType<TELROZOShamusDialogue> ();
			if (null != dialog) {
				return;
			}
			if (PlayingGame) {
				OnBackButtonPressed ();
			} else {
				OnBackButtonPressed ();
			}
		}
	}


}
