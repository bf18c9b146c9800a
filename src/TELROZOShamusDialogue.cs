/*
 * Runs a scripted tutorial overlay in which a pooled character speaks dialogue turns in a speech
 * bubble while an arrow and a hand point at UI elements and grid tiles. SpawnInstance replaces any
 * existing overlay with a fresh prefab copy. Start then loads the character, builds the bubble and
 * starts the dialogue at starting_turn. Game events (chain reaction start, hero attack completed,
 * tile destruction) and clicks move the conversation on with Speak(-3). The methods in the Command
 * outputs region take cmlData fields and drive the arrow, hand, tile fading, popups and rewarded
 * videos. When the dialogue ends, the bubble closes, the character scales back into its pool and
 * the object destroys itself, resetting the static tutorial_active flag shared with other code.
 */
using MBS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GAF;

/// <summary>
/// Relies on inherited dialogue members such as Speak, StartDialogue, HasEnded, CurrentText,
/// CurrentLine, WhoIsSpeaking, TextReplace, OnDialogueEnded and OnSpeakEnd, none of which is
/// declared here.
/// </summary>
public class TELROZOShamusDialogue : UDEA, ISuperSonicAdHander {
    public Transform arrow;
    public Transform hand;
    public GameObject full_screen_advance_obj;

    /// <summary>
    /// The turn that Start passes to StartDialogue; SpawnInstance overwrites it before Start runs.
    /// </summary>
    public int starting_turn = 50;

    /// <summary>
    /// Set true on spawn and each time the dialogue is advanced with Speak(-3), and reset to false
    /// in OnDestroy.
    /// </summary>
    public static bool tutorial_active = false;

    /// <summary>
    /// Starts at DB.GAMEDATA[0].MinTiles; HandSlide raises it to the slide path length when that is
    /// longer, e.g. MinTiles 3 and tiles "a|b|c|d|e" give 5.
    /// </summary>
    public static int required_chain_length = DB.GAMEDATA[0].MinTiles; //MIN_NEXT

    /// <summary>
    /// Assigned in Start and cleared in OnDestroy; Start destroys any other overlay so that only
    /// one stays alive.
    /// </summary>
    public static TELROZOShamusDialogue Instance = null;
    public GameObject Shamus_parent;
    public string shamus_start_sound = "SHAMUSSTART";
    public string shamus_done_sound = "SHAMUSDONE";

    [NonSerialized]
    public TELROZOCharacterBase shamus;

    [NonSerialized]
    public TELROZOGenericBubble bubble;

    /// <summary>
    /// Loop condition for SlideHand; clearing it ends the slide on that coroutine's next frame.
    /// </summary>
    private bool hand_sliding = false;

    /// <summary>
    /// Loop condition for _HandBounce; PointArrow, HandSlide and HideHand clear it to stop a
    /// running bounce.
    /// </summary>
    private bool hand_bouncing = false;
    public float hand_bounce_height = 35f;

    /// <summary>
    /// World positions of the tiles that HandSlide resolves, which SlideHand walks through in
    /// order.
    /// </summary>
    private List<Vector3> slide_path;

    public float slide_speed;

    /// <summary>
    /// Non-null only while PointArrowAtMovingTarget should run; the coroutine also treats it as its
    /// loop condition, so nulling it ends tracking.
    /// </summary>
    private Transform PointerToMovingTarget;
    private Coroutine pointer_coroutine;

    //to allow the arrow to be on top of the hugepictures
    public GameObject top_blocker;

    [NonSerialized]
    public UIEquipRustyBlade rusty;

    /// <summary>
    /// Subtracted from the y of every position PointArrow computes, and used as the negative y
    /// offset when tracking a moving target.
    /// </summary>
    public float arrow_y_offset = 200;

    /// <summary>
    /// Set by SpawnInstance and handed to the bubble as force_offset in Start.
    /// </summary>
    private float starting_y_offset;

    /// <summary>
    /// Generation counter: each _HandBounce takes the next value, and older loops exit once it
    /// changes, so only the newest bounce moves the hand.
    /// </summary>
    private int bounce_id = 0;

    /// <summary>
    /// Loop condition for _HandFlicker.
    /// </summary>
    private bool flickering = false;

    /// <summary>
    /// When true, DestroyShamus sends OnRevertFromOverride(Active) before the overlay goes away.
    /// </summary>
    private bool revert_from_override = true;

