/*
 * Runs one level of a turn-based tile-matching battle through a GameState machine. Start registers
 * a handler for each state, and most handlers do their work and then hand on to the next state.
 * Update drives a second "leech" machine that shares State and carries actions only for
 * RUN_TO_WAVE, IDLE and CHECK_TRIGGERS. A turn goes IDLE → TEST_IF_CAN_ATTACK (walking
 * waiting_to_attack over six slots of currentAttackCount) → hero run and return → PRE_ENEMY_TURN →
 * queued enemy attacks → TURN_ENDS. Nukes, collectibles, dialogue and wave changes are detours,
 * entered when states find pending work in shared fields such as exploding_nukes_enemy,
 * exploding_nukes_hero, to_collect and can_go_to_next_wave.
 */
using UnityEngine;
using BOARD;
using System.Collections.Generic;
using System;
using MBS;
using System.Collections;
using GAME;
using DBTypes;
using Object = UnityEngine.Object;

namespace GAME
{
    /// <summary>
    /// This class is where all of the script functionality
    /// For the GKSC sample game lives.  The main class to manages
    /// the game's state.
    /// </summary>
    public class GKSGAMESTATE : GKSGAMESTATEBASE
    {
        /// <summary>
        /// Time.time of the last hop from RUN_TO_WAVE_END into CHECK_POWERUP_TUTORIAL. A new entry
        /// to RUN_TO_WAVE_END within 0.05 s of it returns early and does not hop again.
        /// </summary>
        float last_powerup_check;

        /// <summary>
        /// TURN_ENDS compares this with RemainingMoves. When they differ, powerup timers are
        /// decremented and the turn goes to CHECK_TRIGGERS. When they are equal, both steps are
        /// skipped and the turn goes straight to IDLE. The starting value -1 differs from any
        /// non-negative move count.
        /// </summary>
        [NonSerialized]
        public long last_turn_dealt_turn_based_damage = -1;

        /// <summary>
        /// Holds the RemainingMoves value at which TEST_IF_CAN_ATTACK last ran out of slots and
        /// started the enemy turn. A second exhaustion at the same move count does not start
        /// another enemy turn.
        /// </summary>
        [NonSerialized]
        public long last_turn_checked_enemy_attack;

        #region Monobehaviour calls
        /// <summary>
        /// Start this instance.  General startup functionality:
        /// Set up the state machines, start the music, load the powerup scrolls
        /// and initialise the enemies.
        /// </summary>
        public override void Start()
        {
            base.Start();
            Reset();

            // Needs a GameObject named OverlayCanvas in the scene. GameObject.Find returns null
            // when there is none, and the .transform access would then throw.
            PopupMysteryGiftReceive spawn_at_start_so_that_others_fade_in_properly = PopupMysteryGiftReceive.SpawnInstance(null, true, true);
            spawn_at_start_so_that_others_fade_in_properly.transform.SetParent(GameObject.Find("OverlayCanvas").transform);
          
            // Each AddState pairs a GameState with the handler the machine runs for it. Handlers
            // usually finish by calling SetState, so one SetState can run a chain of several
            // handlers.
            State = new mbsStateMachine<GameState>();
            State.AddState(GameState.RUNON, OnSetState_RUNON);
            State.AddState(GameState.CHECK_POWERUP_TUTORIAL, OnSetState_CHECK_POWERUP_TUTORIAL);
            State.AddState(GameState.SHOW_POWERUP_TUTORIAL, OnSetState_SHOW_POWERUP_TUTORIAL);
            State.AddState(GameState.DO_NUKES, OnSetState_DO_NUKES);
            State.AddState(GameState.DO_NUKES_MID_GAME, OnSetState_DO_NUKES_MID_GAME);
            State.AddState(GameState.COLLECT_COLLECTIBLES, OnSetState_COLLECT_COLLECTIBLES);
            State.AddState(GameState.COLLECT_COLLECTIBLES_DONE, OnSetState_COLLECT_COLLECTIBLES_DONE);
            State.AddState(GameState.TEST_FOR_GAME_OVER, OnSetState_TEST_FOR_GAME_OVER);
            // GAME_OVER and IN_ROUND have no handler, so the flow stops there until some outside
            // code sets another state.
            State.AddState(GameState.GAME_OVER, null);
            State.AddState(GameState.CHECK_TRIGGERS, OnSetState_CHECK_TRIGGERS);
            State.AddState(GameState.SHOW_DIALOGUE, OnSetState_SHOW_DIALOGUE);
            State.AddState(GameState.SHOW_DIALOGUE_END, OnSetState_SHOW_DIALOGUE_END);
            State.AddState(GameState.TEST_FOR_END_OF_WAVE, OnSetState_TEST_FOR_END_OF_WAVE);
            State.AddState(GameState.IN_ROUND, null);
            State.AddState(GameState.RUN_TO_WAVE, OnSetState_RUN_TO_WAVE);
            State.AddState(GameState.RUN_TO_WAVE_END, OnSetState_RUN_TO_WAVE_END);
            State.AddState(GameState.IDLE, OnSetState_IDLE);
            State.AddState(GameState.TEST_IF_CAN_ATTACK, OnSetState_TEST_IF_CAN_ATTACK);
            State.AddState(GameState.PRE_ENEMY_TURN, OnSetState_PRE_ENEMY_TURN);
            State.AddState(GameState.TEST_IF_ENEMY_CAN_ATTACK, OnSetState_TEST_IF_ENEMY_CAN_ATTACK);
            State.AddState(GameState.RUN_TO_TARGET, OnSetState_RUN_TO_TARGET);
            State.AddState(GameState.ATTACK_TARGET_DONE, OnSetState_ATTACK_TARGET_DONE);
            State.AddState(GameState.RETURN_TO_HOME, OnSetState_RETURN_TO_HOME);
            State.AddState(GameState.RETURNED_HOME, OnSetState_RETURNED_HOME);
            State.AddState(GameState.ENEMY_RUN_TO_TARGET, OnSetState_ENEMY_RUN_TO_TARGET);
            State.AddState(GameState.ENEMY_RETURNED_HOME, OnSetState_ENEMY_RETURNED_HOME);
            State.AddState(GameState.TURN_ENDS, OnSetState_TURN_ENDS);
            // These states are aliases. Each handler only forwards to another state; for example
            // START leads to RUNON and PLAY_GAME leads to CHECK_POWERUP_TUTORIAL. RUN_ON_COMPLETE
            // instead raises the hero run-on-complete event.
            State.AddState(GameState.START, () => SetState(GameState.RUNON));
            State.AddState(GameState.RUN_ON_COMPLETE, TELROZOEvents.OnHeroRunOnComplete);
            State.AddState(GameState.BATTLE_TURN_BEGINNING, () => SetState(GameState.RUN_TO_WAVE));
            State.AddState(GameState.PLAY_GAME, () => SetState(GameState.CHECK_POWERUP_TUTORIAL));
            State.AddState(GameState.DIALOGUE_RESPONSE, () => SetState(GameState.SHOW_DIALOGUE_END));
            State.AddState(GameState.ATTACK_HOME, () => SetState(GameState.RETURN_TO_HOME));
            State.AddState(GameState.ATTACK_WAVE, () => SetState(GameState.RETURNED_HOME));
            State.AddState(GameState.CharacterAttackRevertComplete, () => SetState(GameState.ENEMY_RETURNED_HOME));
            State.AddState(GameState.HEROIDLE, () => SetState(GameState.IDLE));
            State.AddState(GameState.HERO_ATTACK, () => SetState(GameState.IDLE));
            // Both states wait in ReturnToIdle. They fall back to IDLE only if no other code has
            // changed the state by the time the wait ends.
            State.AddState(GameState.WAITING_FOR_NUKE, () => StartCoroutine(ReturnToIdle()));
            State.AddState(GameState.RUN_TO_NEXT_WAVE, () => StartCoroutine(ReturnToIdle()));
            // Victory is raised before GAME_OVER is entered, so listeners run while the state is
            // still Win.
            State.AddState(GameState.Win, () => { TELROZOEvents.OnVictory(); SetState(GameState.GAME_OVER); });
            // The machine starts in IDLE. This happens before StateTest exists, so the IDLE
            // per-frame action starts on the first Update.
            State.SetState(GameState.IDLE);
            // The leech wraps State. Every GameState is first registered with no action, and then
            // three states are given real actions. From then on, Update runs the action that
            // belongs to whichever state State is in.
            StateTest = new mbsStateMachineLeech<GameState>(State);
            foreach (GameState state in Enum.GetValues(typeof(GameState)))
            {
                StateTest.AddState(state, null);
            }
            StateTest.AddState(GameState.CHECK_TRIGGERS, OnSetState_CHECK_TRIGGERS);
            StateTest.AddState(GameState.RUN_TO_WAVE, DoState_RUN_TO_WAVE);
            StateTest.AddState(GameState.IDLE, DoState_IDLE);

            // Background music is loaded by the Resources path stored in the current level info
            // and played on the ambient channel at the player's background volume.
            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Ambient, Resources.Load<AudioClip>(TELROZOLevel.CurrentLevelInfo.BackgroundMusic), Inventory.BGVolume, -1f, false);

