using UnityEngine;
using UnityEngine.EventSystems;

// One level's node on the world map; locked until the level is unlocked, a tap asks the map to go there.
public class WMapArea : MonoBehaviour, IPointerClickHandler
{
	public int level;
	public GameObject lock_icon;

	public bool Unlocked
	{
		get { return level <= Inventory.StagesUnlocked; }
	}

	public void ShowNode()
	{
		lock_icon.SetActive(!Unlocked);
	}

	public void OnPointerClick(PointerEventData data)
	{
		FindObjectOfType<WMap>().SelectLevel(this);
	}
}
