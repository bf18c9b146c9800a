using System;
using UnityEngine;
using UnityEngine.UI;

// One goal of the level (prefab "GoalPrefab"): what to do, how many times (i_param), with which tile or infection
// (s_param), and the progress so far, shown on its counter.
public class TELROZOLevelObjectives : MonoBehaviour
{
	public Text counter;
	public LevelObjectiveTypes objective;
	public int i_param;
	public string s_param;
	public int achieved;

	public bool Completed { get { return achieved >= i_param; } }

	public void Init(string objective, string value, string param)
	{
		this.objective = (LevelObjectiveTypes)Enum.Parse(typeof(LevelObjectiveTypes), objective);
		i_param = int.Parse(value);
		s_param = param;
		ResetAchievement();
	}

	public void ResetAchievement()
	{
		achieved = 0;
		counter.text = achieved + "/" + i_param;
	}

	// At each turn's end: a CLEAR goal counts the board's tiles still infected with s_param (POISON is the slime).
	public void OnRemainingMovesChange()
	{
		if (LevelObjectiveTypes.CLEAR == objective)
		{
			int left = 0;
			foreach (TELROZOTile tile in TELROZOJewelsPanel.grid)
			{
				if (null != tile && tile.InfectionType.ToString() == (s_param == "POISON" ? "SLIME" : s_param))
				{
					left++;
				}
			}
			achieved = Mathf.Max(0, i_param - left);
		}
		counter.text = achieved + "/" + i_param;
	}
}
