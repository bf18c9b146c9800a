// Kinds of game-over screen.
public enum eGameOverScreen
{
	Revive
}
