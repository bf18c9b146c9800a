/*
 * Turns game events and running counters into achievement awards, using Inventory as the shared
 * store for both held achievements and progress tallies. Event methods such as DeathByEnemy,
 * ChainReaction or SellAWeapon each check one condition and award at most one achievement per
 * call. AwardAchievements walks the achievement ids and checks counters such as kills, deaths,
 * coins, power-ups and stars. The start- and end-of-level methods add checks based on the chosen
 * language and on how often the current level has been played. Every award path calls
 * Inventory.HasAchievement first, so AwardAchievement is reached only for an id not yet held.
 */
using UnityEngine;

public static class TELROZOAchievements
{
    /// <summary>
    /// Linear scan of DB.ACHIEVEMENTS that returns the first record whose ID matches, or null when
    /// none does, so callers must check the result before using it.
    /// </summary>
    public static DBTypes.ACHIEVEMENTS AchievementByID( DBTypes.ACHIEVEMENTS.eID id )
    {
        for ( int i = 0; i < DB.ACHIEVEMENTS.Length; i++ )
            if ( DB.ACHIEVEMENTS[ i ].ID == id )
                return DB.ACHIEVEMENTS[ i ];

        return null;
    }

    /// <summary>
    /// Takes the enemy that killed the player and compares it against specific DB.ENEMIES entries.
    /// The three checks are independent ifs, and each is skipped once its achievement is held.
    /// </summary>
    public static void DeathByEnemy( DBTypes.ENEMIES enemy )
    {
        if ( enemy == DB.ENEMIES.OGRE && !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Ogre_before_you_know_it ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Ogre_before_you_know_it );

        if ( enemy == DB.ENEMIES.DRAGON && !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Crisy_Skin ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Crisy_Skin );

        if ( enemy == DB.ENEMIES.ALIENQUEEN && !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Game_Over_Man ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Game_Over_Man );
    }

    /// <summary>
    /// Only a MUMMY attack awards anything here; any other enemy leaves achievements unchanged.
    /// </summary>
    public static void AttackByEnemy( DBTypes.ENEMIES enemy )
    {
        if ( enemy == DB.ENEMIES.MUMMY && !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Mummies_Kiss ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Mummies_Kiss );
    }

