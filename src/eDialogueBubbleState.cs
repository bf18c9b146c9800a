// States of a speech bubble (TELROZOGenericBubble).
public enum eDialogueBubbleState
{
	Done,
	OpeningUp,
	ShowText,
	ClosingDown
}
