using UnityEngine;

// The fire burning on an infected tile: its flames show the infection level and it burns out at 0.
// last_updated is the move (RemainingMoves) at which it last changed.
public class UIFireTile : MonoBehaviour
{
	public Animator flames;

	[System.NonSerialized]
	public TELROZOTile parent_tile;
	[System.NonSerialized]
	public int last_updated;

	public void ActivateTile(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetFlameLevel(int level)
	{
		last_updated = TELROZOLevel.RemainingMoves;
		flames.SetInteger("level", level);
		if (level <= 0)
		{
			DestroyTile();
		}
	}

	public void DestroyTile()
	{
		Destroy(gameObject);
	}
}
