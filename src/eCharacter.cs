// Who a speech bubble belongs to. The bubble widths (DTranslation) are kept per look: Shamus is the
// wizard, the enemies are skeletons and the barkeep has the plain white bubble.
public enum eCharacter
{
	Hero,
	Wizard,
	Skeleton,
	White,
	Shamus = Wizard,
	Enemy = Skeleton,
	Barkeep = White
}

// The characters TELROZOCharacterPool keeps alive between scenes.
public enum ePooledCharacters
{
	Knight,
	Shamus
}
