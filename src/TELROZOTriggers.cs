using System;
using DBTypes;

// The level's row in DB.LEVEL_DATA with its triggers (Trigger, its value, Action, ActionValue); base of TELROZOLevelData.
public class TELROZOTriggers : IDisposable
{
	protected LEVEL_DATA data;
	public readonly int ID;

	public TELROZOTriggers(int id)
	{
		ID = id;
		data = DB.LEVEL_DATA[id];
	}

	public int TriggerV(int index)
	{
		return data.TriggerValue[index];
	}

	public string TriggerN(int index)
	{
		return data.Trigger[index];
	}

	public string ActionN(int index)
	{
		return data.Action[index];
	}

	public string ActionV(int index)
	{
		return data.ActionValue[index];
	}

	// Checked at each turn's end and when a wave has run in: a wave without living enemies sets off the search for the
	// next one (the state that follows reads TELROZOLevel.EnemySearchResult).
	public void OnCheckTriggers()
	{
		if (0 == TELROZOLevel.LivingEnemies)
		{
			TELROZOLevel.SelectNextTarget();
		}
	}

	public virtual void Dispose()
	{
		Dispose(true);
	}

	public virtual void Dispose(bool disposing)
	{
		data = null;
	}
}
