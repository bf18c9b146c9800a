// A character's animation states; each name is the GAF sequence the state plays. Init is the lowest, Max ends the list.
public enum eAnimationState
{
	Init,
	Idle,
	Walk,
	Attack,
	Special,
	SpecialAlt,
	SpecialReady,
	FrozenReady,
	Hit,
	Die,
	DieAlt,
	Shield,
	Beam,
	Summon,
	RunOn,
	RunOut,
	Hammerfist,
	JumpStrike,
	Overhead,
	Punch,
	Strike,
	ThreeStrike,
	Underhand,
	Max
}
