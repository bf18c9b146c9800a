/*
 * Drives one cell of a falling-tile puzzle board. It holds the cell's tile type, grid coordinates,
 * selection and infection state (slime, fire, ice, stone) and a countdown for timed tiles, and
 * keeps the child images and animators in step with them. SelectTile and Refresh rebuild the
 * visuals from tile_type and the infection fields, so changes to those fields show only after one
 * of them runs. Board-wide events subscribed in Start drive fading, nuke countdowns and selection
 * checks. ApplyGravity steps by Time.deltaTime to slide the tile toward its cell, reading
 * per-column speeds and delays from GKSBOARDSTATE, while neighbour lookups and removal go through
 * the static grid of TELROZOJewelsPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BOARD;
using GAME;
using DBTypes;

public class TELROZOTile : MonoBehaviour
{
	[NonSerialized]
	public bool isLocked = true;

	[NonSerialized]
	public int infectionLevel;

	[NonSerialized]
	public int nuke_countdown;

	[NonSerialized]
	public int grid_index_row;

	[NonSerialized]
	public int grid_index_col;

	[NonSerialized]
	public int clue_counter;

	[NonSerialized]
	public bool _infected;

	[NonSerialized]
	public bool isSelected;

	[NonSerialized]
	public bool isFalling;

	public Image tile_bg;

	public Image tile_icon;

	public Image tile_ice;

	public Image tile_ice_overlay;

	public RuntimeAnimatorController special_bkg_anim;

	public Animator slimer_animator;

	public Animator slimer_splat_animator;

	public Animator gkstile_anim;

	public Animator icon_group_animator;

	public Animator icon_animator;

	public Animator icon_highlight_animator;

	public Animator nuke_animator;

	public GameObject slime_monster;

	public GameObject slime_monster_splat;

	public GameObject explosion_prefab;

	public GameObject dust_animation_prefab;

	public GameObject breaking_ice_animation;

	public GameObject breaking_rock_animation;

	public GameObject speed_lines;

	public GameObject speed_lines_parent;

	public Text nuke_timer_text;

	public Sprite normal_block_tile;

	public Sprite granite_block_tile;

	public Sprite specialBkg;

	public Sprite[] soft_rock_sprites;

	public Sprite[] ice_sprites;

	public AudioClip dropped_down;

	public AudioClip break_ice_audio;

	public AudioClip explosion_bomb_audio;

	public AudioClip explosion_small_audio;

	public RectTransform rectTransform;

	[NonSerialized]
	public float fallDelay;

	[NonSerialized]
	public float destroyDelay;

	public TILES tile_type;

	private GameObject _go;

	private ENEMIES.eSpecialAttacks infection_type;

	public string softrock_crack_sound = "SOFTROCKCRACKING";

	public string softrock_break_sound = "SOFTROCKBREAKING";

	public string ice_crack_sound = "ICECRACKER";

	public string ice_break_sound = "ICEBREAKING";

	public string blob_spawning = "THEBLOBLIVES";

	public string fire_burning = "FIRETILEINFECTION";

	public UITileSpecialEffect special_effect;

	[NonSerialized]
	public UIFireTile fire_tile;

	private Image speed_lines_renderer;

	/// <summary>
	/// Last remaining-move count that was handled. AdjustNukeValue and decreaseInfectionLevel share
	/// it, so whichever of them runs first in a move blocks both of them for the rest of that move.
	/// </summary>
	private int _last_updated_turn = -1;

	/// <summary>
	/// Built in Start, so CurrentTileState and SetTileState need Start to have run first.
	/// </summary>
	private MBS.mbsStateMachine<eTileActiveState> tile_state;

	public float fade_speed = 1.5f;

	public float fade_opacity = 0.5f;

	/// <summary>
	/// Alpha last written by FadeTile to every child Image. isSelectable requires it to be back at
	/// 1.
	/// </summary>
	private float current_alpha = 1f;

	public float Alpha
	{
		get
		{
			return current_alpha;
		}
	}

	public bool isInfected
	{
		get
		{
			return infection_type != ENEMIES.eSpecialAttacks.NONE;
		}
	}

	public bool isSpecial
	{
		get
		{
			return (tile_type != null) ? (tile_type.TileType == TILES.eTileType.SPECIAL) : false;
		}
	}

	public bool isObstacle
	{
		get
		{
			return (tile_type != null) ? (tile_type.TileType == TILES.eTileType.OBSTACTLE) : false;
		}
	}

	public bool isSelectable
	{
		get
		{
			// Requires a fully faded-in tile, no infection and no obstacle. It also excludes
			// EMPTY, TIMED and COLLECTABLE types.
			return Alpha >= 1f && infectionLevel <= 0 && !isSolid && !isInfected && tile_type.TileType != TILES.eTileType.EMPTY && tile_type.TileType != TILES.eTileType.TIMED && tile_type.TileType != TILES.eTileType.COLLECTABLE;
		}
	}

	public bool isSolid
	{
		get
		{
			// Ice infection or an obstacle type counts as solid. Solid tiles are left out of
			// SurroundingTiles, and checkForDiagonalFall slides a tile past a solid neighbour.
			return infection_type == ENEMIES.eSpecialAttacks.ICE || tile_type.TileType == TILES.eTileType.OBSTACTLE;
		}
	}

	public bool canMove
	{
		get
		{
			return infectionLevel <= 0 && !isSolid && !isInfected && tile_type != DB.TILES.EMPTY;
		}
	}

	public bool isSettled
	{
		get
		{
			// Unity's Vector2 == compares approximately, so tiny float drift still counts as
			// settled.
			return rectTransform.anchoredPosition == TELROZOJewelsPanel.getPositionOfGridLocation(grid_index_col, grid_index_row);
		}
	}

	public TELROZOTile tileBefore
	{
		get
		{
			// Columns grow to the right and rows grow downward: Before and After are the left and
			// right neighbours, and Above and Below are row -1 and row +1. GetTileAt decides what
			// off-grid coordinates return.
			return TELROZOJewelsPanel.GetTileAt(grid_index_col - 1, grid_index_row);
		}
	}

	public TELROZOTile tileAfter
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col + 1, grid_index_row);
		}
	}

	public TELROZOTile tileAbove
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col, grid_index_row - 1);
		}
	}

	public TELROZOTile tileBelow
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col, grid_index_row + 1);
		}
	}

	public TELROZOTile tileAboveLeft
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col - 1, grid_index_row - 1);
		}
	}

	public TELROZOTile tileAboveRight
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col + 1, grid_index_row - 1);
		}
	}

	public TELROZOTile tileBelowLeft
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col - 1, grid_index_row + 1);
		}
	}

	public TELROZOTile tileBelowRight
	{
		get
		{
			return TELROZOJewelsPanel.GetTileAt(grid_index_col + 1, grid_index_row + 1);
		}
	}

	public bool isDestroyable
	{
		get
		{
			// Only NORMAL and SPECIAL tiles qualify. An infected one qualifies only once its level
			// is 0 or when the infection is slime.
			return (!isInfected || infectionLevel == 0 || infection_type == ENEMIES.eSpecialAttacks.SLIME) && (tile_type.TileType == TILES.eTileType.SPECIAL || tile_type.TileType == TILES.eTileType.NORMAL);
		}
	}

	public GameObject GridGO
	{
		get
		{
			// Caches gameObject on first access.
			if (null == _go)
			{
				_go = base.gameObject;
			}
			return _go;
		}
	}

	public ENEMIES.eSpecialAttacks InfectionType
	{
		get
		{
			return infection_type;
		}
		private set
		{
			infection_type = value;
		}
	}

	public override string ToString()
	{
		return name + ": " + tile_type.ID + " (" + grid_index_col + "," + grid_index_row + ")";
	}

	public eTileActiveState CurrentTileState
	{
		get
		{
			return tile_state.CurrentState;
		}
	}

	private void SetTileBG()
	{
		// Unselect runs first, so every refresh drops any highlight and speed lines.
		Unselect();
		tile_ice.gameObject.SetActive(infectionLevel > 0 && InfectionType == ENEMIES.eSpecialAttacks.ICE);
		// The obstacle branch below switches the background back on for its own case.
		tile_bg.enabled = (isSpecial || isObstacle);
		if (isSpecial)
		{
			Animator animator = tile_bg.GetComponent<Animator>();
			// The animator is added once. Later refreshes find it and leave its controller and
			// sprite as they are.
			if (null == animator)
			{
				animator = tile_bg.gameObject.AddComponent<Animator>();
				animator.runtimeAnimatorController = special_bkg_anim;
				tile_bg.sprite = specialBkg;
			}
		}
		else
		{
			nuke_timer_text.gameObject.SetActive(tile_type == DB.TILES.NUKE);
			if (tile_type == DB.TILES.NUKE)
			{
				nuke_timer_text.text = nuke_countdown.ToString();
			}
			if (tile_type.TileType == TILES.eTileType.OBSTACTLE)
			{
				if (tile_type == DB.TILES.SOLID)
				{
					tile_bg.sprite = granite_block_tile;
				}
				if (tile_type == DB.TILES.SOFTROCK)
				{
					// Stage 1 uses the first crack sprite, stage 2 the second, and so on.
					tile_bg.sprite = soft_rock_sprites[infectionLevel - 1];
				}
				tile_icon.enabled = false;
				tile_bg.enabled = true;
			}
		}
		if (isInfected)
		{
			switch (InfectionType)
			{
			case ENEMIES.eSpecialAttacks.SLIME:
				// Stops each refresh from restarting the grow animation.
				if (!slime_monster.activeSelf)
				{
					spawnSlime();
				}
				break;
			case ENEMIES.eSpecialAttacks.ICE:
				tile_ice_overlay.sprite = ice_sprites[infectionLevel - 1];
				break;
			case ENEMIES.eSpecialAttacks.FIRE:
				// Keeps one fire overlay per tile, spawned only while fire_tile is null.
				if (null == fire_tile)
				{
					spawnFire();
				}
				break;
			}
		}
	}

	/// <summary>
	/// The parameter hides the field. The ID switch uses the argument, but SetTileBG reads the
	/// tile_type field, so callers that change the type assign the field first, as RemoveFromBoard
	/// does.
	/// </summary>
	public void SelectTile(DBTypes.TILES tile_type)
	{
		if (tile_type == null)
		{
			Debug.LogError("Setting tile type to null!");
			return;
		}
		switch (tile_type.ID)
		{
		case "EMPTY":
			tile_icon.enabled = false;
			tile_bg.enabled = false;
			break;
		case "SOLID":
		case "SOFTROCK":
			tile_icon.enabled = false;
			break;
		default:
			tile_icon.enabled = true;
			tile_bg.enabled = true;
			icon_animator.Play(tile_type.ID);
			// Insets the selection-frame animator per icon: AREA_BLAST shrinks it by 19 by 12
			// units, row and column blasts by 5, and the rest by 8.
			RectTransform component = gkstile_anim.GetComponent<RectTransform>();
			switch (tile_type.ID)
			{
			case "AREA_BLAST":
				component.sizeDelta = new Vector2(-19f, -12f);
				break;
			case "COL_BLAST":
			case "ROW_BLAST":
				component.sizeDelta = new Vector2(-5f, -5f);
				break;
			default:
				component.sizeDelta = new Vector2(-8f, -8f);
				break;
			}
			break;
		}
		SetTileBG();
	}

	public void PlayTileAnimation(string tile_id)
	{
		// Restarts the idle clip from time 0 on tiles with the given ID. Selected tiles are
		// skipped so their highlight clip is not replaced.
		if (tile_type.ID == tile_id && !isSelected)
		{
			icon_animator.Play(tile_id, 0, 0f);
		}
	}

	public void Select()
	{
		// Highlight clips are named by the tile ID plus _HL.
		icon_animator.Play(tile_type.ID + "_HL");
		isSelected = true;
		ValidateSelectedAnimator();
	}

	public void ValidateSelectedAnimator()
	{
		// Writes the animator bool only when it differs. The method is also bound to
		// onTileSelectionVerify, so board-wide checks resync it.
		if (gkstile_anim.GetBool("Selected") != isSelected)
			gkstile_anim.SetBool("Selected", isSelected);
	}

	public void Unselect()
	{
		clue_counter = 0;
		isSelected = false;
		// A negative TileIndex skips the idle clip.
		if (TELROZOExtensionFunctions.TileIndex(tile_type) >= 0)
		{
			icon_animator.Play(tile_type.ID);
		}
		// Returns the speed lines under this tile's own holder, undoing ShowSpeedLines.
		speed_lines.transform.SetParent(speed_lines_parent.transform);
		speed_lines.SetActive(false);
		ValidateSelectedAnimator();
	}

	/// <summary>
	/// Draws the connector to an adjacent tile under the panel's shared parent, and a null target
	/// hides it again. The rotation steps -45 degrees clockwise from the right: right is 0,
	/// below-right -45, below -90, through to above-right at -315. A target that is not adjacent
	/// keeps the previous rotation.
	/// </summary>
	public void ShowSpeedLines(TELROZOTile connectTo = null, float alpha = 1f)
	{
		if (null == connectTo)
		{
			speed_lines.SetActive(false);
			speed_lines.transform.parent = speed_lines_parent.transform;
			return;
		}
		RawImage component = speed_lines.GetComponent<RawImage>();
		Color color = component.color;
		color.a = alpha;
		component.color = color;
		speed_lines.SetActive(true);
		speed_lines.transform.SetParent(TELROZOJewelsPanel.Instance.speed_lines_parent);
		if (tileAfter == connectTo)
		{
			speed_lines.transform.localEulerAngles = Vector3.zero;
		}
		if (tileBelowRight == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -45f);
		}
		if (tileBelow == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
		}
		if (tileBelowLeft == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -135f);
		}
		if (tileBefore == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -180f);
		}
		if (tileAboveLeft == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -225f);
		}
		if (tileAbove == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -270f);
		}
		if (tileAboveRight == connectTo)
		{
			speed_lines.transform.localEulerAngles = new Vector3(0f, 0f, -315f);
		}
	}

	public void SetTileGridPosition(int gridPosX, int gridPosY)
	{
		grid_index_col = gridPosX;
		grid_index_row = gridPosY;
		// The name encodes the coordinates as Tile_col_row, and OnOverrideTileFades parses it
		// back. Renaming the tile elsewhere would stop that matching.
		base.name = string.Format("Tile_{0}_{1}", gridPosX, gridPosY);
	}

	public void Refresh()
	{
		SelectTile(tile_type);
	}

	public void reset()
	{
		// Selection and infection are cleared before Refresh, so the empty-tile visuals are built
		// from the cleared state.
		isSelected = false;
		ValidateSelectedAnimator();
		tile_type = DB.TILES.EMPTY;
		ClearInfection();
		speed_lines.SetActive(false);
		Refresh();
	}

	/// <summary>
	/// Only two kinds of transition take effect. Active to Inactive fades down, and Inactive to
	/// Active or to OverrideInactive fades up. Every other request is ignored, including all
	/// requests made while in OverrideInactive, so that state is left only through
	/// OnRevertFromOverride.
	/// </summary>
	public void SetTileState(eTileActiveState new_state)
	{
		switch (tile_state.CurrentState)
		{
		case eTileActiveState.Active:
			if (new_state == eTileActiveState.Inactive)
			{
				StartCoroutine(FadeTile(-1f, "SetTileState:" + new_state));
				tile_state.SetState(new_state);
			}
			break;
		case eTileActiveState.Inactive:
			if (new_state == eTileActiveState.Active || new_state == eTileActiveState.OverrideInactive)
			{
				StartCoroutine(FadeTile(1f, "SetTileState:" + new_state));
				tile_state.SetState(new_state);
			}
			break;
		}
	}

	public void OnRevertFromOverride(eTileActiveState mode)
	{
		// During RUN_TO_WAVE, a revert to Active lands in Inactive instead.
		if (mode == eTileActiveState.Active && GKSGAMESTATEBASE.Instance.CurrentState == GameState.RUN_TO_WAVE)
		{
			mode = eTileActiveState.Inactive;
		}
		tile_state.SetState(mode);
		// Fades up to full alpha for Active, and otherwise down to fade_opacity.
		StartCoroutine(FadeTile((mode != eTileActiveState.Active) ? (-1f) : 1f, "OnRevertFromOverride:" + mode));
	}

	private void Start()
	{
		// The tile starts Active. OnEnableTiles(false) at the end moves it to Inactive with a
		// fade-down, so new tiles stay dimmed until an enable event arrives.
		tile_state = new MBS.mbsStateMachine<eTileActiveState>();
		tile_state.AddState(eTileActiveState.Active, null);
		tile_state.AddState(eTileActiveState.Inactive, null);
		tile_state.AddState(eTileActiveState.OverrideInactive, null);
		tile_state.SetState(eTileActiveState.Active);
		// Every handler added here is removed in OnDestroy. Keep the two lists in step, or the
		// events would keep calling destroyed tiles.
		TELROZOEvents.Instance.onUpdateTileTimer += AdjustNukeValue;
		TELROZOEvents.Instance.onEnableTiles += OnEnableTiles;
		TELROZOEvents.Instance.onOverrideTileFades += OnOverrideTileFades;
		TELROZOEvents.Instance.onClearOverrideTiles += OnClearOverrideTiles;
		TELROZOEvents.Instance.onRevertFromOverride += OnRevertFromOverride;
		TELROZOEvents.Instance.onTileSelectionVerify += ValidateSelectedAnimator;
		speed_lines.SetActive(false);
		if (null == rectTransform)
		{
			rectTransform = GetComponent<RectTransform>();
		}
		OnEnableTiles(false);
	}

	private void OnDestroy()
	{
		// Skips the unsubscribing when the event singleton is already gone.
		if (null != TELROZOEvents.Instance)
		{
			TELROZOEvents.Instance.onUpdateTileTimer -= AdjustNukeValue;
			TELROZOEvents.Instance.onEnableTiles -= OnEnableTiles;
			TELROZOEvents.Instance.onOverrideTileFades -= OnOverrideTileFades;
			TELROZOEvents.Instance.onClearOverrideTiles -= OnClearOverrideTiles;
			TELROZOEvents.Instance.onRevertFromOverride -= OnRevertFromOverride;
			TELROZOEvents.Instance.onTileSelectionVerify -= ValidateSelectedAnimator;
		}
	}

	public void OnEnableTiles(bool activate)
	{
		SetTileState((!activate) ? eTileActiveState.Inactive : eTileActiveState.Active);
		clue_counter = 0;
	}

	private void OnOverrideTileFades(string tiles)
	{
		// Searches for the tile's col_row text as a substring of the given list. An empty list
		// changes nothing.
		string position = name.Replace("Tile_", string.Empty);
		if (tiles != string.Empty && tiles.IndexOf(position) >= 0)
		{
			SetTileState(eTileActiveState.OverrideInactive);
		}
	}

	private void OnClearOverrideTiles(string state)
	{
		// "1" reactivates the tile, and any other string deactivates it.
		SetTileState((!(state == "1")) ? eTileActiveState.Inactive : eTileActiveState.Active);
	}

	private int fade_count;

	/// <summary>
	/// Each call takes a new fade_count token, and its loop exits once a later call bumps the
	/// counter, so only the newest fade writes alpha. The starting alpha is read from the first
	/// child Image. Example: with fade_speed 1.5, direction -1 and 0.02 s frames, alpha drops 0.03
	/// per frame, so it goes from 1 to the 0.5 floor in about 17 frames.
	/// </summary>
	public IEnumerator FadeTile(float direction, string source)
	{
		Image[] images = GetComponentsInChildren<Image>(true);
		Color c = Color.black;
		current_alpha = images[0].color.a;
		bool complete = false;
		int fade = ++fade_count;
		while (!complete && fade == fade_count)
		{
			current_alpha += Time.deltaTime * fade_speed * direction;
			// Fading up clamps at 1, and fading down clamps at fade_opacity. Either clamp ends the
			// loop below.
			if (current_alpha > 1f)
			{
				current_alpha = 1f;
			}
			if (direction < 0f && current_alpha < fade_opacity)
			{
				current_alpha = fade_opacity;
			}
			for (int i = 0; i < images.Length; i++)
			{
				c = images[i].color;
				c.a = current_alpha;
				images[i].color = c;
			}
			// Exact equality works here because both end values come from the clamps above.
			if (current_alpha == 1 || current_alpha == fade_opacity)
			{
				complete = true;
			}
			yield return 1;
		}
	}

	public void TimedObjectHitBottom()
	{
		// Resolves a TIMED tile at countdown 1 or on the bottom row. On the bottom row it counts
		// toward the enemy. Otherwise it counts toward the hero and sets the board's
		// force_redo_move_tiles_up flag.
		if (tile_type.TileType == TILES.eTileType.TIMED && (nuke_countdown == 1 || grid_index_row == TELROZOJewelsPanel.rows - 1))
		{
			PlayDust();
			infectionLevel = 0;
			RemoveFromBoard();
			if (grid_index_row == TELROZOJewelsPanel.rows - 1)
			{
				GKSGAMESTATEBASE.Instance.exploding_nukes_enemy++;
			}
			else
			{
				GKSGAMESTATEBASE.Instance.exploding_nukes_hero++;
				GKSBOARDSTATE.force_redo_move_tiles_up = true;
			}
		}
	}

	private void AdjustNukeValue()
	{
		// Runs on onUpdateTileTimer. The move-count check makes repeated events within one move
		// act once. Example: a countdown of 3 on a middle row becomes 2, and pulse turns on since
		// 2 < 3.
		if (tile_type != null && tile_type.TileType == TILES.eTileType.TIMED && _last_updated_turn != TELROZOLevel.RemainingMoves)
		{
			_last_updated_turn = TELROZOLevel.RemainingMoves;
			if (nuke_countdown > 1 && grid_index_row < TELROZOJewelsPanel.rows - 1)
			{
				SetNukeValue(nuke_countdown - 1);
				nuke_animator.SetBool("pulse", nuke_countdown < 3);
				nuke_animator.SetInteger("turns", nuke_countdown);
			}
			else
			{
				TimedObjectHitBottom();
			}
		}
	}

	public void SetNukeValue(int value)
	{
		nuke_countdown = value;
		nuke_timer_text.text = value.ToString();
	}

	public void ClearInfection()
	{
		// Resets only the field. The images keep their colour until a FadeTile runs.
		current_alpha = 1f;
		infectionLevel = 0;
		infection_type = ENEMIES.eSpecialAttacks.NONE;
	}

	public void DestroyMonsterOverlay()
	{
		// Slime is cleared, its splat plays and the visuals are rebuilt. Fire is cleared, its
		// overlay is destroyed, and the looping burn sound gives way to a small explosion. Other
		// infections are left as they are.
		switch (InfectionType)
		{
		case ENEMIES.eSpecialAttacks.SLIME:
			ClearInfection();
			destroyMonster();
			Refresh();
			break;
		case ENEMIES.eSpecialAttacks.FIRE:
			ClearInfection();
			fire_tile.DestroyTile();
			TELROZOAudioManager.StopAudio(eTELROZOAudioChannels.LoopingFX);
			TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.GeneralEffects, explosion_small_audio, Inventory.SFXVolume, -1f, true);
			break;
		}
	}

	public void PlayIceBlockHitAudio()
	{
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.SecondaryEffects, break_ice_audio, Inventory.SFXVolume, -1f, true);
	}

	public void PlayDust()
	{
		// Spawned at this tile's world position, with the tile's size and a top-left pivot, then
		// reparented under the panel.
		GameObject obj = UnityEngine.Object.Instantiate(dust_animation_prefab);
        RectTransform component = obj.GetComponent<RectTransform>();
		component.pivot = new Vector2(0f, 1f);
		component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
		obj.transform.position = base.transform.position;
		obj.transform.SetParent(TELROZOJewelsPanel.Instance.transform);
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.SecondaryEffects, dropped_down, Inventory.SFXVolume, -1f, true);
	}

	public void PlayExplosion()
	{
		GameObject obj = UnityEngine.Object.Instantiate(explosion_prefab);
		// SetParent keeps the world position, so the offset computed in the tile's parent space
		// carries over when the object moves under the panel.
		obj.transform.SetParent(base.transform.parent);
        RectTransform component = obj.GetComponent<RectTransform>();
		component.sizeDelta = new Vector2(153f, 185f);
		component.anchoredPosition = base.GetComponent<RectTransform>().anchoredPosition + new Vector2(38f, -46f);
		obj.transform.SetParent(TELROZOJewelsPanel.Instance.transform);
		// Area blasts use the louder explosion channel.
		if (tile_type == DB.TILES.AREA_BLAST)
		{
			TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.LouderExplosions, explosion_bomb_audio, Inventory.SFXVolume, -1f, true);
		}
		else
		{
			TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, explosion_small_audio, Inventory.SFXVolume, -1f, true);
		}
	}

	public void BecomeInfected(ENEMIES.eSpecialAttacks infection, int stage = 3)
	{
		// Level and type are stored before spawning because spawnFire reads infectionLevel for its
		// flame level. Stone turns the tile into SOFTROCK, whose crack sprite follows the level.
		// Passing NONE clears the type but still sets the level, and skips Refresh.
		infectionLevel = stage;
		infection_type = infection;
		switch (infection)
		{
		case ENEMIES.eSpecialAttacks.SLIME:
			spawnSlime();
			break;
		case ENEMIES.eSpecialAttacks.FIRE:
			spawnFire();
			break;
		case ENEMIES.eSpecialAttacks.ICE:
			infectionLevel = stage;
			break;
		case ENEMIES.eSpecialAttacks.STONE:
			tile_type = DB.TILES.SOFTROCK;
			break;
		default:
			infection_type = infection;
			break;
		}
		if (infection != ENEMIES.eSpecialAttacks.NONE)
		{
			Refresh();
		}
	}

	public void spawnSlime(string animation_name = "SlimeMonsterGrow")
	{
		// Resets the background to the normal block sprite, then shows the slime and splat objects
		// and plays the named clip.
		tile_bg.sprite = normal_block_tile;
		slime_monster.SetActive(true);
		slime_monster_splat.SetActive(true);
		slimer_animator.Play(animation_name);
		TELROZOAudioLoader.Instance.Play(blob_spawning);
	}

	public void spawnFire()
	{
		// Loads the overlay prefab from Resources on each call and parents it to this tile, offset
		// half the tile's width right and half its height down. It also starts the looping burn
		// sound.
		fire_tile = UnityEngine.Object.Instantiate(Resources.Load<UIFireTile>("Prefabs/FireTileOverlay"));
		fire_tile.parent_tile = this;
		fire_tile.transform.SetParent(base.transform);
		fire_tile.transform.localPosition = new Vector3(rectTransform.sizeDelta.x / 2f, rectTransform.sizeDelta.y / -2f);
		fire_tile.ActivateTile(true);
		fire_tile.SetFlameLevel(infectionLevel);
		fire_tile.last_updated = -1;
		AudioClip selectedTrack = TELROZOAudioLoader.Instance.GetSelectedTrack(fire_burning);
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.LoopingFX, selectedTrack, Inventory.SFXVolume, -1f, true);
	}

	public void destroyMonster()
	{
		slimer_splat_animator.Play("SlimerExplode", 0, 0f);
		slime_monster.SetActive(false);
		// SendMessage reaches the private SetTileBG by name. The splat object is hidden 0.5 s
		// later by HideSlimer, which leaves the explode clip that long to show.
		SendMessage("SetTileBG");
		Invoke("HideSlimer", 0.5f);
	}

	private void HideSlimer()
	{
		slime_monster_splat.SetActive(false);
	}

	public void breakInfectedTile()
	{
		// Only stone and ice react to a hit. The level drops, subject to the once-per-move guard,
		// and shards spawn even when the level was already 0.
		switch (infection_type)
		{
		case ENEMIES.eSpecialAttacks.STONE:
		case ENEMIES.eSpecialAttacks.ICE:
			if (infectionLevel > 0)
			{
				decreaseInfectionLevel();
			}
			SpawnShards(infection_type);
			break;
		}
	}

	private void SpawnShards(ENEMIES.eSpecialAttacks shard_element)
	{
		// The prefab follows the infection_type field while the sound follows the argument.
		// Callers spawn shards before ClearInfection so both still agree.
		GameObject prefab = (infection_type != ENEMIES.eSpecialAttacks.ICE) ? breaking_rock_animation : breaking_ice_animation;
		GameObject shards = UnityEngine.Object.Instantiate(prefab);
        RectTransform component = shards.GetComponent<RectTransform>();
		component.pivot = new Vector2(0f, 0f);
		component.sizeDelta = base.GetComponent<RectTransform>().sizeDelta;
		shards.transform.position = base.transform.position;
		shards.transform.localScale *= 1.25f;
        // Parents the shards under the object named GridSection, found by name on each call.
        shards.transform.SetParent(GameObject.Find("GridSection").transform);
		switch (shard_element)
		{
		case ENEMIES.eSpecialAttacks.ICE:
			// Level 0 plays the break sound, and any higher level plays the crack sound.
			TELROZOAudioLoader.Instance.Play((infectionLevel <= 0) ? ice_break_sound : ice_crack_sound);
			break;
		case ENEMIES.eSpecialAttacks.STONE:
			TELROZOAudioLoader.Instance.Play((infectionLevel <= 0) ? softrock_break_sound : softrock_crack_sound);
			break;
		}
	}

	public void RemoveFromBoard()
	{
		// The field is set before SelectTile so that SetTileBG sees EMPTY. Clearing the grid cell
		// stops neighbour lookups from finding this tile, and the tile is kept in the panel's
		// empty list.
		tile_type = DB.TILES.EMPTY;
		SelectTile(DB.TILES.EMPTY);
		TELROZOJewelsPanel.emptyTiles.Add(this);
		TELROZOJewelsPanel.grid[grid_index_col, grid_index_row] = null;
		if (null != special_effect)
		{
			UITileSpecialEffectManager.Repool(special_effect);
		}
	}

	public void decreaseInfectionLevel()
	{
		// Acts once per move count. At 0, stone removes the tile and shatters, fire moves its
		// overlay off this tile and removes the tile, and ice shatters and refreshes in place.
		// Above 0 the sprite for the new stage is shown: ice at level 3 drops to 2 and uses
		// ice_sprites[1].
		if (_last_updated_turn == TELROZOLevel.RemainingMoves)
		{
			return;
		}
		_last_updated_turn = TELROZOLevel.RemainingMoves;
		infectionLevel--;
		if (infectionLevel <= 0)
		{
			infectionLevel = 0;
			switch (infection_type)
			{
			case ENEMIES.eSpecialAttacks.STONE:
				RemoveFromBoard();
				SpawnShards(ENEMIES.eSpecialAttacks.STONE);
				ClearInfection();
				break;
			case ENEMIES.eSpecialAttacks.FIRE:
				// The fire overlay leaves this tile's hierarchy before removal, and its flame
				// level is set to 0.
				fire_tile.transform.SetParent(base.transform.parent);
				fire_tile.SetFlameLevel(infectionLevel);
				RemoveFromBoard();
				ClearInfection();
				break;
			default:
				if (infection_type == ENEMIES.eSpecialAttacks.ICE)
				{
					SpawnShards(ENEMIES.eSpecialAttacks.ICE);
					ClearInfection();
					Refresh();
				}
				break;
			}
			return;
		}
		switch (infection_type)
		{
		case ENEMIES.eSpecialAttacks.STONE:
			tile_bg.sprite = soft_rock_sprites[infectionLevel - 1];
			break;
		case ENEMIES.eSpecialAttacks.ICE:
			tile_ice.gameObject.SetActive(infectionLevel > 0);
			tile_ice_overlay.sprite = ice_sprites[infectionLevel - 1];
			PlayIceBlockHitAudio();
			break;
		case ENEMIES.eSpecialAttacks.FIRE:
			fire_tile.SetFlameLevel(infectionLevel);
			break;
		}
	}

	public bool ApplyGravity()
	{
		// Obstacles and empty tiles do not move and report settled. Otherwise, once fallDelay runs
		// out, each step is deltaTime times the column's speed; for example, 0.02 s at 500 units
		// per second is 10 units. The tile is settled only when the vertical, left and right moves
		// all report arrival, and the result also sets isLocked.
		bool settled = true;
		if (tile_type.TileType != TILES.eTileType.OBSTACTLE && tile_type != DB.TILES.EMPTY)
		{
			if (fallDelay > 0f)
			{
				fallDelay -= Time.deltaTime;
			}
			else
			{
				Vector2 positionOfGridLocation = TELROZOJewelsPanel.getPositionOfGridLocation(grid_index_col, grid_index_row);
				float decrement = Time.deltaTime * GKSBOARDSTATE.Instance.speedForEachStack[grid_index_col];
				settled = DropDownTo(positionOfGridLocation, decrement);
				if (!MoveLeftTo(positionOfGridLocation, decrement))
				{
					settled = false;
				}
				if (!MoveRightTo(positionOfGridLocation, decrement))
				{
					settled = false;
				}
			}
		}
		isLocked = settled;
		return settled;
	}

	public bool DropDownTo(Vector2 destination, float decrement)
	{
		// Y decreases toward a destination below. More than one step above it, the tile steps down
		// once the colDelay entry at grid_index_row has run out, and reports not settled. Below
		// the destination, it snaps up. Within one step and unlocked, it lands unless a diagonal
		// fall moves it: landing locks the tile, shakes the board and plays dust except on the
		// bottom row.
		bool result = true;
		if (rectTransform.anchoredPosition.y - decrement > destination.y)
		{
			if (grid_index_row >= 0)
			{
				if (GKSBOARDSTATE.Instance.colDelay[grid_index_row] <= 0f)
					rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y - decrement);
			}
			result = false;
		}
		else if (rectTransform.anchoredPosition.y < destination.y)
		{
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, destination.y);
		}
		else if (rectTransform.anchoredPosition.y - decrement < destination.y && rectTransform.anchoredPosition.y > destination.y && !isLocked)
		{
			if (!checkForDiagonalFall(grid_index_col, grid_index_row))
			{
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, destination.y);
				isLocked = true;
				GKSBOARDSTATE.Instance.shake = 1f;
				if (grid_index_row < TELROZOJewelsPanel.rows - 1)
				{
					PlayDust();
				}
			}
			else
			{
				// A diagonal swap changes the target cell, so the tile stays unsettled and the
				// board is flagged to redo moving tiles up.
				GKSBOARDSTATE.force_redo_move_tiles_up = true;
				result = false;
			}
		}
		return result;
	}

	public bool MoveLeftTo(Vector2 destination, float decrement)
	{
		// If this step would cross the destination from the right, the tile snaps onto it and
		// shakes the board. If it is still right of the destination after the step, it moves and
		// reports not settled. For rows below 0 the colDelay check is skipped.
		bool result = true;
		float new_x = rectTransform.anchoredPosition.x - decrement;
		float x = rectTransform.anchoredPosition.x;
		float y = rectTransform.anchoredPosition.y;
		if (new_x < destination.x && x > destination.x)
		{
			rectTransform.anchoredPosition = new Vector2(destination.x, y);
			GKSBOARDSTATE.Instance.shake = 1f;
			return true;
		}
		if (new_x > destination.x)
		{
			if (grid_index_row >= 0)
			{
				if (GKSBOARDSTATE.Instance.colDelay[grid_index_row] <= 0f)
				{
					rectTransform.anchoredPosition = new Vector2(new_x, y);
				}
			}
			else
				rectTransform.anchoredPosition = new Vector2(new_x, y);
			result = false;
		}
		return result;
	}

	public bool MoveRightTo(Vector2 destination, float decrement)
	{
		// Mirrors MoveLeftTo for a destination on the right. It reports not settled while a full
		// step still falls short, and snaps with a shake when the step would overshoot.
		bool result = true;
		if (rectTransform.anchoredPosition.x + decrement < destination.x)
		{
			float x = rectTransform.anchoredPosition.x + decrement;
			if (grid_index_row >= 0)
			{
				if (GKSBOARDSTATE.Instance.colDelay[grid_index_row] <= 0f)
					rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
			}
			else
			{
				rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
			}
			result = false;
		}
		else if (rectTransform.anchoredPosition.x + decrement > destination.x && rectTransform.anchoredPosition.x < destination.x)
		{
			rectTransform.anchoredPosition = new Vector2(destination.x, rectTransform.anchoredPosition.y);
			GKSBOARDSTATE.Instance.shake = 1f;
		}
		return result;
	}

	private void RawMoveUp(int col, int row)
	{
		// Walks up from the row above the given one and swaps each cell with the cell below it. It
		// stops at an empty cell, an obstacle or the top row.
		while (--row >= 0)
		{
			TELROZOTile tile = TELROZOJewelsPanel.grid[col, row];
			if (null == tile || tile.tile_type.TileType == TILES.eTileType.OBSTACTLE)
			{
				break;
			}
			TELROZOJewelsPanel.swapTilePositions(col, row + 1, col, row);
		}
	}

	public bool checkForDiagonalFall(int col, int row, bool override_lock = false)
	{
		// Refused on the bottom row, and for locked tiles unless override_lock is set. Below-left
		// is tried first: the tile swaps into it when that cell is empty and the left neighbour is
		// solid. Below-right is tried the same way. Returns true when a swap happened.
		if (row >= TELROZOJewelsPanel.rows - 1 || (isLocked && !override_lock))
		{
			return false;
		}
		if (null == tileBelowLeft && col > 0 && tileBefore != null && tileBefore.isSolid)
		{
			TELROZOJewelsPanel.swapTilePositions(col, row, col - 1, row + 1);
			RawMoveUp(col, row);
			return true;
		}
		if (null == tileBelowRight && col < TELROZOJewelsPanel.cols - 1 && tileAfter != null && tileAfter.isSolid)
		{
			TELROZOJewelsPanel.swapTilePositions(col, row, col + 1, row + 1);
			RawMoveUp(col, row);
			return true;
		}
		return false;
	}

	public List<TELROZOTile> SurroundingTiles()
	{
		// Collects up to eight non-solid neighbours in row order: above, same row, then below,
		// each from left to right.
		List<TELROZOTile> list = new List<TELROZOTile>();
		if (null != tileAboveLeft && !tileAboveLeft.isSolid)
		{
			list.Add(tileAboveLeft);
		}
		if (null != tileAbove && !tileAbove.isSolid)
		{
			list.Add(tileAbove);
		}
		if (null != tileAboveRight && !tileAboveRight.isSolid)
		{
			list.Add(tileAboveRight);
		}
		if (null != tileBefore && !tileBefore.isSolid)
		{
			list.Add(tileBefore);
		}
		if (null != tileAfter && !tileAfter.isSolid)
		{
			list.Add(tileAfter);
		}
		if (null != tileBelowLeft && !tileBelowLeft.isSolid)
		{
			list.Add(tileBelowLeft);
		}
		if (null != tileBelow && !tileBelow.isSolid)
		{
			list.Add(tileBelow);
		}
		if (null != tileBelowRight && !tileBelowRight.isSolid)
		{
			list.Add(tileBelowRight);
		}
		return list;
	}

	public TELROZOTile LowestSurroundingClue(List<TELROZOTile> list)
	{
		// Starting the bar at 9 admits counters from 1 to 8. Neighbours missing from list are
		// skipped, and ties keep the first in the scan order, above-left through below-right.
		// Returns null when no neighbour qualifies.
		int lowest = 9;
		TELROZOTile result = null;
		TELROZOTile[] array = new TELROZOTile[8]
		{
			tileAboveLeft,
			tileAbove,
			tileAboveRight,
			tileBefore,
			tileAfter,
			tileBelowLeft,
			tileBelow,
			tileBelowRight
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (null != array[i] && list.Contains(array[i]) && array[i].clue_counter > 0 && array[i].clue_counter < lowest)
			{
				result = array[i];
				lowest = result.clue_counter;
			}
		}
		return result;
	}

	public void OnPulseAnimDone(RectTransform health_bar)
	{
	}

	private void OnMouseDown()
	{
		// touching is set before the press is forwarded, so the board handler sees it as active.
		GKSBOARDSTATE.Instance.touching = true;
		GKSBOARDSTATE.Instance.OnPointerDown(this);
	}

	private void OnMouseEnter()
	{
		GKSBOARDSTATE.Instance.OnPointerEnter(this);
	}
}
