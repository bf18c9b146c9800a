/*
 * Drives one enemy in a turn-based battle. On Start it loads the enemy's sounds and frame
 * triggers. It then counts down the player's moves until its next attack, walks to the hero,
 * attacks and walks back. It also applies incoming and reflected damage, with overkill scoring.
 * Per-level stats come from TELROZOLevel.CurrentLevelInfo keyed by level_index, and the attack
 * rhythm is tracked by attackPosition and movesRemainingBeforeAttack. Animation flow goes through
 * ChangeState, and the GAF clip's end and frame callbacks lead to ProcessAnimationEnded and
 * DealDamageToHero. Initialize reads level_index, startPosition and first_wave once, so they must
 * be set before it first runs, at the latest at the end of Start.
 */
using UnityEngine;
using System;
using System.Linq;
using GAF;
using GAF.Core;
using GAFInternal.Core;
using DBTypes;

public class TELROZOCharacterEnemy : TELROZOCharacterBase
{
    public static bool reflection_active = false;
    [System.NonSerialized]
    public bool initialized = false;
    /// <summary>
    /// Position in this enemy's attack-rate sequence; passed by reference to the level info and
    /// advanced after each completed attack.
    /// </summary>
    int attackPosition = 0;
    int currentHealthDisplayed = 0;
    /// <summary>
    /// Index into the level's special-rate list, wrapped back to zero in performAttack once it
    /// reaches SpecialRateCount.
    /// </summary>
    int current_special_rate = 0;
    /// <summary>
    /// Attacks made since the last special; it is incremented before each special test and reset
    /// when a special fires.
    /// </summary>
    int turns_to_special_test = 0;
    /// <summary>
    /// Projectiles still allowed for the current special animation: set to 1 when a special starts
    /// and consumed by HandleSpecialAttack.
    /// </summary>
    private int projectiles_to_spawn = 0;
    [System.NonSerialized]
    public int currentEnemyDamageToDealToHero = 0;
    /// <summary>
    /// Damage stored while this enemy attacks and applied only after it has walked back, in
    /// HandleAttackRevertComplete.
    /// </summary>
    [System.NonSerialized]
    public int reflection_damage = 0;
    protected AudioClip[] attack_audio;
    protected AudioClip special_attack_audio;
    [System.NonSerialized]
    public eEnemyDistance enemy_distance;
    [System.NonSerialized]
    public int level_index = 0;
    [System.NonSerialized]
    public int movesRemainingBeforeAttack = 0;
    [System.NonSerialized]
    public bool first_wave = false;
    [System.NonSerialized]
    public bool IsChest = false;
    [System.NonSerialized]
    public bool IsNPC = false;
    /// <summary>
    /// Cleared at attack time for enemy types marked DontFlip, so the walk back and return skip the
    /// FlipX calls.
    /// </summary>
    private bool can_flip = true;
    /// <summary>
    /// Static, so it is shared by every enemy: set false when any enemy starts an attack and true
    /// when any enemy enters Idle.
    /// </summary>
    public static bool standing_idle = true;
    public static TELROZOCharacterEnemy SpawnInstance(string prefab)
    {
        return Instantiate(Resources.Load<TELROZOCharacterEnemy>("Enemies/" + prefab));
    }
    public eAnimationState CurrentState
    {
        get
        {
            return this.state.CurrentState;
        }
    }
    public bool IsAttacking
    {
        get
        {
            return this.m_isAttacking;
        }
    }
    public int CurrentAttackRate
    {
        get
        {
            // attackPosition goes by reference, so the level info call may change it.
            // CurrentAttackDamage reads this property, so it makes the same call again.
            return TELROZOLevel.CurrentLevelInfo.EnemyAttackRates(this.level_index, ref this.attackPosition);
        }
    }
    public int CurrentAttackDamage
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.EnemyAttackDamage(this.level_index, this.CurrentAttackRate);
        }
    }
    public int Defense
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.Defense(this.level_index);
        }
    }
    public int Health
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.Health(this.level_index);
        }
    }
    public int TriggerV
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.TriggerV(this.level_index);
        }
    }
    public string Special
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.Special(this.level_index);
        }
    }
    public string TriggerN
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.TriggerN(this.level_index);
        }
    }
    public string ActionN
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.ActionN(this.level_index);
        }
    }
    public string ActionV
    {
        get
        {
            return TELROZOLevel.CurrentLevelInfo.ActionV(this.level_index);
        }
    }
    public override void Start()
    {
        base.Start();
        // The power-up icons above the enemy are laid out as a single column anchored at the
        // bottom centre.
        UnityEngine.UI.GridLayoutGroup layout = powerups_parent.GetComponent<UnityEngine.UI.GridLayoutGroup>();
        layout.constraint = UnityEngine.UI.GridLayoutGroup.Constraint.FixedColumnCount;
        layout.constraintCount = 1;
        layout.childAlignment = TextAnchor.LowerCenter;
        powerups_parent.SetOffset(this, false, 28.0f);
        name = enemyType.Name;
        // Die and hit sound arrays are built only when the type lists sounds, so they can stay
        // null; onKilled and the damage paths check for that.
        if (enemyType.DieSounds.Length > 0)
        {
            int num = enemyType.DieSounds.Length;
            enemy_die_audio = new AudioClip[num];
            for (int i = 0; i < num; i++)
            {
                enemy_die_audio[i] = Resources.Load<AudioClip>("Enemies/_Sounds/" + enemyType.DieSounds[i]);
            }
        }
        if (enemyType.TakeDamageSounds.Length > 0)
        {
            int num = enemyType.TakeDamageSounds.Length;
            enemy_hit_audio = new AudioClip[num];
            for (int i = 0; i < num; i++)
            {
                enemy_hit_audio[i] = Resources.Load<AudioClip>("Enemies/_Sounds/" + enemyType.TakeDamageSounds[i]);
            }
        }
        // Attack audio is always allocated, possibly empty, and OnHeroHitDealDamage relies on a
        // non-null array for its Length check.
        attack_audio = new AudioClip[enemyType.AttackAudio.Length];
        for (int i = 0; i < enemyType.AttackAudio.Length; i++)
        {
            attack_audio[i] = Resources.Load<AudioClip>("Enemies/_Sounds/" + enemyType.AttackAudio[i]);
        }
        special_attack_audio = Resources.Load<AudioClip>("Enemies/_Sounds/" + enemyType.SpecialAttackAudio);
        onClipEnded += ProcessAnimationEnded;
        currentEnemyDamageToDealToHero = 0;
        characterClip.settings.targetFPS = 60;
        characterClip.on_stop_play += animation_stop;
        ConfigureBodyParts();
        SetupDamageTriggers();
        ChangeState(eAnimationState.Idle);
        this.m_initialised = true;
        // A random factor between the two GAMEDATA EnemyScale bounds is multiplied onto the type's
        // own scale. For example, bounds 0.9 and 1.1 with CharacterScale 2 give a final multiplier
        // between 1.8 and 2.2.
        float random_scale = UnityEngine.Random.Range(DB.GAMEDATA[0].EnemyScale[0], DB.GAMEDATA[0].EnemyScale[1]);
        transform.localScale *= enemyType.CharacterScale * random_scale;
        FlipX();
        TELROZOEvents.Instance.onRunToWaveCommense += RunOn;
        TELROZOEvents.Instance.onEnemyTakeDamage += OnTakeDamage;
        // Initialize is last so that the state, triggers and scale are already set up. Its own
        // guard makes an earlier external call harmless.
        Initialize();
    }
    
    public override void OnDestroy()
    {
        base.OnDestroy();
        // During teardown the events singleton may already be gone, and then there is nothing to
        // unsubscribe from.
        if (null == TELROZOEvents.Instance)
            return;
        // onRemainingMovesChange is subscribed in Initialize rather than Start, but all three
        // handlers are removed here.
        TELROZOEvents.Instance.onRemainingMovesChange -= onMovesChange;
        TELROZOEvents.Instance.onRunToWaveCommense -= RunOn;
        TELROZOEvents.Instance.onEnemyTakeDamage -= OnTakeDamage;
    }
    private void RunOn()
    {
        // Only enemies that are active and in the current wave hide their stats UI when the run to
        // the next wave begins.
        if (!this.gameObject.activeSelf || !TELROZOLevel.currentWaveEnemies.Contains(this))
            return;
        EnemyStatsView.Instance.HideUI(this);
    }
    void SetupDamageTriggers()
    {
        if (enemyType != null)
        {
            foreach (int frame in enemyType.attackFrames)
            {
                // A zero frame number is skipped and gets no trigger.
                if (frame == 0)
                    continue;
                try
                {
                    // A failed trigger registration is logged and skipped, so one bad frame does
                    // not stop the remaining frames from being registered.
                    this.characterClip.addTrigger(DealDamageToHero, (uint)frame);
                }
                catch
                {
                    Debug.LogWarning("Unable to add a trigger on frame " + frame + " of " + this.name);
                }
            }
        }
    }
    void DealDamageToHero(GAFBaseClip clip)
    {
        try
        {
            bool OK = false;
            // The trigger fires with the clip's current frame; damage goes ahead only if that
            // frame is one of the type's attack frames. Otherwise the exception below is caught
            // and only logged.
            for (int i = 0; i < enemyType.attackFrames.Length; i++)
            {
                if (enemyType.attackFrames[i] == clip.currentFrameNumber)
                    OK = true;
            }
            if (!OK)
                throw new InvalidTriggerFrameException("Invalid frame for trigger!");

            if (null == this.gameObject)
                UnityEngine.Debug.LogWarning("This object has no gameObject!!!!!!");

            if (!this.gameObject.activeSelf)
                return;

            // During a special move the trigger spawns a projectile instead of dealing direct
            // damage.
            if (performing_special_move)
            {
                HandleSpecialAttack("DealDamageToHero");
            }
            else
            {
                OnHeroHitDealDamage();
            }
        }
        catch (TELROZOCharacterBase.InvalidTriggerFrameException e)
        {
            UnityEngine.Debug.LogWarning(e.Message);
        }
    }
    void OnHeroHitDealDamage()
    {
        // Direct damage is sent to the hero only for normal attacks; special attacks deliver their
        // effect through the projectile.
        if (!performing_special_move)
        {
            TELROZOEvents.OnHeroTakeDamage(currentEnemyDamageToDealToHero);
        }

        if (attack_audio.Length == 0)
        {
            UnityEngine.Debug.LogWarning(enemyType.ID + " has no attack audio defined");
            return;
        }
        // With one clip the slot is 0; otherwise a random index from 0 to Length-1 is picked,
        // since the int Range upper bound is exclusive.
        int slot = attack_audio.Length <= 1 ? 0 : UnityEngine.Random.Range(0, attack_audio.Length);
        
        if (attack_audio != null && attack_audio.Length > slot)
        {
            var guarded = TELROZOCharacterHero.IsGuarding;
            // The hit sound plays at half the SFX volume while the hero is guarding.
            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Hits, attack_audio[slot], Inventory.SFXVolume * (guarded ? 0.5f : 1f), -1, true);
        }
        else
        {
            UnityEngine.Debug.Log(enemyType.ID + " attack audio " + slot + " not found");
        }
        if (enemyType == DB.ENEMIES.MUMMY)
        {
            TELROZOAchievements.AttackByEnemy(enemyType);
        }
    }
    public void Initialize()
    {
        if (initialized)
            return;
        initialized = true;
        // Health is reset to the level's full value for this enemy's level_index.
        currentHealth = Health;

        movesRemainingBeforeAttack = CurrentAttackRate;
        turns_to_special_test = 0;
        current_special_rate = 0;
        transform.position = startPosition;
        // The enemy starts off screen, offset from startPosition. First-wave enemies use the
        // initial offset, or the alternate one if their type asks for it, and later waves use the
        // general offset.
        if(first_wave)
            transform.SetX(startPosition.x + (enemyType.UseAltSpawnPoint ? DB.GAMEDATA[0].EnemyOffScreenAlt : DB.GAMEDATA[0].EnemyOffScreenInitial));
        else
            transform.SetX(startPosition.x + DB.GAMEDATA[0].EnemyOffScreen);

        TELROZOEvents.Instance.onRemainingMovesChange += onMovesChange;
    }
    public void HandleAttack(eAnimationState a_enemyState)
    {
        // The attack state selects the index into the type's Range array: 0 for Attack, 1 for
        // Special, 2 for SpecialAlt. Any other state falls back to 0.
        int slot = 0;
        switch (a_enemyState)
        {
            case eAnimationState.Attack:
                slot = 0;
                break;
            case eAnimationState.Special:
                slot = 1;
                break;
            case eAnimationState.SpecialAlt:
                slot = 2;
                break;
        }
        
        m_isAttacking = true;
        float range = enemyType.Range[slot];
        Vector3 hero_location = TELROZOCharacterHero.Instance.transform.position;
        // The enemy stops range units short of the hero on x. For example, with the hero at x=10
        // and range 3 the target is x=7. A range of 0 keeps the enemy where it is.
        Vector3 targetPos = new Vector3(hero_location.x - range, hero_location.y, hero_location.z);
        if (enemyType.Range[slot] == 0)
        {
            targetPos = this.transform.position;
        }
        ZDepth = TELROZOCharacterBase.z_attack_depth;
        standing_idle = false;
        ChangeState(eAnimationState.Walk);
        // The attack state and ChangeState are passed to the tween so the attack animation can be
        // started when the walk finishes.
        StartCoroutine(TELROZOTween.MoveToLocation(transform, targetPos, a_enemyState, 5, false, ChangeState));
    }
    void ChangeState(eAnimationState a_enemyState)
    {
        // A repeated request for the current state is ignored, except for Hit and Idle, which can
        // restart.
        if (state.CompareState(a_enemyState) && a_enemyState != eAnimationState.Hit && a_enemyState != eAnimationState.Idle)
            return;
        // While in SpecialReady or FrozenReady, every state change is refused.
        if (state.CompareState(eAnimationState.SpecialReady) || state.CompareState(eAnimationState.FrozenReady))
            return;

        // BADKNIGHT has a 50% chance to replace Die with DieAlt.
        if (enemyType == DB.ENEMIES.BADKNIGHT && a_enemyState == eAnimationState.Die && UnityEngine.Random.value > 0.5f)
        {
            a_enemyState = eAnimationState.DieAlt;
        }

        state.SetState(a_enemyState);
        switch (a_enemyState)
        {
            case eAnimationState.Hit:
                this.PlayAnimation(state.CurrentState.ToString(), GAFWrapMode.Once);
                break;
            case eAnimationState.Die:
            case eAnimationState.DieAlt:
                this.PlayAnimation(a_enemyState.ToString(), GAFWrapMode.Once);
                this.HitTints(0.15f);
                // Dead enemies are moved under the GAFDead object and drawn last, 500 depth units
                // behind the normal depth.
                this.transform.SetParent(GameObject.Find("GAFDead").transform);
                this.transform.SetAsLastSibling();
                ZDepth = TELROZOCharacterBase.z_depth + 500;
                break;
            case eAnimationState.Walk:
                this.transform.SetAsLastSibling();
                PlayAnimation(a_enemyState.ToString(), GAFWrapMode.Loop);
                break;
            case eAnimationState.Idle:
                standing_idle = true;
                float[] original_clour = TELROZOExtentionCharacters.EffectTintColor(this);
                // A frozen enemy plays Idle once instead of looping, and any active effect tint is
                // reapplied at once.
                GAFWrapMode wrap = TELROZOExtentionCharacters.ShouldBeFrozen(this) ? GAFWrapMode.Once : GAFWrapMode.Loop;
                PlayAnimation(a_enemyState.ToString(), wrap);
                TintToColor(original_clour, 0.0f);
                transform.SetAsFirstSibling();
                break;
            case eAnimationState.Attack:
                string animation_to_use = a_enemyState.ToString();
                // Types with an alternate attack use the Special animation 30% of the time. The
                // logical state stays Attack, and projectiles_to_spawn is not set for it.
                if (enemyType.HasAltAttack && UnityEngine.Random.Range(0.0f, 1.0f) < 0.3f)
                {
                    animation_to_use = eAnimationState.Special.ToString();
                }
                can_flip = !enemyType.DontFlip;
                PlayAnimation(animation_to_use, GAFWrapMode.Loop);
                CaptureEnemyAttackScreenShot();
                break;
            case eAnimationState.Special:
            case eAnimationState.SpecialAlt:
                projectiles_to_spawn = 1;
                PlayAnimation(a_enemyState.ToString(), GAFWrapMode.Loop);
                if (null != special_attack_audio)
                {
                    TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Hits, special_attack_audio, Inventory.SFXVolume);
                }
                break;
        }
    }

    void ProcessAnimationEnded(string clip)
    {
        // Attack and Special clip names all lead to the walk back. A finished Hit returns to Idle,
        // and the Idle loop is played again only while the enemy is alive.
        switch (clip)
        {
            case "Attack":
            case "AttackAlt":
            case "Special":
            case "SpecialAlt":
                HandleAttackRevert();
                break;
            case "Hit":
                ChangeState(eAnimationState.Idle);
                if (!isDead)
                    this.PlayAnimation(eAnimationState.Idle.ToString(), GAFWrapMode.Loop);
                break;
        }
    }
    void onMovesChange()
    {
        // The countdown does not move for enemies that are inactive, dead, frozen or outside the
        // current wave.
        if (!this.gameObject.activeSelf || isDead || TELROZOExtentionCharacters.ShouldBeFrozen(this) || !TELROZOLevel.currentWaveEnemies.Contains(this))
            return;
        movesRemainingBeforeAttack--;
        EnemyStatsView.Instance.SetMoves(this, movesRemainingBeforeAttack);
    }
    public void performAttack()
    {
        if (!this.gameObject.activeSelf)
            return;
        if (TELROZOExtentionCharacters.ShouldBeFrozen(this))
            return;

        performing_special_move = false;
        // Enemies with special attacks run a special test on every attack. On success,
        // current_special_rate moves to the next entry and wraps to zero at SpecialRateCount. For
        // example, with a count of 3 it goes 0, 1, 2, 0.
        if (this.enemyType.SpecialAttacks != ENEMIES.eSpecialAttacks.NONE)
        {
            if (TELROZOLevel.CurrentLevelInfo.CanPerformSpecial(level_index, current_special_rate, ++turns_to_special_test))
            {
                if (++current_special_rate >= TELROZOLevel.CurrentLevelInfo.SpecialRateCount(level_index))
                {
                    current_special_rate = 0;
                }
                turns_to_special_test = 0;
                performing_special_move = true;
            }
        }

        if (this != null)
        {
            EnemyStatsView.Instance.HideUI(this);
            if (performing_special_move)
            {
                HandleAttack(eAnimationState.Special);
            }
            else
            {
                HandleAttack(eAnimationState.Attack);
            }
        }
    }
    private int ShowOverkill(int starting_value)
    {
        // Returns 0 when the currently targeted enemy, which is not necessarily this one, has no
        // health left, when there is no damage list, or for NPCs and chests.
        if (TELROZOLevel.currentlyTargetedEnemy.currentHealth <= 0 || TELROZOCharacterHero.Instance.ActualDamageToDeal == null || IsNPC || IsChest)
            return 0;
        int overkill = starting_value;

        int i = 0;
        // Every entry after the first in the hero's damage list is added to starting_value. For
        // example, 20 plus [30, 15, 10] gives 45, which is below 50, so nothing is shown or
        // totalled.
        foreach (var damage in TELROZOCharacterHero.Instance.ActualDamageToDeal)
        {
            overkill += ((i++ == 0) ? 0 : damage);
        }

        if (overkill >= 50)
        {
            GAME.GKSGAMESTATEBASE.Instance.damage_text.ShowOverkill(overkill);
            TELROZOLevel.total_overkill += overkill;
        }
        return overkill;
    }
    public void OnTakeDamage(int attack, TELROZOCharacterEnemy enemy)
    {
        // Damage events are broadcast to all enemies, so each one ignores events meant for another
        // enemy and ignores them once it is dead.
        if (this != enemy || isDead)
            return;
        if (!TELROZOLevel.currentWaveEnemies.Contains(this))
            return;

        if (attack < 0)
            attack = 0;

        // Overkill is the damage beyond the remaining health. For example, 35 damage against 20
        // health gives 15, which is passed to ShowOverkill.
        int overkill = (attack <= currentHealth) ? 0 : (attack - currentHealth);
        int final_overkill = overkill <= 0 ? 0 : ShowOverkill(overkill);

        // Health is clamped at zero. A killing blow skips the base hit handling and goes straight
        // to scoring, the kill event and onKilled.
        this.currentHealth = Mathf.Max(0, currentHealth - attack);
        EnemyStatsView.Instance.UpdateHealthBar(this);
        if (this.currentHealth <= 0)
        {
            AddEnemyKilledScore(final_overkill);
            TELROZOEvents.OnEnemyKilled(this);
            onKilled();
        }
        else
        {
            if (enemy_hit_audio != null && enemy_hit_audio.Length > 0 && currentHealth > 0)
                TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.EnemyVoice, enemy_hit_audio[UnityEngine.Random.Range(0, enemy_hit_audio.Length)], Inventory.SFXVolume);
            base.OnTakeDamage(attack);
        }
    }
    private void OnTakeReflectionDamage()
    {
        if (this.isDead)
            return;
        if (reflection_damage <= 0)
            return;

        if (enemy_hit_audio != null && enemy_hit_audio.Length > 0 && currentHealth > 0)
            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.EnemyVoice, enemy_hit_audio[UnityEngine.Random.Range(0, enemy_hit_audio.Length)], Inventory.SFXVolume);

        int overkill = (reflection_damage <= currentHealth) ? 0 : (reflection_damage - currentHealth);
        int final_overkill = overkill <= 0 ? 0 : ShowOverkill(overkill);

        this.currentHealth = Mathf.Max(0, currentHealth - reflection_damage);
        EnemyStatsView.Instance.UpdateHealthBar(this);
        if (this.currentHealth <= 0)
        {
            AddEnemyKilledScore(final_overkill);
            TELROZOEvents.OnEnemyKilled(this);
            onKilled();
        }
        else
        {
            base.OnTakeDamage(reflection_damage);
        }
    }
    void AddEnemyKilledScore(int overkill)
    {
        if (IsNPC || IsChest)
            return;
        // Score gains the enemy's full level health plus overkill times the OverkillBonus. NPCs
        // and chests give no score.
        TELROZOLevel.currentScore += TELROZOLevel.CurrentLevelInfo.Health(level_index) + (overkill * DB.GAMEDATA[0].OverkillBonus);
    }
    void onKilled()
    {
        if (!IsNPC && !IsChest)
        {
            Inventory.Kills++;
        }

        if (enemyType == DB.ENEMIES.DRAGON)
        {
            TELROZOAchievements.DragonSlayer();
        }
        else
        {
            TELROZOAchievements.AwardAchievements();
        }

        RestoreTint(true);
        ChangeState(eAnimationState.Die);
        TELROZOExtentionCharacters.DisablePreExistingEffect(this);
        if (enemy_die_audio != null && enemy_die_audio.Length > 0)
        {
            int slot = UnityEngine.Random.Range(0, enemy_die_audio.Length);
            AudioClip audio = enemy_die_audio[slot];
            if (null != audio)
            {
                TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.EnemyVoice, audio, Inventory.SFXVolume);
            }
        }
        EnemyStatsView.Instance.HideUI(this);
        if (!IsChest)
        {
            TELROZOLevel.AddToKillCount();
        }
        // XP scales the enemy's health times 10 by the hero's remaining health fraction. For
        // example, a hero at 50/100 killing a 40-health enemy gains 0.5 × 400 = 200.
        TELROZOLevel.level_xp += (int)(((float)TELROZOCharacterHero.currentHeroHealth / (float)TELROZOCharacterHero.TotalHealth) * (TELROZOLevel.CurrentLevelInfo.Health(level_index) * 10f));
    }
    void HandleSpecialAttack(string from)
    {
        // Decrementing before the check means only the first trigger after a special starts spawns
        // a projectile; later triggers drive the counter negative and return.
        projectiles_to_spawn--;
        if (projectiles_to_spawn < 0)
            return;

        TELROZOEnemyProjectile proj = TELROZOEnemyProjectile.SpawnInstance();
        proj.attack_type = enemyType.SpecialAttacks;
        proj.transform.SetParent(this.transform);
        proj.transform.localPosition = Vector3.zero;
        // A projectile offset is applied only when the type defines at least two values, taken as
        // x and y.
        if (enemyType.ProjectileOffset.Length > 1)
        {
            proj.start_offset = new Vector2(enemyType.ProjectileOffset[0], enemyType.ProjectileOffset[1]);
        }
    }
    void HandleAttackRevert()
    {
        if (!this.gameObject.activeSelf)
            return;
        // The first flip turns the enemy to face its start position for the walk back;
        // HandleAttackRevertComplete flips it again on arrival.
        if (can_flip)
            this.FlipX();
        ChangeState(eAnimationState.Walk);
        StartCoroutine(TELROZOTween.MoveToLocation(transform, startPosition, 5, false, HandleAttackRevertComplete, true));
    }
    void HandleAttackRevertComplete()
    {
        if (!this.gameObject.activeSelf)
            return;
        if (can_flip)
            FlipX();
        ChangeState(eAnimationState.Idle);
        ZDepth = TELROZOCharacterBase.z_depth;
        GAME.GKSGAMESTATEBASE.Instance.SetState(GAME.GameState.CharacterAttackRevertComplete);
        // Moving on to the next attack rate before reloading the countdown gives each attack its
        // own spacing from the level's sequence.
        attackPosition++;
        movesRemainingBeforeAttack = CurrentAttackRate;
        EnemyStatsView.Instance.SetMoves(this, movesRemainingBeforeAttack);
        // Stored reflection damage is applied once, after the return, and then cleared so it
        // cannot be applied again.
        if (reflection_damage > 0)
        {
            OnTakeReflectionDamage();
            reflection_damage = 0;
        }
    }
    public int FrozenDuration
    {
        get
        {
            // Only an ICE effect that is specifically the FREEZE power-up counts; any other case
            // reports 0.
            TELROZOSpecialEffects fx = TELROZOExtentionCharacters.FetchEffect(this, DBTypes.POWERUPS.eElement.ICE);
            if (null != fx && fx.powerup == DB.POWERUPS.FREEZE)
                return fx.active_for;
            return 0;
        }
    }
    public void SkipTurnWhenFrozen()
    {
        EnemyStatsView.Instance.SetMoves(this, movesRemainingBeforeAttack);
        // When the freeze has run out, its effect object is destroyed and ThawEnemy runs 0.05
        // seconds later. Invoke finds it by name, so the string must match the method name.
        if (FrozenDuration <= 0)
        {
            TELROZOSpecialEffects fx = TELROZOExtentionCharacters.FetchEffect(this, DBTypes.POWERUPS.eElement.ICE);
            if (null != fx && fx.powerup == DB.POWERUPS.FREEZE)
                Destroy(fx.gameObject);
            Invoke("ThawEnemy", 0.05f);
        }
    }
    private void ThawEnemy()
    {
        Debug.LogWarning("$$$ Thawing enemy");
        // Thawing restores the tint and restarts the Idle loop directly, without going through
        // ChangeState.
        RestoreTint(true);
        PlayAnimation("Idle", GAFWrapMode.Loop);
    }
}
