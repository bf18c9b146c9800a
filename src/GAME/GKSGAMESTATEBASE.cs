/*
 * Drives one level's turn flow as the shared base of the GKSGAMESTATE controller, which is reached
 * through the static Instance. Start subscribes handlers to TELROZOEvents, and most handlers react
 * by calling SetState. SetState moves the state machine one frame later and then runs that state's
 * action. Other handlers open overlay screens, spawn collectibles kept in x order, heal on cleared
 * health tiles, or leave the level. The screen fader's fade-in starts the game until the hero's
 * run-on event unhooks it. A runup ends through Skid, which slides the movement character and then
 * fires movement_trigger.
 */
using UnityEngine;
using MBS;
using System.Collections;
using System.Collections.Generic;
using DBTypes;
using System;
using UnityEngine.UI;
using System.Linq;

namespace GAME
{
    public class GKSGAMESTATEBASE : MonoBehaviour
    {
        /// Holds the instance of GKSGAMESTATE
        private static GKSGAMESTATE _instance;

        /// Holds the current status of the level
        public static LevelStatusTypes level_status;
        /// force play of speed lines animation
        public bool show_speed_lines_for_shields = false;
        public bool show_speed_lines_for_hearts = false;

        /// The character performing the roadtrip jump
        [System.NonSerialized]
        public Transform movement_character;

        /// An object that tells this script to end the roadtrip jump
        [System.NonSerialized]
        public Action movement_trigger;


        /// A list of enemies attacking the hero this turn
        [System.NonSerialized]
        public List<TELROZOCharacterEnemy> enemies_attacking_ths_turn;

        /// Shop that shows up when the hero levels up
        [System.NonSerialized]
        public HPowerup shop;

        /// The number of DYNAMITE missile powerups that the hero used up
        [System.NonSerialized]
        public int exploding_nukes_hero;

        [System.NonSerialized]
        public int exploding_nukes_enemy;

        /// Canvas that shows up behind the and animations
        public Canvas background_canvas;

        /// Canvas that shows up on top of the GAF text
        public Canvas gaf_canvas;

        /// The missile that flies around when a DYNAMITE powerup is used or a Bomb enemy pulls his missile
        public NukeBehavior nuke_prefab;

        /// Text that shows the damage the hero is going to deal to the enemy
        public Text damage_to_enemy_text;

        /// Script that performs the opening screen fade
        public mbsScreenFader screen_fade_in;

        protected float attack_speed = 0.0f;
        /// <summary>
        /// Six counters, indexed by whatever the derived controller uses as attack slots; each
        /// starts at zero.
        /// </summary>
        [System.NonSerialized]
        public int[] currentAttackCount = new int[6] { 0, 0, 0, 0, 0, 0 };

        [System.NonSerialized]
        public int[] currentAttackValues = new int[1] { 0 };

        /// <summary>
        /// Flips between 1 and -1 on each ScreenShake call, so successive offsets alternate
        /// direction.
        /// </summary>
        protected int shakeSign = 1;

        /// Object that spawns damaging text during battle
        public TELROZODamageTextDisplay damage_text;

        protected float attack_progress = 0f;
        protected int attack_target = 0;
        /// <summary>
        /// Stays at -1 until OnTileDestructionStarts sets it to 0; AttackIndex exposes it
        /// read-only.
        /// </summary>
        protected int waiting_to_attack = -1;

        /// Holds the progress of recolor animation
        protected int animating_tile = 0;

        /// Script that defines the state of the game
        protected mbsStateMachine<GameState> State;

        /// Script that defines when certain triggers should spawn enemies
        protected mbsStateMachineLeech<GameState> StateTest;
        protected bool powerups_tutorial_test_done = false;
        protected bool game_has_started = false;
        protected bool can_go_to_next_wave = false;
        protected bool done_opening_dialogue;
        public bool use_level_turns_system = true;

