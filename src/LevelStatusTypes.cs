// The level's enums: its status, objective kinds, scoring method and the result of looking for the next target.

// NoAchievements is IN_PROGRESS: GKSGAMESTATEBASE.LevelStatus asks TELROZOLevel again while it is, and keeps the first other value.
public enum LevelStatusTypes
{
	IN_PROGRESS,
	NoAchievements = IN_PROGRESS,
	SUCCESS
}

// In GoalPreview.goal_labels order: defeat N enemies, find N items, collect N tiles of a kind, defeat max N, clear an infection.
public enum LevelObjectiveTypes
{
	MINKILLS,
	COLLECT,
	MINTILES,
	MAXKILLS,
	CLEAR
}

public enum eScoringMethod
{
	EnemyKilled,
	Collectable
}

public enum eTargetSearchResult
{
	None,
	Found,
	NextWave
}
