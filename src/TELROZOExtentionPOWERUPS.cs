using System;
using UnityEngine;
using UnityEngine.UI;

using GAF;
using GAF.Extensions;
using GAF.MovieClips;

// ----------------------------------------------------- //
// POWERUPS Extension Functions
// ----------------------------------------------------- //

public static class TELROZOExtentionPOWERUPS
{	
	// ----------------------------------------- //
	//  Simple check for element match 
	// ----------------------------------------- //
	
	public static bool MatchesElement(this DBTypes.POWERUPS.eElement powerup_element, DBTypes.ENEMIES.eElement enemy_element)
	{
		switch (powerup_element)
		{
		case DBTypes.POWERUPS.eElement.FIRE:		return enemy_element == DBTypes.ENEMIES.eElement.FIRE; 
		case DBTypes.POWERUPS.eElement.ICE:			return enemy_element == DBTypes.ENEMIES.eElement.ICE;
		case DBTypes.POWERUPS.eElement.LIGHTNING: 	return enemy_element == DBTypes.ENEMIES.eElement.LIGHTNING;
		case DBTypes.POWERUPS.eElement.POISON:		return enemy_element == DBTypes.ENEMIES.eElement.POISON;
		default:							return false;
		}
	}
		
	// ----------------------------------------- //
	//  
	// ----------------------------------------- //
	
	public static DBTypes.POWERUPS.eElement FromEnemyElement(this DBTypes.POWERUPS.eElement source, DBTypes.ENEMIES.eElement element)
	{
		switch (element)
		{
		case DBTypes.ENEMIES.eElement.ICE:			return DBTypes.POWERUPS.eElement.ICE;
		case DBTypes.ENEMIES.eElement.LIGHTNING: 	return DBTypes.POWERUPS.eElement.LIGHTNING;
		case DBTypes.ENEMIES.eElement.POISON:		return DBTypes.POWERUPS.eElement.POISON;
		default:							return DBTypes.POWERUPS.eElement.FIRE;
		}
	}
	
	// ----------------------------------------- //
	//  Cost of a powerup with modifer and rounding applied.
	// ----------------------------------------- //
	
	public static int Cost(this DBTypes.POWERUPS source)
	{
		// The cost of the item is based on the players current level
		// And then rounded to the nearest 500
		return (int)Mathf.Round(source.cost * (1f + Inventory.Level * DB.GAMEDATA[0].powerupLevelCostModifier) / 500f) * 500;
	}

	// ----------------------------------------- //
	//  Simply returns the current level set this to min max and round
	// ----------------------------------------- //
	
	public static int Level(this DBTypes.POWERUPS source)
	{
		if(Inventory.Powerups.Int(source.ID) == 0) 
			return 0;

		return Mathf.Max(1, Mathf.Min(5, (int)Mathf.Round(Inventory.Level / 10)));
	}
	
	// ----------------------------------------- //
	//  Unlocks a powerup if the level is 0
	// ----------------------------------------- //
	
	public static void Unlock(this DBTypes.POWERUPS source)
	{
		if(source.Level() == 0)
		{
			Inventory.Add("Powerups", 1, source.ID);
			Inventory.Add("Stock", 1, source.ID);
			Inventory.NewlyUnlockedPowerup = true;
		}
	}

	// ----------------------------------------- //
	//	Returns the duration at level
	// ----------------------------------------- //
	
	public static int DurationAtLevel(this DBTypes.POWERUPS source, int level = -1)
	{
		if(level < 0) level = source.Level();
		if(--level >= source.Duration.Length) level = source.Duration.Length - 1;
		if(level < 0) level = 0;
		return source.Duration[level];
	}
	
	// ----------------------------------------- //
	//  Simple lookup for damage
	// ----------------------------------------- //
	
	public static float DamageValue(this DBTypes.POWERUPS source)
	{
		int level = source.Level();
		
		if(level < 1 || source.AttackDamage.Length == 0) return 0;
		level -= 1;
		
		while(level >= source.AttackDamage.Length) level--; // Setup so that we can decrease the numbe of levels
		
		if (source.ID == DB.POWERUPS.FIREBALLSTORM.ID ||
		    source.ID == DB.POWERUPS.BLIZZARD.ID ||
		    source.ID == DB.POWERUPS.LIGHTSTORM.ID ||
		    source.ID == DB.POWERUPS.ACIDRAIN.ID)
		{
			return source.AttackDamage[level] * (DB.HERO_LEVELS[Inventory.LevelAtt].Attack + 1);
		}

		return source.AttackDamage[level];
	}
	
	// ----------------------------------------- // 
	//  Converts the frames to a float array
	// ----------------------------------------- //
	
	public static uint[] AttackFramesIndex(this DBTypes.POWERUPS source)
	{	
		if(string.Empty == source.AttackFrames) return null;
		
		int level = source.Level();
		if(level == 0 || source.AttackDamage.Length == 0) return null;
		
		// expects the AttackFrames to look something like this: 
		// 10, 11,12|10,11,12,13|10,11,12,13,14 
		// IF only three values are in the set, the fourth and fifth are assumed to be the same as the thrid.
		
		string[] level_frames = source.AttackFrames.Split('|');
		
		level -= 1;
		if (level >= level_frames.Length) 
		{
			level = level_frames.Length - 1;
		}
		
		string[] frames = level_frames[level].Split(',');
		uint[] results = new uint[frames.Length];
		
		for(int n=0; n<frames.Length; n++)
		{
			results[n] = UInt32.Parse(frames[n]);
		}
		
		return results;
	}
		
	// ------------------------------------------ //
	//  Powerup duration of 1 is for weapons only
	// ------------------------------------------ //
	public static bool InstantAttack(this DBTypes.POWERUPS source)
	{
		return ((source.Duration.Length == 1) && (source.Duration[0] == 1));
	}
}