    /// <summary>
    /// Destroys any existing overlay, after first returning its character to the pool, then
    /// instantiates the prefab and sets its fields right away so that Start sees them.
    /// DontDestroyOnLoad keeps the new overlay alive across scene loads.
    /// </summary>
    public static TELROZOShamusDialogue SpawnInstance(int turn_id, float y_offset = 0, bool revert = true)
    {
        TELROZOShamusDialogue ret = FindObjectOfType<TELROZOShamusDialogue>();
        if (null != ret)
        {
            if (null != ret.shamus)
            {
                TELROZOCharacterPool.Instance.ReturnCharacter(ret.shamus.transform);
            }
            Destroy(ret.gameObject);
        }
        ret = Instantiate(Resources.Load<TELROZOShamusDialogue>("Prefabs/ShamusGlobal"));
        ret.starting_turn = turn_id;
        ret.starting_y_offset = y_offset;
        ret.revert_from_override = revert;
        tutorial_active = true;
        DontDestroyOnLoad(ret.gameObject);
        return ret;
    }
    /// <summary>
    /// StartCoroutine(LoadShamus()) runs the coroutine up to its first yield at once, so shamus is
    /// already assigned when the bubble is built and the dialogue starts.
    /// </summary>
    void Start()
    {
        if(null != TELROZOAudioLoader.Instance)
        {
            TELROZOAudioLoader.Instance.Play(shamus_start_sound, 1);
        }
        else
        {
            Debug.LogWarning("No TELROZOAudioLoader found");
        }

        // Another live overlay means this one is newer, so every other copy is destroyed before
        // Instance points here.
        if (null != Instance)
        {
            if (Instance != this)
            {
                TELROZOShamusDialogue[] allShamii = FindObjectsOfType<TELROZOShamusDialogue>();
                if (null != allShamii && allShamii.Length > 0)
                {
                    for (int i = 0; i < allShamii.Length; i++)
                    {
                        if (allShamii[i] != this)
                        {
                            Destroy(allShamii[i].gameObject);
                        }
                    }
                }
            }
        }

        Instance = this;

        // OnDestroy removes these game-event handlers; OnDialogueEnded and OnSpeakEnd belong to
        // this object and go away with it.
        TELROZOEvents.Instance.onChainReactionStart += OnChainReactionStart;
        TELROZOEvents.Instance.onHeroAttackCompleted += OnHeroAttackCompleted;
        OnDialogueEnded += DialogueCompleted;
        OnSpeakEnd += OnTurnSpoken;

        // HideOrShow also cancels any moving-target pointer.
        HideOrShow(arrow, false);
        HideOrShow(hand, false);

        StartCoroutine(LoadShamus());

        // The bubble becomes the first child, so the arrow, hand and other children come after it
        // in sibling order.
        bubble = Instantiate(Resources.Load<TELROZOGenericBubble>("Prefabs/UniversalBubble"));
        bubble.transform.SetParent(transform);
        bubble.transform.SetAsFirstSibling();

        bubble.who = eCharacter.Shamus;
        bubble.force_offset = new Vector3(0, starting_y_offset);
        bubble.Init();
        // Text is typed only after the bubble finishes opening, through StartShowingText.
        bubble.onOpened += StartShowingText;
        StartDialogue(starting_turn);
        // Clears any text left in the bubble unless it is in the middle of teletyping.
        StopShowingText();
    }
    /// <summary>
    /// If TELROZOEvents.Instance is null, unsubscribing is skipped, and so is OnAdCleanup, which
    /// would dereference it.
    /// </summary>
    private void OnDestroy()
    {
        if (null != TELROZOAudioLoader.Instance)
        {
            TELROZOAudioLoader.Instance.Play(shamus_done_sound, 1);
        }

        Instance = null;
        tutorial_active = false;
        if (null == TELROZOEvents.Instance)
        {
            return;
        }
        TELROZOEvents.Instance.onChainReactionStart -= OnChainReactionStart;
        TELROZOEvents.Instance.onHeroAttackCompleted -= OnHeroAttackCompleted;
        TELROZOEvents.Instance.onTileDestructionStarts -= ShowNextTurn;
        OnAdCleanup();
    }

    /// <summary>
    /// Defers the next turn until tile destruction next starts; ShowNextTurn removes itself, so it
    /// fires once per call.
    /// </summary>
    private void SpeakNext()
    {
        TELROZOEvents.Instance.onTileDestructionStarts += ShowNextTurn;
    }

    void ShowNextTurn()
    {
        tutorial_active = true;
        TELROZOEvents.Instance.onTileDestructionStarts -= ShowNextTurn;
        Speak(-3);
    }

    /// <summary>
    /// The parameter is passed straight to SetActive: the default hides the blocker, and true shows
    /// it.
    /// </summary>
    public void HideTopBlocker(bool show = false)
    {
        top_blocker.SetActive(show);
    }

    /// <summary>
    /// Restores the chain length that HandSlide may have raised.
    /// </summary>
    public static void ResetChainLength()
    {
        required_chain_length = DB.GAMEDATA[0].MinTiles; //MIN_NEXT
    }