        public Sprite[] speed_line_gradients;
        public Image anim_speed_line_gradient_image;
        public GameObject anime_speed_lines;
        public GameObject itemsPanel;

        /// <summary>
        /// Created lazily by ScheduleShamus; keys are remaining-move counts and values are turns.
        /// </summary>
        protected Dictionary<int, int> ShamusShedule;

        public RectTransform weaknesses;

        public GridLayoutGroup objectives_obj;

        protected eEnemyDistance travel_distance = eEnemyDistance.NEAR;

        public float skid_speed = 90.0f;
        public float skid_distance = 30.0f;
        protected bool running = false;

        public eBackButtonFocus Focus;

        /// Static accessor for Instance
        public static GKSGAMESTATE Instance
        {
            get
            {
                // FindObjectOfType returns null when no GKSGAMESTATE exists yet, so the lookup is
                // retried on every access until one is found and cached.
                if (null == _instance)
                {
                    _instance = FindObjectOfType<GKSGAMESTATE>();
                }
                return _instance;
            }
        }

        public int AttackIndex
        {
            get
            {
                return this.waiting_to_attack;
            }
        }

        protected TELROZOCharacterEnemy enemy
        {
            get
            {
                return TELROZOLevel.currentlyTargetedEnemy;
            }
        }

        public bool IsIdle
        {
            get
            {
                // Reports false rather than throwing while the state machine has not been
                // assigned.
                return null != this.State ? this.State.CompareState(GameState.IDLE) : false;
            }
        }

        public bool GameIsUnderway
        {
            get
            {
                return this.game_has_started;
            }
            set
            {
                this.game_has_started = value;
            }
        }


        public GameState CurrentState
        {
            get { return State.CurrentState; }
        }

        public LevelStatusTypes LevelStatus
        {
            get
            {
                // Refreshes from TELROZOLevel only while the cached status is NoAchievements; once
                // any other status is stored, it is returned unchanged.
                if (LevelStatusTypes.NoAchievements == GKSGAMESTATEBASE.level_status)
                {
                    LevelStatusTypes status = TELROZOLevel.LevelStatus;
                    if (GKSGAMESTATEBASE.level_status != status)
                    {
                        GKSGAMESTATEBASE.level_status = status;
                    }
                }
                return GKSGAMESTATEBASE.level_status;
            }

        }

        #region transitions

        public void SetState(GameState new_state)
        {
            this.SetState(new_state, false);
        }

        public void SetState(GameState new_state, bool force_state_change)
        {
            // A repeat request for the current state is dropped unless forced. The check sees the
            // state before any pending change, so two calls in one frame each schedule a
            // transition.
            if (State.CompareState(new_state) && !force_state_change)
            {
                return;
            }
            StartCoroutine(_ChangeState(new_state));
        }

        IEnumerator _ChangeState(GameState new_state)
        {
            // Waits one frame, so CurrentState still reports the old state right after SetState
            // returns, and the new state's action runs outside the caller's event dispatch.
            yield return null;

            // Perform the state transition
            State.SetState(new_state);
            State.PerformAction();

        }


        #endregion

        #region event_handlers

