/*
 * An enemy special-attack projectile that picks a random eligible tile and arcs toward it across
 * the overlay canvas. On arrival it infects that tile for a number of turns that depends on the
 * attack type. A static counter lets other code wait until no projectiles remain.
 */
using UnityEngine;
using System.Collections.Generic;
using DBTypes;

public class TELROZOEnemyProjectile : MonoBehaviour
{
	/// <summary>
	/// Start increments the count before any early destroy, and OnDestroy decrements it, so every
	/// spawned projectile that starts is balanced.
	/// </summary>
	public static bool NoProjectilesFlying { get { return projectile_count == 0; } }
	static int projectile_count = 0;


	public DBTypes.ENEMIES.eSpecialAttacks attack_type;
	public UnityEngine.Animator animator;
	public UnityEngine.UI.Image graphic;
	public float oldx;

	public Vector2 start_offset{get; set;}

	Vector2 target_position;
	float x_movement_velocity;
	float angle;

	public TELROZOTile target_tile;


	RectTransform projectile;
	int allowable_distance_to_target = 70;

	public float max_height = 250f;
	public float travel_time = 0.5f;
	public float velocity = 5f;

	public static TELROZOEnemyProjectile SpawnInstance()
	{
		return GameObject.Instantiate(Resources.Load<TELROZOEnemyProjectile>("EnemyProjectile"));
	}

	void Start()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		if(renderers != null)
		{
			foreach(Renderer r in renderers)
			{
				r.sortingLayerName = "Board";
			}
		}
		projectile_count++;

		projectile = GetComponent<RectTransform>();

		// A projectile with no attack type removes itself at once.
		if(attack_type == DBTypes.ENEMIES.eSpecialAttacks.NONE)
		{
			Destroy(gameObject);
			return;
		}

		if(null != animator)
			animator.Play(attack_type.ToString());

		transform.SetParent(GameObject.Find("OverlayCanvas").transform);

		Vector3 p = projectile.position;
		p.x += start_offset.x;
		p.y += start_offset.y;
		projectile.position = p;

		CalculateTargetTile();

		LaunchProjectile();
	}

	void OnDestroy() { projectile_count--; }
	void Update() { MoveToTarget(); }


	/// <summary>
	/// Candidates are normal, uninfected tiles. Each attack skips tiles that already carry its
	/// matching element: FIRE on fire, ICE on ice, SLIME on poison and STONE on lightning. With no
	/// candidates, the projectile is destroyed.
	/// </summary>
	void CalculateTargetTile()
	{
		List<TELROZOTile> target_candidates = new List<TELROZOTile>();

		TELROZOTile t;
		TELROZOTile[,] grid = TELROZOJewelsPanel.grid;

		int i; int n = grid.GetLength(0);
		int j; int m = grid.GetLength(1);

		for(i = 0; i < n; i++)
		{
			for(j = 0; j < m; j++)
			{
				t = grid[i, j];
				if(t == null || t.tile_type.TileType != DBTypes.TILES.eTileType.NORMAL || t.isInfected)
					continue;

				switch(attack_type)
				{
					case ENEMIES.eSpecialAttacks.FIRE:if(t.tile_type == DB.TILES.FIRE) continue; break;
					case ENEMIES.eSpecialAttacks.ICE:if(t.tile_type == DB.TILES.ICE) continue;  break;
					case ENEMIES.eSpecialAttacks.SLIME:if(t.tile_type == DB.TILES.POISON) continue; break;
					case ENEMIES.eSpecialAttacks.STONE:if(t.tile_type == DB.TILES.LIGHTNING) continue; break;
				}

				target_candidates.Add(t);
			}
		}

		if(target_candidates.Count == 0)
		{
			enabled = false;
			Destroy(gameObject);
			return;
		}

		target_tile = target_candidates[Random.Range(0, target_candidates.Count)];

		// A temporary object is placed at the tile's centre and moved to the overlay canvas to
		// read the tile's position there, and it is then destroyed.
		GameObject target = new GameObject("target");
		target.transform.SetParent(target_tile.transform);
		target.transform.localPosition = Vector3.zero;
		target.transform.SetParent(GameObject.Find("OverlayCanvas").transform);

		target_position = new Vector2(target.transform.position.x, target.transform.position.y);

		// oldx is fixed at launch: it is the horizontal gap divided by 100, and it serves as the x
		// direction for the rotation.
		oldx = (projectile.position.x - target_position.x) / 100f;

		graphic.rectTransform.pivot = new Vector2(.5f, .2f);

		Destroy(target);
	}
	void LaunchProjectile()
	{
		x_movement_velocity = 0f;
	}
	void MoveToTarget()
	{
		Vector2 p = projectile.anchoredPosition;
		// The x position eases toward the target over roughly one second, independent of the
		// vertical motion.
		float x = Mathf.SmoothDamp(p.x, target_position.x, ref x_movement_velocity, 1.0f);

		// velocity is added to y every frame and falls by 15 per second. Starting from 5, the
		// projectile rises for about a third of a second and then drops.
		velocity += -15f * Time.deltaTime;

		projectile.anchoredPosition = new Vector2(x, projectile.anchoredPosition.y + velocity);
		// It counts as a hit when within 70 units of the target or once it falls below the target
		// height.
		if(Vector2.Distance(projectile.anchoredPosition, target_position) < allowable_distance_to_target || projectile.anchoredPosition.y < target_position.y)
		{
			TargetReached();
		}

		// The +90 turns the graphic so that it points along the arc.
		float angle = Mathf.Atan2(velocity, -oldx) * Mathf.Rad2Deg + 90f;
		graphic.transform.eulerAngles = new Vector3(0, 0, angle);
	}

	void TargetReached()
	{
		int turns = 1;
		switch(attack_type)
		{
			case DBTypes.ENEMIES.eSpecialAttacks.STONE: turns = 4; break;
			case DBTypes.ENEMIES.eSpecialAttacks.FIRE: turns = 3; break;
			case DBTypes.ENEMIES.eSpecialAttacks.SLIME: turns = 1; break;
			case DBTypes.ENEMIES.eSpecialAttacks.ICE:
			{
				// ICE lasts longer on later maps: maps below 10 give 1 turn, 10 to 19 give 2, and
				// from 20 on give 3. For example, map 15 gives 2 turns.
				if(TELROZOLevel.selected_map < 10)
					turns = 1;
				else if(TELROZOLevel.selected_map < 20)
					turns = 2;
				else 
					turns = 3;
				break;
			}
		}

		target_tile.BecomeInfected(attack_type, turns);
		TELROZOEvents.OnNewInfection();

		Destroy(gameObject);
	}
}
