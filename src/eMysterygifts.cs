// The kinds of reward a mystery gift can hold.
public enum eMysterygifts
{
	None,
	Coins,
	PositiveStat,
	Spell,
	Weapon
}
