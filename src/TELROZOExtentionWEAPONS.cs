using GAF;
using GAF.Extensions;
using GAF.MovieClips;

// ----------------------------------------------------- //
//  WEAPONS Extension Functions
// ----------------------------------------------------- //
public static class TELROZOExtentionWEAPONS
{
	// ----------------------------------------- //
	//	
	// ----------------------------------------- //
	
	public static void Unlock(this DBTypes.WEAPONS w)
	{
		MBS.cmlData weapons = Inventory.Weapons;
		if(0 == weapons.Int(w.ID))
		{
			weapons.Seti(w.ID, 1);
			// total, when they play the tutorial for the first time.. the total will be 3..
			if(weapons.Keys.Length > 2)
			{
				Inventory.ShowArmoury = true;
				Inventory.NewlyUnlockedWeapon = true;
				WMap.auto_open_equipment = true;
			}
		}
	}
	
	// ----------------------------------------- //
	//  Simple lookup for current level
	// ----------------------------------------- //
	
	public static int Level(this DBTypes.WEAPONS source, bool next = false)
	{
		int result = Inventory.Weapons.Int(source.ID);
		if(next)
		{
			return result >= source.MaxLevel ? result : result + 1; // Next level is the next level or the max level possible.
		}
		
		return result;
	}
	
	// ----------------------------------------- //
	//  SellValue() = base sell cost + reconsitution of all purchases. 
	// ----------------------------------------- //
	
	public static int SellValue(this DBTypes.WEAPONS source)
	{
		int level = source.Level() - 1; // adjust for no lev 0
		int sell = source.sell;
		
		if(level > 0)
		{
			sell += (int)(source.upgradeCostAmount[level - 1] * 0.5f);
		}
		
		return sell;
	}
	
	// ----------------------------------------- //
	//	Once a weapon is sold, the inventory will need to update on two fronts. 
	//	1) the amount of coins (add)
	//	2) remove existence of weapon from the weapons cml data.
	// ----------------------------------------- //
	
	public static void Sell(this DBTypes.WEAPONS source) // can't override SELL
	{
		int val = source.SellValue();
		
		Inventory.Pay(-val);			// Negative payment adds the coins
		Inventory.Weapons.Remove(source.ID); 
		
		TELROZOEvents.OnWeaponSold(source);
	}
	
	// ----------------------------------------- //
	//  Simple level updater
	// ----------------------------------------- //
	
	public static void Upgrade(this DBTypes.WEAPONS source)
	{
		int level = source.Level();
		
		if(level < source.MaxLevel && level > 0)
		{
			Inventory.Weapons.Seti(source.ID, ++level);
		}
	}
	
	// ----------------------------------------- //
	//  Attack, defense and health bonus of the weapon at its current
	//  (or next) level, clamped to the available values.
	// ----------------------------------------- //
	
	public static int AttackBonus(this DBTypes.WEAPONS source, bool next = false)
	{
		int level = source.Level(next) - 1;
		
		if(level >= source.Attack.Length) 
			level = source.Attack.Length - 1;
		if(level < 0) 
			level = 0;
		
		return source.Attack[level];
	}
	
	public static int DefenseBonus(this DBTypes.WEAPONS source, bool next = false)
	{
		int level = source.Level(next) - 1;

		if (level >= source.Defense.Length) 
			level = source.Defense.Length - 1;
		if(level < 0) 
			level = 0;
		
		return source.Defense[level];
	}
	
	public static int HealthBonus(this DBTypes.WEAPONS source, bool next = false)
	{
		int level = source.Level(next) - 1; 
		
		if (level >= source.Health.Length) 
			level = source.Health.Length - 1;
		if(level < 0) 
			level = 0;
		
		return source.Health[level];
	}
}
