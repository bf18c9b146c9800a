/*
 * Shows and edits one cell of a tile grid, forwarding clicks to TELROZOTileEditorManager with the
 * cell's row and column. Public methods set the tile type, infection and nuke counter, and the
 * visuals are drawn from those values. SelectTile chooses which icon and background are visible
 * from the tile ID and sizes the tile animation, then SetTileBG picks sprites from tile_type and
 * infectionLevel. BecomeInfected and DestroyMonsterOverlay change infection_type and
 * infectionLevel, then redraw through Refresh or through the overlay objects. Soft rock and ice
 * tiles use infectionLevel as a sprite index, so it must stay within those arrays whenever such a
 * tile is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using DBTypes;
using GAME;

[RequireComponent( typeof(RectTransform) )]
public class TELROZOTileEditor : MonoBehaviour
{
    /// <summary>
    /// Infection stage. SetTileBG reads it as a 1-based index into soft_rock_sprites and
    /// ice_sprites, and DestroyMonsterOverlay resets it to 0.
    /// </summary>
    [System.NonSerialized]
    public int infectionLevel;
    [System.NonSerialized]
    public int nuke_countdown;

    public Image tile_bg;
    public Image tile_icon;
    public Image tile_ice;
    public Image tile_ice_overlay;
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
    public GameObject Sparkle;
    public GameObject speed_lines;
    public GameObject speed_lines_parent;
    public Text nuke_timer_text;
    public Sprite normal_block_tile;
    public Sprite granite_block_tile;
    public Sprite specialBkg;
    public Sprite[] soft_rock_sprites;
    public Sprite[] ice_sprites;
    /// <summary>
    /// tile_type drives SelectTile and SetTileBG. isSelectable, isSolid, canMove and ToString read
    /// its members without a null check, so they expect it to be assigned.
    /// </summary>
    public TILES tile_type;

    [System.NonSerialized]
    public bool isLocked = true;
    [System.NonSerialized]
    public int grid_index_row;
    [System.NonSerialized]
    public int grid_index_col;
    [System.NonSerialized]
    public bool _infected = false;
    [System.NonSerialized]
    public bool isSelected = false;
    [System.NonSerialized]
    public bool isFalling;
	[System.NonSerialized]
	public float fallDelay;
	[System.NonSerialized]
	public float destroyDelay;
	public RectTransform rectTransform;
    
    GameObject _go;
    /// <summary>
    /// Stays NONE until BecomeInfected sets it. isInfected and isSolid are both derived from it.
    /// </summary>
    ENEMIES.eSpecialAttacks infection_type;

    [System.NonSerialized]
    public UIFireTile fire_tile;

    public bool isInfected {
        get {
            return infection_type != ENEMIES.eSpecialAttacks.NONE;
        }
    }
    
    public bool isSpecial {
        get {
            return null != tile_type && tile_type.TileType == TILES.eTileType.SPECIAL;
        }
    }

    public bool isObstacle {
        get {
            return null != tile_type && tile_type.TileType == TILES.eTileType.OBSTACTLE;
        }
    }

    /// <summary>
    /// A tile is selectable only when none of these blockers holds. So a SPECIAL tile with stage 0
    /// and NONE infection is selectable, while EMPTY, TIMED and COLLECTABLE tiles never are.
    /// </summary>
    public bool isSelectable {
        get {
            bool selectable = ( infectionLevel > 0 ||
                                isSolid ||
                                isInfected ||
                                tile_type.TileType == TILES.eTileType.EMPTY ||
                                tile_type.TileType == TILES.eTileType.TIMED ||
                                tile_type.TileType == TILES.eTileType.COLLECTABLE );
            return !selectable;
        }
    }
	
	public bool isSolid {
		get {
			return infection_type == ENEMIES.eSpecialAttacks.ICE || tile_type.TileType == TILES.eTileType.OBSTACTLE;
		}
	}
	
	/// <summary>
	/// Uses the same blockers as isSelectable except for the type checks, where only DB.TILES.EMPTY
	/// is excluded. TIMED and COLLECTABLE tiles can therefore move but cannot be selected.
	/// </summary>
	public bool canMove {
		get {
			return !(infectionLevel > 0 || isSolid || isInfected || (tile_type == DB.TILES.EMPTY) );
		}
	}
	
    /// <summary>
    /// Reads gameObject once and returns the cached reference on every later call.
    /// </summary>
    public GameObject GridGO {
        get {
            if( null == _go )
            {
                _go = gameObject;
            }
            return _go;
        }
    }

    public ENEMIES.eSpecialAttacks InfectionType {
        get {
            return infection_type;
        }
    }

    #region Data Access
    /// <summary>
    /// For a tile named by SetTileGridPosition(3, 5), this gives something like "Tile_3_5: SOLID
    /// (3,5)".
    /// </summary>
    public override string ToString() {
        return name + ": " + tile_type.ID + " (" + grid_index_col + "," + grid_index_row + ")";
    }
    #endregion
	
	#region Event Methods
	void OnMouseDown()
	{
		// Passes row before column, which is the reverse of SetTileGridPosition's argument order.
		TELROZOTileEditorManager.Instance.UpdateTile( grid_index_row, grid_index_col );
	}
	#endregion
	
	#region functions
    void SetTileBG()
    {
        // The ice layer shows only while an ICE infection has a stage above 0. Zeroing
        // infectionLevel therefore hides it on the next redraw.
        tile_ice.gameObject.SetActive(infectionLevel > 0 && InfectionType == ENEMIES.eSpecialAttacks.ICE);

        tile_bg.enabled = isSpecial || isObstacle;
        if( isSpecial )
        {
            tile_bg.sprite = specialBkg;
        }
        else
        {
            nuke_timer_text.gameObject.SetActive(tile_type == DB.TILES.NUKE);
            if( tile_type == DB.TILES.NUKE )
            {
                nuke_timer_text.text = nuke_countdown.ToString();
            }

            if( tile_type.TileType == TILES.eTileType.OBSTACTLE )
            {
                if( tile_type == DB.TILES.SOLID )
                {
                    tile_bg.sprite = granite_block_tile;
                }

                if( tile_type == DB.TILES.SOFTROCK )
                {
                    // The stage is a 1-based index here, so stage 3 picks soft_rock_sprites[2].
                    tile_bg.sprite = soft_rock_sprites[infectionLevel - 1];
                }
 
                // Obstacles hide the icon and force the background on, overriding what SelectTile
                // set.
                tile_icon.enabled = false;
                tile_bg.enabled = true;
            }
        }

        if( isInfected )
		{
			switch(InfectionType)
			{
                case ENEMIES.eSpecialAttacks.ICE:
                    // Uses the same 1-based indexing, so stage 1 shows ice_sprites[0].
                    tile_ice_overlay.sprite = ice_sprites[infectionLevel - 1];
                break;
			}
		}
    }

    public void SetNukeValue( int value )
    {
        nuke_countdown = value;
        nuke_timer_text.text = value.ToString();
    }

    /// <summary>
    /// sets position in the grid and the name as well
    /// So that we can discern between them
    /// </summary>
    /// <param name="gridPosX">Grid position x.</param>
    /// <param name="gridPosY">Grid position y.</param>
    public void SetTileGridPosition( int gridPosX, int gridPosY )
    {
        grid_index_col = gridPosX;
        grid_index_row = gridPosY;

        // Column 3, row 5 gives the name "Tile_3_5".
        name = string.Format("Tile_{0}_{1}", gridPosX, gridPosY);
    }
    
    public void Refresh() {
        // Redraws from the current tile_type. SelectTile updates the icon and animation size, then
        // SetTileBG sets the background and overlays.
        SelectTile( tile_type );
        SetTileBG();
    }

    public void SelectTile( TILES tile_type) {
		if( tile_type == null )
		{
			return;
		}

		// Any ID not listed falls into default, which shows icon and background and plays the
		// icon_animator state with the same name as the ID.
		switch( tile_type.ID )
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
                icon_animator.Play( tile_type.ID );

                RectTransform anim_rect = gkstile_anim.GetComponent<RectTransform>();
                switch( tile_type.ID )
                {
                    case "COL_BLAST":
                    case "ROW_BLAST":
                        // The rect's size is the span between its anchors plus sizeDelta, so these
                        // negative values shrink the animation frame by a few units. Area blasts
                        // are shrunk more than line blasts.
                        anim_rect.sizeDelta =  new Vector2( -5f, -5f );
                        break;
                    case "AREA_BLAST":
                        anim_rect.sizeDelta =  new Vector2( -19f, -12f );
                        break;
                    default:
                        anim_rect.sizeDelta =  new Vector2( -8f, -8f );
                        break;
                }
                break;
        }

        SetTileBG();
    }

    public void DestroyMonsterOverlay()
    {
        // The stage is zeroed for every infection type, but only SLIME and FIRE clear
        // infection_type. ICE and STONE keep it and so still count as infected.
        infectionLevel = 0;
        
        switch( InfectionType )
        {
            case DBTypes.ENEMIES.eSpecialAttacks.SLIME:
            {
                    infection_type = DBTypes.ENEMIES.eSpecialAttacks.NONE;
                    destroyMonster();
                    Refresh();
                    break;
            }
			case DBTypes.ENEMIES.eSpecialAttacks.FIRE:
			{
					infection_type = DBTypes.ENEMIES.eSpecialAttacks.NONE;
					// The FIRE overlay is removed through UIFireTile, and no Refresh follows.
					fire_tile.DestroyTile();
					break;
			}
        }
    }

    public void destroyMonster()
    {
        // Restarts the splat clip from its beginning on layer 0 before the splat object is hidden.
        slimer_splat_animator.Play("SlimerExplode", 0, 0);
        slime_monster.SetActive(false);
        // SendMessage calls SetTileBG by name on this GameObject's components, which reaches the
        // private method.
        SendMessage("SetTileBG");
        slime_monster_splat.SetActive(false);
    }

    public void BecomeInfected( ENEMIES.eSpecialAttacks infection, int stage = 3 )
    {
        // The stage is stored before the per-type work because spawnFire and the final Refresh
        // both read infectionLevel.
        infectionLevel = stage;
        infection_type = infection;

        switch( infection )
        {
            case DBTypes.ENEMIES.eSpecialAttacks.SLIME:
            {
                spawnSlime("SlimeMonsterGrow");
                break;
            }

			case DBTypes.ENEMIES.eSpecialAttacks.FIRE:
            {
                spawnFire();
                break;
            }

            case DBTypes.ENEMIES.eSpecialAttacks.ICE:
            {
                infectionLevel = stage;
                break;
            }

			case DBTypes.ENEMIES.eSpecialAttacks.STONE:
			{
				// STONE turns the tile into SOFTROCK, so Refresh draws soft_rock_sprites[stage -
				// 1]. The default stage of 3 needs at least three sprites.
				tile_type = DB.TILES.SOFTROCK;
				break;
			}

            default:
                infection_type = infection;
                break;

        }

        Refresh();
    }

    public void spawnSlime(string animation_name = "SlimeMonsterGrow")
    {
        // The slime is drawn over the plain block sprite. The monster and its splat are both
        // activated before the grow animation starts.
        tile_bg.sprite = normal_block_tile;
        slime_monster.SetActive( true );
        slime_monster_splat.SetActive( true );
        slimer_animator.Play(animation_name);
    }
	
	public void spawnFire() {
		// Each call creates a new overlay from the Resources prefab and keeps only the latest one
		// in fire_tile.
		fire_tile = Instantiate(Resources.Load<UIFireTile>("Prefabs/FireTileOverlay"));
		fire_tile.transform.SetParent(transform);
		// Places the overlay half a tile right of and half a tile below the tile's local origin.
		fire_tile.transform.localPosition = new Vector3( rectTransform.sizeDelta.x / 2f, rectTransform.sizeDelta.y / -2 );
		fire_tile.ActivateTile(true);
		// The flame level comes from infectionLevel, which BecomeInfected sets before calling
		// this.
		fire_tile.SetFlameLevel( infectionLevel );
		fire_tile.last_updated = -1;
    }
    #endregion
}