        public virtual void Start()
        {

            BackButtonScanner.current_focus = Focus;

            RegisterBackButton();

            // Clears the revive count and stamps the level start time on statics, since they would
            // otherwise carry over from an earlier level.
            TELROZOLevel.coin_revives = 0;
            TELROZOLevel.level_starting_time = Time.time;
            this.running = false;
            this.attack_progress = 0f;
            TELROZOEvents.Instance.onNukeExploded += this.OnNukeExploded;
            TELROZOEvents.Instance.onCheckTriggers += TELROZOLevel.CurrentLevelInfo.OnCheckTriggers;
            TELROZOEvents.Instance.onRunToWaveCommense += TELROZOLevel.SpawnEnemyWave;
            TELROZOEvents.Instance.onRunToWaveComplete += TELROZOLevel.CurrentLevelInfo.OnCheckTriggers;
            TELROZOEvents.Instance.onSetDamageToEnemyText += this.OnSetDamageToEnemyText;
            TELROZOEvents.Instance.onDialogueEnded += this.OnDialogueEnded;
            TELROZOEvents.Instance.onTileDestructionStarts += this.OnTileDestructionStarts;
            TELROZOEvents.Instance.onSpawnCollectable += this.OnSpawnCollectable;
            TELROZOEvents.Instance.onGameStart += this.OnGameStart;
            TELROZOEvents.Instance.onHeroRunOnComplete += this.OnHeroRunOnComplete;
            TELROZOEvents.Instance.onEnemyKilled += this.OnEnemyKilled;
            TELROZOEvents.Instance.onShowResults += this.OnShowResults;
            TELROZOEvents.Instance.onVictory += OnVictory;
            TELROZOEvents.Instance.onShowLevelUp += this.OnShowLevelUpScreen;
            TELROZOEvents.Instance.onFleeComplete += this.OnFled;
            TELROZOEvents.Instance.onScreenshotTaken += this.OnScreenshotTaken;
            TELROZOEvents.Instance.onTileCleared += this.onTileCleared;

            // Fade-in completion raises the game-start event, which reaches OnGameStart and sets
            // START. OnHeroRunOn removes this hook again.
            screen_fade_in.onFadedIn += TELROZOEvents.OnGameStart;

            TELROZOEvents.Instance.onHeroRunOn += this.OnHeroRunOn;
            // Start creates the collection list; OnSpawnCollectable also creates it if a spawn
            // arrives first.
            this.to_collect = new List<TELROZOCollectible>();
            if(!this.use_level_turns_system)
            {
                // Without the turns system the objectives grid is anchored to the upper right
                // instead of its inspector alignment.
                this.objectives_obj.childAlignment = TextAnchor.UpperRight;
            }
        }

        public void RegisterBackButton()
        {
            TELROZOEvents.Instance.onBackEvent += this.BackButtonResponse;
        }

        public void UnregisterBackButton()
        {
            if (null != TELROZOEvents.Instance)
            {
                TELROZOEvents.Instance.onBackEvent -= this.BackButtonResponse;
            }
        }

        public void BackButtonResponse()
        {
            // Pauses only when back-button focus belongs to this screen, UDEA is idle and no
            // Shamus dialogue object exists anywhere in the scene.
            if (BackButtonScanner.current_focus == Focus && UDEA.IDLE == UDEA.State && null == FindObjectOfType<TELROZOShamusDialogue>())
            {
                this.OnPause();
            }
        }

        /// Event handler that kicks off the level once the opening dialogue is done
        protected void OnGameStart()
        {
            SetState(GameState.START);
        }

        protected void OnHeroRunOnComplete()
        {
            this.can_go_to_next_wave = false;

            this.SetState (GameState.BATTLE_TURN_BEGINNING);

        }

        protected void OnNukeExploded()
        {
            // Forced, so a second explosion while already in WAITING_FOR_NUKE re-runs that state's
            // action.
            this.SetState(GameState.WAITING_FOR_NUKE, true);
        }

        protected void OnDialogueEnded()
        {
            this.SetState(GameState.DIALOGUE_RESPONSE);
        }

        protected void OnTileDestructionStarts()
        {
            this.waiting_to_attack = 0;
        }

        [System.NonSerialized]
        public List<TELROZOCollectible> to_collect;

