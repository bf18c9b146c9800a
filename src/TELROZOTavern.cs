/*
 * Runs the tavern dialogue overlay shown around a level. Start reparents the overlay, collects its
 * text components and calls OnRequisitioned, which hooks dialogue events from the UDEA base,
 * creates the speech bubble and starts _doGlobalFade. That coroutine fades in a modal, spawns or
 * rerolls the barkeep, moves the panel on screen, fades out and starts the dialogue at
 * starting_turn. After each line ShowText lays out hero text, choice buttons or the barkeep
 * bubble, and Update animates the buttons. Back button, pagination back, dialogue end and
 * BarsClosed all lead to GetThrownOut, which fades again and ends in OnRecall.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MBS;

public class TELROZOTavern : UDEA, IBackButton, ISuperSonicAdHander
{
	/// <summary>
	/// Static flag, set true in OnRequisitioned and false in OnRecall, so it can be read without a
	/// reference to the instance.
	/// </summary>
	public static bool tavern_open;

	//References to objects in the prefab
	public GameObject hero_text_obj, hero_response_obj, continue_speaking_button, background_obj, grandparent_object;
    public Transform this_transform;
	public RectTransform[] hero_responses_obj;
	public RectTransform hero_response_rect;
	public int starting_turn = 50;
	public float time_for_tavern_to_load = 2f, global_fade_speed = 2f, transition_speed = 2f, transition_offset = 0.15f;
	mbsPagination pagination;
    /// <summary>
    /// Per-button slide progress from 0 to 1. TransitionIn and TransitionOut allocate three slots,
    /// and Transition indexes this array with the same x as hero_responses_obj, so the button array
    /// is assumed to hold no more than three entries.
    /// </summary>
    float[] transition;
	bool did_complete, transition_in;
    public bool use_default_starting_turn;
    /// <summary>
    /// Starts true, so Update does nothing until TransitionIn or TransitionOut clears it.
    /// </summary>
    bool transition_complete = true;
    private string android_app_id = "com.fendaro.telrozo";
    //Stuff that will get the input field sent to it
    public Image fadeout, top_level_modal;
	public TextMeshProUGUI hero_text, tavern_title_text;
    public TextMeshProUGUI[] hero_responses_text;
    [System.NonSerialized] public Barkeep barkeep;
	/// <summary>
	/// Lock object used only by AwaitClosingOfPrevious; it is created in Start.
	/// </summary>
	System.Object BubbleWrap;
	[System.NonSerialized] public TELROZOGenericBubble bubble;
    /// <summary>
    /// Set by BarsClosed; OnRecall then unlocks the next level and reveals its map node, and clears
    /// the flag.
    /// </summary>
    bool unlocked_map = false;
    public AnimationCurve curve;
    RectTransform hero_obj_rect;
    /// <summary>
    /// Holds the data passed to WatchVideo, so the ad callbacks can read its qty, reward and error
    /// fields later.
    /// </summary>
    cmlData videoReward;

    /// <summary>
    /// OnEnable and Awake both clear unlocked_map, so a re-enabled tavern does not carry a pending
    /// map unlock over.
    /// </summary>
    void OnEnable()
    {
        unlocked_map = false;
    }

    void Awake()
    {
        unlocked_map = false;
    }

    void Start()
	{
        BubbleWrap = new object();
		// Reparents the overlay under PreGamePopups when that object exists; otherwise it stays
		// where it was instantiated.
		GameObject go = GameObject.Find("PreGamePopups");
		if (null != go)
		{
			transform.SetParent(go.transform);
		}

		//Grab our typer
		pagination = GetComponentInChildren<mbsPagination>();
		// Takes the first text, inactive children included, as the hero line. Every text under
		// hero_response_obj becomes a choice label, and these must line up index by index with
		// hero_responses_obj.
		hero_text = hero_text_obj.GetComponentsInChildren<TextMeshProUGUI>(true)[0];
		hero_responses_text = hero_response_obj.GetComponentsInChildren<TextMeshProUGUI>(true);
        if (null == hero_obj_rect)
        {
            hero_obj_rect = hero_text_obj.GetComponent<RectTransform>();
        }
		// OnRequisitioned needs pagination and the text fields set above.
		OnRequisitioned();

        // Unlocks the next level on opening, except for level IDs 40 and 41. For example, ID 12
        // unlocks 13, while ID 40 unlocks nothing here.
        if (TELROZOLevel.CurrentLevelInfo.ID < 40 || TELROZOLevel.CurrentLevelInfo.ID > 41)
        {
            Inventory.UnlockLevel(TELROZOLevel.CurrentLevelInfo.ID + 1);
        }
    }

	public void OnRequisitioned()
	{
		tavern_open = true;
		did_complete = false;

		fadeout.gameObject.SetActive(false);
        // Parks the response buttons at x -1000 and marks the transition complete, so the first
        // ShowText can start a slide-in.
        ResetResponsesPositions();
        // The panel stays off screen at x -4000 until _doGlobalFade has made the modal opaque and
        // moves it to zero.
        grandparent_object.transform.localPosition = new Vector3(-4000f, 0f, 0f);
		StartCoroutine(_doGlobalFade());
        // GetThrownOut removes this handler again.
        pagination.onClickedBack += GetThrownOut;
        hero_text.characterSpacing = DTranslation.characterSpacing;
        for (int x = 0; x < hero_responses_text.Length; x++)
        {
            hero_responses_text[x].characterSpacing = DTranslation.characterSpacing;
        }
        // When the dialogue ends, the player leaves the tavern. At the end of each spoken line,
        // ShowText lays out the text. OnRecall and Battle remove both handlers.
        OnDialogueEnded += DestroyThis;
        OnSpeakEnd += ShowText;
        if (!use_default_starting_turn)
		{
			
			// The level's TavernDialogue value replaces the inspector value of starting_turn.
			starting_turn = TELROZOLevel.CurrentLevelInfo.TavernDialogue;
		}
        //Record if the player is playing this level for the first time
		Inventory.SetLevelPlayed(TELROZOLevel.CurrentLevelInfo.ID);
        // The play count read after SetLevelPlayed picks the label. A count of 1 logs STORY_START
        // and any other count logs REPLAY_LEVEL, with the count as the event value.
        TELROZOGoogleAnalithics.CreateGameEvent(Inventory.LevelPlayCount(TELROZOLevel.CurrentLevelInfo.ID) == 1 ? eGALabels.STORY_START : eGALabels.REPLAY_LEVEL, Inventory.LevelPlayCount(TELROZOLevel.CurrentLevelInfo.ID), string.Empty);

        bubble = Instantiate(Resources.Load<TELROZOGenericBubble>("Prefabs/UniversalBubble"));
        bubble.Init();
        bubble.transform.SetParent(this_transform);
        // Sibling index 1 places the bubble right after the first child of this_transform in draw
        // order.
        bubble.transform.SetSiblingIndex(1);
        // Opening the bubble feeds it the current line. Once its visible text is shown,
        // AutoSpeakNextTurnIfHero decides whether to advance on its own.
        bubble.onOpened += StartShowingText;
        bubble.who = eCharacter.Barkeep;
        bubble.onVisibleTextShown += AutoSpeakNextTurnIfHero;
        RegisterBackButton();
    }

	public void OnRecall()
	{
        UnregisterBackButton();
		tavern_open = false;
        OnDialogueEnded -= DestroyThis;
        OnSpeakEnd -= ShowText;
        if (eUDEAState.Active == UDEA.State)
        {
            // Issued only while the shared UDEA state is Active.
            Speak(-1);
        }
        if (null != bubble)
        {
            // Assigning null drops every subscriber, not just this instance's handlers.
            bubble.onVisibleTextShown = null;
            bubble.onOpened = null;
        }

        Inventory.SaveInventory();

        // A pending unlock from BarsClosed unlocks level ID + 1 and, if a WMap is loaded, shows
        // that node. For example, ID 7 reveals node 8.
        if (unlocked_map)
        {
            unlocked_map = false;
            Inventory.UnlockLevel(TELROZOLevel.CurrentLevelInfo.ID + 1);
            WMap map = GameObject.FindObjectOfType<WMap>();
            if (null != map)
            {
                map.ShowMapNode(TELROZOLevel.CurrentLevelInfo.ID + 1);
            }
        }

        // Only when no level is loading: clears back-button focus, selects the world map, logs
        // completion and marks the level won.
        if (false == Application.isLoadingLevel)
		{
            BackButtonScanner.current_focus = eBackButtonFocus.NONE;
            TELROZOEvents.OnSelectScene(eTELROZOLevelNames._1_WorldMap);
            //Record when a level was completed (only record if its the first time)
            //If we already have recorded it once, then dont record it again because then it will just be noise in the data
            if (TELROZOLevel.CurrentLevelInfo.ID != 26 && TELROZOLevel.CurrentLevelInfo.ID != 32 && TELROZOLevel.CurrentLevelInfo.ID != 40 && !did_complete)
            {
                TELROZOGoogleAnalithics.CreateGameEvent(!Inventory.LevelWon(TELROZOLevel.CurrentLevelInfo.ID) ? eGALabels.COMPLETE_LEVEL : eGALabels.COMPLETE_STORY, 1, string.Empty);
                did_complete = true;
            }
            // Marked won only after logging, so the LevelWon check above sees the earlier state.
            Inventory.SetLevelWon(TELROZOLevel.CurrentLevelInfo.ID);
        }
	}

    private void Update()
    {
        if (!transition_complete)
        {
            Transition();
        }
    }

    void TransitionIn()
    {
        // One slot per response button, all starting at 0.
        transition = new float[3];
        transition_in = true;
        transition_complete = false;
    }

    void TransitionOut()
    {
        transition = new float[3];
        transition_in = false;
        transition_complete = false;
    }

    void Transition()
    {
        for (int x = 0; x < hero_responses_obj.Length; x++)
        {
            // Staggers the buttons: button x moves only after button 0 reaches transition_offset *
            // x, and each advances by deltaTime * transition_speed, clamped to 1. With offset 0.15
            // and speed 2, button 1 starts about 0.075 s after button 0.
            if (transition[x] < 1f && transition[0] >= transition_offset * x)
            {
                transition[x] += Time.deltaTime * transition_speed;
                if (transition[x] > 1f)
                {
                    transition[x] = 1f;
                }
            }

            // The curve value times 1000 gives the x position. A slide-in subtracts 1000, so a
            // curve from 0 to 1 moves a button from -1000 to 0; a slide-out moves it from 0 to
            // 1000.
            float xstart = 1000f * curve.Evaluate(transition[x]);
            if (transition_in)
            {
                xstart -= 1000f;
            }
            hero_responses_obj[x].SetAnchoredX(xstart);
        }
        // The container follows button 0's x.
        hero_response_rect.SetAnchoredX(hero_responses_obj[0].anchoredPosition.x);
        // The slide ends when the third slot reaches 1.
        transition_complete = transition[2] >= 1f;

        if (transition_complete)
        {
            if (hero_text_obj.transform.position.x > 0f)
            {
                hero_text_obj.SetActive(false);
            }
        }
    }

    void ResetResponsesPositions()
    {
        transition_complete = true;
        for (int x = 0; x < hero_responses_obj.Length; x++)
        {
            hero_responses_obj[x].SetAnchoredX(-1000f);
        }
        hero_response_rect.SetAnchoredX(hero_responses_obj[0].anchoredPosition.x);
    }

    /// <summary>
    /// Serves both to enter (start_dialogue true) and to leave (false). Raises the modal alpha by
    /// global_fade_speed per second (speed 2 gives a 0.5 s fade), swaps content while the modal is
    /// opaque, waits until the load deadline, then fades it down. Entering ends with StartDialogue.
    /// Leaving destroys the bubble, plays the map tune and ends with OnRecall.
    /// </summary>
    IEnumerator _doGlobalFade(bool start_dialogue = true)
	{
		top_level_modal.gameObject.SetActive(true);
		// The deadline is measured from the coroutine's start, so the fade-in time counts toward
		// the load wait.
		float continue_time = Time.time + time_for_tavern_to_load;
        
		Color c = top_level_modal.color;
		while (c.a < 1f)
		{
			c.a += Time.deltaTime * global_fade_speed;
			if (c.a > 1f)
			{
				c.a = 1f;
			}
			top_level_modal.color = c;
			yield return new WaitForEndOfFrame();
		}

        if (start_dialogue)
        {
            if (null == barkeep)
            {
                // The barkeep spawns far off screen and, after 0.1 s, moves under background_obj
                // at local y 595. Later visits reroll the existing barkeep instead.
                Transform tavern = Instantiate(Resources.Load<Transform>("Barkeep/barkeep"), new Vector3(-40000f, 0f, 0f), Quaternion.identity);
                barkeep = tavern.GetComponentInChildren<Barkeep>();
                yield return new WaitForSeconds(0.1f);
                tavern.SetParent(background_obj.transform);
                tavern.localPosition = new Vector3(0f, 595f, 0f);
            }
            else
            {
                barkeep.GenerateRandomBarkeep();
            }
            // The copy key is "tavern_" plus TavernNameIndex + 1, so index 0 reads tavern_1.
            tavern_title_text.text = DB.COPY["tavern_" + (TELROZOLevel.CurrentLevelInfo.TavernNameIndex + 1)].copy;
        }
        else
        {
            // When leaving, the panel and buttons move off screen behind the opaque modal.
            grandparent_object.transform.position = new Vector3(-4000f, 0f, 0f);
            for (int x = 0; x < hero_responses_obj.Length; x++)
            {
                hero_responses_obj[x].SetAnchoredX(-1000f);
            }
            hero_response_rect.SetAnchoredX(-1000f);
        }
        

        //Wait for tavern to load
        while (Time.time < continue_time)
		{
			yield return new WaitForEndOfFrame();
		}
        if (start_dialogue)
        {
            grandparent_object.transform.localPosition = Vector3.zero;
        }
        else
        {
            DestroyBubble();
            PlayMapTune();
        }
        while (c.a > 0f)
		{
			c.a -= Time.deltaTime * global_fade_speed;
			if (c.a < 0f)
			{
				c.a = 0f;
			}
			top_level_modal.color = c;
			yield return new WaitForEndOfFrame();
		}

        if (start_dialogue)
        {
            StartDialogue(starting_turn);
        }
        else
        {
            OnRecall();
        }
        top_level_modal.gameObject.SetActive(false);
	}

	//Get rid of memory when done
	void OnDestroy()
	{
        UnregisterBackButton();
        DestroyBubble();
        this.gameObject.Annihilate();
        Resources.UnloadUnusedAssets();
	}

	///SPEECH CODE
	public override void HandleInput()
	{
	}

	public void SpeakNext()
	{
		Speak(-3);
	}

    /// <summary>
    /// Runs after each spoken line. A line with more than one Next entry is a choice: CurrentText
    /// is split on newlines, empty pieces are dropped, piece x fills button x and leftover buttons
    /// are hidden. For example, text "A\n\nB" shows buttons A and B. Otherwise a BARK line goes to
    /// the barkeep bubble and any other speaker goes to the hero text box.
    /// </summary>
    void ShowText(object source, UDEAEvent data)
    {
        if (CurrentLine.Next.Length > 1)
        {
            hero_text_obj.SetActive(false);
            hero_response_obj.SetActive(true);
            string[] ins_free_lines = CurrentText.Split('\n');
            ins_free_lines = ins_free_lines.RemoveEmptyStrings();
            for (int x = 0; x < ins_free_lines.Length; x++)
            {
                // Assumes no more non-empty lines than there are response buttons.
                hero_responses_obj[x].gameObject.SetActive(true);
                hero_responses_text[x].text = ins_free_lines[x];
            }
            for (int x = ins_free_lines.Length; x < hero_responses_obj.Length; x++)
            {
                hero_responses_obj[x].gameObject.SetActive(false);
            }

            // Slides in only for non-blank lines and only when no slide is running.
            if ("" != CurrentLine.Text.Trim() && transition_complete)
            {
                TransitionIn();
            }
        }
        else
        {

            if (WhoIsSpeaking == "BARK")
            {
                if (transition_complete)
                {
                    // Slides out only if button 0 sits at x 0, which means the buttons are fully
                    // shown.
                    Vector2 newpos = hero_responses_obj[0].anchoredPosition;
                    if (0f == newpos.x)
                    {
                        TransitionOut();
                    }
                }
                if (string.Empty != CurrentText)
                {

                    DetermineBarkeepBubble();
                    // Random.Range with int arguments excludes the upper bound, so this always
                    // passes 1.
                    barkeep.MakeSpeak(UnityEngine.Random.Range(1, 3));
                }
                else
                {
                    // Empty barkeep text closes the bubble instead of sizing it.
                    bubble.bubble_text.text = string.Empty;
                    bubble.SetState(eDialogueBubbleState.ClosingDown);
                }
            }
            else
            {
                hero_text_obj.SetActive(true);
                hero_response_obj.SetActive(false);
                hero_text.text = CurrentText;
                hero_text.ForceMeshUpdate();
                // The box height is the text height plus 65, with a floor of 132. For example,
                // text 100 tall gives 165 and text 40 tall gives 132. The box is reset to 132 and
                // the text rebuilt before the final height is applied.
                float theheight = 65f + hero_text.bounds.size.y;
                hero_text.rectTransform.sizeDelta = new Vector2(538f, hero_text.bounds.size.y);
                hero_obj_rect.sizeDelta = new Vector2(hero_obj_rect.sizeDelta.x, 132f);
                hero_text.text = CurrentText;
                hero_text.ForceMeshUpdate();
                hero_obj_rect.sizeDelta = new Vector2(hero_obj_rect.sizeDelta.x, theheight < 132f ? 132f : theheight);
                if ("" != CurrentLine.Text.Trim() && transition_complete)
                {
                    TransitionIn();
                }
            }
        }
    }

    void ChangeBubbleParent()
    {
        // Puts the bubble under the continue button while that button is active, and otherwise
        // under the tavern.
        bubble.transform.SetParent(!continue_speaking_button.activeSelf ? this.transform : continue_speaking_button.transform);
    }

    void DetermineBarkeepBubble()
	{
        // A missing or malformed BubbleSize is replaced on the line data itself with 0,0 before it
        // is used as the size override.
        if (CurrentLine.BubbleSize.Length != 2)
        {
            CurrentLine.BubbleSize = new float[] { 0f, 0f };
        }
        bubble.bubble_size_override = new Vector2(CurrentLine.BubbleSize[0], CurrentLine.BubbleSize[1]);
        StartCoroutine(bubble.AutoSize(CurrentText));
	}

    /// <summary>
    /// Called when the bubble has shown its text. If BARK speaks and the next line belongs to
    /// anyone else, it advances at once. Otherwise it shows the continue button while BARK speaks
    /// and the bubble is not typing; a next line missing from DB.DIALOGUE also falls through to the
    /// button. For other speakers it only hides the button.
    /// </summary>
    public void AutoSpeakNextTurnIfHero()
    {
        continue_speaking_button.SetActive(false);
        if (WhoIsSpeaking == "BARK")
        {
            foreach (DBTypes.DIALOGUE d in DB.DIALOGUE)
            {
                if (d.id == IDOfNextLine && d.Who != "BARK")
                {
                    ForceProgression();
                    Speak(-3);
                    ChangeBubbleParent();
                    return;
                }
            }

            continue_speaking_button.SetActive(WhoIsSpeaking == "BARK" && !bubble.teletyping);
            ChangeBubbleParent();
        }
    }

    //Called by the button after bubble pops up
    public void ContinueSpeaking()
    {
        // Taps do nothing while the bubble is typing, or unless it is Done or in ShowText.
        if (bubble.teletyping || !(bubble.bubblestate.CompareState(eDialogueBubbleState.Done) || bubble.bubblestate.CompareState(eDialogueBubbleState.ShowText)))
        {
            return;
        }

        int speakTo = IDOfNextLine;
        // Jumps only when the next line is also a BARK line and no slide is running. A next line
        // that is missing or not BARK logs an error.
        if (WhoIsSpeaking == "BARK" && transition_complete)
        {
            foreach (DBTypes.DIALOGUE d in DB.DIALOGUE)
            {
                if (d.id == speakTo && d.Who == "BARK")
                {
                    Speak(speakTo);
                    return;
                }
            }
            Debug.LogError("This should never happen!!!!\n" + IDOfNextLine);
        }
    }

    public void MakeChoice(int choice)
    {
        // Records the chosen option, then advances with the same Speak(-3) call that SpeakNext
        // uses.
        OptionSelect(choice);
        Speak(-3);
    }

    void PlayMapTune()
    {
        WMap map = GameObject.FindObjectOfType<WMap>();
        if (null != map)
        {
            map.PlayMapTune();
        }
    }

    /// <summary>
    /// Shared exit path for the back button, pagination back, dialogue end and BarsClosed. Clearing
    /// focus makes later back events no-ops. The bubble closes with its animation and is destroyed
    /// when it has closed, or is destroyed at once if already Done. The fade then runs with
    /// start_dialogue false and ends in OnRecall. GetThrownOut and OnRecall share did_complete, so
    /// they log completion once between them.
    /// </summary>
    void GetThrownOut()
    {
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        pagination.onClickedBack -= GetThrownOut;
        bubble.bubble_text.text = string.Empty;
        if (bubble.bubblestate.CurrentState != eDialogueBubbleState.Done)
        {
            bubble.SetState(eDialogueBubbleState.ClosingDown);
            bubble.onClosed += DestroyBubble;
        }
        else
        {
            Destroy(bubble.gameObject);
        }

        UnregisterBackButton();
        StartCoroutine(_doGlobalFade(false));

        if (!did_complete)
        {
            TELROZOGoogleAnalithics.CreateGameEvent(!Inventory.LevelWon(TELROZOLevel.CurrentLevelInfo.ID) ? eGALabels.COMPLETE_LEVEL : eGALabels.COMPLETE_STORY, 1, string.Empty);
            did_complete = true;
        }
    }

    void DestroyBubble()
    {
        // Also returns after the bubble is destroyed, because Unity's destroyed objects compare
        // equal to null.
        if (null == bubble)
        {
            return;
        }
        bubble.onClosed -= DestroyBubble;
        Destroy(bubble.gameObject);
    }

    /// <summary>
    /// Marks the next level for unlocking in OnRecall, then leaves the tavern.
    /// </summary>
    void BarsClosed()
    {
        unlocked_map = true;
        GetThrownOut();
    }

    public void HideBubble(cmlData fields)
    {
        if (null == bubble)
        {
            return;
        }

        bubble.SetState(eDialogueBubbleState.ClosingDown);
    }

    /// <summary>
    /// Detaches the dialogue handlers first, so Speak(-1) cannot reach ShowText or DestroyThis. It
    /// then runs OnRecall and loads the scene named by the enum value.
    /// </summary>
    void Battle()
    {
        OnDialogueEnded -= DestroyThis;
        OnSpeakEnd -= ShowText;
        Speak(-1);
        OnRecall();
        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
        UnityEngine.SceneManagement.SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
    }

    #region Screen Fade
    IEnumerator _doFadeOutIn(cmlData data)
	{
		// speed is the SmoothDamp smooth time and pause is the hold in seconds.
		float duration = data.Float("speed"), fade_duration = data.Float("pause");

		float current = 0f, velocity = 0f;

		Color c = fadeout.color;
		while (current != 1f)
		{
			current = Mathf.SmoothDamp(current, 1f, ref velocity, duration);
			// Alpha eases toward 1 and snaps to 1 once within 0.05 of it. SmoothDamp only
			// approaches its target, so without the snap the loop would not end.
			if (1f - current < 0.05)
			{
				current = 1f;
			}

			c.a = current;
			fadeout.color = c;
			
			if (current < 1f)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		yield return new WaitForSeconds(fade_duration);
		velocity = 0f;

		while (current != 0f)
		{
			current = Mathf.SmoothDamp(current, 0f, ref velocity, duration);
			// Snaps to 0 below 0.05 for the same reason, after which the overlay is hidden.
			if (current < 0.05)
			{
				current = 0f;
			}

			c.a = current;
			fadeout.color = c;

			if (current > 0f)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		fadeout.gameObject.SetActive(false);
	}

	/// <summary>
	/// Logs completion without checking did_complete or whether a level is loading. A level already
	/// won gives COMPLETE_STORY, otherwise COMPLETE_LEVEL, and IDs 26, 32 and 40 are skipped.
	/// </summary>
	void LoadMapScene()
	{
		PlayMapTune();
        UnregisterBackButton();

        BackButtonScanner.current_focus = eBackButtonFocus.NONE;
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames._1_WorldMap);

		//Record when a level was completed (only record if its the first time)
		//If we already have recorded it once, then dont record it again because then it will just be noise in the data
		if (TELROZOLevel.CurrentLevelInfo.ID != 26 && TELROZOLevel.CurrentLevelInfo.ID != 32 && TELROZOLevel.CurrentLevelInfo.ID != 40)
        {
            TELROZOGoogleAnalithics.CreateGameEvent(Inventory.LevelWon(TELROZOLevel.CurrentLevelInfo.ID) ? eGALabels.COMPLETE_STORY : eGALabels.COMPLETE_LEVEL, 1, string.Empty);
        }
		Inventory.SetLevelWon(TELROZOLevel.CurrentLevelInfo.ID);
	}
	#endregion

	#region The Bubble
	/// <summary>
	/// Runs when the bubble opens. After the dialogue has ended, it shows nothing, and it destroys
	/// the bubble if the tavern is inactive or sits left of world x 1000. Otherwise BARK lines fill
	/// the bubble and other speakers leave it empty.
	/// </summary>
	void StartShowingText()
    {
        if (HasEnded)
        {
            if (!gameObject.activeSelf || transform.position.x < 1000f)
            {
                Debug.LogError("I was going to speak but I see the tavern is closed");
                DestroyBubble();
                Debug.LogWarning("Destroying bubble after tavern closed");
            }
            return;
        }
        if (WhoIsSpeaking == "BARK")
        {
            bubble.ContinueShowingText(CurrentText);
        }
        else
        {
            bubble.ContinueShowingText(string.Empty);
        }
    }
    #endregion

    #region Scripting
	void Award(cmlData data)
	{
		PopupMysteryGiftReceive popup = PopupMysteryGiftReceive.SpawnInstance(data);
		// Requires a PreGamePopups object in the scene to parent the popup.
		popup.transform.SetParent(GameObject.Find("PreGamePopups").transform);
	}

	void ReviewTELROZO()
	{
        Application.OpenURL("market://details?id=" + android_app_id);
	}

	/// <summary>
	/// Stores data for the ad callbacks, subscribes them and requests a rewarded video. When no
	/// videos are available, it speaks to the value of the error field instead.
	/// </summary>
	void WatchVideo(cmlData data)
	{
        videoReward = data;
        if (TELROZOSuperSonic.videos_available)
        {
            OnAdResponseSetup();
            if (!TELROZOSuperSonic.ShowRewardsVideo("DefaultRewardedVideo"))
            {
                Debug.LogError("Did not show any video");
            }
        }
        else
		{
			int error = videoReward.Int("error");
			Speak(error);
		}
	}

    void FadeOutIn(cmlData data)
	{
		// The overlay is activated before the coroutine runs and deactivated by it at the end; the
		// current coin total is then broadcast.
		fadeout.gameObject.SetActive(true);
		StartCoroutine(_doFadeOutIn(data));
        TELROZOEvents.OnGoldUpdated(Inventory.Coins);
	}
	#endregion


	#region Achievements
    /// <summary>
    /// Both ad callbacks call OnAdCleanup, so each request subscribes once and unsubscribes after
    /// either outcome.
    /// </summary>
    public void OnAdResponseSetup()
    {
        TELROZOEvents.Instance.onAdDisplayed += OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay += OnAdDidntPlay;
    }

    public void OnAdDisplayed()
    {
        Debug.LogWarning("Ad displayed. Rewading with " + videoReward.Int("qty") + " " + videoReward.String("reward").ToLower());
        Award(videoReward);
        OnAdCleanup();
    }

    public void OnAdDidntPlay()
    {
        int error = videoReward.Int("error");
        Speak(error);

        OnAdCleanup();

        Debug.LogError("Add is set to available but didn't play. Most likely the user turned off his internet");
    }

    public void OnAdCleanup()
    {
        TELROZOEvents.Instance.onAdDisplayed -= OnAdDisplayed;
        TELROZOEvents.Instance.onAdDidntPlay -= OnAdDidntPlay;
    }

	public void DrinkOrcJuice()
    {
		TELROZOAchievements.DrinkOrcJuice();
	}

	void DestroyThis(object source, UDEAEvent data)
	{
		GetThrownOut();
	}

    /// <summary>
    /// On the bubble's first run, it retries itself once after 0.1 s and clears first_run. Later
    /// calls start the close, resize and reopen sequence for the current line.
    /// </summary>
    public void Bubble()
    {
        if (bubble.first_run)
        {
            Invoke("Bubble", 0.1f);
            bubble.first_run = false;
            return;
        }

        StartCoroutine(AwaitClosingOfPrevious(CurrentLine));
    }

    /// <summary>
    /// Closes a bubble that is opening or showing text, waits until it leaves ClosingDown, then
    /// resizes it for CurrentText. English places it at the captured line's BubblePosition, other
    /// languages at 0,0. The position check, width and arrow offset read CurrentLine at that
    /// moment. It then opens the bubble and waits until OpeningUp ends.
    /// </summary>
    protected IEnumerator AwaitClosingOfPrevious(DBTypes.DIALOGUE fields)
    {
        lock(BubbleWrap)
        {
            StopShowingText();
            if (null != bubble)
            {
                if (null != bubble.bubblestate)
                {
                    switch(bubble.bubblestate.CurrentState)
                    {
                        case eDialogueBubbleState.OpeningUp:
                        case eDialogueBubbleState.ShowText:
                            {
                                bubble.SetState(eDialogueBubbleState.ClosingDown);
                                break;
                            }
                    }
                }

                if (null != bubble.bubblestate)
                {
                    while (bubble.bubblestate.CompareState(eDialogueBubbleState.ClosingDown))
                    {
                        yield return 0;
                    }
                }

                yield return StartCoroutine(bubble.AutoSize(CurrentText));

                if (DTranslation.language == DTranslation.eLanguage.en)
                {
                    bubble.SetBubblePosition(fields.ArrowAnchor, fields.BubblePosition[0], fields.BubblePosition[1], false);
                }
                else
                {
                    bubble.SetBubblePosition(fields.ArrowAnchor, 0, 0, false);
                }

                bubble.DetermineBubblePosition(CurrentLine, false);
                bubble.UpdateWidth(false, string.Empty);
                bubble.arrow_offset = CurrentLine.ArrowOffset;
                bubble.SetState(eDialogueBubbleState.OpeningUp);
                while (bubble.bubblestate.CompareState(eDialogueBubbleState.OpeningUp))
                {
                    yield return 0;
                }
            }
        }
    }

    protected void StopShowingText()
    {
        // Clears the bubble text only while the bubble is not typing.
        if (!bubble.teletyping)
        {
            bubble.bubble_text.text = string.Empty;
        }
    }
    #endregion

    #region BackbuttonHandler
    /// <summary>
    /// Back events act only while the shared focus equals Tavern. Unlike the credits screen,
    /// unregistering leaves focus unchanged, so callers set it themselves.
    /// </summary>
    public eBackButtonFocus Focus = eBackButtonFocus.Tavern;
    public void RegisterBackButton()
    {
        BackButtonScanner.current_focus = Focus;
        // Each call adds one more subscription, and UnregisterBackButton removes one.
        TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
    }

    public void UnregisterBackButton()
    {
        if (null != TELROZOEvents.Instance)
        {
            TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
        }
    }

    public void BackButtonResponse()
    {
        if (BackButtonScanner.current_focus == Focus)
        {
            GetThrownOut();
        }
    }
    #endregion
}
