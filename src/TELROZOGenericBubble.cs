/*
 * Animates a resizable speech bubble with a pointing arrow and typewriter text, driven by a
 * four-state machine. OpeningUp grows the bubble to bubble_target_size and then the arrow, and
 * ends in ShowText, which fires onOpened, or in Done. ClosingDown hides the text, shrinks the
 * arrow and then the bubble, and enters Done, which fires onClosed. AutoSize measures the text on
 * hidden_text to set that target, so it must finish before opening. The SetBubblePosition
 * overloads choose the pivot, arrow rotation and edge that corShowArrow later uses, and Update
 * reveals assigned text at characters_per_second while teletyping is set.
 */
using UnityEngine;
using System.Collections;
using MBS;
using TMPro;

public class TELROZOGenericBubble : MonoBehaviour
{
	/// <summary>
	/// Typing speed: at 50, 0.1 seconds of elapsed time reveals 5 characters.
	/// </summary>
	public int characters_per_second = 50;
	public float padding = 20f;
	[System.NonSerialized]
	public float arrow_offset;
	public Vector3 default_pos_shamus;
	public Vector3 default_pos_shamus_hero;
	public Vector3 default_pos_shamus_enemy;
	public Vector3 default_pos_barkeep;
	public Vector3 default_pos_hero;
	public Vector3 default_pos_enemy;
	public float bubble_scale_speed = .2f;
	public float arrow_scale_speed = .1f;
	Vector2 arrow_current_size;
	Vector2 bubble_current_size = new Vector2 (0, 0);
	[System.NonSerialized]
	public Vector2 bubble_size_override = Vector2.zero;
	[System.NonSerialized]
	public bool first_run = true;
	Vector2 _bubble_size_runner;
	Vector2 _arrow_size_runner;
	public System.Action onOpened;
	public System.Action onClosed;
	public System.Action onVisibleTextShown;
	public RectTransform bubble_img;
	public RectTransform arrow_img;
	public TextMeshProUGUI bubble_text;
	public mbsStateMachine<eDialogueBubbleState> bubblestate;
	[System.NonSerialized]
	public bool teletyping;
	string arrow_pos;
	/// <summary>
	/// Width and height the arrow grows to when the bubble opens.
	/// </summary>
	Vector2 arrow_target_size = new Vector2 (37, 33);
	public Vector2 TargteSize { get {
			return bubble_target_size;
		}}
	
	public Vector2 bubble_target_size;
	[System.NonSerialized]
	public eCharacter who;
	private float text_showing_for;
	private int last_character_count;
	public AudioClip pop_sound;
	private int current_character_count;
	[System.NonSerialized]
	public Vector3 force_offset;
	public string textToSet;
	public TextMeshProUGUI hidden_text;

	void Start ()
	{
		if (bubblestate == null)
			Init ();
	}

	void Update ()
	{
		if (teletyping)
		{
			text_showing_for += Time.deltaTime;
			// The count comes from total elapsed time, not a per-frame increment, so frame-rate
			// swings do not change the speed.
			current_character_count = (int)(text_showing_for * characters_per_second);
			if (current_character_count > last_character_count)
			{
				bubble_text.maxVisibleCharacters = current_character_count;
				bubble_text.ForceMeshUpdate (); 
				// Typing stops one step past the last character: a 10-character text finishes when
				// the count reaches 11, and then onVisibleTextShown fires.
				if (bubble_text.maxVisibleCharacters > bubble_text.textInfo.characterCount)
				{
					teletyping = false;
					if (onVisibleTextShown != null)
						onVisibleTextShown ();
				}
			}
		}
	}

