/*
 * Runs the title menu: it starts background audio, loads saved settings if needed, opens options
 * or credits, and quits on back when it has back-button focus. Start subscribes ShowScene to the
 * scene-select event, and OnDestroy removes it. LoadLevel starts the fader and sets
 * ContinueToScene as its faded-out callback. ActuallyLoadTheLevel then branches on
 * Inventory.StagesUnlocked: with zero stages it waits for the ambient fade and start sound, plays
 * the intro movie and loads the game through the load scene; otherwise it raises OnSelectScene for
 * the map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour, IBackButton
{
    public AudioClip background_tune;
    public GameObject CreditsScreen;
    public eTELROZOLevelNames level_to_load;
    public eTELROZOLevelNames alt_levl_to_load;
    public string start_button_sound = "GOTOMAP";

	public mbsScreenFader fader;
	public GameObject developerMenu;
	public bool DeveloperMode;
	/// <summary>
	/// Static copy of DeveloperMode, set in Start, so it can be read without a MainMenu reference.
	/// </summary>
	public static bool __developer_mode__;
    public eBackButtonFocus Focus;

    // aparently staring the wait on the default 0.5f doesnt work and causes errors
    // doing the fade at 1.2f fade volumes faster the initial fade to black when continuing from a level
	float fade_time = 1.2f;

    static MainMenu()
	{
	}

	void Start()
    {
		__developer_mode__ = DeveloperMode;
		developerMenu.SetActive(__developer_mode__);

		Application.targetFrameRate = 60;

        // When the menu is the scene to show, it is moved to the last sibling so it draws over
        // other UI, and back-button focus goes to the menu.
        if (TELROZOLevel.load_main_menu)
        {
            this.transform.SetAsLastSibling();
            BackButtonScanner.current_focus = eBackButtonFocus.MainMenu;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // An empty BGVol setting means settings have not been loaded yet, so they are loaded
        // before Inventory.BGVolume is used for the tune.
        if (Inventory.inventory.Value("Settings", "BGVol") == string.Empty)
        {
            Inventory.LoadInventory();
        }
		if(null != background_tune)
		{
			TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Ambient,background_tune, Inventory.BGVolume, -1f);
		}
		TELROZOEvents.Instance.onSelectScene += ShowScene;

        SetMapTo(0);

        if (TELROZOLevel.auto_open_options)
        {
            Invoke("LoadOptionsPanel", 0.5f);
        }
        // Clears the one-shot flag so options open automatically only on the first Start after it
        // was set.
        TELROZOLevel.auto_open_options = false;

        RegisterBackButton();
        gameObject.SetActive(TELROZOLevel.load_main_menu);
        if (TELROZOLevel.load_main_menu)
        {
            TELROZOGoogleAnalithics.LogScreen("Title");
        }
        else
        {
            TELROZOGoogleAnalithics.LogScreen("Map");
        }
    }

    void OnDestroy()
    {
        UnregisterBackButton();
        TELROZOEvents.Instance.onSelectScene -= ShowScene;
    }

    public void ShowScene(eTELROZOLevelNames levelname)
	{
		// The menu stays active only while the menu scene is selected. The rest runs only when
		// this object's name equals the enum's name.
		gameObject.SetActive(levelname == eTELROZOLevelNames._0_MenuScene);
        if (this.name == levelname.ToString())
        {
            TELROZOLevel.load_main_menu = false;
            BackButtonScanner.current_focus = Focus;
            RegisterBackButton();
            this.transform.SetAsLastSibling();
            fader.FadeIn();
        }
	}

	public void LoadLevel()
	{
        UnregisterBackButton();

        TELROZOLevel.load_main_menu = false;
        // The scene change waits for the fader's faded-out callback, not for FadeOut to return.
        fader.onFadedOut = ContinueToScene;
        fader.FadeOut();
		// Only the first-time path fades ambient audio, because WaitForFadeEffectToBeDone waits
		// for zero volume only under the same condition.
		if(Inventory.StagesUnlocked == 0)
		{
			StartCoroutine(FadeAudio());
		}
		

		if (TELROZOAudioLoader.Instance != null)
		{
            TELROZOAudioLoader.Instance.Play(start_button_sound);
		}

        TELROZOGoogleAnalithics.LogScreen("Map");
    }


	void ContinueToScene()
	{
		StartCoroutine(ActuallyLoadTheLevel());
	}

	IEnumerator RestoreSettingsSceneView()
	{
		fader.FadeIn ();
        float target_volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        float cur_volume = 0;
        // Raises ambient volume from 0 to the current setting at fade_time units per second; for
        // example, a target of 0.6 at 1.2 per second takes about 0.5s.
        while (cur_volume < target_volume)
        {
            cur_volume += Time.deltaTime * fade_time;
            if (cur_volume > target_volume)
            {
                cur_volume = target_volume;
            }
            TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient,cur_volume);
            yield return 1;
        }
    }


	IEnumerator FadeAudio()
	{
        float cur_volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        // Lowers ambient volume to 0, clamping so it never goes negative. A start of 1 at 1.2 per
        // second takes about 0.83s.
        while (cur_volume > 0)
        {
                cur_volume -= Time.deltaTime * fade_time;
                if (cur_volume < 0)
                {
                    cur_volume = 0;
                }
                TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient,cur_volume);
                yield return 1;
        }

	}

	IEnumerator ActuallyLoadTheLevel()
    {
        yield return WaitForFadeEffectToBeDone();

        float delay_start_till = Time.time;
        // On a first play, the intro movie waits until the start sound has played through; if that
        // sound's clip is null, there is no delay.
        if (Inventory.StagesUnlocked == 0)
        {
            AudioClip start_sound = TELROZOAudioLoader.Instance.GetSelectedTrack(start_button_sound);
            if (null != start_sound)
            {
                delay_start_till = Time.time + start_sound.length;
            }
            while (Time.time < delay_start_till)
            {
                yield return 1;
            }
            Handheld.PlayFullScreenMovie("Intro_Small.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
            yield return new WaitForSeconds(0.05f);
        }

        UnregisterBackButton();

        if (Inventory.StagesUnlocked == 0)
        {
            // The load scene reads TELROZOLevelLoader.level_to_load to know which scene comes
            // next.
            TELROZOLevelLoader.level_to_load = eTELROZOLevelNames._3_GameScene;
            SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
        }
        else
        {
            BackButtonScanner.current_focus = eBackButtonFocus.Map;
            TELROZOEvents.OnSelectScene(alt_levl_to_load);
        }
        TELROZOModalBackground.DisableModal();

    }

	IEnumerator WaitForFadeEffectToBeDone(bool force=false)
	{
		if(Inventory.StagesUnlocked == 0 || force)
		{
            // Polls every frame until the ambient channel is silent; otherwise it returns at once.
            while (TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient) > 0)
            {
                yield return 1;
            }
		}
	}

	public void SetMapTo(int map)
	{
		TELROZOLevel.selected_map = map;
	}

    public void LoadOptionsPanel()
    {
        TELROZOSettingsWindow window = TELROZOSettingsWindow.SpawnInstance();
        window.transform.SetParent(this.transform, false);
        window.LoadOptionsPanel();
        //don't cover fader
        fader.transform.SetAsLastSibling();
        TELROZOGoogleAnalithics.LogScreen("Settings");
    }

	public void ShowCredits()
	{
        GameObject obj = Instantiate(CreditsScreen);

        // The credits are attached to the menu's parent, not to the menu, and are placed last so
        // they draw above it.
        obj.transform.SetParent(this.transform.parent);
        obj.transform.SetAsLastSibling();

    }

	public void EnterDeveloperMenu()
	{
		SceneManager.LoadScene("InGameDBFetching");
	}

    public void RegisterBackButton()
    {
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {

        if(null != TELROZOEvents.Instance)
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
    }
    public void BackButtonResponse()
    {
        // Back quits the app only while focus equals this menu's Focus, so screens holding focus
        // take the back press instead.
        if (BackButtonScanner.current_focus == this.Focus)
        {
            Application.Quit();
        }

    }

}
