using System.Collections;
using UnityEngine;

// The victory banner of a won battle: it books the win (the level's coins for the results, its best score and XP,
// the hero's XP and levels gained) and after show_for seconds leads on to the results (TELROZOLevelVictory).
public class VictoryScreen : MonoBehaviour
{
	public float show_for = 2.5f;

	IEnumerator Start()
	{
		TELROZOAudioLoader.Instance.Play("VICTORY");
		BookTheWin();
		yield return new WaitForSeconds(show_for);
		TELROZOEvents.OnShowResults();
		Destroy(gameObject);
	}

	static void BookTheWin()
	{
		int id = TELROZOLevel.CurrentLevelInfo.ID;
		TELROZOLevelVictory.gold_bonus = TELROZOLevel.CurrentLevelInfo.GoldBonus;
		// a revive lifts the moves' limit (Int32.MaxValue, less the moves since): none of them are left to count
		if (TELROZOLevel.remainingMoves > DB.LEVEL_DATA[id].Moves)
			TELROZOLevel.remainingMoves = 0;
		if (TELROZOLevel.currentScore > Inventory.LevelScore(id))
			Inventory.SetLevelScore(id, TELROZOLevel.currentScore);
		if (TELROZOLevel.level_xp > Inventory.LevelXP(id))
			Inventory.SetLevelXP(id, TELROZOLevel.level_xp);
		Inventory.XP += TELROZOLevel.level_xp;
		while (Inventory.Level < DB.HERO_LEVELS.Length && Inventory.XP >= DB.HERO_LEVELS[Inventory.Level].XP)
		{
			Inventory.Level++;
			PopupLevelup.points_available++;
		}
	}
}