	public void Init ()
	{
		// Guarded so that Start and SetState can both call it; only the first call builds the
		// machine.
		if (bubblestate != null)
			return;
		arrow_img.sizeDelta = Vector2.zero;
		bubblestate = new mbsStateMachine<eDialogueBubbleState> ();
		// Done has no action, so entering it only fires onClosed.
		bubblestate.AddState (eDialogueBubbleState.Done);
		bubblestate.AddState (eDialogueBubbleState.ClosingDown, doStateClosingDown);
		bubblestate.AddState (eDialogueBubbleState.OpeningUp, doStateOpeningUp);
		bubblestate.AddState (eDialogueBubbleState.ShowText, doStateShowText);
		bubblestate.SetState (eDialogueBubbleState.Done);
		bubble_text.characterSpacing = DTranslation.characterSpacing;
		hidden_text.characterSpacing = bubble_text.characterSpacing;
	}

	public void SetState (eDialogueBubbleState new_state)
	{
		Init ();
		bubblestate.SetState (new_state);
		// The new state's action runs immediately, before the callbacks, so for ShowText the text
		// object is already active when onOpened fires.
		bubblestate.PerformAction ();
		switch (new_state) {
		case eDialogueBubbleState.ShowText:
			if (onOpened != null)
				onOpened ();
			break;
		case eDialogueBubbleState.Done:
			if (onClosed != null)
				onClosed ();
			break;
		}
	}

