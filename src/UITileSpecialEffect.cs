using UnityEngine;

// The glow on a tile whose element a multiply power-up boosts; UITileSpecialEffectManager hands it out and takes it back.
public class UITileSpecialEffect : MonoBehaviour
{
	[System.NonSerialized]
	public TELROZOTile tile;
	[System.NonSerialized]
	public DBTypes.POWERUPS.eElement element;
}