    /// <summary>
    /// This and the single-event methods below share one pattern: check HasAchievement, then award.
    /// Repeated calls after the first award do nothing further here.
    /// </summary>
    public static void MeetTheKing()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Your_Highness ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Your_Highness );
    }

    public static void DrinkOrcJuice()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Freshly_Squeezed_Orc_Juice ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Freshly_Squeezed_Orc_Juice );
    }

    public static void ReviveByVideo()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.The_Game_Developer_Thanks ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.The_Game_Developer_Thanks );
    }

    public static void DragonSlayer()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Dragon_Slayer ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Dragon_Slayer );
    }

    public static void SellAWeapon()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.The_Merchant ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.The_Merchant );
    }

    public static void BuyAWeapon()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.I_like_new_toys ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.I_like_new_toys );
    }

    public static void CompleteTheGame()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.To_the_Victor ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.To_the_Victor );
    }

    public static void GoBezerk()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Bezerke ) )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Bezerke );
    }

    /// <summary>
    /// Each call checks exactly one tier, chosen by the highest threshold the count passes: 10 to
    /// 14 gives GREAT, 15 to 19 AWESOME, 20 or more EPIC, and 9 or less gives nothing. A chain of
    /// 25 checks only EPIC, so that call does not award the lower tiers; they must come from
    /// shorter chains.
    /// </summary>
    public static void ChainReaction( int count )
    {
        if ( count > 9 )
        {
            if ( count > 14 )
            {
                if ( count > 19 )
                {
                    if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_EPIC ) )
                        Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_EPIC );
                }
                else if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_AWESOME ) )
                    Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_AWESOME );
            }
            else if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_GREAT ) )
                Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.You_are_GREAT );
        }
    }

    /// <summary>
    /// Checks each achievement id against its counter threshold. Ids without a case fall through
    /// the switch untouched, so event-driven achievements are left alone by this method.
    /// </summary>
    public static void AwardAchievements()
    {
        // The number of eID members, cast to eID, is the exclusive upper bound of the loop below.
        // The loop visits each integer value from First_Blood up to one less than that count.
        int count = System.Enum.GetValues( typeof( DBTypes.ACHIEVEMENTS.eID ) ).Length;

        for ( DBTypes.ACHIEVEMENTS.eID id = DBTypes.ACHIEVEMENTS.eID.First_Blood; id < (DBTypes.ACHIEVEMENTS.eID)count; id++ )
        {
            // Held achievements skip the switch entirely, so their counters are never read.
            if ( !Inventory.HasAchievement( id ) )
            { 
                switch ( id )
                {
                    // Thresholds use strict greater-than, so each needs one more than its literal:
                    // First_Blood needs 1 kill, Fists_Of_Fury 10, The_Veteran 100 and
                    // The_Conqueror 250.
                    case DBTypes.ACHIEVEMENTS.eID.First_Blood:                  if ( Inventory.Kills > 0 )
                                                                                    Inventory.AwardAchievement( id ); 
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Fists_Of_Fury:                if ( Inventory.Kills > 9 )
                                                                                    Inventory.AwardAchievement( id ); 
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.The_Veteran:                  if ( Inventory.Kills > 99 )
                                                                                    Inventory.AwardAchievement( id ); 
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.The_Conqueror:                if ( Inventory.Kills > 249 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    // Death tiers work the same way: 1, 10 and 1000 deaths.
                    case DBTypes.ACHIEVEMENTS.eID.Live_Fast_Die_Young:          if ( Inventory.Deaths > 0 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Live_Die_Repeat:              if ( Inventory.Deaths > 9 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Never_Give_Up:                if ( Inventory.Deaths > 999 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    // Doubler tiers need at least 1, 10 and 100.
                    case DBTypes.ACHIEVEMENTS.eID.Lets_make_some_money:         if ( Inventory.Doubler > 0 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.I_love_to_make_money:         if ( Inventory.Doubler > 9 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Money_Bags:                   if ( Inventory.Doubler > 99 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    // The four star achievements share one body. The three-star count is
                    // recomputed for each of these ids as the loop reaches it, and each id tests
                    // only its own threshold.
                    case DBTypes.ACHIEVEMENTS.eID.You_got_some_skills:
                    case DBTypes.ACHIEVEMENTS.eID.You_got_the_Mad_Skills:       
                    case DBTypes.ACHIEVEMENTS.eID.Legend:                       
                    case DBTypes.ACHIEVEMENTS.eID.You_are_just_Showing_Off:     int threeStarLevels = 0;
                                                                                MBS.cmlData stars = Inventory.Stars;
                                                                                string[] levels = stars.Keys;

                                                                                // Counting starts at index 1, so the first key from
                                                                                // Keys is never counted. A level counts when its
                                                                                // stored integer is above 2. For keys k0, k1 and k2
                                                                                // holding 3, 3 and 1, the result is 1.
                                                                                if ( levels.Length > 1 )
                                                                                    for ( int i = 1; i < levels.Length; i++ )
                                                                                        if ( stars.Int( levels[ i ] ) > 2 )
                                                                                            threeStarLevels++;

                                                                                // These need at least 10, 20, 50 or 100 three-star
                                                                                // levels respectively. A count of 25 qualifies for
                                                                                // You_got_some_skills and You_got_the_Mad_Skills but
                                                                                // not Legend.
                                                                                if ( (threeStarLevels > 9 && id == DBTypes.ACHIEVEMENTS.eID.You_got_some_skills) ||
                                                                                     (threeStarLevels > 19 && id == DBTypes.ACHIEVEMENTS.eID.You_got_the_Mad_Skills) ||
                                                                                     (threeStarLevels > 49 && id == DBTypes.ACHIEVEMENTS.eID.Legend) ||
                                                                                     (threeStarLevels > 99 && id == DBTypes.ACHIEVEMENTS.eID.You_are_just_Showing_Off) )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;
                            
                    // Power-up tiers need at least 5, 10 and 100 uses.
                    case DBTypes.ACHIEVEMENTS.eID.Magicians_Apprentice:         if ( Inventory.PowerupsUsed > 4 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Feel_the_Power:               if ( Inventory.PowerupsUsed > 9 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Tremble_before_me:            if ( Inventory.PowerupsUsed > 99 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    // The coin thresholds of 100000 and 1000000 test the Coins value at the moment
                    // of the check, not a lifetime total.
                    case DBTypes.ACHIEVEMENTS.eID.Life_Savings:                 if ( Inventory.Coins > 99999  )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Who_wants_to_be_a_Millionaire: if ( Inventory.Coins > 999999 )
                                                                                Inventory.AwardAchievement( id );
                                                                                break;

                    // Drink tiers need at least 1 and 10; the meat tiers below need at least 1, 10
                    // and 20.
                    case DBTypes.ACHIEVEMENTS.eID.Thirst_Quench:                if ( Inventory.HadADrink > 0 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Thirst_Quench_and_Stagger:    if ( Inventory.HadADrink > 9 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Meaty_Treat:                  if ( Inventory.EatenMeat > 0 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.You_dont_make_friend_with_Salad: if ( Inventory.EatenMeat > 9 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;

                    case DBTypes.ACHIEVEMENTS.eID.Carnivore:                if ( Inventory.EatenMeat > 19 )
                                                                                    Inventory.AwardAchievement( id );
                                                                                break;
                }
            }
        }
    }

    /// <summary>
    /// Compares the stored integer Language with the ru and es enum values. At most one of the two
    /// can match a given language, so a single call awards at most one of these achievements.
    /// </summary>
    public static void AwardStartOfLevelAchievements()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Yes_Comrade ) && Inventory.Language == (int)DTranslation.eLanguage.ru )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Yes_Comrade );  
            
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.The_Conquistador ) && Inventory.Language == (int)DTranslation.eLanguage.es )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.The_Conquistador );
    }

    /// <summary>
    /// Because of the else-if, Grinder is considered only when Flash_Back was already held at the
    /// start of the call. A first call with a play count of 5 awards Flash_Back alone; Grinder
    /// follows on a later call while the count is still above 4.
    /// </summary>
    public static void AwardEndOfLevelAchievements()
    {
        if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Flash_Back ) )
        {
            // Flash_Back needs the current level to have been played at least twice. The ID is
            // read through TELROZOLevel.CurrentLevelInfo, which must be set before this runs.
            if ( Inventory.LevelPlayCount( TELROZOLevel.CurrentLevelInfo.ID ) > 1 )
                Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Flash_Back );
        }
        else if ( !Inventory.HasAchievement( DBTypes.ACHIEVEMENTS.eID.Grinder ) && Inventory.LevelPlayCount( TELROZOLevel.CurrentLevelInfo.ID ) > 4 )
            Inventory.AwardAchievement( DBTypes.ACHIEVEMENTS.eID.Grinder );
    }
}