        protected void OnSpawnCollectable(TELROZOTile tile)
        {
            // Non-collectable tiles are credited to the level at once. A collectible object is
            // still spawned for every tile type.
            if (tile.tile_type.TileType != TILES.eTileType.COLLECTABLE)
            {
                TELROZOLevel.CollectTile(tile);
            }

            if (null == this.to_collect)
            {
                this.to_collect = new List<TELROZOCollectible>();
            }

            // The spawn x is random within ±50, and the new object goes last among its siblings so
            // it draws on top.
            float x_off = UnityEngine.Random.Range(-50f, 50f);
            var clone = Instantiate(Resources.Load<TELROZOCollectible>("Prefabs/CollectablePrefab"));
            clone.SpecifyCollectible(tile.tile_type);
            clone.transform.SetX(x_off);
            clone.transform.SetParent(this.transform.parent);
            clone.transform.SetAsLastSibling();

            int i;
            // Keeps to_collect sorted by ascending x. With existing x values -30, 10, 40 and x_off
            // 20, the last value 40 is not below 20. The loop stops at index 2, the first value
            // above 20, and inserts there, giving -30, 10, 20, 40.
            if (this.to_collect.Count == 0 || this.to_collect[this.to_collect.Count - 1].transform.position.x < x_off)
            {
                this.to_collect.Add(clone);
            }
            else
            {
                for (i = 0; i < to_collect.Count; i++)
                {
                    if(this.to_collect[i].transform.position.x > x_off)
                    {
                        this.to_collect.Insert(i, clone);
                        break;
                    }
                }
            }
        }

        protected void onTileCleared(DBTypes.TILES tileType)
        {
            int heal;
            switch (tileType.ID)
            {
                case "HEALTH":
                    // Integer division rounds down: with TotalHealth 250 and HPDivideM1 4, the
                    // hero heals 62. A divisor of 0 throws DivideByZeroException.
                    heal = TELROZOCharacterHero.TotalHealth / DB.GAMEDATA[0].HPDivideM1;
                    TELROZOCharacterHero.Instance.ModifyHealth(heal);
                    PlayerStatsView.Instance.updateHealthDisplay();
                    break;
                default:
                    break;
            }
        }


        /// Event handler that fires when the results are to be displayed
        protected void OnShowResults()
        {
            TELROZOLevelVictory victory_screen = TELROZOLevelVictory.SpawnInstance();
            victory_screen.transform.position = new Vector3(0f, 0f, -800f);
            // With worldPositionStays false, the (0, 0, -800) position is kept as the local
            // position under OverlayCanvas. The same pattern is used for the victory and level-up
            // screens.
            victory_screen.transform.SetParent(GameObject.Find("OverlayCanvas").transform, false);
        }

        protected void OnFled()
        {
            // Destroys this controller before loading the load scene, with the loader told to go
            // to the world map next.
            Destroy(this.gameObject);
            TELROZOLevelLoader.level_to_load = eTELROZOLevelNames._1_WorldMap;
            UnityEngine.SceneManagement.SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
        }

        protected void OnVictory()
        {
            // The isGameOver flag makes only the first victory event build a screen; Reset clears
            // it for the next run.
            if (TELROZOLevel.isGameOver)
            {
                UnityEngine.Debug.Log("game is already over");
                return;
            }

            VictoryScreen victory_screen = Instantiate(Resources.Load<VictoryScreen>("Screens/VictoryScreen"));
            victory_screen.transform.position = new Vector3(0f, 0f, -800f);
            victory_screen.transform.SetParent(GameObject.Find("OverlayCanvas").transform, false);
            TELROZOLevel.isGameOver = true;
        }

        protected void OnHeroRunOn()
        {
            // Unhooks both the fader start hook and itself, so this handler runs only once.
            screen_fade_in.onFadedIn -= TELROZOEvents.OnGameStart;
            TELROZOEvents.Instance.onHeroRunOn -= OnHeroRunOn;
        }

        protected void OnShowLevelUpScreen()
        {
            PopupLevelup levelup_screen = PopupLevelup.SpawnInstance();
            levelup_screen.transform.position = new Vector3(0f, 0f, -800f);
            levelup_screen.transform.SetParent(GameObject.Find("OverlayCanvas").transform, false);
        }

