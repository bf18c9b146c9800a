/*
 * Extension methods for character status effects and for element relations. Most character methods
 * call CurrentEffects, which gathers the TELROZOSpecialEffects components under the character,
 * inactive ones included. They then filter those by powerup, element or flag to disable, find,
 * tick down or tint. The element helpers share one fixed cycle, FIRE→ICE→LIGHTNING→POISON→FIRE.
 * PickRandomEnemy draws from a list of enemy keys and falls back to TELROZOLevel.RandomEnemy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GAF;
using GAF.Extensions;
using GAF.MovieClips;

// ----------------------------------------------------- //
//  Enemy Extension Functions
// ----------------------------------------------------- //

public static class TELROZOExtentionCharacters
{
	// ----------------------------------------- //
	//  
	// ----------------------------------------- //
	
	public static TELROZOSpecialEffects[] CurrentEffects(this TELROZOCharacterBase enemy)
	{
		// Including inactive children means effects that are switched off are still found. Each
		// call builds a new array.
		return enemy.gameObject.GetComponentsInChildren<TELROZOSpecialEffects>(true);
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void DisableEffect(this TELROZOCharacterBase enemy, DBTypes.POWERUPS powerup)
	{
		// Only the first effect with this powerup is disabled, because of the break.
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				if(effects[n].powerup == powerup)
				{
					effects[n].DisableEffect();
					break;
				}
			}
		}
	}
		
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static TELROZOSpecialEffects FetchEffect(this TELROZOCharacterBase enemy, DBTypes.POWERUPS.eElement element)
	{
		// Returns the first effect whose powerup element matches, or null.
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				if(effects[n].powerup.Element == element)
				{
					return effects[n];
				}
			}
		}
		
		return null;
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static bool IsInflictedWith(this TELROZOCharacterBase enemy, DBTypes.POWERUPS powerup)
	{
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				if(effects[n].powerup == powerup)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void DisablePreExistingEffect(this TELROZOCharacterBase enemy)
	{
		// Every effect except LIGHTSHIELD is disabled, so a light shield carries over.
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				if(effects[n].powerup != DB.POWERUPS.LIGHTSHIELD)
				{
					effects[n].DisableEffect();
				}
			}
		}
	}

	// ----------------------------------------- //
	// at the end of the turn: decrement the active_for count. 
	// ----------------------------------------- //
	
	public static void DecrementTimerOnEffects(this TELROZOCharacterBase enemy)
	{
		// Nuke effects are skipped, and only the listed IDs tick down; any other effect keeps its
		// count.
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				// nukes are handled by the board.. 
				if(effects[n].IsNuke) 
				{
					continue;
				}

				switch (effects[n].powerup.ID)
				{
					case "ICEDAMMULTIPLY":
					case "POISONMULTIPLY":
					case "FIREDAMMULTIPLY":
					case "LIGHTDAMMULTIPLY":
					case "BERSERKER":
					case "LIGHTSHIELD":
						effects[n].DecrementActiveForTimer();
						break;
					// FREEZE is expected only on a TELROZOCharacterEnemy, since the as-cast gives
					// null for any other character.
					case "FREEZE":
						effects[n].DecrementActiveForTimer();
						(enemy as TELROZOCharacterEnemy).SkipTurnWhenFrozen();
						break;
				}
			}
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static bool ShouldBeFrozen(this TELROZOCharacterBase enemy)
	{
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				// A single effect with PauseIdle is enough to return true.
				if(effects[n].powerup.PauseIdle)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	// ----------------------------------------- //
	//  Attempts to tint a character for the given effects
	// ----------------------------------------- //
	
	public static float[] EffectTintColor(this TELROZOCharacterBase enemy)
	{
		// The all-zero four-element array stands for no tint. The first effect whose TintColor
		// differs from it is returned.
		float[] color = new float[4];
		
		// loop through cur. effects and attempt to find a tint..
		TELROZOSpecialEffects[] effects = enemy.CurrentEffects();
		if(effects != null)
		{
			for(int n=0; n<effects.Length; n++)
			{
				if(!System.Linq.Enumerable.SequenceEqual(effects[n].powerup.TintColor, color))
				{
					return effects[n].powerup.TintColor;
				}
			}
		}
		
		
		return color;
	}
		
	// ----------------------------------------- //
	//  Passed in an elemental type from the block and true if its the opposite (fire vs ice etc). 
	// ----------------------------------------- //
	
	public static bool ElementalOpposite(this DBTypes.ENEMIES.eElement source, DBTypes.ENEMIES.eElement tile_type)
	{
		// Returns true only when tile_type is the element after source in the cycle, so FIRE vs
		// ICE is true but ICE vs FIRE is false.
		switch (source)
		{
		case DBTypes.ENEMIES.eElement.FIRE:		return tile_type == DBTypes.ENEMIES.eElement.ICE; 
		case DBTypes.ENEMIES.eElement.ICE:		return tile_type == DBTypes.ENEMIES.eElement.LIGHTNING;
		case DBTypes.ENEMIES.eElement.LIGHTNING: return tile_type == DBTypes.ENEMIES.eElement.POISON;
		case DBTypes.ENEMIES.eElement.POISON:	return tile_type == DBTypes.ENEMIES.eElement.FIRE;
		default:							return false;
		}
	}

	// ----------------------------------------- //
	//  Returns the opposite element
	// ----------------------------------------- //
	
	public static DBTypes.ENEMIES.eElement OppositeElement(this DBTypes.ENEMIES.eElement source)
	{
		// Uses the same cycle as ElementalOpposite, so for the four elements ElementalOpposite(a,
		// b) equals b == a.OppositeElement().
		switch (source)
		{
		case DBTypes.ENEMIES.eElement.FIRE:	 	return DBTypes.ENEMIES.eElement.ICE; 
		case DBTypes.ENEMIES.eElement.ICE:		return DBTypes.ENEMIES.eElement.LIGHTNING;
		case DBTypes.ENEMIES.eElement.LIGHTNING: return DBTypes.ENEMIES.eElement.POISON;
		case DBTypes.ENEMIES.eElement.POISON:	return DBTypes.ENEMIES.eElement.FIRE;
		default:							return DBTypes.ENEMIES.eElement.NONE;
		}
	}
	
	// ----------------------------------------- //
	//  Returns true if the ID starts with 'CHEST' 
	// ----------------------------------------- //
	
	public static bool IsChest(this DBTypes.ENEMIES source)
	{
		// A position of 0 means the ID begins with "CHEST".
		return source.ID.IndexOf("CHEST") == 0;
	}

	// ----------------------------------------- //
	//  
	// ----------------------------------------- //
	
	public static DBTypes.ENEMIES PickRandomEnemy(this DBTypes.ENEMIES enemies, string[] fromList)
	{
		// A null or empty list falls straight back to the level's random enemy.
		if(null == fromList || fromList.Length == 0)
		{
			return TELROZOLevel.RandomEnemy;
		}

		List<string> potentials = new List<string>();
		foreach(string enemy in fromList)
		{
			// Placeholder keys are filtered out; if only placeholders remain, the fallback below
			// is used.
			if(enemy != "NONE" && enemy != "RANDOM" && enemy != "DUMMY")
			{
				potentials.Add(enemy);
			}
		}
	
		if(potentials.Count == 0)
		{
			return TELROZOLevel.RandomEnemy;
		}
		
		// Pick a random enemy.
		string key = potentials[Random.Range(0, potentials.Count)];
		// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 is
		// picked. The chosen key must exist in DB.ENEMIES.
		return DB.ENEMIES[key];
	}
}
