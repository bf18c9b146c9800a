/*
 * Runs the hero's side of combat. Health, attack and defense come from inventory stat levels plus
 * the equipped weapon's bonuses. Start hooks the hero to the game's events. A melee turn flows
 * like this: OnHeroMeleeAttackStarts computes the static damageToDealEnemy, picks an attack
 * animation and tweens the hero to the target. On arrival, OnHeroMeleeAttack splits that damage
 * into per-hit chunks. Clip frame triggers then raise the deal-damage event, and each event
 * consumes one chunk. When the attack clip ends the hero walks home, and arriving there switches
 * the game state back to ATTACK_WAVE. Most combat state is static and reached through the lazily
 * found Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAF;
using GAFInternal.Core;
using GAME;

public class TELROZOCharacterHero : MonoBehaviour
{
    /// <summary>
    /// Shared character component holding health, the animation state machine and the clips; Start
    /// fills it from this GameObject when it is left unassigned.
    /// </summary>
    public TELROZOCharacterBase char_base;
    /// <summary>
    /// Cleared when a melee attack starts or the hero dies, and set again on spawn and when the
    /// hero gets back home.
    /// </summary>
    public static bool m_canRunToNextWave = true;

    #region Hero Data

    private static TELROZOCharacterHero _instance;
    /// <summary>
    /// Looks up the scene's hero with FindObjectOfType on first use and caches it; it stays null
    /// while no hero exists, so the later search repeats.
    /// </summary>
    public static TELROZOCharacterHero Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = GameObject.FindObjectOfType<TELROZOCharacterHero>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Total damage for the current attack, written by DetermineTotalEnemyDamage or
    /// OnHeroMeleeAttackStarts and then split into hits by OnHeroMeleeAttack.
    /// </summary>
    public static int damageToDealEnemy = 0;
    private AudioClip player_shield_audio;
    private AudioClip[] sword_slash_audio;
    /// <summary>
    /// Set when a melee attack starts; it receives each damage chunk, feeds the critical check and
    /// is reported to achievements on death.
    /// </summary>
    public static TELROZOCharacterEnemy enemyToHit;
    public static bool critical_this_turn;
    /// <summary>
    /// Drives the prefab, name, attack frames, sound lists and per-animation hit counts used
    /// throughout this class.
    /// </summary>
    public static DBTypes.HEROES heroData = DB.HEROES.KNIGHT;

    /// <summary>
    /// Loads the prefab at "Heroes/" plus the prefab name, instantiates it under the canvas keeping
    /// world position, and records where it should stand; Start runs later and first places it off
    /// screen to the left of that point.
    /// </summary>
    public static TELROZOCharacterHero SpawnHeroOnBG(Canvas toparea)
    {
        m_canRunToNextWave = true;
        TELROZOCharacterHero origin_hero = Resources.Load<TELROZOCharacterHero>("Heroes/" + heroData.Prefab);
        TELROZOCharacterHero hero = GameObject.Instantiate(origin_hero);

        hero.char_base.load_powerups_prefab = true;

        hero.transform.SetParent(toparea.transform, true);
        hero.char_base.startPosition = new Vector3(-200, 320, TELROZOCharacterBase.z_depth);
        hero.name = heroData.Name;

        hero.char_base.tint_color = new float[4] { 0, 0, 0, 0 };

        return hero;
    }

    /// <summary>
    /// The getter yields 0 with no hero present. The setter clamps to the range 0..TotalHealth, so
    /// with TotalHealth 100 a write of 130 stores 100 and a write of -5 stores 0.
    /// </summary>
    public static int currentHeroHealth
    {
        get
        {
            return (null != TELROZOCharacterHero.Instance)
                ? Instance.char_base.currentHealth
                : 0;
        }
        set
        {
            if (value > TELROZOCharacterHero.TotalHealth) value = TELROZOCharacterHero.TotalHealth;
            Instance.char_base.currentHealth = value;
            if (value <= 0)
            {
                Instance.char_base.currentHealth = 0;
            }
        }
    }

    /// <summary>
    /// Shielding counts as idle, so a guarding hero passes any idle check.
    /// </summary>
    public static bool IsIdle
    {
        get
        {
            return Instance.char_base.state.CompareState(eAnimationState.Idle) || IsGuarding;
        }
    }

    public static bool IsGuarding
    {
        get { return Instance.char_base.state.CompareState(eAnimationState.Shield); }
    }


    /// <summary>
    /// Stat from the attack level plus the weapon's attack bonus, or no bonus when nothing is
    /// equipped; Defense and TotalHealth follow the same pattern.
    /// </summary>
    public static int AttackStrength
    {
        get
        {
            int raw_attack = HeroAtt;
            int bonus = HEquipment.equipped_weapon == null ? 0 : HEquipment.equipped_weapon.AttackBonus(false);
            return raw_attack + bonus;
        }
    }

    public static int Defense
    {
        get
        {
            int raw_defense = HeroDef;
            int bonus = HEquipment.equipped_weapon == null ? 0 : HEquipment.equipped_weapon.DefenseBonus(false);
            return raw_defense + bonus;
        }
    }

    public static int TotalHealth
    {
        get
        {
            int raw_health = HeroHP;
            int bonus = HEquipment.equipped_weapon == null ? 0 : HEquipment.equipped_weapon.HealthBonus(false);
            return raw_health + bonus;
        }
    }

    /// <summary>
    /// Each level from the inventory indexes DB.HERO_LEVELS directly, so it must lie within that
    /// table.
    /// </summary>
    public static int HeroHP { get { int level = Inventory.LevelHP;  return DB.HERO_LEVELS[level].Health;  } }
    public static int HeroAtt { get { int level = Inventory.LevelAtt;  return DB.HERO_LEVELS[level].Attack;  } }
    public static int HeroDef { get { int level = Inventory.LevelDef;  return DB.HERO_LEVELS[level].Shield;  } }

    /// <summary>
    /// Index of the tile type behind the current attack. It indexes currentAttackCount and
    /// PointsFromTiles, and values below 4 are the elemental tiles that SelectEffect maps to fire,
    /// ice, lightning and poison.
    /// </summary>
    public int current_tile_type_index
    {
        get
        {
            return GAME.GKSGAMESTATEBASE.Instance.AttackIndex;
        }

    }

    #endregion
    /// <summary>
    /// Registers DealDamageToEnemy on each attack frame of the character clip; Start calls this
    /// only after InitCharacter has set up the clip.
    /// </summary>
    private void SetupDamageTriggers()
    {
        foreach (int attack_frame in heroData.AttackFrames)
        {
            char_base.characterClip.addTrigger(DealDamageToEnemy, (uint)attack_frame);
        }
    }

    /// <summary>
    /// Rejects frames not listed in AttackFrames and calls made before OnHeroMeleeAttack has built
    /// the damage list. A single-chunk list raises one event; otherwise one event is raised per
    /// AttackFrames entry equal to this frame. Each event pops one chunk in OnDealDamageToEnemy,
    /// and events arriving after the list is empty deal nothing.
    /// </summary>
    private void DealDamageToEnemy(GAFBaseClip clip)
    {
        bool doDamage = false;
        foreach (int attack_frame in heroData.AttackFrames)
        {
            if (attack_frame == clip.currentFrameNumber)
            {
                doDamage = true;
            }
        }
        if (!doDamage)
        {
            Debug.LogError("Invalid frame for trigger!");
            return;
        }
        if (ActualDamageToDeal == null)
        {
            Debug.LogError("This function should be called AFTER OnHeroMeleeAttack!!! Why is it not??? Aborting");
            return;
        }
        if (ActualDamageToDeal.Count == 1)
        {
            TELROZOEvents.OnDealDamageToEnemy();
        }
        else
        {
            foreach (int attack_frame in heroData.AttackFrames)
            {
                if (attack_frame == clip.currentFrameNumber)
                {
                    TELROZOEvents.OnDealDamageToEnemy();
                }
            }
        }
    }

    /// <summary>
    /// When an attack clip ends, the hero turns toward home and any critical banner is closed. A
    /// finished Summon waits for a running powerup before returning to HEROIDLE, Hit falls back to
    /// Idle, and Beam and any other clip change nothing.
    /// </summary>
    public void ProcessAnimationEnded(string clip)
    {
        switch (clip)
        {
            case "Hammerfist":
            case "ThreeStrike":
            case "Strike":
            case "Overhead":
            case "Underhand":
            case "JumpStrike":
            case "Punch":
                HandleAttackRevert();
                if (playing_critical)
                {
                    playing_critical = false;
                    GAME.GKSGAMESTATEBASE.Instance.damage_text.CloseCritical();
                }
                break;
            case "Summon":
                ChangeState(eAnimationState.Idle);
                if (TELROZOSpecialEffects.powerup_in_play)
                {
                    StartCoroutine(WaitTillItsDone());
                }
                else
                {
                    GAME.GKSGAMESTATEBASE.Instance.SetState(GAME.GameState.HEROIDLE);
                }
                break;
            case "Hit":
                ChangeState(eAnimationState.Idle);
                break;
            case "Beam":
                break;
            default: break;
        }
    }
    /// <summary>
    /// Polls once per frame end until the powerup effect clears, then hands the turn back as
    /// HEROIDLE.
    /// </summary>
    private IEnumerator WaitTillItsDone()
    {
        while (TELROZOSpecialEffects.powerup_in_play)
            yield return new WaitForEndOfFrame();

        GAME.GKSGAMESTATEBASE.Instance.SetState(GAME.GameState.HEROIDLE);
    }

    /// <summary>
    /// Runs as a coroutine and waits half a second before initialising, so m_initialised stays
    /// false for that time. Health is filled before the display refresh, and the state machine is
    /// first set to Idle only after every event and clip hook is attached.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        if (null == char_base)
        {
            char_base = GetComponent<TELROZOCharacterBase>();
        }
        // With no weapon the first weapon entry is equipped, and that entry always has its weapon
        // art hidden.
        if (HEquipment.equipped_weapon == null)
        {
            HEquipment.equipped_weapon = DB.WEAPONS[0];
        }
        if (HEquipment.equipped_weapon == DB.WEAPONS[0])
        {
            char_base.HideWeapon(true);
        }
        // Every GAF clip in the hierarchy, including inactive ones, gets the same z layer scale.
        GAFMovieClip[] all_clips = GetComponentsInChildren<GAFMovieClip>(true);
        if (all_clips != null && all_clips.Length > 0)
            for (int i = 0; i < all_clips.Length; i++)
                all_clips[i].settings.zLayerScale = 0.2f;

        // Starts each spawn at full health through the clamping setter.
        currentHeroHealth = TotalHealth;

        PlayerStatsView.Instance.updateHealthDisplay();

        // Sound names resolve under "Heroes/_sound/"; an entry whose clip fails to load stays null
        // in its array.
        if (heroData.DieSounds.Length > 0)
        {
            int count = heroData.DieSounds.Length;
            char_base.enemy_die_audio = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                char_base.enemy_die_audio[i] = Resources.Load<AudioClip>("Heroes/_sound/" + heroData.DieSounds[i]);
            }
        }

        if (heroData.TakeDamageSounds.Length > 0)
        {
            int count = heroData.TakeDamageSounds.Length;
            char_base.enemy_hit_audio = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                char_base.enemy_hit_audio[i] = Resources.Load<AudioClip>("Heroes/_sound/" + heroData.TakeDamageSounds[i]);
            }
        }

        if (heroData.AttackSound.Length > 0)
        {
            int count = heroData.AttackSound.Length;
            sword_slash_audio = new AudioClip[count];
            for (int i = 0; i < count; i++)
            {
                sword_slash_audio[i] = Resources.Load<AudioClip>("Heroes/_sound/" + heroData.AttackSound[i]);
            }
        }
        // An empty ShieldSound leaves no shield clip, and that null is what gets passed to the
        // audio manager when a blow lands on the shield.
        if (string.Empty != heroData.ShieldSound)
        {
            player_shield_audio = Resources.Load<AudioClip>("Heroes/_sound/" + heroData.ShieldSound);
        }
        else
        {
            player_shield_audio = null;
        }

        // Lays powerup icons out in a single column next to the character.
        GridLayoutGroup grid = char_base.powerups_parent.GetComponent<GridLayoutGroup>();
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 1;
        char_base.powerups_parent.SetOffset(char_base, true, 0);

        transform.position = char_base.startPosition;

        // offscreen on start position

        TELROZOExtensionFunctions.SetX(transform, transform.position.x - DB.GAMEDATA[0].HeroOffScreen);

        char_base.InitCharacter((uint)HEquipment.equipped_weapon.WeaponClipId);

        SetupDamageTriggers();

        // Hook up to events

        TELROZOEvents.Instance.onRemainingMovesChange += onMovesChange ;
        // Each subscription here has a matching removal in OnDestroy.
        TELROZOEvents.Instance.onStopMoving += OnStopMoving;
        TELROZOEvents.Instance.onFlee += RunOffLeft;
        TELROZOEvents.Instance.onRevive += Revive;
        TELROZOEvents.Instance.onHeroDied += OnHeroDied;
        TELROZOEvents.Instance.onSetEffect += char_base.PlayEffect;
        TELROZOEvents.Instance.onHeroRunOn += OnRunOn;
        TELROZOEvents.Instance.onHeroDefend += OnHeroDefend;
        TELROZOEvents.Instance.onHeroTakeDamage += OnHeroTakeDamage;
        TELROZOEvents.Instance.onHeroReachesHome += OnHeroReachesHome;
        TELROZOEvents.Instance.onHeroMeleeAttack += OnHeroMeleeAttack;
        TELROZOEvents.Instance.onDealDamageToEnemy += OnDealDamageToEnemy;
        TELROZOEvents.Instance.onRunToWaveCommense += OnRunToWaveCommense;
        TELROZOEvents.Instance.onHeroSetWeaponEffect += SelectEffect;
        TELROZOEvents.Instance.onHeroMeleeAttackStarts += OnHeroMeleeAttackStarts;
        TELROZOEvents.Instance.onHeroReachesDestination += OnHeroReachesDestination;
               

        // Routes clip endings to ProcessAnimationEnded, which drives the return trip after an
        // attack.
        char_base.onClipEnded += ProcessAnimationEnded;
        char_base.characterClip.settings.targetFPS = 60;
        char_base.characterClip.on_stop_play += char_base.animation_stop;
        ChangeState(eAnimationState.Idle);

        char_base.m_initialised = true;
    }

    /// <summary>
    /// Unloads unused assets first, then exits early if the event hub is already gone. The
    /// PlayEffect handler is bound to char_base, so it is removed only while that component still
    /// exists.
    /// </summary>
    private void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        if (null == TELROZOEvents.Instance)
        {
            return;
        }
        // Unhook
        if (null != char_base)
        {
            TELROZOEvents.Instance.onSetEffect -= char_base.PlayEffect;
        }

        TELROZOEvents.Instance.onRemainingMovesChange -= onMovesChange;
        TELROZOEvents.Instance.onStopMoving -= OnStopMoving;
        TELROZOEvents.Instance.onFlee -= RunOffLeft;
        TELROZOEvents.Instance.onRevive -=  Revive;
        TELROZOEvents.Instance.onHeroDied -= OnHeroDied;
        TELROZOEvents.Instance.onHeroRunOn -= OnRunOn;
        TELROZOEvents.Instance.onHeroDefend -= OnHeroDefend;
        TELROZOEvents.Instance.onHeroTakeDamage -= OnHeroTakeDamage;
        TELROZOEvents.Instance.onHeroReachesHome -= OnHeroReachesHome;
        TELROZOEvents.Instance.onHeroMeleeAttack -= OnHeroMeleeAttack;
        TELROZOEvents.Instance.onDealDamageToEnemy -= OnDealDamageToEnemy;
        TELROZOEvents.Instance.onRunToWaveCommense -= OnRunToWaveCommense;
        TELROZOEvents.Instance.onHeroSetWeaponEffect -= SelectEffect;
        TELROZOEvents.Instance.onHeroMeleeAttackStarts -= OnHeroMeleeAttackStarts;
        TELROZOEvents.Instance.onHeroReachesDestination -= OnHeroReachesDestination;
    }

    private void onMovesChange()
    {
        PlayerStatsView.Instance.SetMoves(TELROZOLevel.RemainingMoves);
    }

    private void OnStopMoving()
    {
        ChangeState(eAnimationState.Idle);
    }

    /// <summary>
    /// Walks from the off-screen spot back to startPosition at speed 6 and lets the game state
    /// finish the run-on.
    /// </summary>
    private void OnRunOn()
    {
        ChangeState(eAnimationState.Walk);
        StartCoroutine(TELROZOTween.MoveToLocation(transform, char_base.startPosition, 6.0f, false, GAME.GKSGAMESTATEBASE.Instance.OnRunOnComplete, false));
    }

    /// <summary>
    /// Turns the hero around and walks to the same off-screen point Start used, then raises
    /// OnFleeComplete.
    /// </summary>
    public void RunOffLeft()
    {
        char_base.FlipX();
        ChangeState(eAnimationState.Walk);
        StartCoroutine(TELROZOTween.MoveToLocation(transform, new Vector3(char_base.startPosition.x - DB.GAMEDATA[0].HeroOffScreen, char_base.startPosition.y, char_base.startPosition.z), 5.0f, false, TELROZOEvents.OnFleeComplete, true));
    }

    /// <summary>
    /// Builds the state machine on first use. A request for the current state returns early, so a
    /// looping clip is not restarted. Hit is recorded only when not shielding and plays no clip
    /// here. Other states play the clip named after the state, once for Die, Beam, Shield and
    /// Summon and looped for the rest.
    /// </summary>
    public void ChangeState(eAnimationState new_state)
    {
        if (char_base.state == null)
        {
            char_base.SetupStateMachine();
        }

        if (char_base.state.CompareState(new_state))
        {
            return;
        }

        //Do not accept HIT MID DEFENCE
        if (new_state == eAnimationState.Hit && !char_base.state.CompareState(eAnimationState.Shield))
        {
            char_base.state.SetState(new_state);
        }

        //Do accept other animations
        if (new_state != eAnimationState.Hit)
        {
            char_base.state.SetState(new_state);
            char_base.PlayAnimation(char_base.state.CurrentState.ToString(), (new_state == eAnimationState.Die || new_state == eAnimationState.Beam || new_state == eAnimationState.Shield || new_state == eAnimationState.Summon) ? GAFWrapMode.Once : GAFWrapMode.Loop);

            if (new_state == eAnimationState.Die)
            {
                char_base.HitTints(0.15f);
            }
        }

    }
    // EVENTS
    public void OnDealDamageToEnemy()
    {
        if(null!= sword_slash_audio && sword_slash_audio.Length>0)
        {
            int random_audio = UnityEngine.Random.Range(0, sword_slash_audio.Length);
            AudioClip toPlay = sword_slash_audio[random_audio];
            if (null != toPlay)
            {
                TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Hits, toPlay, Inventory.SFXVolume, -1, true);
            }
        }
        if (ActualDamageToDeal.Count > 0)
        {
            TELROZOEvents.OnEnemyTakeDamage(ActualDamageToDeal[0], enemyToHit);
            ActualDamageToDeal.RemoveAt(0);
        }
    }

    /// <summary>
    /// Default path for damage events, always allowing the hit reaction.
    /// </summary>
    public void OnHeroTakeDamage(int amount)
    {
        OnHeroTakeDamage(amount, true);
    }

    /// <summary>
    /// Each tile counted at attack index 5 adds Defense times a multiplier that rises by 0.2 after
    /// every three tiles. With Defense 10 and 7 tiles: 3×10 + 3×12 + 14 gives roughly 80, truncated
    /// to int.
    /// </summary>
    private int CalculateHeroDefense()
    {
        float dmg = 0;
        int counter = GAME.GKSGAMESTATEBASE.Instance.currentAttackCount[5];
        int factor = 0;
        float mulitplier = 1;
        while (counter-- > 0)
        {
            dmg += (Defense * mulitplier);
            if (++factor == 3)
            {
                mulitplier += 0.2f;
                factor = 0;
            }
        }
        return (int)dmg;
    }

    /// <summary>
    /// Shield cuts damage by CalculateHeroDefense, floored at 0, and LIGHTSHIELD cancels both the
    /// damage and the hit reaction. The shield sound plays whenever the hero is shielding, even at
    /// 0 damage. The death check reads current health rather than this hit, so it also fires when
    /// health was already 0.
    /// </summary>
    public void OnHeroTakeDamage(int amount, bool play_hit)
    {
        if (char_base.state.CompareState(eAnimationState.Shield))
        {
            amount = amount - CalculateHeroDefense();
            if (amount < 0)
            {
                amount = 0;
            }
        }

        if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.LIGHTSHIELD))
        {
            Debug.LogWarning(string.Format("POWERUP LIGHTSHIELD: Damage dealt is 0 instead of {0} ", amount));

            play_hit = false;
            amount = 0;
        }

        if (char_base.state.CompareState(eAnimationState.Shield))
        {
            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.PlayerVoice, player_shield_audio, Inventory.SFXVolume, -1, true);
        }

        if (amount != 0)
        {
            currentHeroHealth = Mathf.Max(0, currentHeroHealth - amount);
            PlayerStatsView.Instance.updateHealthDisplay();

            // The hurt voice is skipped while shielding and once health has reached zero, leaving
            // the die sound below to play alone.
            if (!char_base.state.CompareState(eAnimationState.Shield) &&
                    char_base.enemy_hit_audio != null && char_base.enemy_hit_audio.Length > 0 && char_base.currentHealth > 0)
            {
                int random_audio = UnityEngine.Random.Range(0, char_base.enemy_hit_audio.Length);
                var toplay = char_base.enemy_hit_audio[random_audio];
                TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.PlayerVoice, toplay, Inventory.SFXVolume, -1, true);
            }
        }
        if (currentHeroHealth <= 0)
        {
            // Death blocks the next wave, counts the death and reports the killing enemy type, or
            // null when there was none.
            m_canRunToNextWave = false;
            Inventory.Deaths++;
            TELROZOAchievements.DeathByEnemy(null == enemyToHit ? null : enemyToHit.enemyType);
            ChangeState(eAnimationState.Die);

            if (char_base.enemy_die_audio != null && char_base.enemy_die_audio.Length > 0)
            {
                int random_audio = UnityEngine.Random.Range(0, char_base.enemy_die_audio.Length);
                var toplay = char_base.enemy_die_audio[random_audio];
                TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.PlayerVoice, toplay, Inventory.SFXVolume, -1, true);
            }
        }
        else
        {
            if (play_hit)
            {
                ChangeState(eAnimationState.Hit);
            }
            if (amount != 0)
            {
                char_base.OnTakeDamage(amount, play_hit);
            }
        }
    }

    /// <summary>
    /// Goes through the clamping setter, so with health 90 of 100 a gain of 25 returns 100.
    /// </summary>
    public int ModifyHealth(int amount)
    {
        currentHeroHealth += amount;
        PlayerStatsView.Instance.updateHealthDisplay();
        return char_base.currentHealth;
    }

    /// <summary>
    /// The value is a fraction of TotalHealth passed to incrementHealth, so 0.5 with TotalHealth
    /// 200 restores 100.
    /// </summary>
    public void Revive(float value)
    {
        TELROZOLevel.isGameOver = false;
        PlayerStatsView.Instance.incrementHealth(TotalHealth * value);
        ChangeState(eAnimationState.Idle);
        char_base.game_state.SetState(GAME.GameState.HEROIDLE);
    }

    /// <summary>
    /// Starts walking and marks a target as found before selecting the next one.
    /// </summary>
    private void OnRunToWaveCommense()
    {
        ChangeState(eAnimationState.Walk);
        TELROZOLevel.EnemySearchResult = eTargetSearchResult.Found;
        TELROZOLevel.SelectNextTarget();
    }

    /// <summary>
    /// Clears the weapon effect and flips to face left when the x scale is positive, then walks and
    /// sets ATTACK_HOME.
    /// </summary>
    private void HandleAttackRevert()
    {
        char_base.PlayEffect("none", 0);
        if (Instance.transform.localScale.x > 0)
        {
            char_base.FlipX();
        }
        ChangeState(eAnimationState.Walk);
        char_base.game_state.SetState(GAME.GameState.ATTACK_HOME);
    }

    /// <summary>
    /// Flips back to face right if needed, clears any active effect and restores the normal z depth
    /// that the attack lowered.
    /// </summary>
    private void OnHeroReachesHome()
    {
        if (Instance.transform.localScale.x < 1.0f)
        {
            char_base.FlipX();
        }
        ChangeState(eAnimationState.Idle);
        m_canRunToNextWave = true;
        if (char_base.effectClip.gameObject.activeSelf)
        {
            char_base.PlayEffect("none", 0);
        }
        char_base.ZDepth = TELROZOCharacterBase.z_depth;
        char_base.game_state.SetState(GAME.GameState.ATTACK_WAVE);
    }

    /// <summary>
    /// Yields 0 with no target. For elemental tiles (below 4), powerup multipliers apply before the
    /// enemy's defense is subtracted. Any matching weapon bonus is applied after the floor at 0.
    /// With 20 points, defense 5 and a bonus of 1.5, this gives 15 and then 22.
    /// </summary>
    public static void DetermineTotalEnemyDamage(int tile_type)
    {
        damageToDealEnemy = 0;
        if (null == TELROZOLevel.currentlyTargetedEnemy)
        {
            return;
        }
        // Calcultate damage to deal                    
        damageToDealEnemy = TELROZOLevel.PointsFromTiles[tile_type];
        if (null != TELROZOLevel.currentlyTargetedEnemy)
        {
            if (tile_type < 4)
            {
                Instance.ManagePowerupBoostValues(TELROZOExtensionFunctions.TileEnum(tile_type));
                damageToDealEnemy -= TELROZOLevel.currentlyTargetedEnemy.Defense;
            }
        }
        if (damageToDealEnemy < 0)
        {
            damageToDealEnemy = 0;
        }
        // The weapon bonus here applies for any tile type, while OnHeroMeleeAttackStarts applies
        // it only to elemental tiles.
        if (null != HEquipment.equipped_weapon && HEquipment.equipped_weapon.enemyID != "NONE" &&
            HEquipment.equipped_weapon.enemyID == TELROZOLevel.currentlyTargetedEnemy.enemyType.ID)
        {
            Debug.LogWarning(string.Format("SPECIAL WEAPON BONUS!!!! {0} against {1}({2}) deals {3} in stead of {4}",
                    HEquipment.equipped_weapon.Name, TELROZOLevel.currentlyTargetedEnemy.enemyType.ID, HEquipment.equipped_weapon.enemyID,
                    (damageToDealEnemy * HEquipment.equipped_weapon.bonus), damageToDealEnemy));


            damageToDealEnemy = (int)(damageToDealEnemy * HEquipment.equipped_weapon.bonus);
        }
    }

    /// <summary>
    /// Tiles 0 to 3 name an element and earn one boost step for each threshold passed, so 7 tiles
    /// give 2 and 13 tiles give 4; other tiles send NONE with boost 0.
    /// </summary>
    private void SelectEffect(int tile_type, int tile_count)
    {
        string selected_element = "NONE";
        int effect_boost = 0;

        switch (tile_type)
        {
            case 0: selected_element = "FIRE"; break;
            case 1: selected_element = "ICE"; break;
            case 2: selected_element = "LIGHTNING"; break;
            case 3: selected_element = "POISON"; break;
        }

        if (tile_type < 4)
        {
            if (tile_count > 3) { effect_boost++; }
            if (tile_count > 6) { effect_boost++; }
            if (tile_count > 9) { effect_boost++; }
            if (tile_count > 12) { effect_boost++; }
        }
        TELROZOEvents.OnSetEffect(selected_element, effect_boost);
    }

    /// <summary>
    /// Arrival at the enemy triggers the melee event that OnHeroMeleeAttack handles.
    /// </summary>
    private void OnHeroReachesDestination()
    {
        // Melee Attack.
        TELROZOEvents.OnHeroMeleeAttack();
    }
    /// <summary>
    /// Stays null until the first melee attack, which DealDamageToEnemy checks for.
    /// </summary>
    [NonSerialized]
    public List<int> ActualDamageToDeal = null;

    private bool playing_critical = false;

    private eAnimationState selected_attack_anim;
    /// <summary>
    /// Reads the hit count for the selected animation from AttackNames, where a later match
    /// overrides an earlier one and the default is 1. Damage is split evenly with the remainder on
    /// the last hit, so 10 over 3 becomes 3, 3, 4. The critical banner shows when the flag is set
    /// outside the tutorial and damage exceeds the target's health by at least 50.
    /// </summary>
    private void OnHeroMeleeAttack()
    {
        ActualDamageToDeal = new List<int>();

        int numberOfAttacks = 1;
        for (int i = 0; i < heroData.AttackNames.Length; i++)
        {
            if (heroData.AttackNames[i] == selected_attack_anim.ToString())
            {
                numberOfAttacks = heroData.AttackCounts[i];
            }
        }
        if (numberOfAttacks == 1)
        {
            ActualDamageToDeal.Add(damageToDealEnemy);
        }
        else
        {
            int rest = damageToDealEnemy % numberOfAttacks;
            int div = (damageToDealEnemy - rest) / numberOfAttacks;
            for (int i = 0; i < numberOfAttacks; i++)
            {
                ActualDamageToDeal.Add(i != numberOfAttacks - 1 ? div : div + rest);
            }
        }

        playing_critical = false;
        if (critical_this_turn && !TELROZOShamusDialogue.tutorial_active)
        {
            int damagedealt = damageToDealEnemy - enemyToHit.currentHealth;

            if (damagedealt >= 50)
            {
                GAME.GKSGAMESTATEBASE.Instance.damage_text.ShowCritical(damageToDealEnemy);

                playing_critical = true;
            }
        }

        ChangeState( selected_attack_anim );
    }

    /// <summary>
    /// Random.Range(0, 2) returns 0 or 1. More than 10 tiles picks ThreeStrike or JumpStrike, and 7
    /// to 10 picks Underhand or Overhead. Fewer than 7 depends on the weapon: the default weapon
    /// uses Punch or Hammerfist, LIGHTSABRE always uses Hammerfist, and others use Strike or
    /// Hammerfist.
    /// </summary>
    private void SelectAttackAnimtion()
    {
        int sword_count = GAME.GKSGAMESTATEBASE.Instance.currentAttackCount[current_tile_type_index];
        int rand_selector = UnityEngine.Random.Range(0, 2);

        if (sword_count > 10)
        {
            selected_attack_anim = rand_selector != 0 ? eAnimationState.ThreeStrike : eAnimationState.JumpStrike;
        }
        else if (sword_count < 7)
        {
            if(HEquipment.equipped_weapon == DB.WEAPONS[0])
            {
                selected_attack_anim = rand_selector != 0 ? eAnimationState.Punch : eAnimationState.Hammerfist;
            }
            else if (HEquipment.equipped_weapon == DB.WEAPONS.LIGHTSABRE)
            {
                selected_attack_anim = eAnimationState.Hammerfist;
            }
            else
            {
                selected_attack_anim = rand_selector != 0 ? eAnimationState.Strike : eAnimationState.Hammerfist;
            }
        }
        else
        {
            selected_attack_anim = rand_selector != 0 ? eAnimationState.Underhand : eAnimationState.Overhead;
        }
    }

    /// <summary>
    /// A multiplier below 1 gets 1 added, so 0.5 becomes 1.5 and damage 20 becomes 30; without a
    /// matching effect the damage is unchanged.
    /// </summary>
    private void ApplyPowerup(DBTypes.POWERUPS.eElement element)
    {
        TELROZOSpecialEffects pu = TELROZOExtentionCharacters.FetchEffect(char_base, element);
        if (null != pu)
        {
            float damage_value = TELROZOExtentionPOWERUPS.DamageValue(pu.powerup);
            if (damage_value < 1.0f)
            {
                damage_value++;
            }
            damageToDealEnemy = (int)((float)damageToDealEnemy * damage_value);
        }
    }

    /// <summary>
    /// The element's multiplier applies only when the matching powerup is active. BERSERKER then
    /// doubles the result for every element, and both callers run this before subtracting enemy
    /// defense.
    /// </summary>
    public void ManagePowerupBoostValues(DBTypes.ENEMIES.eElement tile_tipe)
    {
        switch (tile_tipe)
        {
            case DBTypes.ENEMIES.eElement.FIRE:
                if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.FIREDAMMULTIPLY))
                {
                    ApplyPowerup(DBTypes.POWERUPS.eElement.FIRE);
                }
                break;

            case DBTypes.ENEMIES.eElement.ICE:
                if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.ICEDAMMULTIPLY))
                {
                    ApplyPowerup(DBTypes.POWERUPS.eElement.ICE);
                }
                break;

            case DBTypes.ENEMIES.eElement.LIGHTNING:
                if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.LIGHTDAMMULTIPLY))
                {
                    ApplyPowerup(DBTypes.POWERUPS.eElement.LIGHTNING);
                }
                break;

            case DBTypes.ENEMIES.eElement.POISON:
                if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.POISONMULTIPLY))
                {
                    ApplyPowerup(DBTypes.POWERUPS.eElement.POISON);
                }
                break;
        }
        if (TELROZOExtentionCharacters.IsInflictedWith(char_base, DB.POWERUPS.BERSERKER))
        {
            Debug.LogWarning(string.Format("POWERUP BERSERKER: Dealing {0} instead of {1}", (damageToDealEnemy * 2), (damageToDealEnemy)));

            damageToDealEnemy *= 2;
        }
    }

    /// <summary>
    /// Skips a missing or dead target. Damage is built in order: tile points, then powerups, then
    /// enemy defense, then the floor at 0, then the weapon bonus. Next the attack animation is
    /// chosen, and the tween raises OnHeroReachesDestination on arrival.
    /// </summary>
    private void OnHeroMeleeAttackStarts()
    {
        if (TELROZOLevel.currentlyTargetedEnemy == null || TELROZOLevel.currentlyTargetedEnemy.isDead)
        {
            return;
        }
        damageToDealEnemy = (null == TELROZOLevel.currentlyTargetedEnemy) ? 0 : TELROZOLevel.PointsFromTiles[current_tile_type_index];
        ManagePowerupBoostValues(TELROZOExtensionFunctions.TileEnum(current_tile_type_index));
        enemyToHit = TELROZOLevel.currentlyTargetedEnemy;
        damageToDealEnemy -= enemyToHit.Defense;
        if (damageToDealEnemy < 0)
        {
            damageToDealEnemy = 0;
        }
        if (null != HEquipment.equipped_weapon && HEquipment.equipped_weapon.enemyID != "NONE" && HEquipment.equipped_weapon.enemyID == TELROZOLevel.currentlyTargetedEnemy.enemyType.ID && current_tile_type_index < 4)
        {
            damageToDealEnemy = (int)(damageToDealEnemy * HEquipment.equipped_weapon.bonus);
        }
        m_canRunToNextWave = false;
        // Now move to the enemy and attack

        SelectAttackAnimtion();
        // Stand-off distance left of the enemy depends on the animation; an enemy at x 500 with
        // Punch gives a destination of x 370.
        float manual_offset = 160;
        switch (selected_attack_anim)
        {
            case eAnimationState.Underhand:
            case eAnimationState.Punch:
                manual_offset = 130;
                break;
            case eAnimationState.JumpStrike:
            case eAnimationState.Hammerfist:
                manual_offset = 140;
                break;
        }
        Vector3 destination = TELROZOLevel.currentlyTargetedEnemy.transform.position - new Vector3(manual_offset, 0, 0);
        destination.z = TELROZOCharacterBase.z_attack_depth;
        char_base.ZDepth = TELROZOCharacterBase.z_attack_depth;
        ChangeState(eAnimationState.Walk);
        StartCoroutine(TELROZOTween.MoveToLocation(transform, destination, 6.0f, false, TELROZOEvents.OnHeroReachesDestination, true));
    }

    /// <summary>
    /// Entering the shield state is what lets OnHeroTakeDamage reduce incoming damage.
    /// </summary>
    private void OnHeroDefend(int tile_count)
    {
        ChangeState(eAnimationState.Shield);
    }

    /// <summary>
    /// Steps back the game state's last checked enemy-attack turn and opens the revive game-over
    /// screen under OverlayCanvas, keeping its local layout.
    /// </summary>
    private void OnHeroDied()
    {
        Debug.LogWarning("calling hero died");
        GAME.GKSGAMESTATEBASE.Instance.last_turn_checked_enemy_attack--;

        var game_over_screen = TELROZOLevelGameOver.SpawnInstance(eGameOverScreen.Revive);
        game_over_screen.transform.SetParent(GameObject.Find("OverlayCanvas").transform, false);
    }
}