        /// Event handler that shows the amount of damage the hero is about to deal to the enemy
        /// <param name="damage">Amount of damage that the enemy is to receive</param>
        protected void OnSetDamageToEnemyText(int damage)
        {
            // Blank when there is no target or the target is dead; otherwise blank for negative
            // damage and "- N" for zero or more.
            if (null != TELROZOLevel.currentlyTargetedEnemy && true == TELROZOLevel.currentlyTargetedEnemy.isDead ||
                 null == TELROZOLevel.currentlyTargetedEnemy)
            {
                this.damage_to_enemy_text.text = string.Empty;
                return;
            }
            if (damage >= 0)
            {
                this.damage_to_enemy_text.text = "- " + damage.ToString();
            }
            else
            {
                this.damage_to_enemy_text.text = string.Empty;
            }
            if (null != TELROZOLevel.currentlyTargetedEnemy)
            {
                // Places the text 120 units above the target and 440 units toward the camera.
                this.damage_to_enemy_text.transform.position = TELROZOLevel.currentlyTargetedEnemy.Position + new Vector3(0f, 120f, -440f);
            }
        }

        /// Event handler that perform's an enemy's death process
        /// <param name="enemy">The enemy that was killed</param>
        protected void OnEnemyKilled(TELROZOCharacterEnemy enemy)
        {
            // An enemy death while the controller is idle or the hero is running out or in forces
            // a WAITING_FOR_NUKE check.
            if (this.State.CompareState(GameState.IDLE) || TELROZOCharacterHero.Instance.char_base.state.CompareState(eAnimationState.RunOut) ||
                 TELROZOCharacterHero.Instance.char_base.state.CompareState(eAnimationState.RunOn))
            {
                this.SetState(GameState.WAITING_FOR_NUKE);
            }
            TELROZODeathChunks death_chunks = Instantiate(Resources.Load<TELROZODeathChunks>("Prefabs/Deathchunks"), enemy.transform.position, Quaternion.identity);
            // Parented to the enemy but kept at its world position, so the chunks follow the
            // enemy.
            death_chunks.transform.SetParent(enemy.transform, true);
            death_chunks.death_chunks_to_use = enemy.enemyType.DeathChunks;
            if (!TELROZOLevel.deadEnemies.Contains(enemy))
            {
                TELROZOLevel.deadEnemies.Add(enemy);
            }
            // Records the wave before EnemyKilled, so a change in currentWave afterwards shows the
            // kill finished the wave.
            int wave = TELROZOLevel.currentWave;
            TELROZOLevel.EnemyKilled(enemy);
            if (TELROZOLevel.currentWave != wave)
            {
                this.RunToNextWave();
            }
        }

        /// Helper method that will force a waiting state test in case the hero has killed the wave's last enemy
        private void RunToNextWave()
        {
            if (this.State.CompareState(GameState.IDLE) || TELROZOCharacterHero.Instance.char_base.state.CompareState(eAnimationState.RunOut) ||
                 TELROZOCharacterHero.Instance.char_base.state.CompareState(eAnimationState.RunOn))
            {
                this.SetState(GameState.RUN_TO_NEXT_WAVE);
            }
        }

        protected void OnScreenshotTaken(int screenshot_index)
        {
            StartCoroutine(_OnScreenshotTaken(screenshot_index));
        }

        private IEnumerator _OnScreenshotTaken(int screenshot_index)
        {
            // Waits for the frame to finish rendering so ReadPixels captures the full drawn
            // screen. Negative indices skip the capture.
            yield return new WaitForEndOfFrame();
            if (screenshot_index >= 0)
            {
                TELROZOScreenshots.screenshots[screenshot_index] = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                TELROZOScreenshots.screenshots[screenshot_index].ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                TELROZOScreenshots.screenshots[screenshot_index].Apply();
            }
        }

        #endregion

