// Stand-in for the UDEA dialogue engine: runs the game's dialogue rows (DB.DIALOGUE) line by line.
// Speaking a line raises OnSpeakEnd, then calls the line's hooks (Actions, CML: each node's type names a
// method on this GameObject, sent the node). A line with several Next is a choice: the options are those
// lines' texts, and choosing one goes on after it. Showing the text and input are the subclasses' job.
using System.Collections.Generic;
using MBS;
using UnityEngine;

public enum eUDEAState { Idle, Active }

public class UDEAEvent
{
}

public delegate void UDEAEventHandler(object source, UDEAEvent data);

public class UDEA : MonoBehaviour
{
	public const eUDEAState IDLE = eUDEAState.Idle;
	static readonly List<UDEA> running = new List<UDEA>();

	public static eUDEAState State
	{
		get
		{
			running.RemoveAll(d => d == null);
			return running.Count > 0 ? eUDEAState.Active : eUDEAState.Idle;
		}
	}

	public event UDEAEventHandler OnSpeakEnd, OnDialogueEnded;
	public DBTypes.DIALOGUE CurrentLine { get; private set; }
	public int IDOfNextLine { get; private set; }
	public string FormattedText;
	bool awaiting_choice;
	int spoken;

	public bool HasEnded { get { return !running.Contains(this); } }
	public string WhoIsSpeaking { get { return null == CurrentLine ? string.Empty : CurrentLine.Who; } }

	public string CurrentText
	{
		get
		{
			if (null == CurrentLine)
				return string.Empty;
			if (CurrentLine.Next.Length < 2)
				return CurrentLine.Text;
			string[] options = new string[CurrentLine.Next.Length];
			for (int i = 0; i < options.Length; i++)
				options[i] = Line(CurrentLine.Next[i]).Text;
			return string.Join("\n", options);
		}
	}

	public void StartDialogue(int turn)
	{
		Speak(turn);
	}

	// -3: the next line (waits while a choice is open), -1: end the dialogue, else the line with that id
	public void Speak(int turn)
	{
		if (turn == -3)
		{
			if (!HasEnded && !awaiting_choice)
				Speak(IDOfNextLine);
			return;
		}
		DBTypes.DIALOGUE line = turn == -1 ? null : Line(turn);
		if (null == line)
		{
			if (turn != -1)
				Debug.LogError("UDEA: no dialogue line " + turn);
			EndDialogue();
			return;
		}
		if (HasEnded)
			running.Add(this);
		CurrentLine = line;
		awaiting_choice = line.Next.Length > 1;
		IDOfNextLine = line.Next.Length == 1 ? line.Next[0] : -1;
		FormattedText = TextReplace(CurrentText);
		int this_line = ++spoken;
		if (null != OnSpeakEnd)
			OnSpeakEnd(this, new UDEAEvent());
		CML hooks = new CML(line.Actions);
		for (int i = 0; i < hooks.Count && this_line == spoken; i++)
			gameObject.SendMessage(hooks[i].data_type, hooks[i]);
	}

	void EndDialogue()
	{
		if (HasEnded)
			return;
		running.Remove(this);
		++spoken;
		if (null != OnDialogueEnded)
			OnDialogueEnded(this, new UDEAEvent());
	}

	public void OptionSelect(int choice)
	{
		if (!awaiting_choice || choice >= CurrentLine.Next.Length)
			return;
		DBTypes.DIALOGUE option = Line(CurrentLine.Next[choice]);
		awaiting_choice = false;
		IDOfNextLine = option.Next.Length > 0 ? option.Next[0] : -1;
	}

	// lets Speak(-3) go on past an open choice, with its first option
	public void ForceProgression()
	{
		if (awaiting_choice)
			OptionSelect(0);
	}

	// {hero}: the hero's name
	public string TextReplace(string text)
	{
		return text.Replace("{hero}", TELROZOCharacterHero.heroData.Name);
	}

	// input is left to the subclasses (their buttons call Speak and OptionSelect)
	public virtual void HandleInput()
	{
	}

	static DBTypes.DIALOGUE Line(int id)
	{
		foreach (DBTypes.DIALOGUE line in DB.DIALOGUE)
			if (line.id == id)
				return line;
		return null;
	}
}
