/*
 * Shows the game-over popup for a failed level and resolves it as a revive or a give-up. On Start
 * it marks the level as over, shows the next revive message and the coin cost of continuing, and
 * slides the panel in over a modal background. The player can revive by paying coins (which opens
 * the purchase flow if paying fails), revive once per level by watching a rewarded video, or give
 * up. A revive clears TELROZOLevel.isGameOver and slides the window out. Giving up fades the
 * ambient audio and a black overlay, then loads the load scene. Static fields carry the message
 * rotation and the open flag across instances, and the video revive is finished by ad event
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using TMPro;
using GAME;
public class TELROZOLevelGameOver : MonoBehaviour, IBackButton, ISuperSonicAdHander {
	/// <summary>
	/// Loads the prefab at the Resources path Screens/GameOver and instantiates it, so Start runs
	/// on the new instance.
	/// </summary>
	public static TELROZOLevelGameOver SpawnInstance (eGameOverScreen type) {
		TELROZOLevelGameOver instance = Instantiate(Resources.Load<TELROZOLevelGameOver>("Screens/GameOver"));
		return instance;
   	}
   	public GameObject screen_lost_moves_obj;
   	public GameObject screen_lost_health_obj;
    public GameObject cash_parent_obj;
    public Transform coinshower_origin;
    public Transform coinshower_destination;
    public Button video_rewards_button;
    public Image FadeToBlack;
    public Image revive_25_image;
    public Image revive_50_image;
    public Image revive_button_image;
    public  GameObject HalfPowerObject;
	public float audio_fade_speed = 0.6f;
	/// <summary>
	/// Time.time when the window opened; played_for subtracts the level start time from it and
	/// sends the result, in whole seconds, as the value of the fail event.
	/// </summary>
	private float window_popped_up_at;
	private float played_for;
	/// <summary>
	/// Set by HideShamus; ShowShamus reactivates it only if HideShamus found one.
	/// </summary>
	TELROZOShamusDialogue shamus;
	void HideShamus()
	{
		shamus = FindObjectOfType<TELROZOShamusDialogue>();
		if(null != shamus)
		{
			shamus.gameObject.SetActive(false);
		}
	}
	void ShowShamus()
	{
		if(null != shamus)
		{
            shamus.gameObject.SetActive(true);
        }
	}
    /// <summary>
    /// True only while the once-per-level video revive is unused and the ad layer reports videos
    /// available; it drives the video button and HalfPowerObject.
    /// </summary>
    bool HalfPowerAvailable { get { return TELROZOLevel.video_revive_used == false && TELROZOSuperSonic.videos_available == true; } }
    /// <summary>
    /// One-based index of the next revive message. It is static so that successive game-over
    /// screens cycle through revive_text_1 up to revive_text_N.
    /// </summary>
    public static int reviveTextCounter = 1;

    public static bool revive_screen_open;
    public TextMeshProUGUI revive_cost, revive_message;
    public UIPanelSlide slider;
    int reviveTextsCount=0;

    public virtual void Start()
    {
        RegisterBackButton();
        BackButtonScanner.current_focus = Focus;
        revive_screen_open = true;
        window_popped_up_at = Time.time;
        played_for = window_popped_up_at - TELROZOLevel.level_starting_time;
               

        slider.onFinshSlideOut += SlidingWindowClosed;

        // Counts the copy entries whose id contains "revive_text_" to find N for the wrap below.
        for (int i=0;i< DB.COPY.Length;i++)
        {
            if(DB.COPY[i].did.IndexOf("revive_text_") != -1)
            {
                reviveTextsCount++;
            }
        }
        video_rewards_button.interactable = HalfPowerAvailable;    
        revive_button_image.gameObject.SetActive(!TELROZOLevel.video_revive_used);

        revive_message.text = DB.COPY["revive_text_" + reviveTextCounter].copy;
        revive_message.characterSpacing = DTranslation.characterSpacing;
        reviveTextCounter++;
        // Example: with 3 matching entries and a counter of 3, revive_text_3 is shown, the counter
        // becomes 4, and since 4 > 3 it resets to 1.
        if(reviveTextCounter>reviveTextsCount)
        {
            reviveTextCounter = 1;
        }
        if(!GKSGAMESTATEBASE.Instance || GKSGAMESTATEBASE.Instance.use_level_turns_system == false)
        {
            TELROZOLevel.remainingMoves = 0;
        }
        FadeToBlack.gameObject.SetActive(false);
        // Stays true until a revive succeeds; CloseWindow and OnCloseGameOverScreenClick treat
        // true as still lost.
        TELROZOLevel.isGameOver = true;

        revive_25_image.fillAmount = 0.5f;
        revive_50_image.fillAmount = 1.00f;
        // Reads the cost with false for display; Revive calls ContinueCost(true) only after a
        // payment succeeds.
        revive_cost.text = TELROZOLevel.CurrentLevelInfo.ContinueCost(false).ToString();

        {
            screen_lost_health_obj.SetActive(true);
        }

        cash_parent_obj.SetActive(true);
        HalfPowerObject.SetActive(HalfPowerAvailable);
        slider.SlideIn();

        TELROZOModalBackground.EnableModal();
        TELROZOAchievements.AwardAchievements();
        TELROZOGoogleAnalithics.LogScreen("Level_Fail_" + TELROZOLevel.CurrentLevelInfo.ID.ToString("000"));
        TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Fail, (int)played_for);
	}
    public void OnGiveUp()
    {
        CloseWindow();
    }
    /// <summary>
    /// After a revive, focus returns to gameplay and the panel slides out, with SlidingWindowClosed
    /// following. Otherwise focus goes to NONE so back presses are ignored while the fade and scene
    /// load run.
    /// </summary>
    void CloseWindow()
    {
        UnregisterBackButton();
        if(TELROZOLevel.isGameOver == false)
        {
            BackButtonScanner.current_focus = eBackButtonFocus.GamePlay;
            slider.SlideOut();
            TELROZOModalBackground.DisableModal();
        }
        else
        {
            BackButtonScanner.current_focus = eBackButtonFocus.NONE;
            StartCoroutine(FadeAudioThenLoadLevel());
        }
    } 
    public eBackButtonFocus Focus;
    /// <summary>
    /// Lowers ambient volume by audio_fade_speed per second and sets the overlay alpha to 1 -
    /// volume. Example: a volume of 0.6 at speed 0.6 takes about one second, with alpha rising from
    /// 0.4 to 1. The loop never runs if the volume is already 0.
    /// </summary>
    IEnumerator FadeAudioThenLoadLevel()
    {
        float volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        Color c = new Color(0, 0, 0, 0);
        FadeToBlack.gameObject.SetActive(true);
        FadeToBlack.color = c;
        while (volume > 0)
        {
            yield return 1;
            volume-=Time.deltaTime*audio_fade_speed;
            if(volume<0)
            {
                volume = 0;
            }
            TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, volume);
            c.a = 1 - volume;
            FadeToBlack.color = c;
        }
        c.a = 1;
        FadeToBlack.color = c;
        TELROZOModalBackground.DisableModal();
        // Clears the popup count before the scene change, since this window never closes its modal
        // normally.
        TELROZOModalBackground.popups_active = 0;
        SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
        TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Revive_Cancel, 1);
        Debug.LogWarning(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>This should still print. If you se this, delete it and rest assured");
    }
    bool play_video;
    /// <summary>
    /// Marks the video revive used before Revive runs so HalfPowerObject hides at once;
    /// OnAdDidntPlay undoes this.
    /// </summary>
    public void OnCloseGameOverScreenClickVideo()
    {
        play_video = true;
        TELROZOLevel.video_revive_used = true;
        HalfPowerObject.SetActive(HalfPowerAvailable);
        OnCloseGameOverScreenClick();
    }
    /// <summary>
    /// After a video request, a failed payment or an unavailable video, isGameOver is still true,
    /// so the early return keeps the window open.
    /// </summary>
    public void OnCloseGameOverScreenClick()
    {
        Revive();
        if (TELROZOLevel.isGameOver)
        {
            return;
        }
        if(TELROZOModalBackground.ModalAvailble)
        {
            TELROZOModalBackground.DisableModal();
        }
        CloseWindow();
    }

    /// <summary>
    /// Runs when the slide-out finishes and removes itself from the event. If hero health is still
    /// zero or less, it takes the give-up path; otherwise it destroys the window and shows the
    /// dialogue again.
    /// </summary>
    public void SlidingWindowClosed()
    {
        cash_parent_obj.SetActive(false);
        slider.onFinshSlideOut -= SlidingWindowClosed;
        if (TELROZOCharacterHero.currentHeroHealth <= 0)
        {
            StartCoroutine(FadeAudioThenLoadLevel());
        }
        else
        {
            Destroy(gameObject);
            ShowShamus();
        }
        revive_screen_open = false;
    }
    void Revive()
    {
        if(play_video == true)
        {
            play_video = false;
            if(TELROZOSuperSonic.videos_available == true)
            {
                // Handlers are subscribed before the ad is shown so that the displayed or failed
                // callback is not missed.
                OnAdResponseSetup();
                bool ad_on = TELROZOSuperSonic.ShowRewardsVideo("DefaultRewardedVideo");
                // A false return only logs; the level stays over and the window stays open.
                if (ad_on == false)
                {
                    Debug.LogError("Did not show any video");
                    /*Video didnt play for whatever reason */
                }
                else
                {
                    TELROZOAudioLoader.Instance.Play("REVIVE", 0);
                    TELROZOAchievements.ReviveByVideo();
                    TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Revive_Video, 1);
                }
            }
            else
            {
                TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].VideoDidntPlay,0);
            }
        }
        else
        {
            if(Inventory.PayOrDoIAP(TELROZOLevel.CurrentLevelInfo.ContinueCost(false)))
            {
                TELROZOLevel.CurrentLevelInfo.ContinueCost(true);
                TELROZOEvents.OnRevive(1);                
                TELROZOAudioLoader.Instance.Play("REVIVE", 0);  
                OnRevived(); 
                int current_value = ++TELROZOLevel.coin_revives;           
                TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Revive_Coins, current_value);
            }
            else
            {
                TELROZONative.LogCatWarning("Opening IAP screen from game over screen <<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                int current_value = TELROZOLevel.coin_revives;
                int label = TELROZOLevel.CurrentLevelInfo.ID;
                TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.From_Revive, current_value,label.ToString("000"));
            }
        }
    }
    void OnRevived()
    {
        TELROZOLevel.isGameOver = false;
        TELROZOEvents.OnReturnToGame();
        if (TELROZOModalBackground.ModalAvailble)
        {
            TELROZOModalBackground.DisableModal();
        }
        CloseWindow();
    }
    /// <summary>
    /// Set by OnAdDisplayed and cleared by OnAdDidntPlay; OnAdClosed revives only when it is true.
    /// </summary>
    bool video_ad_success;
    public void OnAdResponseSetup()
    {
        TELROZOEvents.Instance.onAdDisplayed += OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay += OnAdDidntPlay;
        TELROZOEvents.Instance.onAdClosed += OnAdClosed;
    }
    public void OnAdDisplayed()
    {
        OnAdCleanup();  
        video_ad_success = true;        
    }
    /// <summary>
    /// Removes only its own handler, because OnAdCleanup already removed the other two. A video
    /// revive passes 0.5 to OnRevive, where a coin revive passes 1.
    /// </summary>
    public void OnAdClosed()
    {
        Debug.LogWarning("video ad closed");
        TELROZOEvents.Instance.onAdClosed -= OnAdClosed;
        if(video_ad_success == true)
        {
            TELROZOAudioLoader.Instance.Play("REVIVE", 0);
            OnRevived();
            TELROZOEvents.OnRevive(0.5f);
        }
    }
    /// <summary>
    /// Resets video_revive_used so the player can try the video again, and shows HalfPowerObject
    /// again if videos are still available.
    /// </summary>
    public void OnAdDidntPlay()
    {
        OnAdCleanup();
        video_ad_success = false;
        TELROZOLevel.video_revive_used = false;
        HalfPowerObject.SetActive(HalfPowerAvailable);
        Debug.LogError("Ad is set to available but didn't play. Most likely the user turned off his internet");
    }
    public void OnAdCleanup()
    {
        TELROZOEvents.Instance.onAdDisplayed -= OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay -= OnAdDidntPlay;
    }

    public void RegisterBackButton()
    {
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }
    public void UnregisterBackButton()
    {
        if(TELROZOEvents.Instance != null)
        {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }
    /// <summary>
    /// Reacts only while the scanner's focus equals Focus, which Start assigned; CloseWindow moves
    /// the focus away, so later presses do not reach this screen.
    /// </summary>
    public void BackButtonResponse()
    {
        if (BackButtonScanner.current_focus == Focus)
        {
            OnGiveUp();
        }
    }
}