    /// <summary>
    /// Advances only while the dialogue is running and the bubble is in Done or ShowText, so clicks
    /// during opening or closing are ignored. No rusty blade may be assigned either (EnableEquip
    /// assigns one).
    /// </summary>
    public void OnAdvanceClicked()
    {
        if (!HasEnded)
        {
            if (bubble.bubblestate.CurrentState == eDialogueBubbleState.Done || bubble.bubblestate.CurrentState == eDialogueBubbleState.ShowText)
            {
                bool equip_rusty_blade = (null == rusty);
                if (equip_rusty_blade)
                {
                    tutorial_active = true;
                    Speak(-3);
                }
            }
        }
    }

    /// <summary>
    /// One-shot: _continueGameState removes itself and switches the game to PLAY_GAME when the
    /// dialogue ends.
    /// </summary>
    public void ContinueGameState()
    {
        OnDialogueEnded += _continueGameState;
    }
    void _continueGameState(object source, UDEAEvent data)
    {
        OnDialogueEnded -= _continueGameState;
        GAME.GKSGAMESTATEBASE.Instance.SetState(GAME.GameState.PLAY_GAME);
    }

    /// <summary>
    /// Negating x scale mirrors each object. The bubble is a child of this transform, so flipping
    /// both leaves its text unmirrored while its placement mirrors; AwaitClosingOfPrevious reads a
    /// negative x scale as the flipped flag.
    /// </summary>
    private void FlipShamus()
    {
        Vector3 scale = shamus.transform.localScale;
        scale.x *= -1;
        shamus.transform.localScale = scale;

        scale = transform.localScale;
        scale.x *= -1;
        this.transform.localScale = scale;

        scale = bubble.transform.localScale;
        scale.x *= -1;
        bubble.transform.localScale = scale;
    }

    /// <summary>
    /// Sets an absolute z rotation of 180 or 0 rather than toggling, so repeated calls give the
    /// same result.
    /// </summary>
    public void FlipArrow(bool flip = true)
    {
        Vector3 euler = arrow.localEulerAngles;
        euler.z = flip ? 180 : 0;
        arrow.localEulerAngles = euler;
    }

    IEnumerator _PointArrowAtPowerup(string type)
    {
        yield return new WaitForSeconds(0.25f);
        HideOrShow(arrow, true);
    }
    /// <summary>
    /// Routes through PointArrow with target "powerups" and the given type as refine, then shows
    /// the arrow again a quarter second later through the coroutine.
    /// </summary>
    public void PointArrowAtPowerup(string type)
    {
        HideOrShow(arrow, true);
        FlipArrow();
        MBS.cmlData cml = new MBS.cmlData(0);
        cml.Set("target", "powerups");
        cml.Set("refine", type);
        PointArrow(cml);
        StartCoroutine(_PointArrowAtPowerup(type));
    }


