/*
 * Runs the level-up screen: the player picks one stat, the screen animates its rise, then fades
 * out and loads the next scene. Start reads the hero table at the current Inventory level and at
 * that level plus points_available, giving the starting, final and gained values for attack,
 * defence and health (indexes 0, 1, 2). SelectStat adds the points to the chosen Inventory level
 * and starts _ApplyStatUpgrade. That coroutine counts the shown value up one step at a time, then
 * calls LoadNextLevel. FadeAudioThenLoadLevel fades out audio while fading in an overlay, saves
 * the inventory, ends any open dialogue and loads the next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI ;
using DBTypes;
using TMPro;

public class PopupLevelup : MonoBehaviour
{
    private const int two_seconds = 120;
	/// <summary>
	/// Static, so the count outlives this popup instance; SelectStat spends it all and resets it to
	/// 0.
	/// </summary>
	public static int points_available = 0;

	public Animator levelup_animator;
	public Animator stat_hp_animator;
	public Animator stat_att_animator;
	public Animator stat_def_animator;
	public Button[] stat_buttons;
    public TextMeshProUGUI level_text;
    public Image fadeout;

	public string level_up_panel_sound = "LEVELUP";
	public string new_stat_sound = "LEVELUPSTAT";

    public eTELROZOLevelNames level_to_Load_next = eTELROZOLevelNames._1_WorldMap;

	public TextMeshProUGUI upgrade_att_text;
	public TextMeshProUGUI upgrade_def_text;
	public TextMeshProUGUI upgrade_hp_text;

    public float audio_fade_speed = 1.2f;

	public TextMeshProUGUI att_textpro;
    public TextMeshProUGUI def_textpro;
    public TextMeshProUGUI hp_textpro;
    Color upgraded_color;
    Color current_colour;
    Color outline_colour;

    public Vector3 hero_position;

    TELROZOCharacterBase hero;

    int selected_stat;
    /// <summary>
    /// Indexed 0 attack, 1 defence, 2 health, matching SelectStat, ShowNewStat and the animator
    /// switches.
    /// </summary>
    int[] starting_stats;
    int[] final_stats;
    // gained_stats is final-starting
	int[] gained_stats;

	/// <summary>
	/// Set after the count-up finishes, so OnPulseCompleted acts only on the first pulse that ends
	/// afterwards.
	/// </summary>
	bool monitor_pulse = false;

    public static PopupLevelup SpawnInstance()
    {
        PopupLevelup popup = Instantiate(Resources.Load<PopupLevelup>("Prefabs/LevelUpScreen"));        
        return popup;
    }

	void ShowHero()
	{

        hero = TELROZOCharacterPool.Requisition(ePooledCharacters.Knight, GameObject.Find("HeroView").transform, 1f);

        // Weapon clip frame 0 stands for no equipped weapon, and the clip is hidden in that case.
        uint wp = (uint)(null != HEquipment.equipped_weapon ? HEquipment.equipped_weapon.WeaponClipId : 0);
        hero.transform.position = hero_position;
        hero.ShowInExternalScenes();
        hero.weaponClip.gotoAndStop(wp);
        hero.weaponClip.gameObject.SetActive(wp != 0);
    }

    public void LoadNextLevel()
    {
        StartCoroutine(FadeAudioThenLoadLevel());
    }

    IEnumerator FadeAudioThenLoadLevel() {
        // The hero is returned to the pool before the scene changes.
        TELROZOCharacterPool.Instance.ReturnCharacter(hero.transform);

		float volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        fadeout.gameObject.SetActive (true);
        Color c = fadeout.color;
		c.a = 0;
		while(volume >0)
		{
			yield return 1;                
			volume -= Time.deltaTime*audio_fade_speed;
			if(volume<0)
			{
				volume=0;
			}
			// Overlay alpha follows 1 minus volume, so the screen is fully covered when audio
			// reaches silence.
			c.a = 1-volume;
			fadeout.color = c;
            TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient,volume);
		}


        Inventory.SaveInventory();
		float shamus_time = Time.time + 3.5f;
		TELROZOShamusDialogue shamus= null;
		// Keeps finding and ending dialogues frame by frame until none is left, or until 3.5s have
		// passed.
		do
		{
			shamus = GameObject.FindObjectOfType<TELROZOShamusDialogue>();
			if(null != shamus)
			{
				if(false == shamus.HasEnded)
				{
					shamus.EndConversation();
				}
				yield return new WaitForEndOfFrame();
			}
		}while(shamus != null && Time.time<shamus_time);
			
        // When the current level ID equals the level table length minus 2, the post-last scene
        // loads instead of level_to_Load_next.
        if (TELROZOLevel.CurrentLevelInfo.ID == DB.LEVEL_DATA.Length - 2)
        {
            TELROZOLevelLoader.show_text = false;
            SceneManager.LoadScene(eTELROZOLevelNames._6_PostLast.ToString());
        }
        else
        {
            SceneManager.LoadScene(level_to_Load_next.ToString());
        }
    }

	IEnumerator _ApplyStatUpgrade()
	{

		TELROZOShamusDialogue shamus = GameObject.FindObjectOfType<TELROZOShamusDialogue>();
		if(null != shamus)
		{
			shamus.EndConversation();
		}
		float speed = 0;
		float max_duration = 1.0f;
		// Smaller gains use a shorter total count-up and faster pulse animators. For a gain of 10,
		// max_duration is 0.5 and each step waits 0.05s; for a gain of 3, it is 0.25, about 0.083s
		// per step; for a gain of 20, it is 1.0, giving 0.05s per step.
		if(gained_stats[selected_stat]<15)
		{
			max_duration = 0.5f;
			stat_hp_animator.speed = stat_att_animator.speed = stat_def_animator.speed = 3;
		}
		if(gained_stats[selected_stat]<5)
		{
			max_duration = 0.25f;
			stat_att_animator.speed = stat_def_animator.speed = stat_hp_animator.speed = 3;
		}

		// Start clamps gained_stats to at least 1, so this divisor is never zero. If final does
		// not exceed start, the loop below runs no steps.
		speed = max_duration/gained_stats [selected_stat];
		switch(selected_stat)
		{
		case 0:
			{
				stat_att_animator.enabled= true;
				att_textpro.color = upgraded_color;
				stat_att_animator.Play("PulseStat", 0 , 0.0f);
			}
			break;
		case 1:
			{
				stat_def_animator.enabled= true;
				def_textpro.color = upgraded_color;
				stat_def_animator.Play("PulseStat", 0 , 0.0f);
			}
			break;
		case 2:
			{
				stat_hp_animator.enabled= true;
				hp_textpro.color = upgraded_color;
				stat_hp_animator.Play("PulseStat", 0 , 0.0f);
			}
			break;
		}
		// Each step raises the shown value by one and lowers the shown gain by one, so the
		// parchment text counts down as the stat counts up.
		while(final_stats[selected_stat]>starting_stats[selected_stat])
		{
			starting_stats[selected_stat]++;
			gained_stats[selected_stat]--;
			ShowNewStat(selected_stat,starting_stats[selected_stat]);
			UpdateParchmentButtons();
			TELROZOAudioLoader.Instance.Play(new_stat_sound,0);
			yield return new WaitForSeconds(speed);
		}
		monitor_pulse = true;
        yield return new WaitForSeconds(1.2f);
		LoadNextLevel();
	}

	public void OnPulseCompleted()
	{
		// Turns off the pulsing animator for the selected stat after the count-up, leaving its
		// text in the upgraded colour.
		if(monitor_pulse)
		{
			monitor_pulse = false;
			switch(selected_stat)
			{
			case 0:
				att_textpro.color = upgraded_color;
				stat_att_animator.enabled = false;
				break;
			case 1:
				def_textpro.color = upgraded_color;
				stat_def_animator.enabled = false;
				break;
			case 2:
				hp_textpro.color = upgraded_color;
				stat_hp_animator.enabled = false;
				break;
			}
		}
	}

    public void OnWindowLoaded()
    {
        // The dialogue appears only when the popup opens over the game scene.
        if (SceneManager.GetActiveScene().name == eTELROZOLevelNames._3_GameScene.ToString())
        {
            ShowShamus();
        }
		// Stat buttons become clickable only after 0.2s.
		Invoke("EnableStatButtons",0.2f);
    }

	void EnableStatButtons()
	{
		foreach(Button btn in stat_buttons)
		{
			btn.interactable = true;
		}
	}

	public void SelectStat(int stat_index)
	{
		selected_stat = stat_index;
		switch(selected_stat)
		{
		case 0:
			// Adds every available point to the chosen stat's level, so later tables read from the
			// raised level.
			Inventory.LevelAtt +=points_available;
			break;
		case 1:
			Inventory.LevelDef +=points_available;
			break;
		case 2:
			Inventory.LevelHP +=points_available;
			break;
		}
		points_available = 0;
		StartCoroutine(_ApplyStatUpgrade());
	}

	void ShowNewStat(int stat,int value)
	{
		switch(stat)
		{
		case 0:
			att_textpro.text = value.ToString();
			break;
		case 1:
			def_textpro.text = value.ToString();
			break;
		case 2:
			hp_textpro.text = value.ToString();
			break;
		}
	}

    void Start()
    {
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        upgraded_color = UIUtilities.HexToColor("63B526");
        current_colour = UIUtilities.HexToColor("714C24");
        outline_colour = Color.white;

        att_textpro.outlineColor = outline_colour;
        def_textpro.outlineColor = outline_colour;
        hp_textpro.outlineColor = outline_colour;

        // Ensures at least one point is available, so final stats always come from a level above
        // the current one.
        if (points_available == 0)
			points_available++;

        ShowHero();

        level_text.text = string.Format(DB.COPY.level_up_level.copy, Inventory.Level);

        WEAPONS[] weaponData = DB.WEAPONS.ToArray();

        // Flags a newly unlocked weapon when any buyable weapon needs exactly the level just
        // reached.
        foreach (WEAPONS w in weaponData)
        {
            if (w.LevelNeeded == Inventory.Level)
            {
                if (w.Buyable == true)
                {

                    Debug.LogWarning("Setting NEWLYUNLOCKEDWEAPON because of " + w.ID);
                    Inventory.NewlyUnlockedWeapon = true;
                }
            }
        }

		starting_stats = new int[]{DB.HERO_LEVELS[Inventory.LevelAtt].Attack,DB.HERO_LEVELS[Inventory.LevelDef].Shield,DB.HERO_LEVELS[Inventory.LevelHP].Health};
		final_stats = new int[]{DB.HERO_LEVELS[Inventory.LevelAtt+points_available].Attack,DB.HERO_LEVELS[Inventory.LevelDef+points_available].Shield,DB.HERO_LEVELS[Inventory.LevelHP+points_available].Health};

		gained_stats = new int[]{final_stats[0]-starting_stats[0],
                                    final_stats[1]-starting_stats[1],
                                    final_stats[2]-starting_stats[2]};

        // Clamps each gain to at least 1, so the text shows at least +1 and _ApplyStatUpgrade
        // never divides by zero.
        gained_stats[0] = (gained_stats[0] < 1) ? 1 : gained_stats[0];
        gained_stats[1] = (gained_stats[1] < 1) ? 1 : gained_stats[1];
        gained_stats[2] = (gained_stats[2] < 1) ? 1 : gained_stats[2];

        UpdateParchmentButtons();
        for (int i = 0; i < starting_stats.Length; i++)
        {
            ShowNewStat(i, starting_stats[i]);

        }


		//Play the AUDIO
		TELROZOAudioLoader.Instance.Play(level_up_panel_sound, 0);

	}

	void ShowShamus()
	{
		if(Inventory.ShamusFirstLvlUp)
		{
			TELROZOShamusDialogue shamus = TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].FirstLevelUp,0,true) ;
            shamus.full_screen_advance_obj.SetActive(false);

            Inventory.ShamusFirstLvlUp = false;
		}
	}


	void UpdateParchmentButtons()
	{

        // Text is refreshed only when hero data exists; each refresh resets the stat colours and
        // reprints the remaining gains.
        if (TELROZOCharacterHero.heroData != null)
        {
            hp_textpro.color = current_colour;
            att_textpro.color = current_colour;
            def_textpro.color = current_colour;

            upgrade_att_text.text = string.Format(DB.COPY.level_up_attack.copy, gained_stats[0]);
            upgrade_def_text.text = string.Format(DB.COPY.level_up_defense.copy, gained_stats[1]);
            upgrade_hp_text.text = string.Format(DB.COPY.level_up_health.copy, gained_stats[2]);
        }
    }
}