	public void DetermineWho (string name)
	{
		int i;
		switch (name) {
		case "KNIGHT":
			{
				who = eCharacter.Hero;
				break;
			}
		case "SHAMUS":
			{
				who = eCharacter.Shamus;
				break;
			}
		case "BARK":
			{
				who = eCharacter.Barkeep;
				break;
			}
		default:
			{
				who = eCharacter.Enemy;
				// Example: a name not listed above whose ID matches no wave enemy leaves i equal
				// to Count, and the speaker is treated as the hero.
				for (i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
				{
					if (null == TELROZOLevel.currentWaveEnemies [i])
						continue;
					if (TELROZOLevel.currentWaveEnemies [i].enemyType.ID == name)
					{
						break;
					}
				}
				if (i == TELROZOLevel.currentWaveEnemies.Count)
					who = eCharacter.Hero;
				break;
			}
		}
		return;
	}

	public void DetermineBubblePosition (DBTypes.DIALOGUE CurrentLine, bool flipx = false)
	{
		//determine default size and pos
		Vector3 bubble_position = new Vector3 (CurrentLine.BubblePosition [0], CurrentLine.BubblePosition [1]);
		// A line with a nonzero preset position overrides every per-speaker default.
		if (bubble_position != Vector3.zero)
		{
			bubble_img.position = bubble_position;
			return;
		}
		switch (who) {
		case eCharacter.Hero:
			{
				bubble_img.position = TELROZOCharacterHero.Instance.transform.position + default_pos_hero;
				break;
			}
		case eCharacter.Shamus:
			{
				bubble_img.position = transform.parent.position + default_pos_shamus;
				bubble_img.position += force_offset;
				if (flipx)
				{
					Vector3 p = bubble_img.position;
					// Flipping negates the world x coordinate, mirroring the bubble across x = 0.
					p.x *= -1f;
					bubble_img.position = p;
				}
				break;
			}
		case eCharacter.Barkeep:
			{
				bubble_img.position = transform.parent.position + default_pos_barkeep;
				break;
			}
		default:
			{
				TELROZOCharacterEnemy found = null;
				for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
				{
					if (null == TELROZOLevel.currentWaveEnemies [i])
						continue;
					if (TELROZOLevel.currentWaveEnemies [i].enemyType.ID == CurrentLine.Who)
					{
						found = TELROZOLevel.currentWaveEnemies [i];
						break;
					}
				}
				// An enemy speaker missing from the current wave gets a bottom-left bubble beside
				// the hero, and a found enemy gets a bottom-right bubble beside itself; either
				// call also replaces the arrow anchor and zeroes the arrow size.
				if (null == found)
					SetBubblePosition (DBTypes.DIALOGUE.eArrowAnchor.bottom_left.ToString (), TELROZOCharacterHero.Instance.transform.position + default_pos_hero, false);
				else
					SetBubblePosition (DBTypes.DIALOGUE.eArrowAnchor.bottom_right.ToString (), found.transform.position + default_pos_enemy, false);
				break;
			}
		}
		return;
	}

	void doStateOpeningUp ()
	{
		StartCoroutine (corStateOpeningUp (true));
	}

	void doStateClosingDown ()
	{
		// Without a text object there is nothing to animate, so the bubble goes straight to Done
		// and onClosed fires.
		if (null == bubble_text)
		{
			SetState (eDialogueBubbleState.Done);
			return;
		}
		bubble_text.gameObject.SetActive (false);
		StartCoroutine (corStateClosingDown ());
	}

	void doStateShowText ()
	{
		bubble_text.gameObject.SetActive (true);
	}

	IEnumerator corShowArrow ()
	{
		_arrow_size_runner = Vector2.zero;
		// The arrow sits on the bubble edge named by arrow_pos, shifted along that edge by
		// arrow_offset; an unknown name leaves it where it was.
		switch (arrow_pos) {
		case "left":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x + 3.2f, bubble_img.anchoredPosition.y + arrow_offset);
				break;
			}
		case "left_bottom":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x + 3.2f, bubble_img.anchoredPosition.y - bubble_img.sizeDelta.y / 2 + arrow_offset + 50);
				break;
			}
		case "right":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x - 4.8f, bubble_img.anchoredPosition.y + arrow_offset);
				break;
			}
		case "right_bottom":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x - 4.8f, bubble_img.anchoredPosition.y - bubble_img.sizeDelta.y / 2 + arrow_offset + 50);
				break;
			}
		case "top_left":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x + 50 + arrow_offset, bubble_img.anchoredPosition.y + bubble_img.sizeDelta.y / 2 - 4.8f);
				break;
			}
		case "top_right":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x - 50 + arrow_offset, bubble_img.anchoredPosition.y + bubble_img.sizeDelta.y / 2 - 4.8f);
				break;
			}
		case "bottom_left":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x + 50 + arrow_offset, bubble_img.anchoredPosition.y - bubble_img.sizeDelta.y / 2 + 3.2f);
				break;
			}
		case "bottom_right":
			{
				arrow_img.anchoredPosition = new Vector2 (bubble_img.anchoredPosition.x - 50 + arrow_offset, bubble_img.anchoredPosition.y - bubble_img.sizeDelta.y / 2 + 3.2f);
				break;
			}
		default:
			break;
		}
		// Growth stops early if the bubble leaves OpeningUp, and snaps to full size once the width
		// is within 5 units.
		while (arrow_current_size != arrow_target_size && bubblestate.CompareState (eDialogueBubbleState.OpeningUp))
		{
			arrow_current_size = Vector2.SmoothDamp (arrow_current_size, arrow_target_size, ref _arrow_size_runner, arrow_scale_speed);
			if (arrow_target_size.x - arrow_current_size.x < 5f)
				arrow_current_size = arrow_target_size;
			arrow_img.sizeDelta = arrow_current_size;
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator corHideArrow ()
	{
		_arrow_size_runner = Vector2.zero;
		while (arrow_current_size != Vector2.zero)
		{
			// Waits a frame before each step; the arrow snaps to zero once it is narrower than 5
			// units.
			yield return 0;
			arrow_current_size = Vector2.SmoothDamp (arrow_current_size, Vector2.zero, ref _arrow_size_runner, arrow_scale_speed);
			arrow_img.sizeDelta = arrow_current_size;
			if (arrow_img.sizeDelta.x < 5)
			{
				arrow_current_size = Vector2.zero;
				break;
			}
		}
	}

	bool changing_size;
	bool force_close;
	object templock;

	IEnumerator corChangeSize (Vector2 to)
	{
		if (templock == null)
			templock = new object ();
		lock (templock)
		{
			bubble_text.text = string.Empty;
			// The changing_size flag holds a second resize until the first one finishes.
			while (changing_size)
				yield return new WaitForEndOfFrame ();
			changing_size = true;
			_bubble_size_runner = Vector2.zero;
			bubble_current_size = bubble_img.sizeDelta;
			// With force_close false, the loop ends only through the snap below, when the width
			// comes within 5 units of the target; the height follows the smoothing and is set
			// exactly afterwards.
			while (bubble_current_size != to || !force_close)
			{
				bubble_current_size = Vector2.SmoothDamp (bubble_current_size, to, ref _bubble_size_runner, bubble_scale_speed);
				if (Mathf.Abs (Mathf.Abs (bubble_current_size.x) - Mathf.Abs (to.x)) < 5f)
				{
					bubble_current_size = to;
					break;
				}
				yield return 1;
				bubble_img.sizeDelta = bubble_current_size;
			}
			force_close = false;
			bubble_img.sizeDelta = to;
			changing_size = false;
		}
		bubble_img.sizeDelta = to;
	}

	IEnumerator corStateOpeningUp (bool show_arrow = false)
	{
		// A target height of exactly 50 is rejected with a warning, and no state change follows.
		if (bubble_target_size.y == 50f)
		{
			Debug.LogWarning ("Invalid height detected!");
		}
		else
		{
			TELROZOAudioManager.PlayAudio (eTELROZOAudioChannels.Hits, pop_sound, Inventory.SFXVolume);

			yield return StartCoroutine (corChangeSize (bubble_target_size));
			Vector2 bubble_size = bubble_img.sizeDelta;
			// Example: a bubble 18 wide skips the arrow and ends in Done, while one 300 wide shows
			// the arrow and enters ShowText.
			if (bubble_size.x < 20)
				show_arrow = false;
			
			if (show_arrow)
			{
				yield return StartCoroutine (corShowArrow ());
			}
			if (bubble_img.sizeDelta.x > 20)
			{
				SetState (eDialogueBubbleState.ShowText);
			}
			else
				SetState (eDialogueBubbleState.Done);
		}
	}

	IEnumerator corStateClosingDown ()
	{
		yield return StartCoroutine (corHideArrow ());
		yield return StartCoroutine (corChangeSize (Vector2.zero));
		SetState (eDialogueBubbleState.Done);
	}

	public void ContinueShowingText (string text)
	{
		bubble_text.text = text;
		// Typing restarts only when it is not already running, so text replaced mid-typing keeps
		// its revealed count.
		if (!teletyping)
		{
			bubble_text.maxVisibleCharacters = 0; 
			teletyping = true;
			text_showing_for = 0f;
			last_character_count = 0;
		}
	}

	public IEnumerator AutoSize (string text)
	{
		textToSet = text;
		yield return StartCoroutine (AutoSizeTest ());
	}

	IEnumerator AutoSizeTest ()
	{
		int breakCounter = 0;
		//Allow widths to go up to "DTranslation.DefaultBubbleWidth(who)" and then shrink width down until the line count goes up, then use the last width
		bubble_target_size.x = DTranslation.DefaultBubbleWidth (who);
		hidden_text.rectTransform.sizeDelta = new Vector2 (DTranslation.DefaultBubbleWidth (who), 20);
		// The visible bubble text is untouched while measuring; only the final size is copied to
		// it.
		hidden_text.text = textToSet;
		hidden_text.ForceMeshUpdate ();
		yield return new WaitForSeconds (0f);

		int lines = hidden_text.textInfo.lineCount;
		Vector2 prefferedValues = hidden_text.GetPreferredValues ();
		float textHeight = prefferedValues.y;
		
		if (hidden_text.text.Length > 1)
		{
			// Shrinks 20 units per frame until the line count rises, for at most 21 steps, then
			// widens 4 units per frame, for at most 6 steps, until the count falls back. Example:
			// with 2 lines at a default width of 400 and a third first appearing at 340, widening
			// tries 344, 348 and so on.
			while (hidden_text.textInfo.lineCount <= lines)
			{
				hidden_text.rectTransform.sizeDelta = new Vector2 (hidden_text.rectTransform.sizeDelta.x - 20, hidden_text.GetPreferredValues ().y);
				if (hidden_text.text.Length < 2)
				{
					break;
				}
				yield return 0;
				breakCounter++;
				if (breakCounter > 20)
					break;
			}
			breakCounter = 0;
			if (hidden_text.textInfo.lineCount > lines)
			{
				while (hidden_text.textInfo.lineCount > lines)
				{
					hidden_text.rectTransform.sizeDelta = new Vector2 (hidden_text.rectTransform.sizeDelta.x + 4, textHeight);
					breakCounter++;
					if (breakCounter > 5)
						break;

					yield return 0;
				}
			}
		}
		
		else
		{
			// Texts of zero or one character take the width of the first glyph, or zero when there
			// is none.
			float charWidth = 0;
			if (hidden_text.textInfo.characterCount > 0)
			{
				charWidth = Mathf.Abs (hidden_text.textInfo.characterInfo [0].bottomRight.x - hidden_text.textInfo.characterInfo [0].bottomLeft.x);
			}
			hidden_text.rectTransform.sizeDelta = new Vector2 (charWidth, textHeight);
		}
		
		bubble_text.rectTransform.sizeDelta = hidden_text.rectTransform.sizeDelta;
		// Padding is added on every side: with padding 20, text measuring 300 by 60 gives a 340 by
		// 100 target.
		bubble_target_size = hidden_text.rectTransform.sizeDelta + new Vector2 (padding * 2, padding * 2);
	}

	public void UpdateWidth (bool copy_to_hidden = false, string text = "")
	{
		bubble_target_size = hidden_text.rectTransform.sizeDelta + new Vector2 (padding * 2, padding * 2);
	}

	public void SetBubblePosition (DBTypes.DIALOGUE.eArrowAnchor anchor, float x, float y, bool flip_x)
	{
		string pos = anchor.ToString ();
		Vector3 positon = new Vector3 (x, y);
		SetBubblePosition (pos, positon, flip_x);
	}

	public void SetBubblePosition (string arrow_position, Vector3 position, bool flip_x)
	{
		if (flip_x)
		{
			// Flipping swaps left and right in the anchor name; any other name passes through
			// unchanged.
			string anchor = arrow_position.ToLower ().Trim ();
			switch (anchor)
			{
			case "left":
				arrow_position = "right";
				break;
			case "left_bottom":
				arrow_position = "right_bottom";
				break;
			case "bottom_left":
				arrow_position = "bottom_right";
				break;
			case "top_left":
				arrow_position = "top_right";
				break;
			case "right":
				arrow_position = "left";
				break;
			case "right_bottom":
				arrow_position = "left_bottom";
				break;
			case "bottom_right":
				arrow_position = "bottom_left";
				break;
			case "top_right":
				arrow_position = "top_left";
				break;
			}
		}

		arrow_img.pivot = new Vector2 (0.5f, 0);
		arrow_pos = arrow_position.ToLower ().Trim ();
		Vector2 scalex = Vector2.zero;
		// Left-side anchors pivot the bubble on its left edge so it extends rightward from the
		// given position; every other anchor pivots on its right edge.
		switch (arrow_pos)
		{
		case "left":
		case "left_bottom":
		case "top_left":
		case "bottom_left":
			scalex.x = 1;
			bubble_img.pivot = new Vector2 (0f, .5f);
			break;
		default:
			scalex.x = -1;
			bubble_img.pivot = new Vector2 (1f, .5f);
			break;
		}
		switch (arrow_pos)
		{
		case "right_bottom":
		case "right":
			arrow_img.localEulerAngles = new Vector3 (0, 0, 270);
			break;
		case "left_bottom":
		case "left":
			arrow_img.localEulerAngles = new Vector3 (0, 0, 90);
			break;
		case "bottom_left":
		case "bottom_right":
			arrow_img.localEulerAngles = new Vector3 (0, 0, 180);
			break;
		default:
			arrow_img.localEulerAngles = Vector3.zero;
			break;
		}
		bubble_img.position = position;
		// Zeroing the arrow size hides it until the next opening grows it.
		arrow_img.sizeDelta = Vector2.zero;
	}
}