    /// <summary>
    /// DestroyShamus runs once the bubble reports it has closed.
    /// </summary>
    public void DialogueCompleted(object source, UDEAEvent data)
    {
        bubble.SetState(eDialogueBubbleState.ClosingDown);
        bubble.onClosed += DestroyShamus;
    }
    void DestroyShamus()
    {
        if (revert_from_override)
        {
            TELROZOEvents.OnRevertFromOverride(eTileActiveState.Active);
        }
        if (null != GAME.GKSGAMESTATEBASE.Instance)
        {
            GAME.GKSGAMESTATEBASE.Instance.GameIsUnderway = true;
        }

        StartCoroutine(_destroyShamus());
    }
    /// <summary>
    /// When there is a character, this waits for the pool's scale-out before destroying the
    /// overlay; without one it waits a single frame.
    /// </summary>
    public IEnumerator _destroyShamus()
    {
        if (shamus == null)
        {
            yield return null;
        }
        else
        {
            yield return StartCoroutine(TELROZOCharacterPool.ReturnAfterScale(shamus.transform));
        }
        if(gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }

    public void HideFullScreenClick()
    {
        HideOrShow(full_screen_advance_obj.transform, false);
    }
    public void EnableFullScreenClick()
    {
        HideOrShow(full_screen_advance_obj.transform, true);
    }

    /// <summary>
    /// Forwards to HPowerup and hides the full-screen advance area.
    /// </summary>
    public void ForceContinue()
    {
        HPowerup._instance.ForceContinue();
        full_screen_advance_obj.SetActive(false);
    }

    void OnChainReactionStart()
    {
        HideOrShow(hand, false);
    }
    /// <summary>
    /// Each completed hero attack moves the tutorial on while the dialogue is still running.
    /// </summary>
    void OnHeroAttackCompleted()
    {
        if (!HasEnded)
        {
            tutorial_active = true;
            Speak(-3);
        }
    }
    /// <summary>
    /// Resets tiles to Inactive first, then applies the override named by the first data field.
    /// </summary>
    public void OverrideTileFades(MBS.cmlData data)
    {
        TELROZOEvents.OnRevertFromOverride(eTileActiveState.Inactive);
        TELROZOEvents.OnOverrideTileFades(data.data[0]);
    }

    /// <summary>
    /// Guarded by PointerToMovingTarget, so StopCoroutine is called only when a tracking coroutine
    /// was registered.
    /// </summary>
    private void ClearPointerCoroutine()
    {
        if(null != PointerToMovingTarget)
        {
            PointerToMovingTarget = null;
            StopCoroutine(pointer_coroutine);
        }
    }
    /// <summary>
    /// Does nothing once the dialogue has ended; the character animates speech for 1.5 seconds only
    /// when the speaker is "SHAMUS".
    /// </summary>
    void StartShowingText()
    {
        if(HasEnded)
        {
            return;
        }
        bubble.ContinueShowingText(TextReplace(CurrentText));
        if (WhoIsSpeaking == "SHAMUS")
        {
            shamus.SpeakFor(1.5f);
        }
    }

    /// <summary>
    /// Requisitions the character under Shamus_parent at local zero on the "PreGameGafCharacters"
    /// sorting layer; all of this happens before the single yield.
    /// </summary>
    IEnumerator LoadShamus()
    {
        shamus = TELROZOCharacterPool.Requisition(ePooledCharacters.Shamus, Shamus_parent.transform, 0);
        shamus.transform.localPosition = Vector3.zero;
        shamus.gameObject.SetSortingLayer("PreGameGafCharacters");
        yield return null;
    }

    /// <summary>
    /// y = location.y + height·cos(angle) + height/2; with height 35 the hand moves between
    /// location.y − 17.5 and location.y + 52.5. The angle grows by move_speed radians per second,
    /// so speed 5 gives one cycle about every 1.26 seconds. Only the newest bounce clears
    /// hand_bouncing, so a stale loop cannot stop a newer one.
    /// </summary>
    IEnumerator _HandBounce(Vector3 location, float move_speed = 5.0f)
    {
        hand_bouncing = true;

        int this_bounce_id = ++bounce_id;

        float hand_bounce_offset = (hand_bounce_height / 2);
        float y_offset = 0f;
        float angle = 0;

        hand.transform.position = location;

        while (hand.gameObject.activeSelf && hand_bouncing && this_bounce_id == bounce_id)
        {
            y_offset = hand_bounce_height * Mathf.Cos(angle);
            hand.SetY(location.y + y_offset + hand_bounce_offset);
            angle += move_speed * Time.deltaTime;
            yield return null;
        }
        if (this_bounce_id == bounce_id)
        {
            hand_bouncing = false;
        }
    }

    /// <summary>
    /// Jumps the hand to each position in turn and wraps to the first, waiting speed seconds
    /// between jumps; it expects at least one position.
    /// </summary>
    IEnumerator _HandFlicker(float speed, List<Vector3> positions)
    {
        int index = 0;
        while(flickering)
        {
            hand.position = positions[index];
            if (index >= positions.Count - 1)
            {
                index = 0;
            }
            else
            {
                ++index;
            }
            yield return new WaitForSeconds(speed);
        }
    }

    /// <summary>
    /// Segment timing: timepos grows by speed per second and the segment ends past 0.95, so at
    /// speed 2 each tile-to-tile move takes about 0.475 seconds. The next segment starts from the
    /// exact tile position.
    /// </summary>
    IEnumerator SlideHand(float speed)
    {
        int index = -1;
        float timepos = 0;

        hand_sliding = true;
       
        while(hand_sliding)
        {
            //if we are at the end of the slide path, loop back around to index 0
            if(++index >= slide_path.Count)
            {
                index = 0;
            }
            //if this is our first tile in path, place the hand down on it
            //so we don't slide the hand from (0,0)
            if(index == 0)
            {
                // Sets index to 1, so the inner loop lerps from tile 0 to tile 1; with a single
                // tile the hand just rests on it.
                hand.transform.position = slide_path[index++];
            }
            timepos = 0;
            //Lerp over time from the tile at the current moment in the path to the next tile in the path
            while(hand_sliding)
            {
                if(index > 0 && index < slide_path.Count)
                {
                    hand.transform.position = Vector3.Lerp(slide_path[index - 1], slide_path[index], timepos);
                }
                yield return null;
                timepos += Time.deltaTime * speed;
                if (timepos > 1.0f)
                {
                    timepos = 1.0f;
                }
                if(timepos > 0.95f)
                {
                    break;
                }
            }
        }
        hand_sliding = false;
    }

    /// <summary>
    /// Each frame the arrow takes the alpha of the first Image under the target (inactive ones
    /// included) and follows the target when it moves. Tracking stops after 10 seconds without
    /// movement or when PointerToMovingTarget is cleared; the target must have an Image.
    /// </summary>
    IEnumerator PointArrowAtMovingTarget(Transform target, Vector3 offset)
    {
        Vector3 last_known_position = target.position;
        float idle_time = 0;
        Image arrow_image = arrow.GetComponentInChildren<Image>();
        Image target_obj = target.GetComponentsInChildren<Image>(true)[0];

        Color color = arrow_image.color;
        arrow.position = (target.position + offset);

        while (idle_time < 10 && PointerToMovingTarget != null)
        {
            color.a = target_obj.color.a;
            arrow_image.color = color;
            
            if (last_known_position == target.position)
            {
                idle_time += Time.deltaTime;
            }
            else
            {
                idle_time = 0;
                last_known_position = target.position;
                arrow.position = (target.position + offset);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows the hand before starting the bounce, since _HandBounce stops as soon as the hand is
    /// inactive.
    /// </summary>
    public void HandBounce(Vector3 location, float speed = 5f)
    {
        HideOrShow(hand, true);
        StartCoroutine(_HandBounce(location, speed));
    }

    #region Command outputs
    public void HideBubble(cmlData fields)
    {
        if(null == bubble)
        {
            return;
        }
        bubble.SetState(eDialogueBubbleState.ClosingDown);
    }

    /// <summary>
    /// Every show or hide also cancels moving-target tracking, so showing the hand, for example,
    /// stops the arrow following an enemy bar.
    /// </summary>
    private void HideOrShow(Transform obj, bool visible)
    {
        ClearPointerCoroutine();
        obj.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Ends the conversation before selecting the upgrade button.
    /// </summary>
    public void EnterUpgradeSection()
    {
        EndConversation();
        HEquipment.Instance.upgrade_button.OnSelected(true, true, true);
    }

    /// <summary>
    /// "position" is "x_y" parsed with the invariant culture and defaults to "0_0"; "120_-40" gives
    /// (120, -40). float.Parse throws if either part is missing or not a number.
    /// </summary>
    public void ShowTTC(cmlData data)
    {
        string posarray = "0_0";
        if (data.defined.ContainsKey("position"))
        {
            posarray = data.String("position");
        }
        string[] posnums = posarray.Split('_');
        float pos_x = float.Parse(posnums[0], System.Globalization.CultureInfo.InvariantCulture);
        float pos_y = float.Parse(posnums[1], System.Globalization.CultureInfo.InvariantCulture);
        bool show = data.Bool("show");
        Vector3 vec = new Vector3(pos_x, pos_y);
        float delay = data.Float("delay");
        var instance = UIClickToContinue.SpawnInstance;
        instance.ShowText(vec, show, delay);
    }

    public void EndConversation()
    {
        PauseButton.force_visible = false;
        Speak(-1);
    }

    /// <summary>
    /// Puts the rusty blade under this overlay and moves the hand after it so the hand stays on
    /// top; setting rusty also stops OnAdvanceClicked from advancing.
    /// </summary>
    public void EnableEquip()
    {
        rusty = UIEquipRustyBlade.Instance;
        rusty.transform.SetParent(transform);
        hand.SetAsLastSibling();
    }

    /// <summary>
    /// Disables the full-screen advance button, so progress has to come from the upgrade UI.
    /// </summary>
    public void EnableUpgrade()
    {
        UIUpgradeRustyBlade upgrade = UIUpgradeRustyBlade.SpawnInstance();
        upgrade.transform.SetParent(transform);
        hand.SetAsLastSibling();
        full_screen_advance_obj.GetComponentInChildren<Button>().interactable = false;
    }

    public void EquipTraining()
    {
        full_screen_advance_obj.GetComponentInChildren<Button>().interactable = false;
        StartCoroutine(_EquipTraining());
    }
    /// <summary>
    /// After 1.5 seconds, "NavArmoury" is moved under this overlay, and the hand after it, so both
    /// sit above the other children.
    /// </summary>
    IEnumerator _EquipTraining()
    {
        yield return new WaitForSeconds(1.5f);

        GameObject nav_arm = GameObject.Find("NavArmoury");
        nav_arm.transform.SetParent(transform);
        nav_arm.transform.SetAsLastSibling();
        hand.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Acts only in the game scene and outside RUN_TO_WAVE; "out" true disables tiles and false
    /// enables them.
    /// </summary>
    public void FadeTiles(cmlData data)
    {
        if(SceneManager.GetActiveScene().name != eTELROZOLevelNames._3_GameScene.ToString())
        {
            return;
        }
        bool fade_out = data.Bool("out");

        if (GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.RUN_TO_WAVE)
        {
            TELROZOEvents.OnEnableTiles(!fade_out);
        }
    }

    /// <summary>
    /// Passes the count and enforced turn from the fields on to the game state's scheduler.
    /// </summary>
    private void ScheduleShamus(cmlData data)
    {
        int count = data.Int("count");
        int enforced_turn = data.Int("turn");
        GAME.GKSGAMESTATEBASE.Instance.ScheduleShamus(count, enforced_turn);
    }

    public void ClearOverrideTileFades(MBS.cmlData data)
    {
        TELROZOEvents.OnClearOverrideTiles(data.data[0]);
    }

    public void HideContinueButton(MBS.cmlData data)
    {
        HPowerup._instance.continue_button_obj.SetActive(!data.Bool("hide"));
    }

    public void HideArrow()
    {
        PauseButton.force_visible = false;
        ClearPointerCoroutine();
        HideOrShow(arrow, false);
    }

    /// <summary>
    /// Clears the bounce and slide flags, and those loops exit on their next frame; "EnableClick"
    /// turns the full-screen advance area back on.
    /// </summary>
    public void HideHand(cmlData data)
    {
        PauseButton.force_visible = false;
        hand_bouncing = false;
        ClearPointerCoroutine();
        hand_sliding = false;
        HideOrShow(hand, false);
        if (data.Bool("EnableClick"))
        {
            full_screen_advance_obj.SetActive(true);
        }
    }

    /// <summary>
    /// Resolves a world position from the lowercased target and refine. Combinations that match
    /// nothing, or objects not found, leave the position at zero before the y offset. The "powerup"
    /// and "upgrade" cases expect their objects and children to exist.
    /// </summary>
    public void PointArrow(cmlData data)
    {
        hand_bouncing = false;
        ClearPointerCoroutine();
        // Tiles go back to Inactive before the arrow moves.
        TELROZOEvents.OnRevertFromOverride(eTileActiveState.Inactive);

        var target_str = data.String("target");
        target_str = target_str.ToLower();
        string refine = data.String("refine").ToLower();
        HideOrShow(arrow, true);
        Vector3 position = Vector3.zero;
        GameObject arrow_point = null;
        switch (target_str)
        {
            case "hero":
                switch (refine)
                {
                    case "moves":
                        arrow_point = GameObject.Find("MovesShield");
                        if (null != arrow_point)
                        {
                            position = arrow_point.transform.position + new Vector3(20, 20);
                        }
                        break;

                    case "goals":
                        arrow_point = GameObject.Find("Objectives");
                        if (null != arrow_point)
                        {
                            // The x offset depends on the turn system: -10 when level turns are
                            // used, 255 otherwise.
                            position = arrow_point.transform.position + new Vector3((GAME.GKSGAMESTATEBASE.Instance.use_level_turns_system ? -10 : 255), 0);
                        }
                        break;
                }
                break;

            case "enemy":
                switch (refine)
                {
                    case "moves":
                        arrow_point = GameObject.Find("Enemy1Bar");
                        if (null != arrow_point)
                        {
                            position = arrow_point.transform.position - new Vector3(60, 0);
                            full_screen_advance_obj.SetActive(true);
                            PointerToMovingTarget = arrow_point.transform;
                            pointer_coroutine = StartCoroutine(PointArrowAtMovingTarget(arrow_point.transform, new Vector3(-60, -arrow_y_offset)));
                            // Returns early, so the shared y offset and full-screen enable at the
                            // end are skipped; the tracking coroutine applies its own (x,
                            // -arrow_y_offset) offset.
                            return;
                        }
                        break;

                    case "element":
                        arrow_point = GameObject.Find("Enemy1Bar");
                        if (null != arrow_point)
                        {
                            position = arrow_point.transform.position + new Vector3(100, 0);
                            full_screen_advance_obj.SetActive(true);
                            PointerToMovingTarget = arrow_point.transform;
                            pointer_coroutine = StartCoroutine(PointArrowAtMovingTarget(arrow_point.transform, new Vector3(100, -arrow_y_offset)));
                            return;
                        }
                        break;

                    case "weakness":
                        arrow_point = GameObject.Find("Weaknesses");
                        if (null != arrow_point)
                        {
                            position = arrow_point.transform.position + new Vector3(10, 0);
                            PauseButton.force_visible = true;
                        }
                        break;
                }
                break;

            case "video":
                switch (refine)
                {
                    case "tut":
                        arrow_point = GameObject.Find("VideoDoubler");
                        if (null != arrow_point)
                        {
                            position = arrow_point.transform.position;
                        }
                        else
                        {
                            Debug.LogWarning("Not found");
                        }
                        break;
                }
                break;

            case "powerup":
                arrow_point = GameObject.Find("ItemArea");
                Transform t = arrow_point.transform.GetChild(0);
                position = t.position + new Vector3(260, -20);
                break;

            case "powerups":
                // Indexed by scroll slot, so this assumes at most four slots; a match in slot 2
                // gives (80, -100), which becomes (80, -300) with the default offset.
                float[] xs = { -250, -80, 80, -250 };

                // The refine value is lowercased above, so it is uppercased and trimmed here to
                // form the key.
                DBTypes.POWERUPS powerup = DB.POWERUPS[refine.ToUpper().Trim()];

                for (int i = 0; i < GPPowerupManager.scrolls.Length; ++i)
                {
                    if (null != GPPowerupManager.scrolls[i])
                    {
                        if (GPPowerupManager.scrolls[i].powerup.ID == powerup.ID)
                        {
                            position = new Vector3(xs[i], -100);
                            break;
                        }
                    }
                }
                break;

            case "equipped":
                switch (refine)
                {
                    case "refund":
                        position = new Vector3(-230, 400);
                        break;
                }
                break;

            case "upgrade":
                GameObject upgrade_rusty_blade = GameObject.Find("Ceiling_Button_Right");
                position = upgrade_rusty_blade.transform.GetChild(0).position;
                break;
        }
        // E.g. MovesShield at (500, 300) plus (20, 20) gives (520, 320), and minus the default
        // offset gives (520, 120).
        position -= new Vector3(0, arrow_y_offset);
        arrow.position = position;
        full_screen_advance_obj.SetActive(true);
    }

    /// <summary>
    /// The first field is a "|"-separated list of tile ids matched against grid objects named
    /// "Tile_" + id, and the path follows the list's order. Each id scans the whole grid, and every
    /// matching object is added.
    /// </summary>
    public void HandSlide(cmlData data)
    {
        hand_bouncing = false;
        ClearPointerCoroutine();
        if (hand_sliding)
        {
            slide_path.Clear();
        }
        string tiles = data.data[0];
        string speed = data.data[1];
        slide_path = new List<Vector3>();
        string[] paths = tiles.Split('|');

        if (paths.Length > DB.GAMEDATA[0].MinTiles) //MIN_NEXT
        {
            required_chain_length = paths.Length;
        }
        else
        {
            ResetChainLength();
        }
        if (paths.Length > 0)
        {
            for (int i = 0; i < paths.Length; ++i)
            {
                string name = "Tile_" + paths[i];
                for (int col = 0; col < TELROZOJewelsPanel.cols; ++col)
                {
                    for (int row = 0; row < TELROZOJewelsPanel.rows; ++row)
                    {
                        if (TELROZOJewelsPanel.grid[col, row].name == name)
                        {
                            slide_path.Add(TELROZOJewelsPanel.grid[col, row].transform.position);
                        }
                    }
                }
            }
            if (hand_sliding)
            {
                // Stops the running slide by name, matching the string form used to start it
                // below.
                StopCoroutine("SlideHand");
            }
            if (slide_path.Count > 0)
            {
                slide_speed = 0;
                if (!float.TryParse(speed, out slide_speed))
                {
                    slide_speed = 0.8f;
                }
                slide_speed = 2;
                HideOrShow(hand, true);
                StartCoroutine("SlideHand", slide_speed);
            }
        }
        // Hides the full-screen advance area, so only the demonstrated chain moves the tutorial
        // on.
        full_screen_advance_obj.SetActive(false);
    }

    /// <summary>
    /// The first field is "x|y" and the second is the speed, which defaults to 5. float.TryParse
    /// leaves 0 for a part it cannot read, so "300|abc" bounces at (300, 0); both parts must be
    /// present.
    /// </summary>
    public void BounceHand(cmlData fields)
    {
        float speed = 5f;
        if (!float.TryParse(fields.data[1], out speed))
        {
            speed = 5f;
        }
        string[] ts = fields.data[0].Split('|');
        Vector3 vec = Vector3.zero;
        float.TryParse(ts[0], out vec.x);
        float.TryParse(ts[1], out vec.y);

        HandBounce(vec, speed);
    }
    #endregion
    /// <summary>
    /// Closes any open bubble, then reopens it sized and placed for the current line.
    /// </summary>
    public void Bubble()
    {
        StartCoroutine(AwaitClosingOfPrevious(CurrentLine));
    }

    /// <summary>
    /// Tells the bubble who speaks, then scales the character in or out to match.
    /// </summary>
    void OnTurnSpoken(object source, UDEAEvent data)
    {
        bubble.DetermineWho(WhoIsSpeaking);
        StartCoroutine(DetermineShamusBubble());
    }

    public float shamus_appear_speed = 2f;

    void ForceMagicEquip()
    {
        ForcePowerupEq.SpawnInstance();
    }

    void Award(cmlData data)
    {
        PopupMysteryGiftReceive gift = PopupMysteryGiftReceive.SpawnInstance(data, false, false);
        gift.transform.SetParent(GameObject.Find("PreGamePopups").transform);
    }

    /// <summary>
    /// Per-line bubble sizes apply only in English. The character scales to 1 only when Shamus
    /// speaks non-blank text and to 0 otherwise.
    /// </summary>
    IEnumerator DetermineShamusBubble()
    {
        if (DTranslation.language == DTranslation.eLanguage.en)
        {
            bubble.bubble_size_override = new Vector2(CurrentLine.BubbleSize[0], CurrentLine.BubbleSize[1]);
        }
        bool up = (bubble.who == eCharacter.Shamus && CurrentText.Trim() != string.Empty);
        yield return StartCoroutine(shamus.Scale(up ? 1 : 0, shamus_appear_speed, up));
    }

    /// <summary>
    /// Order: clear text, close any opening or shown bubble and wait until it has closed, size it
    /// to the new text, place and open it, then wait until it has opened. Per-line offsets apply
    /// only in English, and other languages use (0, 0). The onOpened handler then starts the
    /// typing.
    /// </summary>
    protected IEnumerator AwaitClosingOfPrevious(DBTypes.DIALOGUE fields)
    {
        StopShowingText();
        if (null != bubble)
        {
            if (null != bubble.bubblestate)
            {
                if (bubble.bubblestate.CurrentState == eDialogueBubbleState.ShowText || bubble.bubblestate.CurrentState == eDialogueBubbleState.OpeningUp)
                {
                    bubble.SetState(eDialogueBubbleState.ClosingDown);
                }
            }

            if (null != bubble.bubblestate)
            {
                while (bubble.bubblestate.CompareState(eDialogueBubbleState.ClosingDown))
                {
                    yield return null;
                }
            }
            if (DTranslation.language == DTranslation.eLanguage.en)
            {
                bubble.bubble_target_size = new Vector2(CurrentLine.BubbleSize[0], CurrentLine.BubbleSize[1]);
            }
            yield return StartCoroutine(bubble.AutoSize(TextReplace(CurrentText)));

            if (DTranslation.language == DTranslation.eLanguage.en)
            {
                bubble.SetBubblePosition(fields.ArrowAnchor, fields.BubblePosition[0], fields.BubblePosition[1], transform.localScale.x < 0);
            }
            else
            {
                bubble.SetBubblePosition(fields.ArrowAnchor, 0, 0, transform.localScale.x < 0);
            }

            bubble.DetermineBubblePosition(CurrentLine, transform.localScale.x < 0);

            bubble.UpdateWidth();
            bubble.arrow_offset = CurrentLine.ArrowOffset;
            bubble.SetState(eDialogueBubbleState.OpeningUp);

            while (bubble.bubblestate.CompareState(eDialogueBubbleState.OpeningUp))
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Text being teletyped is left alone.
    /// </summary>
    protected void StopShowingText()
    {
        if (!bubble.teletyping)
            bubble.bubble_text.text = "";
    }

    void SetIdleGameState()
    {
        GAME.GKSGAMESTATEBASE.Instance.SetState(GAME.GameState.IDLE);
    }

    /// <summary>
    /// Kept so the ad callbacks can read the reward and error fields after the video.
    /// </summary>
    cmlData videoReward;
    /// <summary>
    /// Without an available video, the dialogue jumps to the "error" turn, or to -100 when that
    /// field is 0.
    /// </summary>
    public void WatchVideo(cmlData data)
    {
        videoReward = data;
        if (TELROZOSuperSonic.videos_available)
        {
            OnAdResponseSetup();
            TELROZOSuperSonic.ShowRewardsVideo("DefaultRewardedVideo");
        }
        else
        {
            int speak = data.Int("error");
            if (speak == 0)
            {
                Speak(-100);
            }
            else
            {
                Speak(speak);
            }
        }
    }

    /// <summary>
    /// Subscribed per request; each outcome handler calls OnAdCleanup, so each handler fires at
    /// most once per video.
    /// </summary>
    public void OnAdResponseSetup()
    {
        TELROZOEvents.Instance.onAdDisplayed += OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay += OnAdDidntPlay;
    }

    /// <summary>
    /// "coin", "coins" and "gold" all give coins with "qty"; "stat" gives a stat gift, and any
    /// other reward gives nothing but is still cleaned up.
    /// </summary>
    public void OnAdDisplayed()
    {
        Debug.LogWarning("Returned from video, do rewards!");
        MBS.cmlData cml = new cmlData(0);
        switch (videoReward.String("reward").ToLower())
        {
            case "stat":
                cml.Set("reward", "stat");
                PopupMysteryGiftReceive gift = PopupMysteryGiftReceive.SpawnInstance(cml, false, false);
                gift.transform.SetParent(GameObject.Find("PreGamePopups").transform);
                break;
            case "coin":
            case "coins":
            case "gold":
                cml.Set("reward", "coins");
                cml.Seti("qty", videoReward.Int("qty"));
                gift = PopupMysteryGiftReceive.SpawnInstance(cml, false, false);
                gift.transform.SetParent(GameObject.Find("PreGamePopups").transform);
                break;
        }
        OnAdCleanup();
    }

    /// <summary>
    /// Unsubscribes first, then speaks the error turn the same way WatchVideo does when no video is
    /// available.
    /// </summary>
    public void OnAdDidntPlay()
    {
        OnAdCleanup();
        Debug.LogError("Ad is set to available but didn't play. Most likely the user turned off his internet");
        int speak = videoReward.Int("error");
        Speak(speak == 0 ? -100 : speak);
    }

    /// <summary>
    /// Also called from OnDestroy so pending ad events don't reach a destroyed overlay; removing a
    /// handler that was never added leaves the event unchanged.
    /// </summary>
    public void OnAdCleanup()
    {
        TELROZOEvents.Instance.onAdDisplayed -= OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay -= OnAdDidntPlay;
    }

}
