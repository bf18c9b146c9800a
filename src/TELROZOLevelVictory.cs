/*
 * Runs the end-of-level screen as a chain of states. It slides the panel in, counts the score up
 * while lighting stars, and turns leftover moves into points and coins. It then rains coins into
 * the gold counter and waits idle on a continue button, with an optional rewarded video that
 * credits the coin bonus a second time. Start must build the state machine before the delayed
 * BeginCounter call, and each state's callback moves the screen to the next one. The running
 * score, star count, static gold_bonus and the two video-ad flags are shared by the counters, the
 * coin shower and the skip path. Closing fades the ambient audio under a black overlay and then
 * loads the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GAME;
using System;
using TMPro;
using UnityEngine.SceneManagement;

//<summary>
//This script manages *everything* on both the post-level review screen, as well as the gameover screen.
//The consolidation was for ease of use, and to keep things organized and in a single place.
//</summary>
public class TELROZOLevelVictory : MonoBehaviour, IBackButton, ISuperSonicAdHander
{
    /// <summary>
    /// Normal order is SlidingIn, Countscore, ShowMovesLeft, AwardMovesLeftBonus,
    /// ShowRewardsBanner, then Idle; Close has no callback and only ends the sequence.
    /// </summary>
    protected enum eProgressState
    {
        SlidingIn,
        Countscore,
        ShowMovesLeft,
        AwardMovesLeftBonus,
        ShowRewardsBanner,
        Idle,
        Close
    }
    /// <summary>
    /// Number of coin sprites spawned per shower; gold_bonus is split evenly across them for the
    /// running tally.
    /// </summary>
    const int shower_count = 50;

    public GameObject replaykit_button;
    public Animator loot_animator, game_over_screen_animator;
    public GameObject screen_progress;
    public GameObject loot_heart_obj, loot_gold_obj, continue_button, rewards_banner_object;
    public GameObject video_rewards_object;
    public GameObject moves_left_obj;
    public TELROZOStarAward[] stars;
    /// <summary>
    /// Points added per frame by AddPoint; Start overwrites this through DetermineCounterSpeed from
    /// the level score.
    /// </summary>
    public int count_incrementer = 9;

	public TextMeshProUGUI score_text, best_score_text;

    public Text loot_gold_text;
    public Button star_screen_skip_button;
    public Sprite coin_shower_icon;



    public string coins_counter_id;



    public float post_complete_recording_delay = 1f;    //How long we wait after the star/coins/star counters are all up to display the replaykit video stuff

    public Image FadeToBlack;
    /// <summary>
    /// Static, so the coin bonus carries across instances of this screen; the move bonus adds to it
    /// and CoinShower credits it.
    /// </summary>
    public static  int gold_bonus;
    /// <summary>
    /// Counts the shower coins still in flight; UpdateGoldLootTally shows the final total when it
    /// reaches zero.
    /// </summary>
    int coins_left;
    /// <summary>
    /// Starts true; WaitBeforeStoppingRecording polls this together with counters_completed before
    /// it stops recording.
    /// </summary>
    [System.NonSerialized] public bool stars_completed = true;     //Flag for waiting for star award animation to be complete before continuing
    [System.NonSerialized] public bool counters_completed;    //Flag for waiting for star count graphic counting up animation to be complete
    int cur_points;
    int cur_loot;
    int star_count;
    int best_score;
    /// <summary>
    /// video_ad_closed gates when CoinShower may start spawning, and video_ad_success decides
    /// whether it spawns anything.
    /// </summary>
    bool video_ad_success;
    bool video_ad_closed;

    public float delay_before_countdown = .75f;
    public float golden_shower_drop_speed = .2f;
    public string coin_rain_audio = "COIN";
    public float audio_fade_speed = 0.6f;


    /// <summary>
    /// Maps each state to its callback; SetState selects a state and then runs the callback
    /// immediately.
    /// </summary>
    MBS.mbsStateMachine<eProgressState> state;
    TELROZOShamusDialogue shamus;
    bool do_coin_jiggle;

    TELROZOScreenshots screenshots_panel;
    int current_tally, bonus_per_coin;


	/// <summary>
	/// Loads the screen prefab from Resources and returns a fresh instance of it.
	/// </summary>
	public static TELROZOLevelVictory SpawnInstance(){
    	TELROZOLevelVictory new_screen = Instantiate( Resources.Load<TELROZOLevelVictory>("Screens/LevelVictory"));
    	return new_screen;
    }


    /// <summary>
    /// Hands the pooled character back through a coroutine that runs on this object; does nothing
    /// when none is held.
    /// </summary>
    void HideShamus(){
		if( null!=shamus)
			StartCoroutine(TELROZOCharacterPool.ReturnAfterScale( shamus.transform ));
    }

    void ShowShamus(){
    	shamus = TELROZOCharacterPool.Requisition( ePooledCharacters.Shamus, transform ).GetComponent<TELROZOShamusDialogue>();
    }


	/// <summary>
	/// The share button is hidden whether or not a recording exists. When one does, the share
	/// dialog opens and audio fades for it; HandleActionShareDialogFinished undoes that fade.
	/// </summary>
	public void ShareReplayKitVideo () {
        replaykit_button.gameObject.SetActive(false);
        if (ISN_Singleton<ISN_ReplayKit>.Instance.IsAvailable) {
            if (ISN_Singleton<ISN_ReplayKit>.Instance.IsRecodingAvailableToShare == true) {
                ISN_Singleton<ISN_ReplayKit>.Instance.ShowVideoShareDialog();
                TELROZOAudioLoader.FadeAudio( 3f, true);
            }
            else
            {

                IOSNativePopUpManager.showMessage(DB.COPY.error_novideo.copy, string.Empty);
                replaykit_button.gameObject.SetActive(false);            
            }
        }
    }

    void HandleActionShareDialogFinished (ReplayKitVideoShareResult res) {
		TELROZOAudioLoader.FadeAudio( 3f, false);
    }

    // Use this for initialization
    void Start () {
        //Add this screen as a callback for our back button logic
        RegisterBackButton();

        // Resets the static star-award queue so no awards left from an earlier screen are
        // replayed.
        TELROZOStarAward.queue = new List<TELROZOStarAward>();
        TELROZOStarAward.busy = false;
        // Both flags start true so the first CoinShower passes its ad wait at once and plays its
        // coins.
        video_ad_success = video_ad_closed = true;

        replaykit_button.gameObject.SetActive(false);

        // Set up event that lets us know the replay kit view controller closed
		ISN_ReplayKit.ActionShareDialogFinished += HandleActionShareDialogFinished;

        //How many star levels has this level already scored? If we beat it, record how many stars we got this time
        Inventory.UnlockLevel(TELROZOLevel.CurrentLevelInfo.ID + 1);
        // Read before counting starts; AddPointToScore and SkipTheEntireThing raise it as the new
        // score passes it.
        best_score = Inventory.LevelScore(TELROZOLevel.CurrentLevelInfo.ID);
        best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy,TELROZOExtensionFunctions.FormattedCurrency(best_score, false));


        //If our screen progression system is not turned on, lets going through moves one at a time this way
        if (!GKSGAMESTATEBASE.Instance || !GKSGAMESTATEBASE.Instance.use_level_turns_system)
            TELROZOLevel.remainingMoves = 0;

        FadeToBlack.gameObject.SetActive(false);

		star_count = cur_points = 0;

        // Every state must be registered before SetState is called, or PerformAction has no
        // callback to run.
        state = new MBS.mbsStateMachine<eProgressState>();
        state.AddState(eProgressState.SlidingIn, onSetStateSlidingIn );
        state.AddState(eProgressState.Countscore, onSetStateCountScore);
        state.AddState(eProgressState.ShowMovesLeft, onSetStateShowMovesRemaining);
        state.AddState(eProgressState.AwardMovesLeftBonus, onSetStateAwardMovesLeftBonus);
        state.AddState(eProgressState.ShowRewardsBanner, onSetStateShowRewardsBanner);
        state.AddState(eProgressState.Idle, onSetStateIdle);
        state.AddState(eProgressState.Close, null);

        HideShamus();

        game_over_screen_animator.SetBool("Open", true);

        //Quick safety, make sure we show the modal if it isn't already the match level screen that did it
        if( TELROZOModalBackground.ModalAvailble && TELROZOModalBackground.popups_active == 0) TELROZOModalBackground.EnableModal();

        // SlidingIn shows the progress panel and moves the animator's object up by 1000 units.
        SetState(eProgressState.SlidingIn);

        // Sets the per-frame increment so long and short scores both finish counting within a
        // bounded number of frames.
        DetermineCounterSpeed( TELROZOLevel.currentScore );

        //Clear any shamus
        if (null != shamus) Destroy(shamus.gameObject);

        // BeginCounter moves to Countscore after half a second; SkipTheEntireThing cancels this
        // Invoke if it runs first.
        Invoke("BeginCounter", .5f);        //We have to delay a little because the state machine must be set up properly first

        string LevelString = "Level_Complete_";
        int level_id = TELROZOLevel.CurrentLevelInfo.ID;

        // Level IDs are zero-padded to three digits, so ID 7 logs "Level_Complete_007".
        TELROZOGoogleAnalithics.LogScreen(LevelString + level_id.ToString("000"));

	}

    /// <summary>
    /// Unsubscribes the static ReplayKit event and stops both audio channels: 0 carries the score
    /// counter and 1 the coin rain.
    /// </summary>
    private void OnDestroy() {
        ISN_ReplayKit.ActionShareDialogFinished -= HandleActionShareDialogFinished;
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        TELROZOAudioLoader.Instance.StopPlaying(0);
        TELROZOAudioLoader.Instance.StopPlaying(1);
    }

    void BeginCounter() {
        SetState(eProgressState.Countscore);
    }

    public void StarSlammedDown() {

    }

    /// <summary>
    /// Every state change goes through here so the new state's callback runs in the same call.
    /// </summary>
    void SetState(eProgressState new_state) {
        state.SetState(new_state);
        state.PerformAction();
    }


    /// <summary>
    /// Polls each frame until the score count and the star animations have both finished. It then
    /// waits post_complete_recording_delay, opens the screenshots panel and stops recording.
    /// </summary>
    IEnumerator WaitBeforeStoppingRecording() {
        while (counters_completed == false || stars_completed == false) yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(post_complete_recording_delay);

        screenshots_panel = TELROZOScreenshots.SpawnInstance();
        FinishedDisplayingScreen();
    }


    /// <summary>
    /// Final resting state: progress is saved, continue is offered, and the recording wrap-up
    /// starts.
    /// </summary>
    void onSetStateIdle() {
        Inventory.SaveInventory();
        continue_button.SetActive(true);

        StartCoroutine( WaitBeforeStoppingRecording() );
    }

    /// <summary>
    /// Returns at once when ReplayKit recording is off. Otherwise recording stops, and the share
    /// button appears if ReplayKit is available.
    /// </summary>
    public void FinishedDisplayingScreen () {
        if (!GKSSLevelStart.replayKitOn)
            return;
        ISN_Singleton<ISN_ReplayKit>.Instance.StopRecording();
        if (ISN_Singleton<ISN_ReplayKit>.Instance.IsAvailable && GKSSLevelStart.replayKitOn) {
            replaykit_button.SetActive(true);
        }
    }

    void onSetStateSlidingIn() {
        screen_progress.SetActive(true);
        game_over_screen_animator.transform.Translate(0, 1000, 0);
    }

    /// <summary>
    /// The moves-left display only appears under the level-turns system, but the bonus state runs
    /// either way.
    /// </summary>
    public virtual void onSetStateShowMovesRemaining() {
        if (GKSGAMESTATEBASE.Instance && GKSGAMESTATEBASE.Instance.use_level_turns_system)
            moves_left_obj.SetActive(true);

        SetState( eProgressState.AwardMovesLeftBonus );
    }

    /// <summary>
    /// With no audio manager instance no count starts, and nothing else here moves the state on
    /// from Countscore.
    /// </summary>
    public virtual void onSetStateCountScore() {
        if (null == TELROZOAudioManager.Instance) return;
        StartCoroutine(StartScoreCountdown());
	}

    IEnumerator StartScoreCountdown() {
        yield return new WaitForSeconds(delay_before_countdown);
        StartCoroutine(AddPoint(TELROZOLevel.currentScore));
    }

    /// <summary>
    /// CountDownMovesLeft moves to ShowRewardsBanner when it finishes.
    /// </summary>
    void onSetStateAwardMovesLeftBonus() {
        StartCoroutine( CountDownMovesLeft() );
	}
	

    /// <summary>
    /// No banner work is done here; the state passes straight to Idle.
    /// </summary>
    void onSetStateShowRewardsBanner() {

        SetState( eProgressState.Idle );
    }
    /// <summary>
    /// Shows the video tutorial dialogue on the level configured for it, then clears the flag so it
    /// appears only once.
    /// </summary>
    void TestForShamus(){
            if (Inventory.ShamusFirstVideoTut && TELROZOLevel.CurrentLevelInfo.ID == DB.SHAMUSDATA[0].VideoTutorialTurn) {
                TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].AboutVideo, 0, true);
                Inventory.ShamusFirstVideoTut = false;
            }

    }
    /// <summary>
    /// The double-coins video button only shows when videos are available and the device has
    /// network reachability. The gold text is reset to "x 0" before CoinShower counts it back up.
    /// </summary>
    void doShowRewards() {
        loot_gold_obj.SetActive( true );
        if (TELROZOSuperSonic.videos_available && Application.internetReachability != NetworkReachability.NotReachable)
            video_rewards_object.SetActive(true);
        else
            video_rewards_object.SetActive(false);

        TestForShamus();

        StartCoroutine(_animateDoubler());

        loot_heart_obj.SetActive(false);        //We only support gold at this point...
        loot_gold_text.text = "x 0";
        StartCoroutine(CoinShower());
	}

    /// <summary>
    /// Each frame adds 0.2 to rate. The button tilts by sin(rate) degrees and sits at cos(rate)
    /// units off its start x, so it sways within ±1 degree and ±1 unit. When do_coin_jiggle goes
    /// false, the rotation is reset.
    /// </summary>
    IEnumerator _animateDoubler() {
        float rate = 0;
        Vector3 center = video_rewards_object.transform.localPosition;
        Vector3 euler = video_rewards_object.transform.localEulerAngles;
        do_coin_jiggle = true;
        while (do_coin_jiggle) {
            euler.z = Mathf.Sin(rate) * 1;
            yield return new WaitForEndOfFrame();
            video_rewards_object.transform.localEulerAngles = euler;
            video_rewards_object.transform.localPosition = center + new Vector3(Mathf.Cos(rate) * 1, 0f);
            rate += 0.2f;
        }
        video_rewards_object.transform.localEulerAngles = Vector3.zero;

    }

    /// <summary>
    /// Scans breaks from the top down for the highest bracket at or below source and divides by
    /// that bracket's divisor. For 5000, i stops at 2 since 1000 ≤ 5000, giving 5000 / 60 = 83 per
    /// frame, about 60 frames. For 120, i = 1 gives 4. Anything under 120 stops at i = 0 and counts
    /// by 1.
    /// </summary>
    void DetermineCounterSpeed ( int source ) {
        int [] breaks = {0, 120, 1000, 10000, 9999999};
        int [] div = { 1, 30, 60, 120, 180 };

        int i = breaks.Length;

        while (--i > 0 &&  breaks[i] > source);

        count_incrementer = (i==0)?1 : source / div[i];

    }

    /// <summary>
    /// Jumps straight to the finished screen: stops every coroutine and the pending BeginCounter,
    /// then sets score, stars, best score and rewards to their final values.
    /// </summary>
    public void SkipTheEntireThing () {
		TELROZOAudioLoader.Instance.StopPlaying(0);

        star_screen_skip_button.gameObject.SetActive(false);

        //just to be safe, let's dump all our co routines
        StopAllCoroutines();
        CancelInvoke();

        if (GKSGAMESTATEBASE.Instance && !GKSGAMESTATEBASE.Instance.use_level_turns_system)
            TELROZOLevel.remainingMoves = 0;                //If we aren't using the FEATURES.UnlockableSystem.LEVEL_TURNS system, make sure all our moves are set to 0
            

        // Calculate the remaining moves into points and coins
        int total_move_bonus = TELROZOLevel.remainingMoves * 1000;
        // Each leftover move is worth 1000, added both to the coin bonus and to the score; 3 moves
        // add 3000 to each.
        gold_bonus += total_move_bonus;

        // Set our scores to what they're going to be including the moves remaining bonus
        cur_points = TELROZOLevel.currentScore;
        cur_points += total_move_bonus;

        // Set the score text to our new value
        score_text.text = TELROZOExtensionFunctions.FormattedCurrency(cur_points, false);

        // Light up all our stars
        for (int i = star_count; i < 3; i++) {
            // Tests each remaining threshold from the current star count up to the third. With one
            // star already lit and the score at or above requirements 1 and 2, stars 1 and 2 both
            // light.
            if (cur_points >= TELROZOLevel.CurrentLevelInfo.StarRequirements[i]){
                stars[star_count].Receive();
                star_count++;
            }
        }

        // Award any additional stars if applicable.
        if (star_count > Inventory.LevelStars(TELROZOLevel.CurrentLevelInfo.ID))
            Inventory.SetLevelStars(TELROZOLevel.CurrentLevelInfo.ID, star_count);

        // Keeps whichever is higher, the stored best or this run's total including the move bonus.
        best_score = Mathf.Max(best_score, cur_points);


        // Set the final score
        best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy, TELROZOExtensionFunctions.FormattedCurrency(best_score, false));

        // Zero our move count
        TELROZOLevel.remainingMoves = 0;
        loot_gold_obj.SetActive(true);
        if (GKSGAMESTATEBASE.Instance && GKSGAMESTATEBASE.Instance.use_level_turns_system)
            moves_left_obj.SetActive(true);

        // Shows the banner in its end pose by disabling its animator and setting full scale.
        rewards_banner_object.SetActive( true );
        rewards_banner_object.GetComponent<Animator>().enabled = false;
        rewards_banner_object.transform.localScale = Vector3.one;

        if (TELROZOSuperSonic.videos_available && Application.internetReachability != NetworkReachability.NotReachable)
            video_rewards_object.SetActive(true);
        else
            video_rewards_object.SetActive(false);

        TestForShamus();

        // Starts the jiggle only if it isn't already running from an earlier doShowRewards call.
        if (!do_coin_jiggle) {
            StartCoroutine(_animateDoubler());
        }

        if (Inventory.ShamusFirstVideoTut && TELROZOLevel.CurrentLevelInfo.ID == DB.SHAMUSDATA[0].VideoTutorialTurn) {
            TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].AboutVideo, 0, true);
            Inventory.ShamusFirstVideoTut = false;
        }

        // Lets WaitBeforeStoppingRecording go ahead, since the score count was cut short.
        counters_completed = true;
        // Starts the coin shower, which credits the whole gold_bonus, move bonus included.
        doShowRewards();

        SetState(TELROZOLevelVictory.eProgressState.Idle);
    }

    /// <summary>
    /// Runs when there is no game-state instance or the level-turns system is on. Start zeroes
    /// remainingMoves when the instance is missing, so nothing is added in that case.
    /// </summary>
    IEnumerator CountDownMovesLeft() {

        if (!GKSGAMESTATEBASE.Instance || GKSGAMESTATEBASE.Instance.use_level_turns_system) {
            int remaining_moves_bonus = 0;
            yield return new WaitForSeconds(1f);
            TELROZOAudioLoader.Instance.Play(coins_counter_id, 0);

            // Post-decrement leaves remainingMoves at -1 when the loop ends, which is why it is
            // set back to 0 right after. Each pass adds 1000 points every 0.025 s.
            while (TELROZOLevel.remainingMoves-- > 0) {
                yield return new WaitForSeconds(.025f);
                remaining_moves_bonus += 1000;
                AddPointToScore(1000);
            }

            TELROZOLevel.remainingMoves = 0;
            // Unlike the skip path, these coins go straight to Inventory.Coins. The shower started
            // by AddPoint credited gold_bonus before this bonus was added to it.
            gold_bonus += remaining_moves_bonus;
            Inventory.Coins += remaining_moves_bonus;
            // The gold text is only rewritten here if the coin shower has already landed every
            // coin.
            if (coins_left == 0) loot_gold_text.text = string.Format("x {0}", gold_bonus);

            TELROZOAudioLoader.Instance.StopPlaying(0);
        }
        SetState(eProgressState.ShowRewardsBanner);
    }

    /// <summary>
    /// If level-up points are waiting, the level-up event is raised instead of leaving the scene;
    /// otherwise the screen fades out and loads the next scene.
    /// </summary>
    void ShowLevelUp() {

        if (PopupLevelup.points_available > 0) {
            //Clear any shamus
            if (null != shamus) Destroy(shamus.gameObject);


            TELROZOEvents.OnShowLevelUp();
        } else
            StartCoroutine(FadeAudioThenLoadLevel());
    }

    /// <summary>
    /// Updates score and best-score text as points arrive. Each call lights at most one star, so a
    /// jump past two thresholds lights the second on a later call.
    /// </summary>
    void AddPointToScore(int amt) {
        cur_points += amt;

        if (cur_points > best_score) {
            best_score = cur_points;
            best_score_text.text = string.Format(DB.COPY.level_complete_bestscore.copy, TELROZOExtensionFunctions.FormattedCurrency(best_score, false));
        }

        score_text.text = TELROZOExtensionFunctions.FormattedCurrency(cur_points, false);

        // Turn on stars if applicable.
        if (star_count < 3 && cur_points >= TELROZOLevel.CurrentLevelInfo.StarRequirements[star_count]) {
            stars[star_count].Receive();
            star_count++;
        }
    }

    /// <summary>
    /// Adds count_incrementer once per frame and clamps the last step to val. With val 5000 and an
    /// increment of 83, the total reaches 4980 after 60 frames. The next step would overshoot, so
    /// it is set to 5000, and AddPointToScore(0) still refreshes the text and star check.
    /// </summary>
    IEnumerator AddPoint(int val) {
        // Award in wavelets,  you've beaten the level, leave a nice smile on their face
		TELROZOAudioLoader.Instance.Play(coins_counter_id, 0);

        while (val > cur_points) {
            yield return 0;
            // Don't want to overshoot our actual target points
            if (cur_points + count_incrementer > val) {
                cur_points = val;
                AddPointToScore(0);
            } else
                AddPointToScore( count_incrementer );
        }

        counters_completed = true;

        star_screen_skip_button.gameObject.SetActive(false);

        // The rewards and coin shower start before the moves-left bonus is counted, so the shower
        // credits gold_bonus as it stands here.
        doShowRewards();

        if (star_count > Inventory.LevelStars(TELROZOLevel.CurrentLevelInfo.ID))
            Inventory.SetLevelStars(TELROZOLevel.CurrentLevelInfo.ID, star_count);


        TELROZOAudioLoader.Instance.StopPlaying(0);

        // Hands over to the moves-left display, which leads into the move bonus countdown.
        SetState( eProgressState.ShowMovesLeft );
    }

    /// <summary>
    /// Called once per landed coin. With gold_bonus 1000, each of the 50 coins adds 20, and the
    /// last one shows the exact total instead: 1000, or 2000 for the doubled version. A bonus under
    /// 50 gives 0 per coin, so the tally stays put until the last coin.
    /// </summary>
    void UpdateGoldLootTally( bool gold_bonus_version = true ) {

        coins_left--;
        if (coins_left == 0) {
            if (gold_bonus_version)
                loot_gold_text.text = string.Format("x {0}", (gold_bonus * 2));
            else
                loot_gold_text.text = string.Format("x {0}", gold_bonus);
            TELROZOAudioLoader.Instance.StopPlaying(1);
		}
        else {
            current_tally += bonus_per_coin;
            loot_gold_text.text = string.Format("x {0}", current_tally);
        }
    }

    /// <summary>
    /// The bonus is credited in full before any coin is drawn, and the doubled call credits it a
    /// second time. The coins are only visual. The doubled tally starts from gold_bonus, so it
    /// counts up from the first credit toward twice the bonus.
    /// </summary>
    IEnumerator CoinShower( bool coin_doubler=false ) {


        BackButtonScanner.current_focus = Focus;

        Inventory.Coins += gold_bonus;

        bonus_per_coin = gold_bonus / shower_count;
        current_tally = coin_doubler?gold_bonus:0;

        coins_left = shower_count;
        yield return new WaitForSeconds(.25f);

        // WatchVideo clears video_ad_closed; OnAdClosed sets it again, so a shower started for the
        // ad waits until the ad is dismissed.
        while (!video_ad_closed)        //wait until ad is done (if one was called) to play our coin animation
            yield return new WaitForEndOfFrame();

        if (video_ad_success) {

            
            TELROZOAudioLoader.Instance.Play(coin_rain_audio, 1);


            int x, count = 0, i = 0;
            // Launch the coin shower...
            do {
                // Integer Random.Range excludes its maximum, so each batch spawns 3 to 6 coins.
                x = UnityEngine.Random.Range(3, 7);

                // ...a small batch at a time
                for (count = 0; count < x; count++) {
                    GameObject go = new GameObject("GoldenShowerMist" + i);

                    go.transform.SetParent(loot_gold_obj.transform);
                    // Coins start at a random x between -80 and 525, 820 units up in the gold
                    // counter's local space, then get an extra 1 to 15 units of height.
                    go.transform.localPosition = new Vector3(  UnityEngine.Random.Range(-80f, 525f), 820f );

                    RectTransform r = go.AddComponent<RectTransform>();

                    r.sizeDelta = new Vector2(60f, 60f);

                    Image img = go.AddComponent<Image>();
                    img.rectTransform.sizeDelta = new Vector2(60f, 60f);
                    img.sprite = coin_shower_icon;

                    go.transform.Translate(0f, UnityEngine.Random.Range(1f, 15f), 0f);

                    StartCoroutine(AnimateCoinToTarget(go.transform, loot_gold_obj.transform.position, golden_shower_drop_speed, coin_doubler));

                    i++;
                    // Stops a batch early once exactly shower_count coins exist, so the tally's
                    // coin count matches coins_left.
                    if (i >= shower_count)
                        break;
                }

                yield return new WaitForSeconds(UnityEngine.Random.Range(0f, .1f));
                
            } while (i < shower_count);
        }

        // Clears both flags after the shower, so any later shower waits for a new ad response
        // before spawning.
        video_ad_closed = video_ad_success = false;

    }

    /// <summary>
    /// Eases the coin toward the target with SmoothDamp, using time as the smoothing time. Within
    /// 10 units it counts as landed, updates the tally and is destroyed.
    /// </summary>
    IEnumerator AnimateCoinToTarget(Transform source, Vector3 destination, float time, bool coin_doubler = true) {
        Vector3 velocity = Vector3.zero;
        while( Vector3.Distance( source.position, destination) > 10f ) {
            source.position = Vector3.SmoothDamp(source.position, destination, ref velocity,time);
            yield return 0;
        }

        // each animated coin that hits the target counts
        UpdateGoldLootTally( coin_doubler );

        Destroy(source.gameObject);

    }
    /// <summary>
    /// The doubler counter goes up and the button hides whether or not a video could be shown. When
    /// none is available, a dialogue explains instead.
    /// </summary>
    public void WatchVideo() {

        if (TELROZOSuperSonic.videos_available) {
            OnAdResponseSetup();
            // Clearing both flags makes the doubled CoinShower started by OnAdDisplayed wait for
            // OnAdClosed.
            video_ad_closed = video_ad_success = false;

            BackButtonScanner.current_focus = eBackButtonFocus.NONE;
            TELROZOSuperSonic.ShowRewardsVideo();
        } else
            TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].VideoDidntPlay, 0, true);


        Inventory.Doubler += 1;

        video_rewards_object.SetActive(false);

        TELROZOGoogleAnalithics.CreateGameEvent(eGALabels.Double_Coins);


    }




    /// <summary>
    /// Subscribes to the three ad outcomes. Displayed and didn't-play are removed together by
    /// OnAdCleanup; closed removes itself in OnAdClosed.
    /// </summary>
    public void OnAdResponseSetup() {
        TELROZOEvents.Instance.onAdDisplayed += OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay += OnAdDidntPlay;
        TELROZOEvents.Instance.onAdClosed += OnAdClosed;
    }

    /// <summary>
    /// A shown ad starts the second, doubled coin shower, which holds its coins until the ad
    /// closes.
    /// </summary>
    public void OnAdDisplayed() {
        OnAdCleanup();
        video_ad_success = true;
        Debug.LogWarning("video ad was successful");
        StartCoroutine(CoinShower(true));
    }

    /// <summary>
    /// Releases the coin shower's wait and gives back-button focus back to this screen.
    /// </summary>
    public void OnAdClosed() {
        Debug.LogWarning("video ad closed");
        video_ad_closed = true;
        TELROZOEvents.Instance.onAdClosed -= OnAdClosed;

        BackButtonScanner.current_focus = Focus;
        

    }

    /// <summary>
    /// Returns back-button focus and records the failure; onAdClosed stays subscribed.
    /// </summary>
    public void OnAdDidntPlay() {
        BackButtonScanner.current_focus = Focus;
        OnAdCleanup();
        video_ad_success = false;
        Debug.LogError("Add is set to available but didn't play. Most likely the user turned off his internet");
    }

    public void OnAdCleanup() {
        TELROZOEvents.Instance.onAdDisplayed -= OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay -= OnAdDidntPlay;
    }



    /// <summary>
    /// Marks the game over and goes through ShowLevelUp, which either raises the level-up event or
    /// fades out and loads the next scene. Any ReplayKit recording is stopped.
    /// </summary>
    public void OnCloseGameOverScreenClick() {
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		TELROZOAudioLoader.Instance.StopPlaying(1);

        SetState(TELROZOLevelVictory.eProgressState.Close);

        TELROZOLevel.isGameOver = true;
        SlidingWindowClosed();

		if (GKSSLevelStart.replayKitOn) {
            GKSSLevelStart.replayKitOn = false;
            ISN_Singleton<ISN_ReplayKit>.Instance.StopRecording();
        }

    }

    public void SlidingWindowClosed() {
        ShowLevelUp();
    }

    /// <summary>
    /// Unregisters the back button. It then either closes the panel and modal, or fades out and
    /// leaves the scene once the game is over.
    /// </summary>
    void CloseWindow() {
        //Remove this screen as a callback for our back button logic
        UnregisterBackButton();

        if (!TELROZOLevel.isGameOver) {
            game_over_screen_animator.SetBool("Open", false);
            TELROZOModalBackground.DisableModal();
        } else {
            //quit out entirely at this point and take us back to the main menu so we can resart
            StartCoroutine(FadeAudioThenLoadLevel());
        }
    }
    /// <summary>
    /// Fades ambient volume down by audio_fade_speed per second while the overlay's alpha rises as
    /// 1 minus volume. From volume 1 at speed 0.6 this takes about 1.7 s. If volume is already 0
    /// the overlay snaps to black.
    /// </summary>
    IEnumerator FadeAudioThenLoadLevel() {
        float volume = TELROZOAudioManager.GetVolume(eTELROZOAudioChannels.Ambient);
        Color c = new Color(0, 0, 0, 0);
        FadeToBlack.gameObject.SetActive(true);
        FadeToBlack.color = c;

		while (volume > 0) {
            yield return 1;
            volume -= (Time.deltaTime * audio_fade_speed);
            if (volume < 0)
                volume = 0;

			TELROZOAudioManager.SetVolume(eTELROZOAudioChannels.Ambient, volume);

			c.a = (1f - volume);
            FadeToBlack.color = c;
		}

		c.a = 1f;
        FadeToBlack.color = c;

        TELROZOModalBackground.DisableModal();

        TELROZOModalBackground.popups_active = 0;
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        {
            // Level IDs one below the end of LEVEL_DATA's length go to the post-last scene. With
            // 20 entries, ID 18 does so and every other ID goes to the load scene.
            if (TELROZOLevel.CurrentLevelInfo.ID == DB.LEVEL_DATA.Length - 2) {     //go to the pre-last-level screen (not including any credits levels) 
                TELROZOLevelLoader.show_text = false;
                SceneManager.LoadScene(eTELROZOLevelNames._6_PostLast.ToString());
            } else {
                SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
            }
        }

    }

    #region IBackButton implementation

	public void RegisterBackButton () {
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}

	public void UnregisterBackButton () {
        if (null != TELROZOEvents.Instance)
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
	}

    /// <summary>
    /// This screen only answers the back button while BackButtonScanner.current_focus equals this
    /// value. The ad and close paths switch focus between it and NONE.
    /// </summary>
    public eBackButtonFocus Focus;
	/// <summary>
	/// While the skip button is visible, back skips the count; after that, it closes the screen.
	/// </summary>
	public void BackButtonResponse () {
		if (BackButtonScanner.current_focus == Focus ) {
            if (star_screen_skip_button.gameObject.activeSelf) {
                SkipTheEntireThing();

            } else {
                OnCloseGameOverScreenClick();
            }

		}

	}
	#endregion
}
