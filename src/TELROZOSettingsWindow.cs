/*
 * Runs the options popup: volume sliders, Google Play login and logout, achievements, the
 * language-select scene and the intro movie. Start saves the back-button focus, registers for back
 * presses, loads the saved volumes, moves under "PreGamePopups" if that object exists, and sets
 * the button layout from the Google Play state. OnDestroy saves the volumes, unregisters and
 * restores the earlier focus. CloseOptionsPanel only starts the closing animation.
 * SlidingWindowClosed resets the time scale and destroys the window.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TELROZOSettingsWindow : MonoBehaviour, IBackButton
{
    [Serializable]
    public class ButtonLayout
    {
        public RectTransform button_obj;
        public float y;

        /// <summary>
        /// This activates the button and sets its anchored position to x 0 and the configured y.
        /// </summary>
        public void DoLayout()
        {
            button_obj.gameObject.SetActive(true);
            button_obj.anchoredPosition = new Vector2(0, y);
        }
    }
    [Serializable]
    public class ButtonLayoutArray
    {
        public ButtonLayout[] Buttons;
        public GameObject[] exclusions;

        public void DoLayout()
        {
            // Buttons are shown first and exclusions hidden afterwards, so an object listed in
            // both ends up hidden.
            for(int i = 0;i < Buttons.Length;++i)
            {
                Buttons[i].DoLayout();
            }

            if(exclusions != null && exclusions.Length > 0)
            {
                for(int i = 0;i < exclusions.Length;++i)
                {
                    exclusions[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// These values index button_positions, so that array needs at least three entries. Only
    /// Layout4 and Layout5 are chosen in this class.
    /// </summary>
    enum eOptionsLayoutMode
    {
        Layout3         = 0,
        Layout4         = 1,
        Layout5         = 2,
    }

    /// <summary>
    /// Fade time.
    /// </summary>
    private const float fade_time = 1.2f;

    public TextMeshProUGUI version;

    public Animator animator;
    public Slider music_vol;
    public Slider sound_effects_vol;

    public mbsScreenFader fader;

    public eTELROZOLevelNames language_select_scene;

    public Localise login_text;

    [SerializeField] public ButtonLayoutArray[] button_positions;

    private bool return_to_menu = false;
    
    private eOptionsLayoutMode current_layout;

    eBackButtonFocus PreviousFocus;

    public eBackButtonFocus Focus;

    public string close_clip = "QUIT";

    public static TELROZOSettingsWindow SpawnInstance()
    {
        return Instantiate(Resources.Load<TELROZOSettingsWindow>("Prefabs/Options"));
    }

    void Start()
    {
        // The earlier focus is kept so OnDestroy can hand the back button back to it.
        PreviousFocus = BackButtonScanner.current_focus;
        if (null != version)
            version.text = " v " + TrackedBundleVersion.Current.ToString();

        if (null != fader)
        {
            fader.onFadedIn += DisableFader;
            // The fader starts hidden and hides itself again after every fade-in.
            DisableFader();
        }

        RegisterBackButton();

        music_vol.value = Inventory.BGVolume;
        sound_effects_vol.value = Inventory.SFXVolume;

        GameObject pPopups = GameObject.Find("PreGamePopups");
        if (null != pPopups)
        {
            transform.SetParent(pPopups.transform);
        }

        TELROZOEvents.Instance.onGooglePlayReady += OnGooglePlayReady;
        // Applying the current state at once lays out the buttons even if the ready event never
        // fires again.
        OnGooglePlayReady(AchievementManager.isReady);
    }

    private void OnDestroy()
    {
        Inventory.BGVolume = music_vol.value;
        Inventory.SFXVolume = sound_effects_vol.value;
        Inventory.SaveInventory();
        UnregisterBackButton();

        BackButtonScanner.current_focus = PreviousFocus;

        // At teardown the events singleton may already be gone, so it is checked first.
        if(null != TELROZOEvents.Instance)
            TELROZOEvents.Instance.onGooglePlayReady -= OnGooglePlayReady;
    }

    void OnGooglePlayReady(bool ready)
    {
        // A ready connection uses the five-button layout, and anything else uses four.
        current_layout = ready ? eOptionsLayoutMode.Layout5 : eOptionsLayoutMode.Layout4;
        login_text.SetText(ready);
        LayoutButtons();
    }

    public void AvoidRepeatedPress(GameObject obj)
    {
        Button pButton = obj.GetComponent<Button>();
        if(null != pButton)
        {            
            // The button is disabled for 0.25 s, and a second tap in that time does nothing.
            StartCoroutine(_denyRepeatedPress(pButton));
        }
    }

    IEnumerator _denyRepeatedPress(Button b)
    {
        b.interactable = false;

        yield return new WaitForSeconds(0.25f);

        b.interactable = true;
    }

    void LayoutButtons()
    {
        button_positions[(int)current_layout].DoLayout();
    }

    public void LogInOrOut()
    {
        if (AchievementManager.isReady)
        {
            SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
            // After a manual logout, auto-login is turned off.
            Inventory.autoLoginGooglePlay = false;
        }
        else
        {
            AchievementManager.DoLogin();
        }
    }

    public void ShowAchievements()
    {
        AchievementManager.ShowAchievementsAndroid();
    }

    public void LoadLanguageSelectScene()
    {
        fader.gameObject.SetActive(true);
        fader.FadeOut();
        // The one-second delay lets the fade-out play before the scene loads.
        Invoke("LoadLanguageSelectSceneDelayed", 1.0f);
    }

    public void LoadLanguageSelectSceneDelayed()
    {
        SceneManager.LoadScene(language_select_scene.ToString());
    }

    private void DisableFader()
    {
        fader.gameObject.SetActive(false);
    }

    public void OnBGVolumeChanged()
    {
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, music_vol.value);
    }

    public void OnSFXVolumeChanged()
    {
        // One slider sets both effect channels.
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Explosions, sound_effects_vol.value);
        TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Hits, sound_effects_vol.value);
    }

    public void LoadOptionsPanel()
    {
        animator.SetBool("Open", true);
        TELROZOModalBackground.EnableModal();
    }

    public void CloseOptionsPanel()
    {
        TELROZOAudioLoader.Instance.Play(close_clip);
        animator.SetBool("Open", false);
        TELROZOModalBackground.DisableModal();
    }

    //check for conditions when slideing window closes
    public void SlidingWindowClosed()
    {
        // Time scale is reset to normal before the window is destroyed.
        Time.timeScale = 1;

        if (return_to_menu)
        {
            SceneManager.LoadScene(eTELROZOLevelNames._1_WorldMap.ToString());
            TELROZOModalBackground.DisableModal();
        }

        animator.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    public void ShowIntroMovieAllowSkip()
    {
        ShowIntroMovie();
    }

    public void ShowIntroMovie()
    {
        fader.gameObject.SetActive(true);
        // Assigning with = replaces any earlier fade-out handler, so the video starts once the
        // screen is dark.
        fader.onFadedOut = ShowSettingsVideo;
        fader.FadeOut();
    }

    void ShowSettingsVideo()
    {
        StartCoroutine(JustShowtheVideo());
    }

    IEnumerator JustShowtheVideo()
    {       
        // The listener volume is saved so it can be restored after the movie.
        float listener_volume = AudioListener.volume;
        float cur_volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        // The fade starts from the ambient channel's volume and drops by fade_time * 60 (72) per
        // second. From 1.0, it reaches zero in about 0.014 s.
        while(cur_volume > 0)
        {
            cur_volume -= Time.deltaTime * fade_time * 60;
            if(cur_volume < 0)
            {
                cur_volume = 0;
            }
            AudioListener.volume = cur_volume;
            yield return new WaitForEndOfFrame();
        }
        
        Handheld.PlayFullScreenMovie("Intro_Small.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput,
                                    FullScreenMovieScalingMode.AspectFit);

        yield return new WaitForSeconds(0.05f);

        if(null != fader)
        {
            fader.FadeIn();
        }
        
        float target_volume = listener_volume;
        cur_volume = 0;

        // The volume ramps back up at 1.2 per second to the saved listener volume, so 1.0 takes
        // about 0.83 s. A saved volume of zero skips the loop.
        while(cur_volume < target_volume)
        {
            cur_volume += Time.deltaTime * fade_time;
            if(cur_volume > target_volume)
            {
                cur_volume = target_volume;
            }
            AudioListener.volume = cur_volume;
            yield return 1;
        }
    }

    public void RegisterBackButton()
    {
        BackButtonScanner.current_focus = Focus;
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        if (null != TELROZOEvents.Instance)
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
    }

    public void BackButtonResponse()
    {
        // The window responds only while it holds the back-button focus, then unregisters so a
        // second press does nothing.
        if (BackButtonScanner.current_focus == Focus)
        {
            CloseOptionsPanel();
            UnregisterBackButton();
        }
    }
}
