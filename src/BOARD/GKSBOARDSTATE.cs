/*
 * Runs a chain-matching tile board through a state machine. The board is built, waits for the game
 * to be idle, and accepts drag input that grows a chain of adjacent same-type tiles. The chain is
 * queued for timed destruction, surviving tiles are pulled down over the gaps, pooled tiles are
 * refilled above the board and animated falling, and the board settles before returning to idle.
 * Entry callbacks on State run once per transition, and per-frame handlers on StateTest run from
 * Update for IDLE, ACCEPT_INPUT, DO_DESTRUCTION and DROP_TILES. Every transition goes through
 * SetState, which applies it at end of frame. Special tiles start blast coroutines that feed the
 * same wait_for_destroy queue, and cleared tiles return to the base panel's emptyTiles pool for
 * reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MBS;
using DBTypes;
using System;
using GAME;

namespace BOARD{
	public class GKSBOARDSTATE : TELROZOJewelsPanel{

		/// <summary>
		/// Found lazily with FindObjectOfType on first access; if no board exists in the scene, it
		/// stays null and the search repeats on every access.
		/// </summary>
		private static GKSBOARDSTATE _instance;
		public static GKSBOARDSTATE Instance{
			get{
				if(null == _instance){
					_instance = GKSBOARDSTATE.FindObjectOfType<GKSBOARDSTATE>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Only valid after Start has created State.
		/// </summary>
		public static BoardState CurrentState{
			get{
				return Instance.State.CurrentState;
			}
		}
		
		/// <summary>
		/// Entry callbacks registered here run once when a state is entered; StateTest is
		/// constructed over State, and its PerformAction is called every frame from Update.
		/// </summary>
		private mbsStateMachine<BoardState> State;
		private mbsStateMachineLeech<BoardState> StateTest;

		/// <summary>
		/// PlayTileSelectAudio indexes this array by the current chain length, clamped to the last
		/// clip.
		/// </summary>
		public AudioClip[] tile_audio;

		[NonSerialized]
		public bool touching = false;

		/// <summary>
		/// Set from the tapped tile in OnPointerDown; CALCULATE_DESTRUCTION uses it to choose
		/// between a blast coroutine and NormalDestroy.
		/// </summary>
		private bool isSpecialTurn;
		/// <summary>
		/// Refreshed whenever remaining moves change, and switched off in CALCULATE_NEW_TILES once
		/// a column has dropped CollectiblesToDrop collectibles.
		/// </summary>
		private bool can_drop_collectible = false;

		/// <summary>
		/// Type of the chain's first tile; OnPointerEnter only extends the chain with tiles whose
		/// tile_type is this same reference.
		/// </summary>
		private TILES remember_tile_type;

		/// <summary>
		/// Maps a special tile's ID to a coroutine that queues its blast area; an ID with no entry
		/// throws KeyNotFoundException when that special fires.
		/// </summary>
		private Dictionary<string, Func<MPosition, IEnumerator>> special_actions;

		/// <summary>
		/// Grid position of the tile that started the turn; DoStateDO_DESTRUCTION skips re-firing a
		/// special at this position so the blast that began the turn does not run twice.
		/// </summary>
		private MPosition chain_origin;
		private MPosition specialItem;
		private TELROZOTile first_in_line;

		public DBTypes.TILES ChainTileType{
			get{return remember_tile_type;}
		}

		/// <summary>
		/// Tiles in the current chain, in drag order, plus tiles added by blasts; created in
		/// BUILD_BOARD, so CurrentChainLength reports 0 until then.
		/// </summary>
		private List<TELROZOTile> selected_items;
		public static int CurrentChainLength{
			get{
				// The check goes through Instance so the lookup runs first; after that, _instance
				// can be read directly.
				if(null == Instance.selected_items){
					return 0;
				}
				return _instance.selected_items.Count;
			}
		}
		/// <summary>
		/// Largest chain committed since Start; each new record triggers a screenshot in
		/// OnPointerUp.
		/// </summary>
		private int longest_chain = 0;
		/// <summary>
		/// Counts refill passes since the last settle; at 15 or more, DROP_TILES goes to
		/// SLIDE_TILES and TEST_DROP_TILES goes straight to PRE_TILES_SETTLING.
		/// </summary>
		private int tile_drop_mode_counter;

		[NonSerialized]
		public float last_activity;
		[NonSerialized]
		public float shake;
		/// <summary>
		/// Static request for one more gravity pass; DoStateDROP_TILES or TestNukesBeforeSettling
		/// resets it as soon as it acts on it.
		/// </summary>
		public static bool force_redo_move_tiles_up;
		/// <summary>
		/// Slime overlays removed by TreatInfections this turn; while nonzero, SpreadDisease
		/// spreads nothing and then resets it to zero.
		/// </summary>
		private int slimers_destroyed;
		/// <summary>
		/// False while a gravity pass or refill is in progress; DROP_TILES sets it back to true on
		/// the frame every tile reports it has landed.
		/// </summary>
		private bool doneApplyingGravity = true;

		/// <summary>
		/// Forwards to the game state's array, so per-type chain counts are shared with
		/// GKSGAMESTATEBASE; slots are indexed by TileIndex, and OnPointerDown replaces the array
		/// with six zeros.
		/// </summary>
		private int[] currentAttackCount{
			get{
				return GAME.GKSGAMESTATEBASE.Instance.currentAttackCount;
			}
			set{
				GAME.GKSGAMESTATEBASE.Instance.currentAttackCount = value;
			}
		}
		/// <summary>
		/// Tiles waiting to be destroyed, each counting down its own destroyDelay;
		/// DoStateDO_DESTRUCTION drains it.
		/// </summary>
		private List<TELROZOTile> wait_for_destroy = new List<TELROZOTile>();

		#region UnityMethods

		public override void Start () {
			base.Start();
			
			touching = false;
			longest_chain = 0;

			// One entry per column; sized after base.Start so cols is already set.
			colDelay = new float[cols];
			speedForEachStack = new float[cols];
			
			// Null entry callbacks mark states whose work is done every frame by StateTest
			// instead.
			State = new mbsStateMachine<BoardState>();
			State.AddState(BoardState.BUILD_BOARD, OnSetStateBUILD_BOARD);
			State.AddState(BoardState.IDLE, null);
			State.AddState(BoardState.ACCEPT_INPUT, OnSetStateACCEPT_INPUT);
			State.AddState(BoardState.CALCULATE_DESTRUCTION, OnSetStateCALCULATE_DESTRUCTION);
			State.AddState(BoardState.DO_DESTRUCTION, null);
			State.AddState(BoardState.MOVE_EMPTY_TILES_UP, OnSetStateMOVE_EMPTY_TILES_UP);
			State.AddState(BoardState.CALCULATE_NEW_TILES, OnSetStateCALCULATE_NEW_TILES);
			State.AddState(BoardState.DROP_TILES, null);
			State.AddState(BoardState.SLIDE_TILES, OnSetStateSLIDE_TILES);
			State.AddState(BoardState.TEST_DROP_TILES, OnSetStateTEST_DROP_TILES);
			State.AddState(BoardState.PRE_TILES_SETTLING, OnSetStatePRE_TILES_SETTLING);
			State.AddState(BoardState.TILES_SETTLED, OnSetStateTILES_SETTLED);
			
			StateTest = new mbsStateMachineLeech<BoardState>(State);
			// Registers each enum value from BUILD_BOARD up to 11 on the leech with no per-frame
			// action; the next four calls then attach per-frame handlers to the states that need
			// them.
			for(BoardState state = BoardState.BUILD_BOARD; (byte)state < 12; state++){
				StateTest.AddState(state, null);
			}			
			StateTest.AddState(BoardState.IDLE, DoStateIDLE);
			StateTest.AddState(BoardState.ACCEPT_INPUT, DoStateACCEPT_INPUT);
			StateTest.AddState(BoardState.DO_DESTRUCTION, DoStateDO_DESTRUCTION);
			StateTest.AddState(BoardState.DROP_TILES, DoStateDROP_TILES);
			
			// force skips the same-state check, so the board is built even if the new machine
			// already reports BUILD_BOARD.
			SetState(BoardState.BUILD_BOARD, true);
			
			// Keys must match tile_type.ID of the special tiles.
			special_actions = new Dictionary<string, Func<MPosition, IEnumerator>>();
			special_actions.Add("AREA_BLAST",Bomb);
			special_actions.Add("ROW_BLAST",RowDestroy);
			special_actions.Add("COL_BLAST",ColumnDestroy);
			special_actions.Add("ROW_COL_BLAST",RowAndColumnDestroy);
			
			// Both handlers are unsubscribed in OnDestroy.
			TELROZOEvents.Instance.onRemainingMovesChange += OnRemainingMovesChanged;
			TELROZOEvents.Instance.onReturnToGame += OnReturnToGame;
		}
		
		public override void OnDestroy(){
			base.OnDestroy();
			
			TELROZOEvents.Instance.onRemainingMovesChange -= OnRemainingMovesChanged;
			TELROZOEvents.Instance.onReturnToGame -= OnReturnToGame;
		}
		public int tilecount_for_speedlines = 5;
		private void Update () {
			
			// touching lets OnPointerEnter start a chain when the pointer slides onto a tile while
			// already held down.
			if(Input.GetMouseButtonDown(0)){
				touching = true;
			}
			
			// Releasing the button commits or cancels the chain through OnPointerUp.
			if(Input.GetMouseButtonUp(0)){
				touching = false;
				OnPointerUp();
			}
			// Whenever Input reports no active touches, every selected tile is unselected and
			// removed, front first.
			if(Input.touchCount == 0){
				if(null != selected_items && 0 < selected_items.Count){
					while(0 < selected_items.Count){
						selected_items[0].Unselect();
						selected_items.RemoveAt(0);
					}
				}
			}
			// Runs the per-frame handler for the current state.
			StateTest.PerformAction();
		}

		/// <summary>
		/// With no TELROZOShamusDialogue in the scene, remaining moves are set to Int32.MaxValue.
		/// </summary>
		private void OnReturnToGame(){
			TELROZOShamusDialogue shamus = TELROZOShamusDialogue.FindObjectOfType<TELROZOShamusDialogue>();
			if(null == shamus){
				TELROZOLevel.remainingMoves = Int32.MaxValue;
			}
		}

		#endregion

		#region State Machine
	
		/// <summary>
		/// Compares against the state current at call time, not one still pending in _ChangeState;
		/// source is passed along but not used.
		/// </summary>
		private void SetState(BoardState new_state, bool force = false, string source = ""){
			if(State.CompareState(new_state) && !force){
				return;
			}
			StartCoroutine(_ChangeState(new_state, source));
		}

		/// <summary>
		/// The change waits for end of frame, so entry callbacks run after this frame is rendered;
		/// each SetState call starts its own coroutine.
		/// </summary>
		private IEnumerator _ChangeState(BoardState new_state, string source = ""){
			yield return new WaitForEndOfFrame();
			
			State.SetState(new_state);
			State.PerformAction();
		}

		/// <summary>
		/// Needs a fresh chain list before InitializeBoard, then waits in IDLE.
		/// </summary>
		private void OnSetStateBUILD_BOARD(){
			selected_items = new List<TELROZOTile>();
			InitializeBoard();
			SetState(BoardState.IDLE);
		}

		/// <summary>
		/// Rescans the level to see whether the next refill may include collectibles.
		/// </summary>
		private void OnRemainingMovesChanged(){
			can_drop_collectible = TELROZOLevel.CurrentLevelInfo.ScanForCollectibleDrop();
		}
		
		private void OnSetStateACCEPT_INPUT(){
			is_dragging = false;
			TELROZOEvents.OnEnableTiles(true);
		}
		
		/// <summary>
		/// Requires first_in_line from OnPointerDown. A special turn picks its blast coroutine by
		/// that tile's type ID; otherwise NormalDestroy queues the selected chain.
		/// </summary>
		private void OnSetStateCALCULATE_DESTRUCTION(){
			is_dragging = false;
				chain_origin = new MPosition(first_in_line.grid_index_col, first_in_line.grid_index_row);
			if(isSpecialTurn){
				StartCoroutine(special_actions[first_in_line.tile_type.ID](chain_origin));
			}else{
				NormalDestroy();
			}
		}
		
		/// <summary>
		/// Gravity pass: scans rows from the bottom; an empty cell takes the tile above it, or,
		/// when that tile is an obstacle, the upper-left or upper-right tile. This lets tiles slide
		/// diagonally around obstacles. retVal records whether anything moved or the top row still
		/// has gaps, which decides between refilling and just animating the drop.
		/// </summary>
		private void OnSetStateMOVE_EMPTY_TILES_UP(){
			bool retVal = false;
			doneApplyingGravity = false;
			bool dirty = true;
			int i = 0;
			// Runs at most cols passes; for example, with 7 columns it stops after 7 even if dirty
			// is still set.
			while(dirty && i++ < cols){
				dirty = false;
				for(int r = rows - 1; r > 0; r--){
					for(int c = 0; c < cols; c++){
						TELROZOTile empty = TELROZOJewelsPanel.GetTileAt(c,r);
						TELROZOTile cell = TELROZOJewelsPanel.GetTileAt(c,r-1);
						// Only an empty target with a tile directly above it is considered.
						if(null != empty || null == cell){
							continue;
						}
						// When the tile above is an obstacle, the left neighbour is tried first;
						// the right is tried only if the left is missing, off the board (column 0)
						// or also an obstacle.
						if(cell.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE){
							if(c > 0){
								cell = TELROZOJewelsPanel.GetTileAt(c-1,r-1);
							}
							if(null == cell || cell.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE){
								if(c < cols - 1){
									cell = TELROZOJewelsPanel.GetTileAt(c+1,r-1);
								}
							}
						}
						if(null != cell && cell.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE){
							retVal = true;
							dirty = true;
							// Because rows are visited from the bottom, a cell emptied by this
							// swap is checked again when its own row is scanned later in the same
							// pass.
							SwapTiles(c, r, cell.grid_index_col, cell.grid_index_row);
						}
					}	
				}
				// Any gap in the top row means new tiles are needed, so it forces a refill and
				// keeps the loop going.
				for(int c = 0; c < cols; c++){
					if(null == TELROZOJewelsPanel.grid[c, 0]){
						retVal = true;
						dirty = true;
					}
				}
			}
			SetState(retVal ? BoardState.CALCULATE_NEW_TILES : BoardState.DROP_TILES);
		}
		
		/// <summary>
		/// Refill: for each column, counts consecutive empty cells from row 0 downward and fills
		/// them from the emptyTiles pool. Each tile is placed at its grid row but drawn above the
		/// board so it falls in. With 3 missing, tiles for rows 0, 1 and 2 start at visual rows -3,
		/// -2 and -1.
		/// </summary>
		private void OnSetStateCALCULATE_NEW_TILES(){
			for(int i = 0; i < TELROZOJewelsPanel.emptyTiles.Count; i++){
				TELROZOJewelsPanel.emptyTiles[i].DestroyMonsterOverlay();
			}
			for(int c = 0; c < cols; c++){
				int missing_pieces = 0;
				TELROZOTile test = TELROZOJewelsPanel.grid[c,0];
				// A column topped by an obstacle gets no new tiles.
				if(null == test || test.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE){
					for(int r = 0; r < rows; r++){
						if(null != TELROZOJewelsPanel.grid[c, r]){
							break;
						}
						missing_pieces++;
					}
				}
				if(missing_pieces > 0){
					doneApplyingGravity = false;
				}
				int collect_count = 0;
				for(int i = 0; i < missing_pieces; i++){
					// Takes pooled tiles from the front; the pool must hold at least
					// missing_pieces tiles.
					TELROZOTile empty = TELROZOJewelsPanel.emptyTiles[0];
					TELROZOJewelsPanel.grid[c, i] = empty;
					TELROZOJewelsPanel.emptyTiles.Remove(empty);
					empty.SetTileGridPosition(c, i);
					empty.rectTransform.anchoredPosition = TELROZOJewelsPanel.getPositionOfGridLocation(c, -(missing_pieces - i));
					empty.isLocked = false;
					// collect_count restarts for each column, and the flag turns off only once one
					// column has reached CollectiblesToDrop.
					if(can_drop_collectible  && collect_count < TELROZOLevel.CurrentLevelInfo.CollectiblesToDrop){
						string _id = TELROZOLevel.CurrentLevelInfo.Collectibles[UnityEngine.Random.Range(0,TELROZOLevel.CurrentLevelInfo.CollectibleCount)];
						empty.tile_type = DB.TILES[_id];
						collect_count++;
						if(collect_count >= TELROZOLevel.CurrentLevelInfo.CollectiblesToDrop){
							can_drop_collectible = false;
						}
					}else{
						// Rerolls until the random tile is NORMAL, so refills never create
						// specials or obstacles directly.
						do{
							empty.tile_type = TELROZOLevel.getRandomTile();
						}while(empty.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL);
					}
					empty.Refresh();
					OverlayPowerupDisplay(empty);
				}
			}
			tile_drop_mode_counter ++;
			SetState(BoardState.DROP_TILES);
		}

		/// <summary>
		/// Asks each movable, non-solid, non-obstacle, non-empty tile, bottom row first, whether it
		/// can fall diagonally. Any tile that can sends the board back for another gravity pass.
		/// </summary>
		private void OnSetStateSLIDE_TILES(){
			bool checkAgain = true;
			for(int r = rows - 1; r >= 0; r--){
				for(int c = 0; c < cols; c++){
					TELROZOTile cell = TELROZOJewelsPanel.grid[c,r];
					if( null != cell && 
					   !cell.isSolid && 
					   cell.tile_type.TileType != DBTypes.TILES.eTileType.OBSTACTLE && 
					   cell.tile_type.TileType != DBTypes.TILES.eTileType.EMPTY && 
					   TELROZOJewelsPanel.grid[c,r].checkForDiagonalFall(c, r, true)
					   ){
						checkAgain = false;
					}
				}
			}
			if(!checkAgain){
				SetState(BoardState.MOVE_EMPTY_TILES_UP);
				return;
			}
			// Otherwise gravity runs again if pooled tiles remain, else the board is tested for
			// gaps.
			SetState(TELROZOJewelsPanel.emptyTiles.Count > 0 ? BoardState.MOVE_EMPTY_TILES_UP : BoardState.TEST_DROP_TILES);
		}
		
		/// <summary>
		/// Below 15 refill passes, any empty cell sends the board back to MOVE_EMPTY_TILES_UP.
		/// </summary>
		private void OnSetStateTEST_DROP_TILES(){
			if(tile_drop_mode_counter < 15){
				for(int i = 0; i < cols; i++){
					for(int j = 0; j < rows; j++){
						TELROZOTile cell = TELROZOJewelsPanel.grid[i,j];
						if(null == cell){
							SetState(BoardState.MOVE_EMPTY_TILES_UP);
							return;
						}
					}
				}
			}else{
				SetState(BoardState.PRE_TILES_SETTLING);
			}
		}
		
		private void OnSetStatePRE_TILES_SETTLING(){
			StartCoroutine(TestNukesBeforeSettling());
		}
	
		/// <summary>
		/// Resets every column's fall speed and the refill counter, and re-arms move counting so
		/// the next turn deducts exactly one move.
		/// </summary>
		private void OnSetStateTILES_SETTLED(){
			TELROZOEvents.OnTilesHaveSettled();

			for(int i = 0; i < speedForEachStack.Length; i ++){
				speedForEachStack[i] = DB.GAMEDATA[0].InitialSpeed;
			}
			tile_drop_mode_counter = 0;
			move_not_counted = true;
			SetState(BoardState.IDLE);
		}

		/// <summary>
		/// Yielding an int waits one frame before checking.
		/// </summary>
		private IEnumerator TestNukesBeforeSettling(){
			TELROZOEvents.OnUpdateTileTimer();
			yield return 10;

			
			if(force_redo_move_tiles_up){
				force_redo_move_tiles_up = false;
				SetState(BoardState.MOVE_EMPTY_TILES_UP);
				yield break;
			}
			
			// A burned-out fire changes the board, so gravity runs again; otherwise the turn's
			// lists are cleared, slime spreads, and the board settles.
			if(StokeTheFires()){
				SetState(BoardState.MOVE_EMPTY_TILES_UP);
			}else{
				selected_items.Clear();
				wait_for_destroy.Clear();
				SpreadDisease();
				SetState(BoardState.TILES_SETTLED);
			}
		}

		
		/// <summary>
		/// Input is allowed only while the game is idle and underway, the hero is idle, moves
		/// remain, UDEA is idle and the game is not over.
		/// </summary>
		private void DoStateIDLE(){
			if(GKSGAMESTATEBASE.Instance.IsIdle && GKSGAMESTATEBASE.Instance.GameIsUnderway && TELROZOCharacterHero.IsIdle && 0 < TELROZOLevel.RemainingMoves && eUDEAState.Idle == UDEA.State && !TELROZOLevel.isGameOver){
				SetState(BoardState.ACCEPT_INPUT);
			}
		}
		
		/// <summary>
		/// Falls back to IDLE as soon as UDEA becomes active or the game leaves its IDLE state.
		/// </summary>
		private void DoStateACCEPT_INPUT(){
			if(UDEA.State == eUDEAState.Active || GAME.GKSGAMESTATEBASE.Instance.CurrentState != GAME.GameState.IDLE){
				SetState(BoardState.IDLE);
			}
		}

		/// <summary>
		/// Makes sure each turn costs one move, however many DO_DESTRUCTION frames and cascades it
		/// has; re-armed in TILES_SETTLED.
		/// </summary>
		private bool move_not_counted = true;

		/// <summary>
		/// Counts down every queued tile by deltaTime. A tile reaching zero fires: a special other
		/// than chain_origin starts its own blast, which can queue more tiles, and a normal tile
		/// flies to the collection point and is reported cleared. It is then reset, moved off the
		/// grid, pooled, and its cell emptied. Once the queue is empty, a move is deducted if not
		/// already done this turn, and gravity begins.
		/// </summary>
		private void DoStateDO_DESTRUCTION(){

			if(0 < wait_for_destroy.Count){

				// Removing an entry shifts later ones down by one, so the entry after a destroyed
				// tile is not visited again until the next frame.
				for(int i = 0; i < wait_for_destroy.Count; i++){
					wait_for_destroy[i].destroyDelay -= Time.deltaTime;
					if(0 >= wait_for_destroy[i].destroyDelay){
						TELROZOTile currentTile = wait_for_destroy[i];
						if(currentTile.tile_type.TileType == TILES.eTileType.SPECIAL){
							MPosition _gridPos = new MPosition(currentTile.grid_index_col, currentTile.grid_index_row);
		                    if (_gridPos != chain_origin){
		                        StartCoroutine(special_actions[currentTile.tile_type.ID](_gridPos));
							}
						}else{
							SpawnFlyingItem(currentTile);
							TELROZOEvents.OnTileCleared(currentTile.tile_type);
						}
						currentTile.reset();
						currentTile.PlayExplosion();
						// Pooled tiles are parked at column cols + 1, one row per pooled tile,
						// outside the grid columns.
						currentTile.rectTransform.anchoredPosition = TELROZOJewelsPanel.getPositionOfGridLocation(TELROZOJewelsPanel.cols + 1, TELROZOJewelsPanel.emptyTiles.Count);
						shake = 1;
						TreatInfections(currentTile);
						if(null != currentTile.special_effect){
							UITileSpecialEffectManager.Repool(currentTile.special_effect);
						}
						
						selected_items.Remove(currentTile);
						wait_for_destroy.Remove(currentTile);
						ReturnTileToPool(currentTile);
						TELROZOJewelsPanel.grid[currentTile.grid_index_col, currentTile.grid_index_row] = null;
					}
				}
			}else{
				if(move_not_counted){
					move_not_counted = false;
					TELROZOEvents.OnTileDestructionStarts();
					TELROZOLevel.RemainingMoves --;
					TELROZOEvents.OnRevertFromOverride(eTileActiveState.Inactive);
					TELROZOEvents.OnEnableTiles(false);
				}
				SetState(BoardState.MOVE_EMPTY_TILES_UP);
			}
		}

		/// <summary>
		/// Steps every tile's fall, bottom row first; any ApplyGravity returning false means
		/// something is still moving.
		/// </summary>
		private void DoStateDROP_TILES(){
			int[] test = new int[rows];
			for(int i = 0; i < test.Length; i++){
				test[i] = cols - 1;
			}
			bool applied = true;
			for (int r = rows - 1; r >= 0; r--) {
				for (int c = 0; c < cols; c++) {
					TELROZOTile cell = TELROZOJewelsPanel.GetTileAt(c,r);
					if(null == cell){
						continue;
					}
					if(!cell.ApplyGravity()){
						applied = false;
						doneApplyingGravity = false;
					}
					
				}
			}
			// While tiles fall, each column accelerates by 9.8 * deltaTime * Gravity once its
			// colDelay has run out, up to about 2.5 * Gravity. With Gravity 2 and deltaTime 0.02,
			// that adds 0.392 per frame toward 5; the check comes before the add, so one step can
			// pass the cap.
			if(!doneApplyingGravity){
				for(int i = 0; i < colDelay.Length; i ++){
					if(colDelay[i] <= 0){
						if(speedForEachStack[i] < DB.GAMEDATA[0].Gravity * 2.5f){
							speedForEachStack[i] += 9.8f * Time.deltaTime * DB.GAMEDATA[0].Gravity;
						}
					}else{
						colDelay[i] -= Time.deltaTime;
					}
				}
			}
			// When a fall has just finished, a forced redo comes first. Then bottom-row
			// collectables or timed objects free cells and rerun gravity; otherwise the board
			// slides after 15 refills or starts settling. If nothing was falling, it returns to
			// IDLE.
			if(applied){
				if(!doneApplyingGravity){
					doneApplyingGravity = true;
					
					if(force_redo_move_tiles_up){
						force_redo_move_tiles_up = false;
						SetState(BoardState.MOVE_EMPTY_TILES_UP);
						return;
					}
					if(checkForCollectable() || checkForTimedObjects()){
						SetState(BoardState.MOVE_EMPTY_TILES_UP);
					}else{
						if(tile_drop_mode_counter >= 15){
							SetState(BoardState.SLIDE_TILES);
						}else{
							SetState(BoardState.PRE_TILES_SETTLING);
						}
					}
				}else{
					SetState(BoardState.IDLE);
				}
			}
		}
		#endregion
		#region Input
		/// <summary>
		/// For example, with 5 clips a 3-tile chain plays clip 3, and an 8-tile chain plays clip 4.
		/// </summary>
		private void PlayTileSelectAudio(){
			int sound_index = selected_items.Count < tile_audio.Length ? selected_items.Count : tile_audio.Length - 1;
			TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, tile_audio[sound_index], Inventory.SFXVolume);
		}

		/// <summary>
		/// If the pointer is held but no drag has begun, entering a tile is treated as pressing it.
		/// After that, only tiles of the chain's type are considered, and Active tiles only during
		/// a drag in ACCEPT_INPUT.
		/// </summary>
		public void OnPointerEnter(TELROZOTile currentTile){
			if(!is_dragging && touching){
				TELROZOEvents.OnTileSelectionVerify();
				OnPointerDown(currentTile);
				return;
			}
			if(currentTile.tile_type != remember_tile_type){	
				return;
			}
			
			switch(currentTile.CurrentTileState){
			case eTileActiveState.Inactive:
				return;
			case eTileActiveState.Active:
				if(!is_dragging || !State.CompareState(BoardState.ACCEPT_INPUT)){
					return;
				}
				break;
			}
			
			// A new tile is appended only if it is normal, uninfected, fully opaque, outside the
			// chain and within one column and one row of the last tile (diagonals included).
			// Entering a tile already in the chain cuts off everything after it: re-entering B in
			// A,B,C,D leaves A,B.
			if(currentTile.tile_type.TileType == DBTypes.TILES.eTileType.NORMAL && currentTile.infectionLevel <= 0 && !currentTile.isInfected && currentTile.Alpha >= 1 && (State.CompareState(BoardState.ACCEPT_INPUT) || State.CompareState(BoardState.IDLE)) && 0 < selected_items.Count){
				int index = selected_items.IndexOf(currentTile);
				if(index == -1 && currentTile.tile_type == remember_tile_type){
					if(currentTile != selected_items[selected_items.Count-1]){
						if(0 < selected_items.Count){
							if(Mathf.Abs(selected_items[selected_items.Count-1].grid_index_col - currentTile.grid_index_col) <= 1 && Mathf.Abs(selected_items[selected_items.Count-1].grid_index_row - currentTile.grid_index_row) <= 1){
								if(0 < selected_items.Count){
									currentTile.ShowSpeedLines(selected_items[selected_items.Count-1], 1f);
								}
								currentTile.Select();
								selected_items.Add(currentTile);
							}
						}
					}
				}else if(-1 != index){
					// i-- offsets the removal so no entry is skipped.
					for(int i = index + 1; i < selected_items.Count; i++){
						TELROZOJewelsPanel.GetTileAt(selected_items[i].grid_index_col, selected_items[i].grid_index_row).Unselect();	
						selected_items.Remove(selected_items[i]);
						i--;
					}
				}
				// Below MinTiles, every attack count is zeroed and the damage preview is hidden;
				// otherwise this type's count and the projected enemy damage are updated.
				if(selected_items.Count < DB.GAMEDATA[0].MinTiles){
					TELROZOEvents.OnSetEffect(string.Empty,0);
					for(int i = 0; i < currentAttackCount.Length; i++){
						currentAttackCount[i] = 0;
					}
					TELROZOEvents.OnSetDamageToEnemyText(-1);
				}else{
					// A chain of 2 or fewer records 0, and a chain of 5 records 5.
					currentAttackCount[TELROZOExtensionFunctions.TileIndex(remember_tile_type)] = 2 >= selected_items.Count ? 0 : selected_items.Count;
					TELROZOLevel.CalculateDamageFromTiles(currentAttackCount[TELROZOExtensionFunctions.TileIndex(remember_tile_type)], tile_type_this_turn, enemy_type_this_turn, TELROZOExtensionFunctions.TileIndex(remember_tile_type));
					TELROZOCharacterHero.DetermineTotalEnemyDamage(TELROZOExtensionFunctions.TileIndex(remember_tile_type));
					TELROZOEvents.OnHeroSetWeaponEffect(TELROZOExtensionFunctions.TileIndex(remember_tile_type), selected_items.Count);
					// Indices above 3 (hearts 4, shields 5) show no enemy damage number.
					if(TELROZOExtensionFunctions.TileIndex(remember_tile_type) > 3){
						TELROZOEvents.OnSetDamageToEnemyText(-1);
					}else{
						TELROZOEvents.OnSetDamageToEnemyText(TELROZOCharacterHero.damageToDealEnemy);
					}
				}
				// Speed lines appear once the chain is longer than tilecount_for_speedlines, so
				// from 6 tiles with the default of 5; hearts and shields also need their own
				// flags.
				switch(TELROZOExtensionFunctions.TileIndex(remember_tile_type)){
				case 4: // hearts
					GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive(selected_items.Count > tilecount_for_speedlines && GKSGAMESTATEBASE.Instance.show_speed_lines_for_hearts);
					break;
				case 5: // shields
					GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive(selected_items.Count > tilecount_for_speedlines && GKSGAMESTATEBASE.Instance.show_speed_lines_for_shields);
					break;
				default:
					GKSGAMESTATEBASE.Instance.anime_speed_lines.SetActive(selected_items.Count > tilecount_for_speedlines);
					break;
				}
				
				if(GKSGAMESTATEBASE.Instance.anime_speed_lines.activeSelf){
					GKSGAMESTATEBASE.Instance.anim_speed_line_gradient_image.sprite = GKSGAMESTATEBASE.Instance.speed_line_gradients[TELROZOExtensionFunctions.TileIndex(remember_tile_type)];
				}

				if(0 < selected_items.Count && currentTile.tile_type == remember_tile_type){
					PlayTileSelectAudio();
				}
			}
		}


		
		/// <summary>
		/// Starts a turn. It is refused with a verification event while the enemy is not idle, a
		/// drag or chain exists, the pointer is up, the tile is faded, a projectile is flying, the
		/// game is paused, popups are open or the shop is open. Inactive tiles are refused
		/// silently; Active and OverrideInactive tiles need the board in ACCEPT_INPUT or IDLE with
		/// both characters idle.
		/// </summary>
		public void OnPointerDown(TELROZOTile currentTile){
			if(currentTile.Alpha < 1){
				currentTile.isSelected = false;
			}
			if(!TELROZOCharacterEnemy.standing_idle || is_dragging || !touching || currentTile.Alpha < 1 || 0 < selected_items.Count || !TELROZOEnemyProjectile.NoProjectilesFlying || TELROZOLevel.isPaused || TELROZOModalBackground.popups_active > 0 || HPowerup.shop_open){
				TELROZOEvents.OnTileSelectionVerify();
				return;
			}
			switch(currentTile.CurrentTileState){
			case eTileActiveState.Active:
			case eTileActiveState.OverrideInactive:
				if((!State.CompareState(BoardState.ACCEPT_INPUT) && !State.CompareState(BoardState.IDLE)) || !TELROZOCharacterEnemy.standing_idle || !TELROZOCharacterHero.IsIdle){
					return;
				}
				break;
			case eTileActiveState.Inactive:
				return;
			}
			// Fresh six-slot arrays per turn; AddTilesToDestructionQueue ignores indices outside
			// this range.
			currentAttackCount = new int[6];	
			TELROZOLevel.PointsFromTiles = new int[6];
			if(currentTile.isSelectable){
				HideClue();
				first_in_line = currentTile;
				isSpecialTurn = currentTile.isSpecial;
				// A special tap resolves at once, so no drag starts.
				is_dragging = !isSpecialTurn;
				wait_for_destroy.Clear();
				selected_items.Clear();
				if(isSpecialTurn){
					DoSpecialTileSelect(currentTile);
				}else{
					DoNormalTileSelect(currentTile);
				}			
			}
		}
		
		[NonSerialized]
		public DBTypes.ENEMIES.eElement tile_type_this_turn;
		[NonSerialized]
		public DBTypes.ENEMIES.eElement enemy_type_this_turn;
		
		/// <summary>
		/// Records the chain type and the elements used for damage: the targeted enemy's element
		/// (NONE without a target) and the tile's element for the four elemental IDs, NONE
		/// otherwise.
		/// </summary>
		private void DoNormalTileSelect(TELROZOTile currentTile){
			if(-1 == selected_items.IndexOf(currentTile)){
				remember_tile_type = currentTile.tile_type;
				selected_items.Add(currentTile);
				currentTile.Select();
				DBTypes.ENEMIES.eElement _enemyType = DBTypes.ENEMIES.eElement.NONE;
				if(null != TELROZOLevel.currentlyTargetedEnemy){
					_enemyType = TELROZOLevel.currentlyTargetedEnemy.enemyType.Element;
				}
				enemy_type_this_turn = _enemyType;
				DBTypes.ENEMIES.eElement _tileType = DBTypes.ENEMIES.eElement.NONE;
				switch(currentTile.tile_type.ID){
				case "FIRE":
					_tileType = DBTypes.ENEMIES.eElement.FIRE;
					break;
				case "ICE":
					_tileType = DBTypes.ENEMIES.eElement.ICE;
					break;
				case "LIGHTNING":
					_tileType = DBTypes.ENEMIES.eElement.LIGHTNING;
					break;
				case "POISON":
					_tileType = DBTypes.ENEMIES.eElement.POISON;
					break;
				}
				tile_type_this_turn = _tileType;
				PlayTileSelectAudio();
			}
		}
		
		/// <summary>
		/// Specials skip dragging and go straight to destruction.
		/// </summary>
		private void DoSpecialTileSelect(TELROZOTile currentTile){
			chain_origin = new MPosition(currentTile.grid_index_col, currentTile.grid_index_row);
			SetState(BoardState.CALCULATE_DESTRUCTION, false, "DoSpecialtileSelect");
		}
		
		/// <summary>
		/// Also restores each tile's scale to 1.
		/// </summary>
		private void RevertToSelectionState(){
			foreach(TELROZOTile tile in selected_items){
				tile.Unselect();
				TELROZOJewelsPanel.GetTileAt(tile.grid_index_col, tile.grid_index_row).transform.localScale = new Vector3(1,1,1);
			}
			selected_items.Clear();		
		}


		/// <summary>
		/// Ignored unless the game is idle and the board is in ACCEPT_INPUT or IDLE. The chain is
		/// committed when it meets the tutorial's required length, or has more than 2 tiles outside
		/// the tutorial: 3 tiles commit, 2 revert.
		/// </summary>
		public void OnPointerUp(){
			if(!GKSGAMESTATEBASE.Instance.IsIdle || (!State.CompareState(BoardState.ACCEPT_INPUT) && !State.CompareState(BoardState.IDLE))){
				TELROZOEvents.OnTileSelectionVerify();
				return;
			}
			TELROZOEvents.OnSetDamageToEnemyText(-1);
			is_dragging = false;
			if((TELROZOShamusDialogue.tutorial_active && TELROZOShamusDialogue.required_chain_length <= selected_items.Count) || (!TELROZOShamusDialogue.tutorial_active && 2 < selected_items.Count)){
				TELROZOCharacterHero.Instance.ChangeState(eAnimationState.Idle);
				if(longest_chain < selected_items.Count){
					longest_chain = selected_items.Count;
					TELROZOScreenshots.CaptureScreenshot(0);
				}
				// The chain's last tile becomes a special and is removed from the chain so it
				// survives; levels below SpecialsStartAt get none outside the tutorial.
				TILES _toCreate = getSpecialTileForTileCount(selected_items.Count, remember_tile_type);
				if(!TELROZOShamusDialogue.tutorial_active && TELROZOLevel.CurrentLevelInfo.ID < DB.GAMEDATA[0].SpecialsStartAt){
					_toCreate = null;
				}
				if(null != _toCreate){
					int _colIndex = selected_items[selected_items.Count-1].grid_index_col;
					int _rowIndex = selected_items[selected_items.Count-1].grid_index_row;
					TELROZOJewelsPanel.SetTileAt(_colIndex, _rowIndex, _toCreate);
					TELROZOTile _current = selected_items[selected_items.Count-1];
					_current.Unselect();
					_current.Refresh();
					if(null != _current.special_effect){
						UITileSpecialEffectManager.Repool(_current.special_effect);
					}
					selected_items.Remove(_current);
					wait_for_destroy.Remove(_current);
				}
				isSpecialTurn = false;
				// With isSpecialTurn false, CALCULATE_DESTRUCTION runs NormalDestroy on the
				// remaining chain.
				SetState(BoardState.CALCULATE_DESTRUCTION, false, "OnPointerUp");
				TELROZOEvents.OnChainReactionStart();
				if(TELROZOShamusDialogue.tutorial_active){
					TELROZOShamusDialogue.ResetChainLength();
				}
			}else{
				RevertToSelectionState();
				TELROZOEvents.OnSetEffect("none",0);
			}
		}
		
		/// <summary>
		/// Returns the tile for the last qualifying power tile in DB.POWERTILES, or null if none
		/// qualifies. A power tile qualifies when TilesRequired is at most tileCount and its
		/// TileType is "ANY" or the chain's ID. For example, entries needing 5 and 8 both qualify
		/// for 9 tiles, and the one listed later wins.
		/// </summary>
		public static DBTypes.TILES getSpecialTileForTileCount(int tileCount, DBTypes.TILES tileType){
			DBTypes.TILES retVal = null;
			foreach(DBTypes.POWERTILES _powerTiles in DB.POWERTILES){
				if(_powerTiles.TilesRequired <= tileCount){
					if(_powerTiles.TileType == "ANY" || _powerTiles.TileType == tileType.ID){
						foreach(DBTypes.TILES _tile in DB.TILES){
							if(_tile.ID == _powerTiles.ID){
								retVal = _tile;
							}
						}
					}
				}
			}
			return retVal;
		}

		private void StartTileDestruction(){
			SetState(BoardState.DO_DESTRUCTION);
		}

		/// <summary>
		/// Queues a tile with delay 0.1 * increment + offset, for example increment 3 and offset
		/// 0.2 give 0.5 seconds. It returns increment plus one only when the tile was newly queued.
		/// Tiles already queued or already counting down are skipped. add_to_tile_count also puts
		/// blast victims in the chain and per-type counts.
		/// </summary>
		private int AddTilesToDestructionQueue(TELROZOTile tile, int increment = 0, float offset = 0, bool add_to_tile_count = true){
			if(wait_for_destroy.Contains(tile)){
				return increment;
			}
			if(null != tile && tile.destroyDelay <= 0){
				tile.destroyDelay = 0.1f * increment + offset;
				increment ++;
				wait_for_destroy.Add(tile);
				if(add_to_tile_count){
					selected_items.Add(tile);
					int tile_index = TELROZOExtensionFunctions.TileIndex(tile.tile_type);
					if(tile_index >= 0 && tile_index < currentAttackCount.Length){
						currentAttackCount[tile_index] ++;
					}
				}		
			}
			return increment;
		}
		
		/// <summary>
		/// Queues the centre and every destroyable surrounding tile; the local increment and delay
		/// stay 0, so all go off together. Destruction restarts unless the centre was already
		/// queued and nothing new was added, as when a queued bomb fires during DO_DESTRUCTION.
		/// </summary>
		private IEnumerator Bomb(MPosition gridPos){
			float destroy_delay = 0f;
			TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(gridPos.col, gridPos.row);
			currentTile.PlayExplosion();
			int increment = 0;
			bool added_already = wait_for_destroy.Contains(currentTile);
			if(!added_already){
				AddTilesToDestructionQueue(currentTile, increment);
			}
			List<TELROZOTile> surrounding = currentTile.SurroundingTiles();

			if(null == surrounding || 0 == surrounding.Count){
				if(added_already){
					yield break;
				}
				yield return new WaitForEndOfFrame();
				StartTileDestruction();
				yield break;
			}
			int _i = 0;
			foreach(TELROZOTile _currentTile in surrounding){
				if(null != _currentTile && !wait_for_destroy.Contains(_currentTile) && _currentTile.isDestroyable){
					AddTilesToDestructionQueue(_currentTile, increment, destroy_delay);
					_i ++;
				}
			}

			yield return new WaitForEndOfFrame();

			if(0 < _i || !added_already){
				StartTileDestruction();
			}
	
		}
		
		/// <summary>
		/// Sweeps the column, then enters DO_DESTRUCTION after a frame.
		/// </summary>
		private IEnumerator ColumnDestroy(MPosition gridPos){
			float first_delay = 0f;
			TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(gridPos.col, gridPos.row);
			ChainReaction(currentTile, false, out first_delay);

			yield return new WaitForEndOfFrame();
			
			StartTileDestruction();
		}
		
		/// <summary>
		/// Sweeps the row, then enters DO_DESTRUCTION after a frame.
		/// </summary>
		private IEnumerator RowDestroy(MPosition gridPos){
			float first_delay = 0f;
			TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(gridPos.col, gridPos.row);
			ChainReaction(currentTile, true, out first_delay);
			
			yield return new WaitForEndOfFrame();
			
			StartTileDestruction();
		}

		private IEnumerator RowAndColumnDestroy(MPosition gridPos){
			float first_delay = 0f;
			TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(gridPos.col, gridPos.row);
			ChainReaction(currentTile, true, out first_delay);
			// The column sweep starts from the row sweep's first delay so both arms stay in step.
			ChainReaction(currentTile, false, out first_delay, first_delay);
			

			yield return new WaitForEndOfFrame();

			StartTileDestruction();
		}

		/// <summary>
		/// Queues the origin, then steps outward one cell per step on both sides along the row or
		/// column, for up to cols steps. Each side stops at its first obstacle. Each tile's delay
		/// is 0.1 * step plus the base, so with base 0 the tiles 2 cells away fire at 0.2 seconds.
		/// first_delay reports the delay of the last tile queued at step 1.
		/// </summary>
		private void ChainReaction(TELROZOTile currentTile, bool horizontal, out float first_delay, float destroyDelay = 0){
			int ix = currentTile.grid_index_col;
			int iy = currentTile.grid_index_row;
			int current = 0;
			int increment = 0;
			float destroy_delay = 0;
			// The base comes from the destroyDelay argument when nonzero, else from the last tile
			// already in the queue, read before the origin is added.
			if(0 < wait_for_destroy.Count){
				destroy_delay = destroyDelay != 0 ? destroyDelay : wait_for_destroy[wait_for_destroy.Count-1].destroyDelay;
			}
			first_delay = 0;
			bool stop_backwards = false;
			bool stop_forwards = false;
			AddTilesToDestructionQueue(currentTile, increment);
			while(increment < cols){	
				increment ++;
				for(int i = -1; i <= 1; i += 2){
					current = horizontal ? ix + (increment * i) : iy + (increment * i);
					if(i == -1 && stop_backwards != false){
						continue;
					}
					if(i == 1 && stop_forwards != false){
						continue;
					}
					if(horizontal){
						currentTile = TELROZOJewelsPanel.GetTileAt(current, iy);
					}else{
						currentTile = TELROZOJewelsPanel.GetTileAt(ix, current);
					}
					if(null != currentTile){
						if(currentTile.tile_type.TileType == DBTypes.TILES.eTileType.OBSTACTLE){
							if(i == -1){
								stop_backwards = true;
							}else{
								stop_forwards = true;
							}
							continue;
						}
						if(!wait_for_destroy.Contains(currentTile)){
							if(currentTile.isDestroyable){
								AddTilesToDestructionQueue(currentTile, increment, destroy_delay);
							}
							if(1 == increment){
								first_delay = wait_for_destroy[wait_for_destroy.Count - 1].destroyDelay;
							}
						}
					}
				}
				
			}
		}
		
		/// <summary>
		/// Requeues the chain in drag order 0.1 seconds apart, for example 4 tiles at 0, 0.1, 0.2
		/// and 0.3. They are not added to the chain again because they are already in it.
		/// </summary>
		public void NormalDestroy(){
			int increment = 0;
			if(null != wait_for_destroy){
				wait_for_destroy.Clear();
			}
			for(int i = 0; i < selected_items.Count; i ++){
				TELROZOTile current = selected_items[i];
				AddTilesToDestructionQueue(current, increment, 0, false);
				increment ++;
			}
			StartTileDestruction();
		}

		/// <summary>
		/// Int Random.Range excludes its maximum, so the jitter runs from -40 to 39 on each axis.
		/// </summary>
		private void SpawnFlyingItem(TELROZOTile currentTile){
			Vector2 _screenPos = new Vector2(-200,420);
			_screenPos += new Vector2(UnityEngine.Random.Range(-40,40), UnityEngine.Random.Range(-40, 40));
			showFlyingItem(currentTile, _screenPos);
			
			TELROZOLevel.CollectTile(currentTile);
		}

		#endregion

		/// <summary>
		/// Checks the four orthogonal neighbours of a destroyed tile: slime is removed and counted,
		/// fire is removed, and stone or ice lose one level and break.
		/// </summary>
		private void TreatInfections(TELROZOTile tile){
			List<TELROZOTile> tiles_to_check = new List<TELROZOTile>();
			tiles_to_check.Add(tile.tileBefore);
			tiles_to_check.Add(tile.tileAfter);
			tiles_to_check.Add(tile.tileAbove);
			tiles_to_check.Add(tile.tileBelow);
			for(int i = 0; i < tiles_to_check.Count; i++){
				TELROZOTile tile_to_check = tiles_to_check[i];
				if(tile_to_check != null && tile_to_check.isInfected){
					switch(tile_to_check.InfectionType){
					case DBTypes.ENEMIES.eSpecialAttacks.SLIME:
						slimers_destroyed++;
						tile_to_check.DestroyMonsterOverlay();
						break;
					case DBTypes.ENEMIES.eSpecialAttacks.FIRE:
						tile_to_check.DestroyMonsterOverlay();
						break;
					case DBTypes.ENEMIES.eSpecialAttacks.STONE:
					case DBTypes.ENEMIES.eSpecialAttacks.ICE:
						tile_to_check.decreaseInfectionLevel();
						tile_to_check.breakInfectedTile();
						tile_to_check.Refresh();
						break;
					}
				}
			}
		}

		// returns true if a fire destroys itself
		private bool StokeTheFires(){
			// Each fire not yet updated at the current RemainingMoves loses one level, so fires
			// advance once per move; dimension 0 is the column index because the grid is indexed
			// [c, r].
			bool retVal = false;
			TELROZOTile cell;
			TELROZOTile[,] two_d = grid;
			int rowLength = two_d.GetLength(0);
			int colLength = two_d.GetLength(1);
			for (int i = 0; i < rowLength; i++){
				for (int j = 0; j < colLength; j++){
					cell = two_d[i,j];
					if(null != cell && cell.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.FIRE){
						UIFireTile fire = cell.fire_tile;
						if(fire.last_updated == TELROZOLevel.RemainingMoves){
							continue;
						}
						cell.decreaseInfectionLevel();
						if(DBTypes.ENEMIES.eSpecialAttacks.NONE == cell.InfectionType){
							retVal = true;
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Runs only when no slime was destroyed this turn. The first slime cell in column-major
		/// order with a clean normal neighbour (orthogonal before diagonal, no special effect)
		/// infects that one neighbour at level 1 and returns, so each settle adds at most one
		/// infection.
		/// </summary>
		public void SpreadDisease(){
			TELROZOTile cell;
			TELROZOTile[,] two_d = grid;
			int rowLength = two_d.GetLength(0);
			int colLength = two_d.GetLength(1);
			for (int i = 0; i < rowLength; i++){
				for(int j = 0; j < colLength; j++){
					cell = two_d[i,j];
					if(null != cell && cell.InfectionType == DBTypes.ENEMIES.eSpecialAttacks.SLIME && slimers_destroyed == 0){
						List<TELROZOTile> neighbors = new List<TELROZOTile>();
						
						neighbors.Add(cell.tileBefore);
						neighbors.Add(cell.tileAfter);
						neighbors.Add(cell.tileAbove);
						neighbors.Add(cell.tileBelow);
						
						neighbors.Add(cell.tileBelowLeft);
						neighbors.Add(cell.tileAboveRight);
						neighbors.Add(cell.tileAboveLeft);
						neighbors.Add(cell.tileBelowRight);
						
						foreach(TELROZOTile _now in neighbors){
							if(null == _now || DBTypes.TILES.eTileType.NORMAL != _now.tile_type.TileType || null != _now.special_effect){
								continue;
							}
							if(!_now.isInfected && _now.infectionLevel <= 0){
								_now.BecomeInfected(DBTypes.ENEMIES.eSpecialAttacks.SLIME, 1);
								_now.Refresh();
								TELROZOEvents.OnNewInfection();
								return;
							}
						}
					}
				}
			}
			
			// Reached only when nothing spread.
			slimers_destroyed = 0;
		}

		/// <summary>
		/// Triggers timed tiles in the bottom row and parks them at column cols; true sends the
		/// board back through gravity.
		/// </summary>
		private bool checkForTimedObjects(){
			bool retVal = false;
			for(int i = 0; i < cols; i ++){
				TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(i,rows-1);
				if(null != currentTile && currentTile.tile_type.TileType == DBTypes.TILES.eTileType.TIMED){
					currentTile.TimedObjectHitBottom();
					currentTile.rectTransform.anchoredPosition = TELROZOJewelsPanel.getPositionOfGridLocation(TELROZOJewelsPanel.cols, TELROZOJewelsPanel.emptyTiles.Count);
					retVal = true;
					if(null != currentTile.special_effect){
						UITileSpecialEffectManager.Repool(currentTile.special_effect);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Collects bottom-row collectables and empties their cells so the next gravity pass
		/// refills them.
		/// </summary>
		private bool checkForCollectable(){
			bool retVal = false;
			for(int i = 0; i < cols; i ++){
				TELROZOTile currentTile = TELROZOJewelsPanel.GetTileAt(i,rows-1);
				if(null != currentTile && currentTile.tile_type.TileType == DBTypes.TILES.eTileType.COLLECTABLE){
					CollectAndClearTile(currentTile);
					currentTile.rectTransform.anchoredPosition = TELROZOJewelsPanel.getPositionOfGridLocation(TELROZOJewelsPanel.cols, TELROZOJewelsPanel.emptyTiles.Count);
					TELROZOJewelsPanel.grid[i,rows-1] = null;
					retVal = true;
				}
			}
			return retVal;
		}
		
		/// <summary>
		/// Collectables spawn their collect effect; other tiles fly out only when collect_tile is
		/// true.
		/// </summary>
		private void CollectAndClearTile(TELROZOTile currentTile, bool collect_tile = true){
			if(collect_tile){
				TELROZOEvents.OnTileCleared(currentTile.tile_type);
			}
			if(currentTile.tile_type.TileType == DBTypes.TILES.eTileType.COLLECTABLE){
				TELROZOEvents.OnSpawnCollectable(currentTile);
			}else if(collect_tile){
				SpawnFlyingItem(currentTile);
			}
			currentTile.tile_type = DB.TILES.EMPTY;
			shake = 1;
			if(selected_items.Contains(currentTile)){
				selected_items.Remove(currentTile);
			}
			if(wait_for_destroy.Contains(currentTile)){
				wait_for_destroy.Remove(currentTile);
			}
			ReturnTileToPool(currentTile);
			if(null != currentTile.special_effect){
				UITileSpecialEffectManager.Repool(currentTile.special_effect);
			}
		}
		
		/// <summary>
		/// The Contains guard keeps a tile from entering the pool twice when two paths clear it.
		/// </summary>
		private void ReturnTileToPool(TELROZOTile currentTile){
			currentTile.DestroyMonsterOverlay();
			currentTile.ClearInfection();
			currentTile.tile_type = DB.TILES.EMPTY;
			currentTile.isFalling = false;
			currentTile.isLocked = false;
			currentTile.isSelected = false;
			if(!TELROZOJewelsPanel.emptyTiles.Contains(currentTile)){
				TELROZOJewelsPanel.emptyTiles.Add(currentTile);
			}
		}
	}
}
