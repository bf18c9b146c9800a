/*
 * Runs one dialogue sequence on the overlay canvas, using the dialogue flow inherited from UDEA
 * and a spawned TELROZOGenericBubble that draws each line. Start creates the bubble and hooks its
 * open event to typing out the text. It also hooks the base class's speak-end event to sizing and
 * its dialogue-end event to teardown, then starts at the turn chosen through the static
 * StartAtTurn. Between lines, AwaitClosingOfPrevious closes the bubble, resizes and repositions
 * it, then reopens it. Other methods act on level state such as enemies, waves and popups, and
 * destruction resumes the game and saves the inventory.
 */
using UnityEngine;
using System.Collections;
using GAME;
using AOT;

public class TELROZODialogueBubble : UDEA
{
	public int override_starting_turn = -1;
	private Vector2 box_pos;
	private Vector2 size;
	private TELROZOGenericBubble bubble;
	/// <summary>
	/// Shared by all instances; -3 means no turn was requested, so StartSpeaking uses the level's
	/// intro turn, and a component whose override_starting_turn is zero or more sets it on start.
	/// </summary>
	public static int StartAtTurn = -3;
	void Start ()
	{
		if (override_starting_turn >= 0)
		{
			StartAtTurn = override_starting_turn;
		}
		bubble = GameObject.Instantiate (Resources.Load<TELROZOGenericBubble> ("Prefabs/UniversalBubble"));
		bubble.transform.SetParent (transform);
		bubble.Init ();
		bubble.onOpened += new System.Action (ContinueShowingText);
		bubble.who = eCharacter.Hero;
		RectTransform rt = GetComponent<RectTransform> ();
		rt.SetParent (GameObject.Find ("OverlayCanvas").transform, false);
		rt.position = Vector3.zero;
		OnDialogueEnded += new UDEAEventHandler (OnDialogueDone);
		OnSpeakEnd += new UDEAEventHandler (CalculateBubbleSize);
		StartSpeaking ();
	}

	void OnDialogueDone (object source, UDEAEvent data)
	{
		// Closing first and destroying on onClosed lets the shrink animation finish; without a
		// bubble the object is destroyed at once.
		if (null != bubble)
		{
			bubble.onClosed += new System.Action (DestroyThisPrefab);
			bubble.SetState (eDialogueBubbleState.ClosingDown);
		}
		else
			DestroyThisPrefab ();
		StartAtTurn = -3;
	}

	void CalculateBubbleSize (object source, UDEAEvent data)
	{
		bubble.DetermineWho (WhoIsSpeaking);
		if (DTranslation.language == DTranslation.eLanguage.en)
		{
			// For English only, a line with a nonzero preset size takes it as the override and
			// skips measuring; any other language always measures the text.
			if (CurrentLine.BubbleSize [0] != 0f || CurrentLine.BubbleSize [1] != 0f)
			{
				bubble.bubble_size_override = new Vector2 (CurrentLine.BubbleSize [0], CurrentLine.BubbleSize [1]);
				return;
			}
		}
		StartCoroutine (bubble.AutoSize (CurrentText));
	}

	void StartSpeaking ()
	{
		// Example: with StartAtTurn at -3 the level's DialogueIntro turn plays, with 5 turn 5
		// plays; the reset afterwards means a request is used only once.
		if (StartAtTurn == -3)
			StartAtTurn = TELROZOLevel.CurrentLevelInfo.DialogueIntro;
		StartDialogue (StartAtTurn);
		StartAtTurn = -3;
	}

	void DestroyThisPrefab ()
	{
		Destroy (gameObject);
	}

	void OnDestroy ()
	{
		if (null != bubble)
		{
			bubble.onOpened -= new System.Action (ContinueShowingText);
		}
		TELROZOEvents.OnDialogueEnded ();
		DestroyTheBubble ();
		GAME.GKSGAMESTATEBASE.Instance.GameIsUnderway = true;
		Inventory.SaveInventory ();
		OnDialogueEnded -= new UDEAEventHandler (OnDialogueDone);
	}

	public override void HandleInput ()
	{

	}

	void ChosenResponse (int index)
	{
		OptionSelect (index);
		Speak (-3);
	}

	void DestroyTheBubble ()
	{
		if (null == bubble)
			return;

		Destroy (gameObject);
	}

	public void Bubble ()
	{
		// The first call retries itself 0.1 seconds later with the flag cleared, so only the retry
		// runs the close-and-reopen coroutine.
		if (bubble.first_run)
		{
			Invoke ("Bubble", 0.1f);
			bubble.first_run = false;
		}
		else
			StartCoroutine (AwaitClosingOfPrevious ());
	}
	
