// Whether a board tile can be selected; OverrideInactive is set by the tutorial.
public enum eTileActiveState
{
	Active,
	Inactive,
	OverrideInactive
}