        #region gameplay
        /// Helper method that makes the tiles do that silly dance
        protected void AnimateTiles()
        {
            TELROZOTile tile;
            TELROZOTile[,] grid = TELROZOJewelsPanel.grid;
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            for (int c = 0; c < columns; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    tile = grid[c, r];
                    if (null != tile)
                    {
                        // Every non-null tile plays the same animation, chosen from AnimationOrder
                        // by animating_tile.
                        tile.PlayTileAnimation(global::DB.GAMEDATA[0].AnimationOrder[this.animating_tile]);
                    }
                }
            }
            // Steps to the next animation and wraps: with three entries the indices run 0, 1, 2,
            // 0.
            if ((++this.animating_tile) >= DB.GAMEDATA[0].AnimationOrder.Length)
                this.animating_tile = 0;
        }

        protected void ScreenShake()
        {
            // Both panels move by (+2, -2) and then (-2, +2) on alternate calls, so each pair of
            // calls returns them to where they started.
            itemsPanel.transform.localPosition += new Vector3(2 * shakeSign, -2 * shakeSign, 0);
            TELROZOJewelsPanel.Instance.transform.localPosition += new Vector3(2 * shakeSign, -2 * shakeSign, 0);
            // Each call lowers the board's shake amount by 0.5.
            BOARD.GKSBOARDSTATE.Instance.shake -= .5f;
            this.shakeSign *= -1;
        }

        protected void Reset()
        {
            this.enemies_attacking_ths_turn = new List<TELROZOCharacterEnemy>();
            for (int i = 0; i < 4; i++)
            {
                string slot_item = Inventory.Data.String("EQ" + i);
                if (slot_item == string.Empty)
                {
                    break;
                }
            }
            // Restores the hero to full health and clears the game-over flag before the level
            // settings are reinitialised.
            TELROZOCharacterHero.currentHeroHealth = TELROZOCharacterHero.TotalHealth;
            PlayerStatsView.Instance.updateHealthDisplay();
            TELROZOLevel.isGameOver = false;
            TELROZOLevel.initLevelSettings();
        }

        #endregion

        #region helper_methods

        public void OnPause()
        {
            PauseButton.Instance.OnPause();
        }

        public void OnRunOnComplete()
        {
            this.SetState(GameState.RUN_ON_COMPLETE);
        }

        public void ScheduleShamus(int count, int turn)
        {
            if (null == this.ShamusShedule)
            {
                this.ShamusShedule = new Dictionary<int, int>();
            }
            // The key counts down from the moves left: with 20 remaining and count 5, the turn is
            // stored under 15. A repeat with the same key overwrites the earlier turn.
            this.ShamusShedule[TELROZOLevel.RemainingMoves - count] = turn;
        }

        protected void SetMovementTrigger(Action response, string from_function)
        {
            this.movement_trigger = response;

        }

        protected void SetMovementTarget(Transform character)
        {
            this.movement_character = character;
        }

        private void EndRunup()
        {
            // The trigger runs before the target and trigger are cleared, so it can still read
            // movement_character.
            if (null != this.movement_trigger)
            {
                this.movement_trigger();
            }
            SetMovementTarget(null);
            SetMovementTrigger(null, "EndRunup");
            this.running = false;
        }

        protected void Skid()
        {
            StartCoroutine(_skid());
        }

        private IEnumerator _skid()
        {
            float current_skid = 0.0f;
            float distance = 0.0f;
            // The character is switched to Idle once before sliding. Each frame it then moves left
            // by deltaTime × skid_speed until skid_distance is covered; at 90 and 30 this takes
            // about a third of a second. The final step can overshoot the distance.
            this.movement_character.SendMessage("ChangeState", eAnimationState.Idle);
            while (current_skid < this.skid_distance)
            {
                yield return new WaitForEndOfFrame();
                distance = Time.deltaTime * this.skid_speed;
                current_skid += distance;

                if (null != this.movement_character)
                {
                    this.movement_character.SetX(this.movement_character.position.x - distance);
                }
            }
            EndRunup();
        }
        #endregion
    }
}