	IEnumerator AwaitClosingOfPrevious ()
	{
		StopShowingText ();
		if (null != bubble)
		{
			if (bubble.bubblestate != null)
				switch (bubble.bubblestate.CurrentState) {
				case eDialogueBubbleState.OpeningUp:
				case eDialogueBubbleState.ShowText:
					bubble.SetState (eDialogueBubbleState.ClosingDown);
					break;
				}
			if (bubble.bubblestate != null)
				while (bubble.bubblestate.CompareState (eDialogueBubbleState.ClosingDown))
					yield return 0;
			if (DTranslation.language == DTranslation.eLanguage.en)
				bubble.bubble_size_override = new Vector2 (CurrentLine.BubbleSize [0], CurrentLine.BubbleSize [1]);
			else
				bubble.bubble_size_override = Vector2.zero;
			// AutoSize must finish before OpeningUp, because opening grows the bubble to the
			// target size it computes; DetermineBubblePosition can replace the position set just
			// before it.
			yield return StartCoroutine (bubble.AutoSize (CurrentText));
			bubble.SetBubblePosition (CurrentLine.ArrowAnchor, CurrentLine.BubblePosition [0], CurrentLine.BubblePosition [1], false);
			bubble.DetermineBubblePosition (CurrentLine);
			bubble.arrow_offset = CurrentLine.ArrowOffset;
			bubble.SetState (eDialogueBubbleState.OpeningUp);
			while (bubble.bubblestate.CompareState (eDialogueBubbleState.OpeningUp))
				yield return 0;
		}
	}

	public void MakeNPC ()
	{
		if (WhoIsSpeaking == "KNIGHT")
		{
			Debug.LogError ("You just called MakeNPC on the knight which will kill him!");
			return;
		}
		foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
		{
			if (null != enemy && !enemy.isDead && enemy.enemyType.ID == WhoIsSpeaking)
			{
				// Only the first living enemy whose ID matches the speaker is pushed 100 units
				// along its local z axis, and its health is zeroed when the bubble next opens.
				enemy.transform.Translate (0, 0, 100, Space.Self);
				EnemyStatsView.Instance.HideUI (enemy);
				bubble.onOpened += new System.Action (DepleteEnergy);
				break;
			}
		}
	}
	
	public void MeetTheKing ()
	{
		TELROZOAchievements.MeetTheKing ();
	}

	void Award (MBS.cmlData data)
	{
		PopupMysteryGiftReceive reward = PopupMysteryGiftReceive.SpawnInstance (data);
		reward.transform.SetParent (GameObject.Find ("PreGamePopups").transform);
	}

	void EndLevel ()
	{
		for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
		{
			TELROZOLevel.currentWaveEnemies [i].currentHealth = 0;
		}
		
		TELROZOLevel.currentWave = TELROZOLevel.CurrentLevelInfo.EnemyWaveCount;
		Speak (-1);
	}

	void DepleteEnergy ()
	{
		// Unsubscribing first makes this run once per MakeNPC call.
		bubble.onOpened -= new System.Action (DepleteEnergy);
		foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
		{
			if (null != enemy && !enemy.isDead && enemy.enemyType.ID == WhoIsSpeaking)
			{
				enemy.currentHealth = 0;
				EnemyStatsView.Instance.HideUI (enemy);
				if (!TELROZOLevel.deadEnemies.Contains (enemy))
				{
					TELROZOLevel.SelectNextTarget ();
					TELROZOLevel.deadEnemies.Add (enemy);
					TELROZOLevel.currentWaveEnemies.Remove (enemy);
				}
				break;
			}
		}
	}

	public void ShowTTC (MBS.cmlData data)
	{
		// The value must be two invariant-culture numbers joined by an underscore, for example
		// "120.5_-40" giving (120.5, -40); with no underscore, parts[1] does not exist and reading
		// it throws.
		string position = "0_0";
		if (data.defined.ContainsKey ("position"))
			position = data.String ("position");
		string[] parts = position.Split (new char[]{ '_' });
		float xpos = float.Parse (parts [0], System.Globalization.CultureInfo.InvariantCulture);
		float ypos = float.Parse (parts [1], System.Globalization.CultureInfo.InvariantCulture);
		bool show = data.Bool ("show");
		Vector3 target_pos = new Vector3 (xpos, ypos);
		float delay = data.Float ("delay");
		UIClickToContinue ttc = UIClickToContinue.SpawnInstance;
		ttc.ShowText (target_pos, show, delay);
	}

	public void StopShowingText ()
	{
		FormattedText = string.Empty;
		bubble.bubble_text.text = string.Empty;
	}

	public void ContinueShowingText ()
	{
		bubble.ContinueShowingText (CurrentText);
	}

	public void Speak ()
	{
		// Calls made while the bubble is opening or closing do nothing, so input cannot skip an
		// animation.
		if ((bubble.bubblestate.CurrentState == eDialogueBubbleState.Done) ||
		    (bubble.bubblestate.CurrentState == eDialogueBubbleState.ShowText))
		{
			Speak (-3);
		}
	}

	public void HideShamus ()
	{
		TELROZOEvents.OnEnableTiles (true);
	}

	public void TriggerShamus (MBS.cmlData data)
	{
		// This destroys the whole object when a bubble exists; Unity defers destruction to the end
		// of the frame, so the rest of this method still runs.
		DestroyTheBubble ();
		GKSGAMESTATEBASE.Instance.GameIsUnderway = false;
		Speak (-1);
		int turn = data.Int ("turn");
		// On level 0, once any stage is unlocked, the Shamus dialogue is not spawned and tiles are
		// re-enabled instead.
		if (TELROZOLevel.CurrentLevelInfo.ID == 0 && Inventory.StagesUnlocked > 0)
		{
			HideShamus ();
			return;
		}
		
		TELROZOShamusDialogue.SpawnInstance (turn, 0f, true);
	}
}
