/*
 * A board collectible that counts drinks or meat when it spawns. Once it has finished dropping, it
 * is collected automatically as soon as the hero comes within max_distance in the XY plane.
 */
using UnityEngine;
using DBTypes;
using GAME;


public class TELROZOCollectible : MonoBehaviour 
{
	public TILES collectible;
	public Animator tile_animator;

	public AudioClip collect_clip;

	public float max_distance = 30f;

	bool collectible_dropped = false;
	TELROZOCharacterHero hero;

	void Start()
	{
		// The counters rise when the collectible appears, not when it is picked up.
		if(collectible == DB.TILES.DRINK)
		{
			Inventory.HadADrink++;
		}
		else if(collectible == DB.TILES.MEAT)
		{
			Inventory.EatenMeat++;
		}

		hero = TELROZOCharacterHero.Instance;
	}

	public void SpecifyCollectible(TILES type)
	{
		collectible = type;
		tile_animator.Play(collectible.ID);
	}
	public void OnFinishedDropping()
	{
		collectible_dropped = true;
	}
	public void OnCollected()
	{
		TELROZOLevel.collected_items++;
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.Explosions, collect_clip, Inventory.SFXVolume);

		TELROZOLevel.CollectTile(collectible);
		// The collectible is taken off the game state's pending list before its object is
		// destroyed.
		global::GAME.GKSGAMESTATEBASE.Instance.to_collect.Remove(this);
		Destroy(gameObject);

		TELROZOAchievements.AwardAchievements();
	}

	void Update()
	{
		// OnFinishedDropping must be called first, otherwise the collectible can never be picked
		// up.
		if(collectible_dropped == false)
			return;

		float dist;

		Vector3 me_pos = transform.position;
		dist = Vector2.Distance(new Vector2(me_pos.x, transform.position.y), new Vector2(hero.transform.position.x, hero.transform.position.y));

		if(dist < max_distance)
			OnCollected();
	}
}