            // AnimateTiles is invoked by name every 2 s, starting after 3 s. Renaming that method
            // breaks this call without any compiler error.
            InvokeRepeating("AnimateTiles", 3.0f, 2.0f);

            // The shop popup is spawned only when no instance exists. It is placed last among the
            // OverlayCanvas children so it draws on top when shown, and it starts hidden.
            if (null == HPowerup._instance)
            {
                shop = HPowerup.SpawnInstance();
                shop.transform.SetParent(GameObject.Find("OverlayCanvas").transform);
                shop.transform.SetAsLastSibling();
                shop.gameObject.SetActive(false);
            }
            // Fills the four bottom scrolls from inventory. Example: two candidates set slots 0
            // and 1 with their spell and stock, and slots 2 and 3 get a null powerup. When
            // candidates is null, no slot is touched.
            POWERUPS[] candidates = HPowerup.LoadPowerupsFromInventory();
            if (candidates != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (i < candidates.Length && candidates[i] != null)
                    {
                        GPPowerupManager.scrolls[i].SetSpell(candidates[i]);
                        GPPowerupManager.scrolls[i].UpdateStock(Inventory.Stock.Int(candidates[i].ID));
                    }
                    else
                        GPPowerupManager.scrolls[i].powerup = null;
                }
            }
            // Start-of-level achievements are awarded before the enemies are initialised.
            TELROZOAchievements.AwardStartOfLevelAchievements();
            TELROZOLevel.InitEnemies();
        }

        void OnGUI()
        {
            // The second if has no braces, so it is the body of the first. The developer button
            // exists only in developer mode, once State has been built.
            if (State != null && MainMenu.__developer_mode__)
            if (GUI.Button(new Rect(Screen.width/2-50,Screen.height-100, 100, 100), "X"))
            {
                // A 100×100 button, centred horizontally and 100 px above the bottom edge, toggles
                // the developer console open or closed.
                if (DevConsole.Console.isOpen)
                    DevConsole.Console.Close();
                else
                    DevConsole.Console.Open();
            }
        }

        void Awake()
        {
            // Awake runs before Start. The level is therefore marked IN_PROGRESS, and the
            // background and hero exist, before Start builds the state machines.
            Application.targetFrameRate = 60;
            GKSGAMESTATEBASE.level_status = LevelStatusTypes.IN_PROGRESS;

            // The parallax prefab is loaded from "Backgrounds/" plus the level's Background name.
            // It is made the first child of background_canvas so it draws behind its siblings, and
            // the false argument keeps its local layout.
            TELROZOParalaxController back = Object.Instantiate(Resources.Load<TELROZOParalaxController>("Backgrounds/"+TELROZOLevel.CurrentLevelInfo.Background));
            back.transform.SetParent(background_canvas.transform, false);
            back.transform.SetAsFirstSibling();

            TELROZOCharacterHero.SpawnHeroOnBG(this.gaf_canvas);
        }

        void OnDestroy()
        {
            // Achievements and back-button focus are settled before the early return, so they run
            // even when the events instance is already gone.
            TELROZOAchievements.AwardAchievements();
            TELROZOAchievements.AwardEndOfLevelAchievements();
            UnregisterBackButton();
            BackButtonScanner.current_focus = eBackButtonFocus.NONE;
            // Each removal must name the same delegate that was added, or it has no effect.
            // CurrentLevelInfo is read again here, so it must still be the level info whose
            // OnCheckTriggers was subscribed.
            if (null == TELROZOEvents.Instance)
                return;
            TELROZOEvents.Instance.onNukeExploded -= OnNukeExploded;
            TELROZOEvents.Instance.onCheckTriggers -= TELROZOLevel.CurrentLevelInfo.OnCheckTriggers;
			TELROZOEvents.Instance.onRunToWaveCommense -= TELROZOLevel.SpawnEnemyWave;
            TELROZOEvents.Instance.onRunToWaveComplete -= TELROZOLevel.CurrentLevelInfo.OnCheckTriggers;
            TELROZOEvents.Instance.onSetDamageToEnemyText -= OnSetDamageToEnemyText;
            TELROZOEvents.Instance.onDialogueEnded -= OnDialogueEnded;
            TELROZOEvents.Instance.onTileDestructionStarts -= OnTileDestructionStarts;
            TELROZOEvents.Instance.onSpawnCollectable -= OnSpawnCollectable;
            TELROZOEvents.Instance.onTileCleared -= onTileCleared;
            TELROZOEvents.Instance.onGameStart -= OnGameStart;
			TELROZOEvents.Instance.onHeroRunOnComplete -= OnHeroRunOnComplete;
            TELROZOEvents.Instance.onEnemyKilled -= OnEnemyKilled;
            TELROZOEvents.Instance.onShowResults -= OnShowResults;
            TELROZOEvents.Instance.onVictory -= OnVictory;
            TELROZOEvents.Instance.onShowLevelUp -= OnShowLevelUpScreen;
            TELROZOEvents.Instance.onFleeComplete -= OnFled;
            TELROZOEvents.Instance.onScreenshotTaken -= OnScreenshotTaken;

            
        }

        /// <summary>
        /// Update this instance.  Simply update states
        /// in the relevant state machines.
        /// </summary>
        void Update()
        {
            // Only the leech runs per frame. Entry handlers of State run from SetState calls, not
            // from Update.
            StateTest.PerformAction();
        }

        #endregion


        #region State Events

        #region RUN_ON
        void OnSetState_RUNON()
        {
			// Tiles are switched off during the run-on so no match can start a turn.
			// Run-to-wave-commence listeners, which include SpawnEnemyWave according to OnDestroy,
			// fire before the hero's run-on event.
			game_has_started = true;
            TELROZOEvents.OnEnableTiles(active: false);
			TELROZOEvents.OnRunToWaveCommense();
			TELROZOEvents.OnHeroRunOn();
		}
        #endregion

        void OnSetState_CHECK_POWERUP_TUTORIAL()
        {
            // Looks for the first of the four scrolls whose powerup ID is not yet an inventory
            // node. Finding one leads to the tutorial state. Finding none marks the test done, and
            // RUN_TO_WAVE_END then stops coming back here.
            for (int i = 0; i < 4; i++)
            {
                if (GPPowerupManager.scrolls[i].powerup != null &&
                    !Inventory.HasNode(GPPowerupManager.scrolls[i].powerup.ID))
                {
                    SetState(GameState.SHOW_POWERUP_TUTORIAL);
                    return;
                }
            }

            powerups_tutorial_test_done = true;
            SetState(GameState.RUN_TO_WAVE_END);
        }
        void OnSetState_SHOW_POWERUP_TUTORIAL()
        {
            // Repeats the scan from CHECK_POWERUP_TUTORIAL to pick the same first untutored
            // powerup. If none is found, it only logs a warning and the state stays
            // SHOW_POWERUP_TUTORIAL.
            POWERUPS ready_to_tutor = null;

            for (int i = 0; i < 4; i++)
            {
                if (GPPowerupManager.scrolls[i].powerup != null &&
                    !Inventory.HasNode(GPPowerupManager.scrolls[i].powerup.ID))
                {
                    ready_to_tutor = GPPowerupManager.scrolls[i].powerup;
                    break;
                }
            }

            if (ready_to_tutor == null)
            {
                Debug.LogWarning("Powerup not found");
                return;
            }
            // The powerup ID is passed to Inventory.UpdatePowerup before the dialogue spawns. The
            // next CHECK_POWERUP_TUTORIAL scan moves past this powerup only if that call makes
            // HasNode true for the ID.
            Inventory.UpdatePowerup(ready_to_tutor.ID);
            // A level whose DialogueIntro is negative passes true as the third SpawnInstance
            // argument.
            bool wait_to_play_sound_till_shamus_has_quit = (TELROZOLevel.CurrentLevelInfo.DialogueIntro < 0);
            TELROZOShamusDialogue text = TELROZOShamusDialogue.SpawnInstance(ready_to_tutor.DialogueText, 110,wait_to_play_sound_till_shamus_has_quit);
            text.ContinueGameState();
            text.PointArrowAtPowerup(ready_to_tutor.ID);

            // When the tutored powerup sits in slot 3, the last scroll, the dialogue is mirrored
            // horizontally by negating its x scale.
            if (null != GPPowerupManager.scrolls[3] && ready_to_tutor == GPPowerupManager.scrolls[3].powerup)
            {
                Vector3 scl = text.transform.localScale;
                scl.x *= -1;
                text.transform.localScale = scl;
            }
        }

        #region DO_NUKES(_MID_GAME)
        /// <summary>
        /// The mid-game variant returns to RETURNED_HOME, and each nuke re-enters DO_NUKES_MID_GAME
        /// after its delay. The plain variant returns to IDLE, and each nuke leads on to
        /// TEST_FOR_END_OF_WAVE.
        /// </summary>
        void OnSetState_DO_NUKES_MID_GAME()
        {
            OnSetState_DO_NUKES_functionality(GameState.RETURNED_HOME,true);
        }
        void OnSetState_DO_NUKES()
        {
            OnSetState_DO_NUKES_functionality(GameState.IDLE);
        }

        /// <summary>
        /// Waits 3 s after a nuke spawns and then sets the next state without checking what the
        /// current state is. A mid-game chain drops pending nukes one at a time, for example two
        /// enemy nukes give nuke, 3 s, nuke, 3 s, then the fall-through branches.
        /// </summary>
        IEnumerator ReturnFromNukesState(bool midgame)
        {
            yield return new WaitForSeconds(3.0f);
            if (midgame)
                SetState(GameState.DO_NUKES_MID_GAME);
            else
                SetState(GameState.TEST_FOR_END_OF_WAVE);
        }
        // Waits out a nuke or a powerup that killed an enemy, then IDLE goes on (next wave, pending attacks, nukes)
        // unless another state has already taken over.
        IEnumerator ReturnToIdle()
        {
            // Records the state that started the wait. After 3 s it keeps yielding one frame at a
            // time while a powerup effect is in play, and then compares the current state with the
            // recorded one.
            GameState waiting = State.CurrentState;
            yield return new WaitForSeconds(3.0f);
            while (TELROZOSpecialEffects.powerup_in_play)
                yield return null;
            if (State.CompareState(waiting))
                SetState(GameState.IDLE);
        }
        /// <summary>
        /// Priority order: pending enemy nukes first, then hero nukes while the hero lives, then an
        /// empty-wave check, then the return state, or the game-over test when the hero is dead.
        /// </summary>
        void OnSetState_DO_NUKES_functionality(GameState return_to_state,bool midgame = false)
        {
            if (exploding_nukes_enemy > 0)
            {
                // With no enemies in the wave, the enemy nukes stay pending and carry into the
                // next wave, except on the last wave where they are dropped. Control then goes to
                // trigger checking instead of dropping a nuke.
                if (TELROZOLevel.currentWaveEnemies.Count == 0)
                {
                    if (TELROZOLevel.IsLastWave)
                    {
                        exploding_nukes_enemy = 0;
                    }
                    SetState(GameState.CHECK_TRIGGERS);

                    return;
                }

                NukeBehavior nuke= Object.Instantiate(nuke_prefab);
                nuke.target_hero = false;
                --exploding_nukes_enemy;
                // The nuke is parented twice. It ends up under OverlayCanvas, while a
                // hero-targeted nuke stays under this object's transform.
                nuke.transform.SetParent(this.transform);
                nuke.transform.SetParent(GameObject.Find("OverlayCanvas").transform);
                StartCoroutine(ReturnFromNukesState(midgame));

            }
            else if(exploding_nukes_hero>0 &&  TELROZOCharacterHero.currentHeroHealth > 0)
            {
                Debug.LogWarning("Dropping a nuke");
                // The hero is put back to Idle before a nuke aimed at it spawns.
                TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Idle);
                NukeBehavior nuke = Object.Instantiate(nuke_prefab);
                nuke.target_hero = true;
                --exploding_nukes_hero;
                nuke.transform.SetParent(this.transform);
                StartCoroutine(ReturnFromNukesState(midgame));
            }
            else if (TELROZOLevel.currentWaveEnemies != null && TELROZOLevel.LivingEnemies == 0)
            {
                SetState(GameState.TEST_FOR_END_OF_WAVE);
            }
            else
            {
                if (TELROZOCharacterHero.currentHeroHealth > 0)
                    SetState(return_to_state);
                else
                    SetState(GameState.TEST_FOR_GAME_OVER);
            }
            
        }
        #endregion

        #region COLLECT_COLLECTIBLES(_DONE)
        void OnSetState_COLLECT_COLLECTIBLES()
        {
          // With nothing to collect, the flow goes on to trigger checking.
          if (to_collect.Count == 0)
          {
                SetState(GameState.CHECK_TRIGGERS);
              return;
          }

            // The hero walks only to the first collectible, moving at the attack depth on its
            // attack layer. ReturnToStart then collects every queued item at once.
            Vector3 target = to_collect[0].transform.position;
            target.z = TELROZOCharacterBase.z_attack_depth;

            TELROZOCharacterHero.Instance.transform.SetParent(TELROZOCharacterHero.Instance.char_base.AttackLayer);
            TELROZOCharacterHero.Instance.char_base.ZDepth = TELROZOCharacterBase.z_attack_depth;
            TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Walk);
            StartCoroutine(TELROZOTween.MoveToLocation(TELROZOCharacterHero.Instance.transform, target, 6f, false, ReturnToStart, true));
        }
        void ReturnToStart()
        {
            // The loop ends only once each OnCollected call causes the front entry to leave
            // to_collect.
            while (to_collect.Count > 0)
                to_collect[0].OnCollected();
            SetState(GameState.COLLECT_COLLECTIBLES_DONE);
        }

        void OnSetState_COLLECT_COLLECTIBLES_DONE()
        {
            // Resetting collect_delay to zero lets DoState_IDLE schedule a new delayed collection
            // next time.
            collect_delay = 0f;

            // The hero is flipped to face home and walks back to startPosition plus skid_distance.
            // The Skid callback runs on arrival, and FinishedCollectingTiles is registered as the
            // movement trigger under the given label.
            TELROZOCharacterHero.Instance.char_base.FlipX();

            SetMovementTarget(TELROZOCharacterHero.Instance.transform);
            SetMovementTrigger(FinishedCollectingTiles, "collect collectibles DONE: FinishedCollectingTiles");
            StartCoroutine(TELROZOTween.MoveToLocation(TELROZOCharacterHero.Instance.transform, TELROZOCharacterHero.Instance.char_base.startPosition + new Vector3(skid_distance, 0f), 6f, false, Skid, true));
        }

        /// <summary>
        /// Set by the Defend slot in TEST_IF_CAN_ATTACK. FinishedCollectingTiles reads it to choose
        /// the Shield pose over Idle, and it is cleared there and in DoState_IDLE.
        /// </summary>
        bool collected_shields = false;
        void FinishedCollectingTiles()
        {
            // An x scale below 1 means the hero is still mirrored from the FlipX done before the
            // walk home, so it is flipped back to face the enemies.
            if (TELROZOCharacterHero.Instance.transform.localScale.x < 1f)
                TELROZOCharacterHero.Instance.char_base.FlipX();

            // Once objectives are done with no chest or NPC left, the game-over test decides the
            // result. Otherwise DO_NUKES runs, and with no pending nukes it falls back to IDLE or
            // the end-of-wave test.
            if (TELROZOLevel.LevelObjectivesDone && !TELROZOLevel.ThereIsAChest && !TELROZOLevel.ThereIsAnNPC)
                SetState(GameState.TEST_FOR_GAME_OVER);
            else
                SetState(GameState.DO_NUKES);

            // The pose and depth are applied after the state change, so the Defend slot's shield
            // shows when the hero is back home.
            TELROZOCharacterHero.Instance.ChangeState((!collected_shields) ? eAnimationState.Idle : eAnimationState.Shield);
            TELROZOCharacterHero.Instance.char_base.ZDepth = TELROZOCharacterBase.z_depth;
            collected_shields = false;
        }
        #endregion

        #region TEST_FOR_GAME_OVER
        void OnSetState_TEST_FOR_GAME_OVER()
        {
            // Level triggers run first and may change the state themselves. The checks below only
            // act if the state is still TEST_FOR_GAME_OVER.
            TELROZOLevel.CurrentLevelInfo.OnCheckTriggers();
            LevelStatusTypes status = LevelStatus;
            if (status == LevelStatusTypes.SUCCESS)
            {
                // A successful level enters GAME_OVER before the victory event is raised.
                SetState(GameState.GAME_OVER);
                TELROZOEvents.OnVictory();
            }
            else if (State.CompareState(GameState.TEST_FOR_GAME_OVER))
            {
                if (TELROZOLevel.isGameOver)
                {
                    SetState(GameState.GAME_OVER);
                    return;
                }
                else if (TELROZOCharacterHero.Instance.char_base.isDead || TELROZOLevel.RemainingMoves <= 0)
                {
                    TELROZOLevel.isGameOver = true;
                    TELROZOEvents.OnHeroDied();
                    SetState(GameState.GAME_OVER);
                    return;
                }
                SetState(GameState.IDLE);
            }
        }
        #endregion

        #region SHOW_DIALOGUE_(END)

        /// <summary>
        /// Looks up the NPC dialogue index for the current wave, or -1 past the end of NPCText.
        /// Example: NPCText {3, -1} gives 3 in wave 0, -1 in wave 1 and -1 in wave 2 by length.
        /// SHOW_DIALOGUE_END overwrites a used entry with -1.
        /// </summary>
        int NPCTextIndex { get { return (TELROZOLevel.currentWave >= TELROZOLevel.CurrentLevelInfo.NPCText.Length) ? -1 : TELROZOLevel.CurrentLevelInfo.NPCText[TELROZOLevel.currentWave]; } }
        bool IsNPCTurn { get { return NPCTextIndex >= 0; } }
        void OnSetState_SHOW_DIALOGUE()
        {
            // While UDEA is active, the state is left alone, except that an active tutorial sends
            // it to IDLE.
            if (UDEA.State == eUDEAState.Active)
            {
                if ( TELROZOShamusDialogue.tutorial_active)
                    SetState(GameState.IDLE);
                return;
            }

            // An NPC wave's dialogue index replaces the bubble's start turn.
            if (IsNPCTurn)
                TELROZODialogueBubble.StartAtTurn = NPCTextIndex;

            // When level dialogue is switched off, a pending start turn survives only if has_zone
            // ends true. That happens when it is below 500, matches a listed value, or the wave
            // holds an NPC enemy. Example: 650, unlisted, no NPC in the wave gives -1 and goes on
            // to SHOW_DIALOGUE_END.
            if (!TELROZOLevel.show_dialogue && TELROZODialogueBubble.StartAtTurn >= 0)
            {
                int[] allowed_showings = new int[] { 1000089, 700 }; //So that you always see the zone
                bool has_zone = TELROZODialogueBubble.StartAtTurn < 500;
                if (!has_zone)
                {
                    foreach (int i in allowed_showings)
                    {
                        if (TELROZODialogueBubble.StartAtTurn == i)
                        {
                            has_zone = true;
                        }
                    }
                }
                if (!has_zone)
                {
                    bool definitely_has_zone = false;
                    foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
                    {
                        if (null != enemy)
                        {
                            if (enemy.IsNPC)
                            {
                                definitely_has_zone = true;
                            }
                        }
                    }
                    has_zone = definitely_has_zone;
                }

                if (!has_zone)
                    TELROZODialogueBubble.StartAtTurn = -1;
            }
           
            // A pending dialogue reuses an existing bubble or instantiates the prefab. The state
            // stays SHOW_DIALOGUE until something else moves it; DIALOGUE_RESPONSE, for example,
            // forwards to SHOW_DIALOGUE_END.
            if (TELROZODialogueBubble.StartAtTurn >= 0)
            {

                TELROZODialogueBubble bubble = FindObjectOfType<TELROZODialogueBubble>();
                if (null == bubble)
                {
                    TELROZODialogueBubble bubble_candidate = Resources.Load<TELROZODialogueBubble>("Prefabs/DialogueBubble");
                    bubble = Instantiate<TELROZODialogueBubble>(bubble_candidate);
                }
            }
            else
                SetState(GameState.SHOW_DIALOGUE_END);
        }
        void OnSetState_SHOW_DIALOGUE_END()
        {

            if (IsNPCTurn)
            {
                // Once every enemy in an NPC wave is at zero health, the wave is cleaned up, a new
                // target is chosen, and the run to the next wave starts without the checks below.
                TELROZOLevel.CurrentLevelInfo.NPCText[TELROZOLevel.currentWave] = -1;//Don't show them again.
                bool enemy_left_alive = false;
                foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
                {
                    if(enemy.currentHealth>0)
                    {
                        enemy_left_alive = true;
                    }
                }
                if (!enemy_left_alive)
                {
                    TELROZOLevel.DoEnemyHouseCleaning();
                    TELROZOLevel.SelectNextTarget();
                    SetState(GameState.RUN_TO_WAVE);
                    return;
                }
            }

            // Order of checks: a pending next-wave flag runs to the wave, living enemies lead to
            // DO_NUKES, and otherwise cleanup and target selection come before the end-of-wave
            // test.
            if (can_go_to_next_wave)
            {
                SetState(GameState.RUN_TO_WAVE);
            }
            else if (TELROZOLevel.LivingEnemies > 0)
            {
                SetState(GameState.DO_NUKES);
            }
            else
            {
                TELROZOLevel.DoEnemyHouseCleaning();
                TELROZOLevel.SelectNextTarget();
                SetState(GameState.TEST_FOR_END_OF_WAVE);
            }
        }

        /// <summary>
        /// Public hook that resumes the flow at the end-of-wave test once a gift has been shown.
        /// </summary>
        public void OnAfterShowingGift()
        {
            SetState(GameState.TEST_FOR_END_OF_WAVE);
        }
        #endregion

        #region TEST_FOR_END_OF_WAVE
        void OnSetState_TEST_FOR_END_OF_WAVE()
        {
            // The wave is tested only while the level is in progress, moves remain and no enemy
            // attack is queued. Anything else goes to the game-over test.
            if (TELROZOLevel.LevelStatus == LevelStatusTypes.IN_PROGRESS &&
                TELROZOLevel.RemainingMoves > 0 &&
                enemies_attacking_ths_turn.Count == 0)
            {
                // Triggers may move the state, for example through a next-wave callback. When that
                // happens this handler stops so it does not override them.
                TELROZOEvents.OnCheckTriggers();
                if (!State.CompareState(GameState.TEST_FOR_END_OF_WAVE))
                    return;

                switch (TELROZOLevel.EnemySearchResult)
                {
                    case eTargetSearchResult.NextWave:
                        can_go_to_next_wave = true;
                        SetState(GameState.RUN_TO_WAVE);
                        break;
                    // Found with no living enemies raises the run-to-wave event without changing
                    // state, and its listeners decide what follows.
                    case eTargetSearchResult.Found:
                        if (TELROZOLevel.LivingEnemies > 0)
                        {
                            SetState(GameState.SHOW_DIALOGUE);
                        }
                        else
                            TELROZOEvents.OnRunToWaveCommense();
                        break;
                    case eTargetSearchResult.None:
                        // The all-enemies-dead dialogue shows only once, because the inventory
                        // flag is cleared before spawning it.
                        if (Inventory.ShamusFirstAllDead)
                        {
                            Inventory.ShamusFirstAllDead = false;
                            TELROZOShamusDialogue.SpawnInstance(DB.SHAMUSDATA[0].AllEnemiesDead);
                        }
                        SetState(GameState.IDLE);
                        break;
                }
            }
            else
            {
                SetState(GameState.TEST_FOR_GAME_OVER);
            }
        }
        #endregion

        #region RUN_TO_WAVE(_END)

        void OnSetState_RUN_TO_WAVE()
        {
            // A level already over skips the run and goes to the game-over test.
            if (TELROZOLevel.isGameOver) SetState(GameState.TEST_FOR_GAME_OVER); else
            {
                // Both per-slot arrays are replaced with six zeroed entries, one per slot of
                // TEST_IF_CAN_ATTACK. The enemies themselves are then moved each frame by
                // DoState_RUN_TO_WAVE.
                GKSGAMESTATEBASE.Instance.currentAttackCount = new int[6];
                TELROZOLevel.PointsFromTiles = new int[6];
                TELROZOEvents.OnHeroAttackCompleted();
                TELROZOEvents.OnRunToWaveCommense();
                TELROZOEvents.OnEnableTiles(active: false);
            }
        }

        void OnSetState_RUN_TO_WAVE_END()
        {
            // The wave-complete event fires, and WaveChanged is cleared, before any branch below.
            TELROZOEvents.OnRunToWaveComplete();
            TELROZOLevel.WaveChanged = false;
            if (!powerups_tutorial_test_done)
            {
                // Debounce: entries within 0.05 s of the last hop return and stay in
                // RUN_TO_WAVE_END.
                if (Time.time - last_powerup_check < .05f)
                    return;
                last_powerup_check = Time.time;
                SetState(GameState.CHECK_POWERUP_TUTORIAL);
            }
            else
            if (IsNPCTurn)
            {
                // On an NPC wave, health bars load only if the targeted enemy's level health is
                // above zero, and the dialogue is shown.
                if (TELROZOLevel.CurrentLevelInfo.Health(TELROZOLevel.currentlyTargetedEnemy.level_index) > 0)
                {
                    EnemyStatsView.Instance.LoadHealthBars();
                }
                SetState(GameState.SHOW_DIALOGUE);
            }
            else
            {
                EnemyStatsView.Instance.LoadHealthBars();
                // The first non-NPC arrival shows the opening dialogue once. Later arrivals go to
                // DO_NUKES, which falls through to IDLE when nothing is pending.
                if (done_opening_dialogue)
                    SetState(GameState.DO_NUKES);
                else
                {
                    SetState(GameState.SHOW_DIALOGUE);
                    done_opening_dialogue = true;
                }
            }
        }
        #endregion

        #region IDLE

        void OnSetState_IDLE()
        {
            // A critical hit is rolled on each entry to IDLE. Example: CriticalChance 0.1 makes
            // Random.Range(0,1) < 0.1 hit about one turn in ten. An active tutorial always clears
            // it.
            TELROZOCharacterHero.critical_this_turn = UnityEngine.Random.Range(0f, 1f) < DB.GAMEDATA[0].CriticalChance;
            if (TELROZOShamusDialogue.tutorial_active)
                TELROZOCharacterHero.critical_this_turn = false;
            
            // Pending enemy nukes divert to DO_NUKES only if some wave enemy is not dead.
            // Otherwise they stay pending.
            if (exploding_nukes_enemy > 0 && TELROZOLevel.currentWaveEnemies.Count > 0 && exploding_nukes_enemy > 0)
            {
                for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
                {
                    if (!TELROZOLevel.currentWaveEnemies[i].isDead)
                    {
                        SetState(GameState.DO_NUKES);
                        return;
                    }
                }
            }
            // Pending hero nukes divert only while the hero has health. With nothing pending, the
            // state stays IDLE and DoState_IDLE runs each frame.
            if (exploding_nukes_hero > 0 && TELROZOCharacterHero.currentHeroHealth > 0)
            {
                SetState(GameState.DO_NUKES);
                return;
            }
        }
        void AddTileCollectionBonus(string tile_tipe)
        {
            // Each incomplete objective whose s_param equals the element name, such as "FIRE",
            // adds 10 XP per matched tile, capped at what the objective still needs. Example:
            // i_param 20, achieved 15, 8 matched gives min(8, 5) = 5, so +50 XP.
            foreach (TELROZOLevelObjectives objective in TELROZOLevel.CurrentLevelInfo.objectives)
            {
                if (objective.Completed)
                    continue;
                if (objective.s_param == tile_tipe)
                {
                    int remaining_count = objective.i_param - objective.achieved;

                    int tiles_matched = GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack];
                    float to_add = (tiles_matched <= remaining_count) ? tiles_matched : remaining_count;
                    TELROZOLevel.level_xp += (int)(to_add * 10);

                }
            }
        }

        /// <summary>
        /// OnSetState_TEST_IF_CAN_ATTACK: Analyze whether we should do a sword swing, a
        /// fireball, an ice attack or a lightning attack, or do nothing at all.
        /// </summary>
        void OnSetState_TEST_IF_CAN_ATTACK()
        {
            // The slot index is past the end or negative, or there is no target, so the hero's
            // attacks for this turn are over. The enemy turn starts once per RemainingMoves value,
            // and the slot resets to -1.
            if (waiting_to_attack >= GKSGAMESTATEBASE.Instance.currentAttackCount.Length || null == TELROZOLevel.currentlyTargetedEnemy || waiting_to_attack<0)
            {
                anime_speed_lines.SendMessage("Fade", SendMessageOptions.DontRequireReceiver);
                TELROZOCharacterHero.Instance.char_base.ZDepth = TELROZOCharacterBase.z_depth;
                TELROZOCharacterHero.Instance.char_base.PlayEffect("FIRE");
                if (last_turn_checked_enemy_attack != TELROZOLevel.RemainingMoves)
                {
                    last_turn_checked_enemy_attack = TELROZOLevel.RemainingMoves;
                    SetState(GameState.PRE_ENEMY_TURN);
                }
                waiting_to_attack = -1;
                return;
            }

            // The board's chain tile index maps to an element: 0 fire, 1 ice, 2 lightning, 3
            // poison, 4–5 none. An index out of range also gives none.
            int tile_type_index = TELROZOExtensionFunctions.TileIndex(BOARD.GKSBOARDSTATE.Instance.ChainTileType);
            ENEMIES.eElement[] tile_type_to_player_type = new ENEMIES.eElement[] { ENEMIES.eElement.FIRE, ENEMIES.eElement.ICE, ENEMIES.eElement.LIGHTNING, ENEMIES.eElement.POISON, ENEMIES.eElement.NONE, ENEMIES.eElement.NONE };
            ENEMIES.eElement tile_type = (tile_type_index >= tile_type_to_player_type.Length || tile_type_index < 0) ? ENEMIES.eElement.NONE : tile_type_to_player_type[tile_type_index];

            ENEMIES.eElement target_type = (null == TELROZOLevel.currentlyTargetedEnemy) ? ENEMIES.eElement.NONE : TELROZOLevel.currentlyTargetedEnemy.enemyType.Element;

            // Damage and the weapon effect are worked out for every slot before the MinTiles
            // check, including slots that are then skipped.
            TELROZOLevel.CalculateDamageFromTiles(GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack], tile_type, target_type, waiting_to_attack);
            TELROZOCharacterHero.DetermineTotalEnemyDamage(waiting_to_attack);
            TELROZOEvents.OnHeroSetWeaponEffect(waiting_to_attack, GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack]);
            // Slots with fewer than MinTiles matched are skipped. The state is re-entered with
            // force_state_change because it is already current. Example: MinTiles 3 with counts
            // {0,5,...} skips slot 0 and attacks with slot 1.
            if (GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack] < DB.GAMEDATA[0].MinTiles)
            {
                waiting_to_attack++;
                SetState(GameState.TEST_IF_CAN_ATTACK, force_state_change: true);
                return;
            }
            if (waiting_to_attack >= 0 && waiting_to_attack < 6)
            {
                TELROZOAchievements.ChainReaction(GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack]);
            }
            // Slots 0–3 attack the target. Slot 4 only fades the speed lines and moves on. Slot 5
            // raises the defend event with its tile count and marks collected_shields.
            switch (waiting_to_attack)
            {
                case 0: //Fire
                case 1: //Ice
                case 2: //Lightning
                case 3: //Poison
                    {
                        // RUN_TO_TARGET is entered before the collection bonus is added, so the
                        // bonus runs after that state's handler.
                        SetState(GameState.RUN_TO_TARGET);
                        AddTileCollectionBonus(tile_type.ToString());
                        break;
                    }
                case 4: //Powerup
                    {
                        anime_speed_lines.SendMessage("Fade", SendMessageOptions.DontRequireReceiver);
                        waiting_to_attack++;
                        SetState(GameState.TEST_IF_CAN_ATTACK, force_state_change: true);
                        break;
                    }
                case 5: //Defend
                    {
                        anime_speed_lines.SendMessage("Fade", SendMessageOptions.DontRequireReceiver);
                        TELROZOEvents.OnHeroDefend(GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack]);
                        waiting_to_attack++;
                        SetState(GameState.TEST_IF_CAN_ATTACK, force_state_change: true);
                        collected_shields = true;
                        break;
                    }
                default:
                    Debug.LogWarning("This should never happen");
                    break;
            }
        }
        #endregion

        #region PRE_ENEMY_TURN
        void OnSetState_PRE_ENEMY_TURN()
        {
            // Looks for a living enemy whose attack countdown is exactly zero. With none, the
            // enemy test runs at once.
            bool enemy_ready_to_attack = false;
            foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
            {
                if (null != enemy &&
                    !enemy.isDead &&
                    enemy.movesRemainingBeforeAttack == 0)
                {
                    enemy_ready_to_attack = true;
                }
            }
            if (!enemy_ready_to_attack)
            {
                SetState(GameState.TEST_IF_ENEMY_CAN_ATTACK);
                return;
            }

			// Pending collectibles or nukes divert the flow first. Otherwise the board is polled
			// until it settles.
			if (!HasUnfinishedBusiness)
            	StartCoroutine(_testBoardState_PRE_ENEMY_TURN());
        }

        /// <summary>
        /// Reading this property changes state. Collectibles outrank nukes, and each read with work
        /// pending calls SetState again.
        /// </summary>
        bool HasUnfinishedBusiness
        {
            get { 
				if (to_collect.Count > 0)
				{
					SetState(GameState.COLLECT_COLLECTIBLES);
					return true;
				}
				else if (exploding_nukes_enemy > 0 || exploding_nukes_hero>0)
				{
					SetState(GameState.DO_NUKES_MID_GAME);
					return true;
				}
				return false;
            }
        }

	    IEnumerator _testBoardState_PRE_ENEMY_TURN()
		{
			// After 0.1 s it checks at the end of each frame while still in PRE_ENEMY_TURN. It
			// stops early on pending business, or once the board accepts input or idles.
			yield return new WaitForSeconds(.1f); //Wait for the mighty board to do things
            while (State.CompareState(GameState.PRE_ENEMY_TURN))//Check back everyframe
            {
                yield return new WaitForEndOfFrame();
				if (HasUnfinishedBusiness)
					break;

                if (GKSBOARDSTATE.CurrentState == BoardState.ACCEPT_INPUT ||
					GKSBOARDSTATE.CurrentState == BoardState.IDLE) 
				{//to_collect has been filled (if at all) by now.
                    break;
                }
            }

			// The enemy test only runs if nothing is pending and no other code has left
			// PRE_ENEMY_TURN in the meantime.
			if (!HasUnfinishedBusiness){
				
                if (State.CompareState(GameState.PRE_ENEMY_TURN))
                    SetState(GameState.TEST_IF_ENEMY_CAN_ATTACK);
                }
        }
        #endregion

        #region TEST_IF_ENEMY_CAN_ATTACK
        void OnSetState_TEST_IF_ENEMY_CAN_ATTACK()
        {
            // The attack queue is rebuilt each time. Countdowns at or below zero are clamped to
            // zero so the exact-zero check in ENEMY_RUN_TO_TARGET passes. Example: a countdown of
            // -2 becomes 0 and the enemy attacks.
            enemies_attacking_ths_turn = new List<TELROZOCharacterEnemy>();
            foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
            {
                if (null != enemy && 
                    enemy.movesRemainingBeforeAttack <= 0 &&
                    !enemy.isDead)
                {
                    enemy.movesRemainingBeforeAttack = 0;
                    enemies_attacking_ths_turn.Add(enemy);
                }
            }

            if (enemies_attacking_ths_turn.Count > 0)
            {
                SetState(GameState.ENEMY_RUN_TO_TARGET);
            }
            else
                SetState(GameState.TURN_ENDS);
        }
        #endregion

        #region RUN_TO_TARGET/ATTACK_TARGET_DONE

        /// <summary>
        /// OnSetState_RUN_TO_TARGET is called just before the player character begins
        /// to lunge forward to attack its target.
        /// </summary>
        void OnSetState_RUN_TO_TARGET()
        { 
            // Only raises the melee event. The lunge and what follows are driven by its listeners.
            TELROZOEvents.OnHeroMeleeAttackStarts();
        }

        /// <summary>
        /// OnSetState_ATTACK_TARGET_DONE is called when the player character is done lunging
        /// forward to attack his targeted enemy.
        /// </summary>
        void OnSetState_ATTACK_TARGET_DONE()
        {
            Debug.Log("Attack completed. Determine what to do next.... " + TELROZOLevel.EnemySearchResult);
            // A successful level stops here. None or Found start the enemy turn while the level is
            // in progress, and NextWave goes to trigger checking.
            if (GKSGAMESTATEBASE.level_status == LevelStatusTypes.SUCCESS)
                return;
            switch (TELROZOLevel.EnemySearchResult)
            {
                case eTargetSearchResult.None:
                case eTargetSearchResult.Found:
                    if (GKSGAMESTATEBASE.level_status != LevelStatusTypes.IN_PROGRESS)
                        break;
                    SetState(GameState.PRE_ENEMY_TURN);
                    break;
                case eTargetSearchResult.NextWave:
                    Debug.LogWarning("ATTACK_TARGET_DONE");
                    SetState(GameState.CHECK_TRIGGERS);
                    break;
            }
        }
        #endregion

        #region RETURN_TO_HOME/RETURNED_HOME
        void OnSetState_RETURN_TO_HOME()
        {
            // The hero walks back at speed 8 to startPosition plus skid_distance.
            // OnHeroReachesHome is registered as the movement trigger and Skid runs on arrival.
            anime_speed_lines.SendMessage("Fade", SendMessageOptions.DontRequireReceiver);
            SetMovementTarget(TELROZOCharacterHero.Instance.transform);
            SetMovementTrigger(TELROZOEvents.OnHeroReachesHome, "OnSetState_RETURNTOHOME");
            StartCoroutine(TELROZOTween.MoveToLocation(TELROZOCharacterHero.Instance.transform, TELROZOCharacterHero.Instance.char_base.startPosition + new Vector3(skid_distance, 0f), 8f, false, Skid, true));
        }

        void OnSetState_RETURNED_HOME()
        {
            // Moves on to the next slot and zeroes the count of the slot just used, but only for
            // slots 0–2. Example: after slot 0 attacks, waiting_to_attack is 1 and
            // currentAttackCount[0] becomes 0.
            waiting_to_attack++;
            if (waiting_to_attack < 4 && waiting_to_attack > 0)
            {
                GKSGAMESTATEBASE.Instance.currentAttackCount[waiting_to_attack - 1] = 0;
            }
            // A successful level ends the hero's attacks: the slot resets, powerup timers tick and
            // triggers are checked.
            if (TELROZOLevel.LevelStatus == LevelStatusTypes.SUCCESS)
            {
                waiting_to_attack = -1;
                DecrementPowerupTurns();
                SetState(GameState.CHECK_TRIGGERS);
            }
            else
            {
                if (TELROZOLevel.LevelObjectivesDone && !TELROZOLevel.ThereIsAChest && !TELROZOLevel.ThereIsAnNPC)
                {
                    SetState(GameState.TEST_FOR_GAME_OVER);
                }
                else if (to_collect.Count > 0)
                {
                    SetState(GameState.COLLECT_COLLECTIBLES);
                }
                else if (exploding_nukes_enemy > 0 || exploding_nukes_hero > 0)
                {
					// DO_NUKES_MID_GAME comes back to RETURNED_HOME, which adds one again. The
					// decrement here cancels that, so the same next slot is tried after the nukes.
					waiting_to_attack--; //so that we reattack 
                    SetState(GameState.DO_NUKES_MID_GAME);
                }
                else
                {
                    // Found tries the next slot. None and NextWave end the hero's attacks for the
                    // turn, and NextWave also flags the run to the next wave.
                    switch (TELROZOLevel.EnemySearchResult)
                    {
                        case eTargetSearchResult.Found:
                            SetState(GameState.TEST_IF_CAN_ATTACK);
                            break;
                        case eTargetSearchResult.None:
                            waiting_to_attack = -1;
                            DecrementPowerupTurns();
                            SetState(GameState.CHECK_TRIGGERS);
                            break;
                        case eTargetSearchResult.NextWave:
                            can_go_to_next_wave = true;
                            waiting_to_attack = -1;
                            DecrementPowerupTurns();
                            SetState(GameState.CHECK_TRIGGERS);
                            break;
                    }
                }
            }
        }
        #endregion
        #region ENEMY RUN_TO_TARGET/RETURNED_HOME

        void OnSetState_ENEMY_RUN_TO_TARGET()
        {
            // Enemies attack one at a time from the front of the queue. An empty queue or a dead
            // hero ends the sequence.
            if (enemies_attacking_ths_turn.Count == 0)
            {
                SetState(GameState.TURN_ENDS);
                return;
            }

            if (TELROZOCharacterHero.Instance.char_base.isDead)
            {
                SetState(GameState.TEST_FOR_GAME_OVER);
                return;
            }
            TELROZOCharacterEnemy enemy_to_attack = enemies_attacking_ths_turn [0];
            enemies_attacking_ths_turn.RemoveAt(0);



            if (TELROZOCharacterHero.currentHeroHealth > 0)
            {
                // Only an enemy whose countdown is exactly zero attacks. Its damage is fixed
                // before performAttack. The attack's completion reaches ENEMY_RETURNED_HOME
                // through the CharacterAttackRevertComplete alias.
                if (enemy_to_attack.movesRemainingBeforeAttack == 0)
                {
                    enemy_to_attack.currentEnemyDamageToDealToHero = enemy_to_attack.CurrentAttackDamage;
                    enemy_to_attack.performAttack();
                }
                else
                {
                    SetState(GameState.ENEMY_RETURNED_HOME);
                }
            }
            else
            {
                // With the hero at zero health, the remaining attackers are dropped and the turn
                // ends.
                enemies_attacking_ths_turn.Clear();
                SetState(GameState.TURN_ENDS);
            }
        }

        void OnSetState_ENEMY_RETURNED_HOME()
        {
            // Every living enemy's stats UI is refreshed after each attack, before the next queued
            // enemy goes.
            foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
            {
                if (null != enemy && !enemy.isDead)
                {
                    EnemyStatsView.Instance.ShowUI(enemy);
                }
            }
            if (enemies_attacking_ths_turn.Count > 0)
            {
                Debug.LogWarning("Being attacked by " + enemies_attacking_ths_turn[0].name);
                SetState(GameState.ENEMY_RUN_TO_TARGET);
            }
            else
                SetState(GameState.TURN_ENDS);
        }
        #endregion

        #region CHECK_TRIGGERS
        void OnSetState_CHECK_TRIGGERS()
        {
            // The check event fires first. The coroutine then waits 0.1 s for a callback to move
            // the state, and otherwise falls back to the end-of-wave test.
            TELROZOEvents.OnCheckTriggers();
            StartCoroutine(AwaitOutcomeOfTriggerCheck());
        }
        /// <summary>
        /// Blocks CHECK_TRIGGERS state for .1 seconds which should be
        /// long enough to trigger one of the callbacks from (void) TELROZOLevelInfo.OnCheckTriggers.
        /// @note: Eg. Any next wave callbacks will change the state.
        /// </summary>
        /// <returns>Null.</returns>
        IEnumerator AwaitOutcomeOfTriggerCheck()
        {
            yield return new WaitForSeconds(.1f);
            if (State.CompareState(GameState.CHECK_TRIGGERS))
                SetState(GameState.TEST_FOR_END_OF_WAVE);
        }
        #endregion

        #region TURN_ENDS
        void OnSetState_TURN_ENDS()
        {
            // Clears the slot so DoState_IDLE does not restart the hero's attacks, then tells
            // every objective that the move count changed.
            waiting_to_attack = -1;

            for (int i = 0; i < TELROZOLevel.CurrentLevelInfo.objectives.Count; i++)
            {
                TELROZOLevel.CurrentLevelInfo.objectives[i].OnRemainingMovesChange();
            }


            // Powerup timers tick and triggers are checked only when RemainingMoves differs from
            // last_turn_dealt_turn_based_damage. When they match, the turn goes straight to IDLE.
            if (last_turn_dealt_turn_based_damage != TELROZOLevel.RemainingMoves)
                DecrementPowerupTurns();
            TELROZOEvents.OnHeroAttackCompleted();
            // Tiles are switched back on for the next move, except while a tutorial is running.
            if (!TELROZOShamusDialogue.tutorial_active)
                TELROZOEvents.OnEnableTiles(active: true);
            if (LevelStatus == LevelStatusTypes.SUCCESS)
            {
                TELROZOEvents.OnVictory();
                SetState(GameState.GAME_OVER);
            }
            else
            {
                if (last_turn_dealt_turn_based_damage != TELROZOLevel.RemainingMoves)
                    SetState(GameState.CHECK_TRIGGERS);
                else
                    SetState(GameState.IDLE);
            }

            // A scheduled dialogue keyed by the remaining move count spawns after the new state
            // has been set.
            if (ShamusShedule != null && ShamusShedule.ContainsKey(TELROZOLevel.RemainingMoves))
            {
                TELROZOShamusDialogue.SpawnInstance(ShamusShedule[TELROZOLevel.RemainingMoves]);
            }
        }
        #endregion

        #endregion

        #region State Function Calls

        #region RUN_TO_WAVE
        /// <summary>
		/// DoState_RUN_TO_WAVE: Move the living and the dead enemies
		/// towards the main character.  Once the wave has reached its
		/// starting positions, the hero goes idle and the state moves on
		/// to RUN_TO_WAVE_END.
		/// </summary>
		void DoState_RUN_TO_WAVE()
		{
            // Skips a frame's movement while the level is paused.
            if (TELROZOLevel.isPaused) return;
			// MoveEnemies moves enemies left by amount_moved each frame. If the parallax is not
			// moving, or the wave is empty, it is raised to 1 so the wave cannot stall short of
			// its start positions.
			if (TELROZOLevel.currentWaveEnemies.Count == 0|| (TELROZOParalaxController.amount_moved==0 &&  TELROZOLevel.currentWaveEnemies[0].transform.position.x>TELROZOLevel.currentWaveEnemies[0].startPosition.x)) 
                TELROZOParalaxController.amount_moved = 1;

            MoveDeadEnemies();
            // Once the first enemy is home, the hero idles, the skid and next-wave flags reset for
            // the next run, and RUN_TO_WAVE_END follows.
            if (MoveEnemies())
            {
                TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Idle);
                start_skid = can_go_to_next_wave = false;
                SetState(GameState.RUN_TO_WAVE_END);
            }
		}

        bool start_skid = false;
        /// <summary>
        /// Moves the enemies. This function is called every frame
        /// in the run-to-wave state.
        /// @return: true once the wave has reached its starting positions.
        /// </summary>
        bool MoveEnemies()
        {
            // Each enemy is moved left by the parallax amount and snapped to startPosition once it
            // reaches or passes it.
            for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
            {
                TELROZOCharacterEnemy current = TELROZOLevel.currentWaveEnemies[i];
                Vector3 pos = current.transform.position;
                if (pos.x <= current.startPosition.x)
                    current.transform.position = current.startPosition;
                else
                    current.transform.Translate(-TELROZOParalaxController.amount_moved, 0f, 0f);
            }
            // The stop-moving event fires once per run, when the first enemy comes within
            // skid_distance of its start or the wave is empty. Example: start x 0, skid 2 fires at
            // x 1.5, and the method returns true at x 0. Only the first enemy decides both.
            if (TELROZOLevel.currentWaveEnemies.Count == 0 || !start_skid && TELROZOLevel.currentWaveEnemies[0].transform.position.x<= TELROZOLevel.currentWaveEnemies[0].startPosition.x + skid_distance)
            {
                start_skid = true;
                TELROZOEvents.OnStopMoving();
            }

            return (TELROZOLevel.currentWaveEnemies.Count == 0 || TELROZOLevel.currentWaveEnemies[0].transform.position.x <= TELROZOLevel.currentWaveEnemies[0].startPosition.x);
        }

        /// <summary>
        /// Moves the dead enemies.  This is called every frame
        /// in the run-to-wave state.
        /// </summary>
        void MoveDeadEnemies()
        {
            // Dead enemies scroll with the world until they pass startPosition.x plus
            // EnemyOffScreenLeft, and are then destroyed. Destroy does not remove them from
            // deadEnemies; afterwards they compare equal to null under Unity's == and are skipped.
            foreach (TELROZOCharacterEnemy current in TELROZOLevel.deadEnemies)
            {
                if (null == current)
                {
                    continue;
                }
                else if (current.transform.position.x < (current.startPosition.x + DB.GAMEDATA[0].EnemyOffScreenLeft))
                {
                    Destroy(current.gameObject);
                }
                else
                {
                    current.transform.Translate(-TELROZOParalaxController.amount_moved, 0f, 0f);
                }
            }
        }
        #endregion

        #region IDLE

        /// <summary>
        /// Zero means no delayed collection is scheduled. Otherwise it is the Time.time after which
        /// CollectAfterAPause moves on.
        /// </summary>
        float collect_delay;

        IEnumerator CollectAfterAPause()
        {
            // Yields one frame per loop until the delay passes, then enters COLLECT_COLLECTIBLES
            // without checking the current state.
            while (collect_delay > Time.time)
                yield return 0;

            SetState(GameState.COLLECT_COLLECTIBLES);
        }

        void DoState_IDLE()
        {
            // Pending collectibles take priority. A single 0.35 s delayed collection is scheduled,
            // and nothing else in IDLE runs until it happens.
            if (to_collect.Count > 0)
            {
                if (collect_delay == 0)
                {
                    collect_delay = Time.time + .35f;
                    StartCoroutine(CollectAfterAPause());
                }
                return;
            }
            
            collected_shields = false;
            // A non-negative slot means the hero's attacks are under way. They continue, unless
            // objectives are done with no chest or NPC left, in which case the game-over test
            // runs.
            if (waiting_to_attack >= 0)
            {
                if (TELROZOLevel.LevelObjectivesDone && !TELROZOLevel.ThereIsAChest && !TELROZOLevel.ThereIsAnNPC)
                {
                    SetState(GameState.TEST_FOR_GAME_OVER);
                }
                else
                    SetState(GameState.TEST_IF_CAN_ATTACK);
            }
            else if (exploding_nukes_hero > 0 || (exploding_nukes_enemy > 0 && TELROZOCharacterHero.Instance.char_base.state.CompareState(eAnimationState.Walk)))
            {
                SetState(GameState.DO_NUKES);
            }
            else if (TELROZOLevel.all_wave_enemies_killed && TELROZOLevel.EnemySearchResult != eTargetSearchResult.None)
            {//This should really just be the "show dialogue" case
                SetState(GameState.TEST_FOR_END_OF_WAVE);
            }
        }


        /// <summary>
        /// Called once each time the hero's attacks end or a turn ends. Hero and living enemies
        /// have their effect timers ticked down, dead enemies have their pre-existing effect
        /// disabled, and null entries are skipped.
        /// </summary>
        void DecrementPowerupTurns()
        {

            TELROZOExtentionCharacters.DecrementTimerOnEffects(TELROZOCharacterHero.Instance.char_base);
            for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
            {
                if (null == TELROZOLevel.currentWaveEnemies[i])
                    continue;
                if (TELROZOLevel.currentWaveEnemies[i].isDead)
                {
                    TELROZOExtentionCharacters.DisablePreExistingEffect(TELROZOLevel.currentWaveEnemies[i]);
                }
                else
                {
                    TELROZOExtentionCharacters.DecrementTimerOnEffects(TELROZOLevel.currentWaveEnemies[i]);
                }
            }
        }

        public void OnPowerupDamage(TELROZOSpecialEffects effect)
        {

            // A null powerup means a nuke or nothing. A hero-targeted nuke hurts the hero if
            // alive; otherwise every living enemy takes the nuke damage. A null-powerup effect
            // that is not a nuke does nothing.
            if (effect.powerup == null) //For example, a nuke
            {
                if (effect.IsNuke)
                {
                    if (effect.TargetHero)
                    {
                        Debug.LogWarning("Current state is " + State.CurrentState);
                        if (!TELROZOCharacterHero.Instance.char_base.isDead)
                            TELROZOCharacterHero.Instance.OnHeroTakeDamage(NukeBehavior.CalculateNukeDamage(true));
                    }
                    else
                    {
                        // Runs from the last enemy to the first, which keeps indices valid if the
                        // list shrinks as damage is dealt.
                        for (int i = TELROZOLevel.currentWaveEnemies.Count - 1; i >= 0; i--)
                        {
                            TELROZOCharacterEnemy current = TELROZOLevel.currentWaveEnemies[i];
                            if (null != current && !current.isDead)
                            {
                                Debug.LogWarning("About to deal " + NukeBehavior.CalculateNukeDamage(false) + " to " + current.name);
                                TELROZOEvents.OnEnemyTakeDamage(NukeBehavior.CalculateNukeDamage(false), current);
                            }
                        }
                    }
                }
                return;
            }

            // Only the listed IDs act here. HEALTHBOOST adds damage_to_deal to the hero's health
            // and refreshes the display. LIGHTSHIELD and unlisted IDs do nothing.
            string powerup_id = effect.powerup.ID;
            if (powerup_id != null)
            {
                switch (powerup_id)
                {
                    case "HEALTHBOOST":
                    case "LIGHTSHIELD":
                        {
                            switch (effect.powerup.ID)
                            {
                                case "HEALTHBOOST":
                                    effect.PlaySound(Inventory.LevelHP);
                                    TELROZOCharacterHero.currentHeroHealth += effect.damage_to_deal;
                                    GAME.PlayerStatsView.Instance.updateHealthDisplay();
                                    break;
                            }
                            break;
                        }
                    case "FIREBALLSTORM":
                    case "BLIZZARD":
                    case "LIGHTSTORM":
                    case "ACIDRAIN":
                        {
                            // The storm's owner must be an enemy. enemyToHit is set even when the
                            // cast gives null. A missing or dead owner ends the effect at the end
                            // of its loop, and a living one takes damage.
                            TELROZOCharacterEnemy heroTargeted = effect.parent_character as TELROZOCharacterEnemy;
                            TELROZOCharacterHero.enemyToHit = heroTargeted;
                            if (null == heroTargeted || heroTargeted.isDead)
                            {
                                effect.EndEffectAtEndOfLoop();
                            }
                            else
                            {
                                TELROZOEvents.OnEnemyTakeDamage(effect.damage_to_deal, heroTargeted);
                                effect.PlaySound(Inventory.Level);
                            }
                            break;
                        }
                    case "FREEZE":
                        {
                            // FREEZE tints its owning enemy toward the powerup's tint colour over
                            // 0.5 s.
                            TELROZOCharacterEnemy parentEnemy = effect.parent_character as TELROZOCharacterEnemy;
                            parentEnemy.TintToColor(effect.powerup.TintColor, 0.5f);
                            break;
                        }
                }
            }
        }
        #endregion

        public void SpawnPowerup(GPBottomScroll scroll)
        {
            TELROZOSpecialEffects new_effect = null;
            POWERUPS power_to_use = scroll.powerup;

            // The powerup ID picks the target: self buffs apply to the hero, storms hit every
            // living enemy, and any other ID applies to a single enemy.
            switch (power_to_use.ID)
            {
                #region self buffs
                case "POISONMULTIPLY":
                case "LIGHTDAMMULTIPLY":
                case "FIREDAMMULTIPLY":
                case "ICEDAMMULTIPLY":
                case "BERSERKER":
                    {
                        new_effect = Object.Instantiate(Resources.Load<TELROZOSpecialEffects>("Effects/Effects"));
                        // Reapplying a buff the hero already has disables the old copy first.
                        // Otherwise a lasting buff calls DisablePreExistingEffect on the hero
                        // before the new one is placed.
                        if (TELROZOExtentionCharacters.IsInflictedWith(TELROZOCharacterHero.Instance.char_base, power_to_use))
                        {
                            TELROZOExtentionCharacters.DisableEffect(TELROZOCharacterHero.Instance.char_base, power_to_use);
                        }
                        else if (!TELROZOExtentionPOWERUPS.InstantAttack(power_to_use))
                        {
                            TELROZOExtentionCharacters.DisablePreExistingEffect(TELROZOCharacterHero.Instance.char_base);
                        }


                        new_effect.PositionEffect(power_to_use, TELROZOCharacterHero.Instance.char_base);
                        // The effect is pushed 50 units along z after positioning. Lasting buffs
                        // also get a view in the hero's powerup panel.
                        new_effect.transform.Translate(0f, 0f, 50f);
                        if (!TELROZOExtentionPOWERUPS.InstantAttack(power_to_use))
                        {
                            TELROZOCharacterHero.Instance.char_base.powerups_parent.SpawnPowerupView(new_effect);
                        }
                        // BERSERKER keeps its tint on the hero and plays a sound at the hero-level
                        // index. Other buffs play their first EffectSound clip.
                        if (power_to_use.ID == "BERSERKER")
                        {
                            TELROZOCharacterHero.Instance.char_base.tint_color = power_to_use.TintColor;
                            TELROZOCharacterHero.Instance.char_base.TintToColor(power_to_use.TintColor, 0.5f);
                            new_effect.PlaySound(Inventory.LevelHP);
                        }
                        else
                            TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.PowerupSounds, Resources.Load<AudioClip>(power_to_use.EffectSound[0]), Inventory.SFXVolume, -1, true);



                        break;
                    }
                case "HEALTHBOOST":
                case "LIGHTSHIELD":
                    {
                        // An existing copy is disabled first. A lasting version moves the hero's
                        // depth 500 below z_depth. LIGHTSHIELD plays the sound at index level − 1,
                        // so level 1 plays sound 0.
                        TELROZOSpecialEffects effect = Object.Instantiate(Resources.Load<TELROZOSpecialEffects>("Effects/Effects"));
                        if (TELROZOExtentionCharacters.IsInflictedWith(TELROZOCharacterHero.Instance.char_base, power_to_use))
                        {
                            TELROZOExtentionCharacters.DisableEffect(TELROZOCharacterHero.Instance.char_base, power_to_use);
                        }
                        effect.PositionEffect(power_to_use, TELROZOCharacterHero.Instance.char_base);
                        if (!TELROZOExtentionPOWERUPS.InstantAttack(power_to_use))
                        {
                            TELROZOCharacterHero.Instance.char_base.powerups_parent.SpawnPowerupView(effect);
                            TELROZOCharacterHero.Instance.char_base.ZDepth = (TELROZOCharacterBase.z_depth - 500f);
                        }
                        if (power_to_use == DB.POWERUPS.LIGHTSHIELD)
                        {
                            effect.PlaySound(TELROZOExtentionPOWERUPS.Level(power_to_use) - 1);
                        }
                        break;
                    }

                #endregion

                #region area attacks
                case "FIREBALLSTORM":
                case "LIGHTSTORM":
                case "BLIZZARD":
                case "ACIDRAIN":
                    {
                        // Each living enemy, from last to first, gets its own effect instance. An
                        // existing copy on that enemy is disabled before the new one is placed.
                        for (int i = TELROZOLevel.currentWaveEnemies.Count - 1; i >= 0; i--)
                        {
                            TELROZOCharacterEnemy enemy = TELROZOLevel.currentWaveEnemies[i];
                            if (null == enemy) continue;
                            if (enemy.isDead) continue;
                            {
                                if (TELROZOExtentionCharacters.IsInflictedWith(enemy, power_to_use))
                                {

                                    TELROZOExtentionCharacters.DisableEffect(enemy, power_to_use);
                                }
                                new_effect = Object.Instantiate(Resources.Load<TELROZOSpecialEffects>("Effects/Effects"));
                                new_effect.PositionEffect(power_to_use, enemy);
                                if (!TELROZOExtentionPOWERUPS.InstantAttack(power_to_use))
                                {
                                    enemy.powerups_parent.SpawnPowerupView(new_effect);
                                }
                            }
                        }
                        break;
                    }
                #endregion

                default:
                    {
                        // Picks the first living enemy not yet inflicted with this powerup, or the
                        // last living one if all are inflicted. Example: [A inflicted, B dead, C
                        // inflicted] gives C; [A inflicted, B clean] gives B. With no living
                        // enemy, nothing spawns.
                        TELROZOCharacterEnemy current = null;
                        for (int i = 0; i < TELROZOLevel.currentWaveEnemies.Count; i++)
                        {
                            TELROZOCharacterEnemy current_enemy = TELROZOLevel.currentWaveEnemies[i];
                            if (null != current_enemy && !current_enemy.isDead)
                            {
                                //Get a non-dead enemy
                                if (current == null)
                                    current = current_enemy;

                                //If not already inflicted, it is the one and we are all done.
                                if (!TELROZOExtentionCharacters.IsInflictedWith(current_enemy, power_to_use))
                                {
                                    current = current_enemy;
                                    break;
                                }

                                //Otherwise, keep it as the candidate and go to next one in list.
                                current = current_enemy;
                            }
                        }

                        if (null != current)
                        {
                            if (TELROZOExtentionCharacters.IsInflictedWith(current, power_to_use))
                            {

                                TELROZOExtentionCharacters.DisableEffect(current, power_to_use);
                            }
                            new_effect = Object.Instantiate(Resources.Load<TELROZOSpecialEffects>("Effects/Effects"));
                            new_effect.PositionEffect(power_to_use, current);
                            if (!TELROZOExtentionPOWERUPS.InstantAttack(power_to_use))
                            {
                                current.powerups_parent.SpawnPowerupView(new_effect);
                            }
                        }
                        break;
                    }
            }
            // The hero plays Summon after every powerup, even when no enemy was found for it.
            TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Summon);
        }

        #endregion
    }
}
